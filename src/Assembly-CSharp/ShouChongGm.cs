/*
 * Drives a reward panel whose tier comes from AppGlobal.shouChongLv. Awake caches child UI by
 * path, starts a looping tween on the dragon image and calls init. init turns on the bg/6, bg/12,
 * bg/36 or bg/88 group, wires its item buttons to zhuangBeiDes.openZbInfo and fills the progress
 * text and slider from chongzhiRMB. drawLibao sends players with vipLevel below 1 to the chongzhi
 * window and otherwise posts to ServerAction.drawLiBao. On state "1" the result handler grants the
 * reward, hides this panel, stores the new tier and calls checkShouChong to update the
 * ScenceWinowMain/shouChong entry.
 */
using DG.Tweening;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShouChongGm : MonoBehaviour
{
    /// <summary>
    /// Found by scene path in Awake; opened when vipLevel is below 1 or when the server answers
    /// state "0".
    /// </summary>
    private GameObject chongzhiGm;

    private GameObject monInfoGm;

    private Image infoModel;

    private Transform skPrentGm;

    private Text infoAtt;

    /// <summary>
    /// Monster record read by showFireDragonInfo; init builds it locally only for tier 0, and
    /// DragonInfoResult replaces it with the server entry whose id is "40".
    /// </summary>
    private JsonData yanLongData;

    private Image yanLongImage;

    public Text infoName;

    public Text infoLevel;

    public Image pingjia;

    public Image zhongzuImg;

    public Image zhongzuName;

    /// <summary>
    /// Indexed by GetZhongZuIndex minus one, the same way as Sp2, so both arrays must list the
    /// races in the same order.
    /// </summary>
    public Sprite[] Sp1;

    public Sprite[] Sp2;

    private Text jindu;

    private Slider slider;

    /// <summary>
    /// Sprite put on every skill slot before the slots for the current skill list are filled.
    /// </summary>
    public Sprite mask;

    private void Start()
    {
        // Index 0 makes this panel the first sibling, so under a UI canvas its later siblings draw
        // over it.
        base.transform.SetSiblingIndex(0);
    }

    /// <summary>
    /// Destroys the panel, then clears newPlayerGuide.isFirstRedLoong if it was set.
    /// </summary>
    public void close()
    {
        AppGlobal.UM.destroyGm(base.gameObject);
        if (AppGlobal.UM.newPlayerGuide.isFirstRedLoong)
        {
            AppGlobal.UM.newPlayerGuide.isFirstRedLoong = false;
        }
    }

    public void drawLibao()
    {
        // Without any vipLevel the request is skipped; the player gets a message and the
        // chongzhiGm window instead.
        if (AppGlobal.UM.vipLevel < 1)
        {
            AppGlobal.UM.messageRect.showMessage("请先充值任意金额后再回来领取大礼包吧！");
            AppGlobal.UM.setActiveForAnim(this.chongzhiGm, true, 0f, true, true);
            return;
        }
        this.lingQu();
    }

    private void lingQu()
    {
        // Posts an empty form; the loading overlay stays up until drawLiBao_resultHandler closes
        // it.
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm wWWForm = new WWWForm();
        httpUtil.resultHandler += new HttpUtil.ResultEvent(this.drawLiBao_resultHandler);
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.drawLiBao, wWWForm, false);
    }

    private void drawLiBao_resultHandler(WWW www, JsonData jd)
    {
        // Loading is closed first so every exit, including a network error or null JSON, leaves
        // the overlay hidden.
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The server's msg is shown for any state; "1" applies the reward, "0" opens chongzhiGm,
        // and any other state does nothing more.
        AppGlobal.UM.messageRect.showMessage(((JsonData)jd["msg"]).ToString());
        string a = ((JsonData)jd["state"]).ToString();
        if (a == "1")
        {
            // newMos is optional; when present it is parsed into a Monsters value and added under
            // its userMoId.
            if (jd["newMos"] != null)
            {
                Monsters value = JHDataTools.getMonster(jd["newMos"]);
                UserInfoJH.userMonsters.Add(value.userMoId, value);
            }
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wpData"]);
            // The panel is only hidden here, then the new tier from isshouchong is stored before
            // checkShouChong reads it.
            base.gameObject.SetActive(false);
            AppGlobal.shouChongLv = JHJsonUtils.optionInt(jd, "isshouchong");
            this.checkShouChong();
        }
        if (a == "0")
        {
            AppGlobal.UM.setActiveForAnim(this.chongzhiGm, true, 0f, true, true);
            return;
        }
    }

    private void checkShouChong()
    {
        int lv = AppGlobal.shouChongLv;
        // The entry sits under the grandparent at ScenceWinowMain/shouChong; a tier of -1 destroys
        // it, any other tier hides it first.
        GameObject gameObject = this.transform.parent.parent.Find("ScenceWinowMain/shouChong").gameObject;
        if (lv != -1)
        {
            gameObject.SetActive(false);
            int num = 0;
            int num2 = 1;
            // Tiers 1, 2 and 3 show the entry again only when the level text parses to at least
            // 20, 25 and 30, with targets 12, 36 and 88; e.g. tier 2 with chongzhiRMB 10 shows 26
            // remaining and a slider of (36-26)/36 ≈ 0.28.
            if (lv == 1 && int.Parse(AppGlobal.UM.level.text) >= 20)
            {
                // The remaining amount is clamped at 0, so paying more than the target still shows
                // 0 and a full slider.
                num = ((12 - AppGlobal.UM.chongzhiRMB >= 0) ? (12 - AppGlobal.UM.chongzhiRMB) : 0);
                num2 = 12;
                gameObject.SetActive(true);
                Debug.Log("2");
            }
            if (lv == 2 && int.Parse(AppGlobal.UM.level.text) >= 25)
            {
                num = ((36 - AppGlobal.UM.chongzhiRMB >= 0) ? (36 - AppGlobal.UM.chongzhiRMB) : 0);
                num2 = 36;
                gameObject.SetActive(true);
                Debug.Log("3");
            }
            if (lv == 3 && int.Parse(AppGlobal.UM.level.text) >= 30)
            {
                num = ((88 - AppGlobal.UM.chongzhiRMB >= 0) ? (88 - AppGlobal.UM.chongzhiRMB) : 0);
                num2 = 88;
                gameObject.SetActive(true);
                Debug.Log("4");
            }
            // When no tier condition matches, num stays 0 and num2 stays 1, so the text shows 0
            // and the slider value is 1.
            this.jindu.text = "还需充值:<color=#FFCE00FF>" + num + "元</color>";
            this.slider.value = (float)(num2 - num) / num2;
        }
        else
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    private void Awake()
    {
        this.yanLongImage = this.transform.Find("bg/6/Long/yanLongImage").GetComponent<Image>();
        this.yanLongImage.overrideSprite = JhUtils.getMonseterModel("40");
        // DOLocalMoveY to -90 over one second with Yoyo loops of -1 moves the image down and back
        // forever.
        this.yanLongImage.rectTransform.DOLocalMoveY(-90f, 1f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        this.monInfoGm = this.transform.Find("yanLongShow").gameObject;
        this.infoModel = this.transform.Find("yanLongShow/monsterInofo/model").GetComponent<Image>();
        this.skPrentGm = this.transform.Find("yanLongShow/monsterInofo/sks");
        this.infoAtt = this.transform.Find("yanLongShow/monsterInofo/shuxing/Text").GetComponent<Text>();
        // GameObject.Find only returns active objects, so Window/dialog/chongzhi must be active
        // when this panel wakes.
        this.chongzhiGm = GameObject.Find("Window/dialog/chongzhi");
        this.jindu = this.transform.Find("bg/jindu/Text").GetComponent<Text>();
        this.slider = this.transform.Find("bg/Slider").GetComponent<Slider>();
        // init writes to jindu and slider, so it has to run after they are cached above.
        this.init(AppGlobal.shouChongLv);
    }

    /// <summary>
    /// num is the clamped remaining amount, num2 the amount shown in the text and num3 the target
    /// used as the slider's maximum.
    /// </summary>
    private void init(int lv)
    {
        int num = 0;
        int num2 = 0;
        // num3 starts at 2 so a tier outside 0 to 3 leaves num2 at 0 and the slider at (2-0)/2 = 1
        // without dividing by zero.
        int num3 = 2;
        switch (lv)
        {
            case 0:
                // Remaining is 6 minus chongzhiRMB, clamped at 0; e.g. chongzhiRMB 4 gives 2
                // remaining and a slider of (6-2)/6 ≈ 0.67.
                num = ((6 - AppGlobal.UM.chongzhiRMB >= 0) ? (6 - AppGlobal.UM.chongzhiRMB) : 0);
                this.transform.Find("bg/6").gameObject.SetActive(true);
                // Each of the four item buttons opens an item's details, and its child wp image
                // shows the icon for the same id.
                this.transform.Find("bg/6/wp2/1").GetComponent<Button>().onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("2008");
                });
                this.transform.Find("bg/6/wp2/1/wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("2008", false);
                this.transform.Find("bg/6/wp2/2").GetComponent<Button>().onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("13");
                });
                this.transform.Find("bg/6/wp2/2/wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("13", false);
                this.transform.Find("bg/6/wp2/3").GetComponent<Button>().onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("1");
                });
                this.transform.Find("bg/6/wp2/3/wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("1", false);
                this.transform.Find("bg/6/wp2/4").GetComponent<Button>().onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("1014");
                });
                this.transform.Find("bg/6/wp2/4/wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("1014", false);
                // Only tier 0 builds yanLongData here, giving showFireDragonInfo its name, race,
                // stats and skill list without a server call.
                this.yanLongData = new JsonData();
                this.yanLongData["id"] = "40";
                this.yanLongData["name"] = "炎龙";
                this.yanLongData["level"] = "1";
                this.yanLongData["zhongzu"] = "龙族";
                this.yanLongData["desc"] = "炎龙浑身被火红的鳞片所包裹，这条巨龙无时无刻不散发出令人窒息的气魄，这种气息远在千里之外的人依然可以清楚的嗅到，因为那张血盆大口中淌出的不是唾液，而是滚烫的岩浆。";
                this.yanLongData["liliang"] = "67";
                this.yanLongData["minjie"] = "53";
                this.yanLongData["moli"] = "41";
                this.yanLongData["liliangAdd"] = "3-5";
                this.yanLongData["minjieAdd"] = "0.5-1";
                this.yanLongData["moliAdd"] = "4-5";
                // The leading '|' makes Split return an empty first element, which
                // showFireDragonInfo skips by starting at index 1.
                this.yanLongData["Skills"] = "|34|18|182|49|65";
                num2 = num;
                num3 = 6;
                break;
            case 1:
                num = ((12 - AppGlobal.UM.chongzhiRMB >= 0) ? (12 - AppGlobal.UM.chongzhiRMB) : 0);
                this.transform.Find("bg/12").gameObject.SetActive(true);
                this.transform.Find("bg/12/wp2/1").GetComponent<Button>().onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("2009");
                });
                this.transform.Find("bg/12/wp2/1/wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("2009", false);
                this.transform.Find("bg/12/wp2/2").GetComponent<Button>().onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("13");
                });
                this.transform.Find("bg/12/wp2/2/wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("13", false);
                this.transform.Find("bg/12/wp2/3").GetComponent<Button>().onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("1");
                });
                this.transform.Find("bg/12/wp2/3/wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("1", false);
                this.transform.Find("bg/12/wp2/4").GetComponent<Button>().onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("1014");
                });
                this.transform.Find("bg/12/wp2/4/wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("1014", false);
                num2 = num;
                num3 = 12;
                break;
            case 2:
                num = ((36 - AppGlobal.UM.chongzhiRMB >= 0) ? (36 - AppGlobal.UM.chongzhiRMB) : 0);
                this.transform.Find("bg/36").gameObject.SetActive(true);
                this.transform.Find("bg/36/wp2/1").GetComponent<Button>().onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("2009");
                });
                this.transform.Find("bg/36/wp2/1/wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("2009", false);
                this.transform.Find("bg/36/wp2/2").GetComponent<Button>().onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("13");
                });
                this.transform.Find("bg/36/wp2/2/wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("13", false);
                this.transform.Find("bg/36/wp2/3").GetComponent<Button>().onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("1");
                });
                this.transform.Find("bg/36/wp2/3/wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("1", false);
                this.transform.Find("bg/36/wp2/4").GetComponent<Button>().onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("1014");
                });
                this.transform.Find("bg/36/wp2/4/wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("1014", false);
                num2 = num;
                num3 = 36;
                break;
            case 3:
                // The 88 group follows the same pattern as the lower tiers but with a different
                // target and item ids.
                num = ((88 - AppGlobal.UM.chongzhiRMB >= 0) ? (88 - AppGlobal.UM.chongzhiRMB) : 0);
                this.transform.Find("bg/88").gameObject.SetActive(true);
                this.transform.Find("bg/88/wp2/1").GetComponent<Button>().onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("2013");
                });
                this.transform.Find("bg/88/wp2/1/wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("2013", false);
                this.transform.Find("bg/88/wp2/2").GetComponent<Button>().onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("13");
                });
                this.transform.Find("bg/88/wp2/2/wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("13", false);
                this.transform.Find("bg/88/wp2/3").GetComponent<Button>().onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("7");
                });
                this.transform.Find("bg/88/wp2/3/wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("7", false);
                this.transform.Find("bg/88/wp2/4").GetComponent<Button>().onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("7100");
                });
                this.transform.Find("bg/88/wp2/4/wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("7100", false);
                num2 = num;
                num3 = 88;
                break;
        }
        this.jindu.text = "还需充值:<color=#FFCE00FF>" + num2 + "元</color>";
        Debug.Log("max=" + num3);
        Debug.Log("money=" + num2);
        // The difference is cast to float before dividing, so the ratio is not lost to integer
        // division.
        this.slider.value = (float)(num3 - num2) / num3;
        Debug.Log("slider.value=" + this.slider.value);
    }

    /// <summary>
    /// Displays whatever yanLongData holds at the moment; init fills it only for tier 0.
    /// </summary>
    public void showYanLong()
    {
        this.showFireDragonInfo();
    }

    /// <summary>
    /// Scans the data array for the entry whose id is "40", stores it as yanLongData and shows it;
    /// when no entry matches, nothing is shown.
    /// </summary>
    private void DragonInfoResult(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        JsonData jsonData = jd["data"];
        for (int i = 0; i < jsonData.Count; i++)
        {
            if (((JsonData)jsonData[i]["id"]).ToString().Equals("40"))
            {
                this.yanLongData = jsonData[i];
                this.showFireDragonInfo();
                break;
            }
        }
    }

    private void showFireDragonInfo()
    {
        AppGlobal.UM.setActiveForAnim(this.monInfoGm, true, 0f, true, true);
        this.infoModel.overrideSprite = JhUtils.getMonseterModel(((JsonData)this.yanLongData["id"]).ToString());
        this.infoModel.SetNativeSize();
        this.infoName.text = ((JsonData)this.yanLongData["name"]).ToString();
        this.infoLevel.text = "等级:" + ((JsonData)this.yanLongData["level"]).ToString();
        // The rating image comes from the fixed value 18.5, not from yanLongData.
        this.pingjia.overrideSprite = JhDataInfo.getMosPjImg(18.5f);
        // GetZhongZuIndex is 1-based, so 1 is subtracted before indexing Sp1 and Sp2; 龙族 maps to 7
        // and so to element 6.
        this.zhongzuImg.overrideSprite = this.Sp1[this.GetZhongZuIndex(((JsonData)this.yanLongData["zhongzu"]).ToString()) - 1];
        this.zhongzuName.overrideSprite = this.Sp2[this.GetZhongZuIndex(((JsonData)this.yanLongData["zhongzu"]).ToString()) - 1];
        // Each stat shows its base value with its growth range in brackets, e.g. 67 (3-5) for the
        // locally built record.
        this.infoAtt.text = string.Concat(new object[]
        {
            "力量：",
            this.yanLongData["liliang"],
            " (",
            this.yanLongData["liliangAdd"],
            ")\n敏捷：",
            this.yanLongData["minjie"],
            " (",
            this.yanLongData["minjieAdd"],
            ")\n魔力：",
            this.yanLongData["moli"],
            " (",
            this.yanLongData["moliAdd"],
            ")"
        });
        string[] array = ((JsonData)this.yanLongData["Skills"]).ToString().Split(new char[]
        {
            '|'
        });
        // Every slot is reset to mask with a null skid first, so slots past the new skill count
        // keep no skill from an earlier display.
        for (int i = 0; i < this.skPrentGm.childCount; i++)
        {
            this.skPrentGm.GetChild(i).GetChild(0).GetComponent<Image>().overrideSprite = this.mask;
            this.skPrentGm.GetChild(i).GetComponent<PKCanMoInfoDown>().skid = null;
        }
        if (array.Length > 1)
        {
            // Index 0 is the empty part before the leading '|', so skill i goes into slot i-1, and
            // the break at i > 10 places at most ten skills.
            for (int i = 1; i < array.Length; i++)
            {
                if (i > 10)
                {
                    break;
                }
                // Negative ids are made positive before the lookup, so "-34" and "34" read the
                // same UserInfoJH.Skills entry.
                array[i] = Mathf.Abs(int.Parse(array[i])).ToString();
                this.skPrentGm.GetChild(i - 1).GetChild(0).GetComponent<Image>().overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[array[i]].id);
                this.skPrentGm.GetChild(i - 1).GetComponent<PKCanMoInfoDown>().skid = UserInfoJH.Skills[array[i]].id;
            }
        }
    }

    /// <summary>
    /// Maps a race name to a 1-based index in the same order as the name array in
    /// UserScript.clickJiaoHuanZz; an unknown name returns 0.
    /// </summary>
    public int GetZhongZuIndex(string ZhongZu)
    {
        switch (ZhongZu)
        {
            case "亡灵":
                return 1;
            case "兽族":
                return 2;
            case "娜迦":
                return 3;
            case "巨岩":
                return 4;
            case "普通":
                return 5;
            case "精灵":
                return 6;
            case "龙族":
                return 7;
        }
        return 0;
    }
}
