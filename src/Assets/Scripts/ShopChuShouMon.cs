/*
 * Runs a sell-a-monster panel. init caches ten skill slots, builds one button for each entry in
 * UserInfoJH.userMonsters and selects the first. Clicking a button highlights it and fills in its
 * stats, skills and a suggested price based on its rating. submit checks player level, price and
 * selection, then posts an encrypted sale request. On success the handler updates diamonds,
 * removes the monster locally, calls the callback with 0 and destroys the panel. currentUserMosId
 * links selection to submit; null means nothing sellable is selected.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;


public class ShopChuShouMon : MonoBehaviour
{
    /// <summary>
    /// Callback for the caller. On a successful sale it is called with 0.
    /// </summary>
    public delegate void  SaiXuanEvt(int type);
    private Image[] skillsImg;
    public Transform skParent;
    private Text diamond;
    public GameObject yixing;
    public Transform monParent;
    private SaiXuanEvt saiXuanEvt;
    public Button monItem;
    UIUtilManager UM;

    public PKCanMoInfoDown[] pKCanMoInfoDowns;

    public Text liliang, minjie, moli, liliangAdd, minjieAdd, moLiadd;
    public Image showQuality, ShowMosType, ShowMosTypeDes;

    public InputField priceValueTxt;
    public string currentUserMosId;
    /// <summary>
    /// Must run before any selection, because moSelect uses UM and the slot arrays filled here.
    /// skParent needs at least ten children, each with an Image on its first child and a
    /// PKCanMoInfoDown component.
    /// </summary>
    public void init(SaiXuanEvt ac)
    {
        saiXuanEvt = ac;
        UM = AppGlobal.UM;
        skillsImg = new Image[10];
        pKCanMoInfoDowns = new PKCanMoInfoDown[10];
        for (int i = 0; i < 10; i++)
        {
            skillsImg[i] = skParent.GetChild(i).GetChild(0).GetComponent<Image>();
            pKCanMoInfoDowns[i] = skParent.GetChild(i).GetComponent<PKCanMoInfoDown>();
        }
        // Clears previously built buttons before rebuilding the list.
        for (int i = 0; i < monParent.childCount; i++)
        {
            Destroy(monParent.GetChild(i).gameObject);
        }

        int index = 0;
        foreach (Monsters m in UserInfoJH.userMonsters.Values)
        {
            addMonsterItem(m);
            // The first monster in dictionary order becomes the selection. If it is deployed,
            // moSelect shows a warning and leaves currentUserMosId null.
            if (index == 0)
            {
                moSelect(m);
            }
            index++;
        }
        // Highlights the first button to match that initial selection.
        monParent.GetChild(0).Find("BG/Birght_BG").gameObject.SetActive(true);
        this.transform.Find("bg/zuanshi (2)/zuanshi").GetComponent<Text>().text = AppGlobal.UM.zuanShi.text;
    }

    void addMonsterItem(Monsters m)
    {
        Button tgm = Instantiate(monItem).GetComponent<Button>();
        MonsterItemScript mim = tgm.gameObject.GetComponent<MonsterItemScript>();

        Sprite s = JhUtils.getMonseterIcon(m.mid);
        mim.headImg.overrideSprite = s;
        // An isBY of "1" applies a tint material. Otherwise the material is cleared to the
        // default.
        if (m.isBY == "1")
        {
            JhDataInfo.setByColor(m.byColor, mim.headImg);
        }
        else
        {
            mim.headImg.material = null;
        }
        mim.nameTxt.text = m.name;
        mim.levelTxt.text = m.level.ToString();
        if (m.pkPostion > 0)
        {
            mim.isChuZhan.SetActive(true);
        }
        tgm.transform.SetParent(monParent, false);
        // The delegate captures this item's m and tgm, so each button selects its own monster.
        tgm.onClick.AddListener(delegate
        {
            ShowChoice(tgm.transform);
            moSelect(m);
        });
    }

    private void ShowChoice(Transform tf)
    {
        // Clears the highlight on every item, so only the clicked one stays lit.
        for (int i = 0; i < monParent.childCount; i++)
        {
            monParent.GetChild(i).Find("BG/Birght_BG").gameObject.SetActive(false);
        }
        tf.Find("BG/Birght_BG").gameObject.SetActive(true);
    }

    /// <summary>
    /// Maps a rating to a suggested price, with each threshold inclusive. For example, 24.0 gives
    /// 5000, 19.5 gives 800, 12 gives 100 and 11.9 gives 0.
    /// </summary>
    private int getPrice(float pj)
    {
        if (pj >= 24.0f)
        {
            return 5000;
        }
        else if (pj >= 20.0f)
        {
            return 2000;
        }
        else if (pj >= 18.0f)
        {
            return 800;
        }
        else if (pj >= 15.0f)
        {
            return 300;
        }
        else if (pj >= 12)
        {
            return 100;
        }
        return 0;

    }
    void moSelect(Monsters mos)
    {
        // A deployed monster cannot be sold. The selection is cleared, but ShowChoice has already
        // highlighted its button.
        if (mos.pkPostion > 0)
        {
            UM.messageRect.showMessage("上阵的怪物不能出售");
            currentUserMosId = null;
            return;
        }
        // Prefills the editable price with the suggested value.
        priceValueTxt.text = getPrice(mos.pingJia).ToString();
        currentUserMosId = mos.userMoId;
        if (mos.isBY == "1")
        {
            yixing.SetActive(true);
        }
        else
        {
            yixing.SetActive(false);
        }
        liliang.text = "力量:" + mos.liliang;
        moli.text = "魔力:" + mos.moli;
        minjie.text = "敏捷:" + mos.minjie;
        liliangAdd.text ="力量成长：" + mos.liliangAdd.ToString("f1");
        moLiadd.text ="魔力成长：" + mos.moliAdd.ToString("f1");
        minjieAdd.text ="敏捷成长:" + mos.minjieAdd.ToString("f1");
        Sprite zhongzusp = Resources.Load<Sprite>("zhongzu/" + mos.zhongzu);
        ShowMosType.overrideSprite = zhongzusp;
        ShowMosTypeDes.overrideSprite = Resources.Load<Sprite>("ZhongZuFT/" + JhDataInfo.ShowZhongZuFount(mos.zhongzu));
        //重置技能
        for (int i = 0; i < 10; i++)
        {
            // Resets all ten slots, so a monster with fewer skills does not show the previous
            // monster's icons.
            skillsImg[i].overrideSprite = UM.defaultSkIcon;
            pKCanMoInfoDowns[i].skid = null;
        }
        // Element 0 of the split is skipped, and entries 1 to 10 fill slots 0 to 9; any extra
        // entries are ignored. For example, "x|a|b" puts a in slot 0 and b in slot 1.
        string[] sks = mos.Skills.Split('|');
        showQuality.overrideSprite = JhDataInfo.getMosPjImg(mos.pingJia);
        if (sks.Length > 1)
        {
            for (int j = 1; j < sks.Length; j++)
            {
                if (j < 11)
                {
                    skillsImg[j - 1].overrideSprite = JhUtils.getSkillIcon(sks[j]);
                    pKCanMoInfoDowns[j - 1].skid = sks[j];

                }
            }

        }

    }


    /// <summary>
    /// 提交
    /// </summary>
    public void submit()
    {
        // Checks run in order: a level of 21 or more (parsed from UM.level text), a non-empty
        // price, a price from 10 to 900000, then a selection. An empty price is reset to "0".
        if (int.Parse(UM.level.text) < 21)
        {
            UM.messageRect.showMessage("食物链达到21才可以出售生物噢！先好好提升自己吧！");
            return;
        }
        if (priceValueTxt.text.Trim().Length < 1)
        {
            UM.messageRect.showMessage("价格至少为10钻石");
            priceValueTxt.text = "0";
            return;
        }
        long pic = System.Convert.ToInt64(priceValueTxt.text.Trim());
        if (pic < 10)
        {
            UM.messageRect.showMessage("价格至少为10钻石");
            return;
        }
        else if (pic > 900000)
        {
            UM.messageRect.showMessage("价格最多为900000钻石");
            // A price above the limit is capped to 900000 in the field but not sent, so the user
            // must submit again.
            priceValueTxt.text = "900000";
            return;
        }
        if (currentUserMosId == null)
        {
            UM.messageRect.showMessage("没有选择怪物");
            return;
        }
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("userMid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        form.AddField("pic", JHCodeUtil.Encrypt(pic.ToString(), AppGlobal.MMKey));
        hu.resultHandler += peiPeiClick_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.chuShouMons, form);
    }
    private void peiPeiClick_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The server's message is shown on both success and failure.
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            UM.zuanShi.text = jd["zuanshi"].ToString();
            // Removes the sold monster from the local collection by the id selected at submit
            // time.
            UserInfoJH.userMonsters.Remove(currentUserMosId);
            if (saiXuanEvt != null)
            {
                saiXuanEvt(0);
            }
            close();
        }
    }


    public void close()
    {
        // Destroys the panel rather than hiding it, so each opening needs a new instance and a
        // call to init.
        Destroy(this.gameObject);
    }
}
