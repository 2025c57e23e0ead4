/*
 * Drives the talent upgrade panel. Each time the panel is enabled, it fetches talent data and
 * fills one row per child of itemParent. TalentOnClick highlights a row and records it in
 * TemporaryNum, and upLv posts that index to upgrade it. The upgrade reply refreshes gold and the
 * rows, plays a sound, and moves or replays the effect on the upgraded row. Rows, the index given
 * to TalentOnClick, and the FirePointer, ButtonSkin_BG, AddTalent and AllExpenceGlodTxt arrays are
 * matched by position, so their order must agree with itemParent's children.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class TalentSystem : MonoBehaviour
{
    /// <summary>
    /// A single shared effect, re-parented under whichever row was last upgraded.
    /// </summary>
    public ParticleSystem upEffect;
    public Text Leve;
    public Transform itemParent;
    /// <summary>
    /// Cleared once the tutorial dialogue starts, so that dialogue runs only while this is set.
    /// </summary>
    public bool isFirstToTalent;
    /// <summary>
    /// Index of the row last sent for upgrade; it is compared with the new selection to decide
    /// whether the effect must move.
    /// </summary>
    int num;
    /// <summary>
    /// True when the upgrade repeats the previous row, so ShowEffect can replay the effect in
    /// place.
    /// </summary>
    bool same;
    public GameObject[] FirePointer;
    public Image[] ButtonSkin_BG;
    public Text[] AddTalent;
    public Text[] AllExpenceGlodTxt;
    static Talk.mHandle aft;
    /// <summary>
    /// Selected row index; -1 means nothing is selected, and upLv then sends no request.
    /// </summary>
    private int TemporaryNum = -1;

    void OnEnable()
    {
        // The effect is hidden on every opening until an upgrade is clicked.
        upEffect.gameObject.SetActive(false);
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getTianFuInfo, wf, false);
    }

    void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            // On a network failure or empty JSON the panel closes itself; a state other than "1"
            // only shows the message and leaves the panel open.
            this.gameObject.SetActive(false);
            return;
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                this.gameObject.SetActive(false);
                return;
            }

            if (jd["state"].ToString() != "1")
            {
                //failed
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                return;
            }
            else
            {
               
                JsonData jtianFu = jd["data"];
                initItem(jtianFu);

                // The tutorial dialogue plays only at adventure level exactly 9 while
                // isFirstToTalent is set. When the dialogue ends, the guide hooks the attack
                // talent button.
                if (AppGlobal.UM.maoxianLevel == 9 && isFirstToTalent)
                {

                    List<TalkContentModel> tkm = new List<TalkContentModel>();
                    tkm.Add(new TalkContentModel() { nickName = "洛怡", content = "天赋系统可以让冒险者通过天赋属性升级，给生物们添加天赋属性加成，<color=yellow>天赋最高等级不会超过食物链等级</color>", headId = "145", isLeft = false, Dubbing = "vo_ly39" });
                    tkm.Add(new TalkContentModel() { nickName = "洛怡", content = "食物链等级越高，天赋等级上限也越高，冒险者记得提升食物链等级！", headId = "145", isLeft = false });
                    isFirstToTalent = false;

                    AppGlobal.UM.TK.startTk(tkm, () =>
                    {
                        AppGlobal.UM.newPlayerGuide.addEvent(GameObject.Find("Window/dialog/TalentSystem/bg/Viewport/Talent_Btn/GongJi/Background").GetComponent<Button>(), AppGlobal.UM.newPlayerGuide.clickAtkTF1, 0.13f, string.Empty, null);
                    });
                }
            }
        }
    }

    /// <summary>
    /// The panel opens only at adventure level 9 or above; lower levels get a message instead.
    /// </summary>
    public void OpenTalentSystem()
    {
        int n = AppGlobal.UM.maoxianLevel;
        if (n >= 9)
        {
            AppGlobal.UM.showGmScritp.showGM(gameObject);
          
        }else
        {
            AppGlobal.UM.messageRect.showMessage("开启天赋功能需要达到冒险等级9");
        }
    }

    /// <summary>
    /// With index -1, the first loop resets every row to the unselected look, using
    /// FirePointer.Length for all four arrays. The following loops highlight and show the bonus and
    /// cost texts only for the row equal to index; with -1 no row matches, so all rows stay plain.
    /// </summary>
    public void TalentOnClick(int index)
    {
        if (index == -1)
        {
            for (int i = 0; i < FirePointer.Length; i++)
            {
                FirePointer[i].SetActive(false);
                ButtonSkin_BG[i].overrideSprite = Resources.Load<Sprite>("TalentSystem/TianFu_Green_Light");
                AddTalent[i].gameObject.SetActive(false);
                AllExpenceGlodTxt[i].gameObject.SetActive(false);
                ButtonSkin_BG[i].transform.parent.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("TalentSystem/TianFu_Green_BG");
            }
        }



        //背景图标
        for (int i = 0; i < FirePointer.Length; i++)
        {
            if (i == index)
            {
                FirePointer[index].SetActive(true);
            }
            else
            {
                FirePointer[i].SetActive(false);
            }
        }
        //背景材质
        for (int i = 0; i < ButtonSkin_BG.Length; i++)
        {
            if (i == index)
            {
                ButtonSkin_BG[index].overrideSprite = Resources.Load<Sprite>("TalentSystem/TianFu_Light");
                ButtonSkin_BG[index].transform.parent.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("TalentSystem/TianFu_BG");
            }
            else
            {
                ButtonSkin_BG[i].overrideSprite = Resources.Load<Sprite>("TalentSystem/TianFu_Green_Light");
                ButtonSkin_BG[i].transform.parent.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("TalentSystem/TianFu_Green_BG");
            }
        }
        //增加数值
        for (int i = 0; i < AddTalent.Length; i++)
        {
            if (i == index)
            {
                AddTalent[index].gameObject.SetActive(true);
                AllExpenceGlodTxt[index].gameObject.SetActive(true);
            }
            else
            {
                AddTalent[i].gameObject.SetActive(false);
                AllExpenceGlodTxt[i].gameObject.SetActive(false);
            }
        }

        // Recorded even for -1, which is how OnDisable clears the selection.
        TemporaryNum = index;

    }
    public void upLv()
    {
        upEffect.gameObject.SetActive(true);
        if (TemporaryNum == -1)
        {
            return;
        }
        // The comparison must run before num is overwritten; in the other order same would always
        // be true.
        if (num == TemporaryNum)
        {
            same = true;
        }
        else
        {
            same = false;
        }
        num = TemporaryNum;

        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("index", JHCodeUtil.Encrypt(TemporaryNum.ToString(), AppGlobal.MMKey));
        hu.resultHandler += upTianFu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.upTianFu, wf, false);

    }

    /// <summary>
    /// The server message is shown whatever the state; only state "1" updates gold, refreshes the
    /// rows and plays the effect.
    /// </summary>
    void upTianFu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }


            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            if (jd["state"].ToString() != "1")
            {
                //failed
                return;
            }
            else
            {
                AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();
                JsonData jtianFu = jd["data"];
                initItem(jtianFu);
                AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding);
                ShowEffect();
            }
        }
    }

    void ShowEffect()
    {
        if (same)
        {
            upEffect.Play();
        }
        else
        {
            // Moves the effect under row num, 150 units below the row's origin, before playing.
            // When same is true, the effect is already under that row.
            upEffect.transform.SetParent(itemParent.GetChild(num));
            upEffect.transform.localPosition = new Vector3(0, -150, 0);
            upEffect.Play();
        }
    }

    /// <summary>
    /// For each row, reads level nn from data under itemFd and the per-level bonus from
    /// data["tianfu"] under the same key. Example: nn 3 with bonus 5 shows "+5" in AddTalent and
    /// the item name followed by "+15" in the description.
    /// </summary>
    void initItem(JsonData data)
    {
        JsonData fd = data["tianfu"];
        for (int i = 0; i < itemParent.childCount; i++)
        {
            ItemModel itemModel = itemParent.GetChild(i).GetComponent<ItemModel>();
            int nn = JHJsonUtils.optionInt(data, itemModel.itemFd);
            JhDataInfo.TextChangeImage(nn, itemModel.Lv1, itemModel.Lv2);
            // The level text is copied on every pass, although its value does not depend on the
            // row.
            Leve.text=AppGlobal.UM.level.text;

                int value = nn * int.Parse(fd[itemModel.itemFd].ToString());
                AddTalent[i].text = "+" + fd[itemModel.itemFd].ToString();
                itemModel.desTxt.text = itemModel.itemName + "+" + value;
                // Cost example with nn 5: (5*20+100)*5*0.1 = 100, plus 20 gives 120, and 5/20 adds
                // nothing. With nn 20: 500*2 = 1000, plus 20 gives 1020, and the integer division
                // 20/20 = 1 adds 2000 for 3020, so each full 20 levels adds another 2000.
                int price = (int)(((nn * 20) + 100) * nn*0.1f) + 20;
                 price+=(nn/20)*2000;//涨幅

                itemModel.expText.text = "升级所需金币:" + price;
        }
    }

    /// <summary>
    /// Clearing the selection here means the panel reopens with no row chosen.
    /// </summary>
    void OnDisable()
    {
        TemporaryNum = -1;
        TalentOnClick(-1);
    }
}
