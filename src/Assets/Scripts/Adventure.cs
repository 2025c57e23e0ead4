/*
 * Drives the adventure map screen. openLevel switches from the map list to one map's stage page,
 * refreshes its title, description, star total and effect, and asks the server for that map's
 * star-reward and egg state. Map positions are zero-based here, while stage numbers and
 * GetSumStar's map argument are one-based, so several calls add or subtract one. Each server reply
 * goes to an HttpUtil resultHandler callback that closes the loading indicator, stops on a network
 * error, null JSON or a state other than "1", and otherwise updates the UI. openMaps returns to
 * the map list and destroys the spawned effects.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;

public class Adventure : MonoBehaviour
{
    /// <summary>
    /// Map names by zero-based map index. openLevel's lock message and ReshMapName index into it,
    /// so it needs an entry for every page in levelList.
    /// </summary>
    public static string[] MAPS = { "诺森德", "达拉然", "潮汐滩涂", "边缘之地", "瘟疫丛林", "白杨谷", "寒域" };
    public Text DesTxt;//关卡描述
    public GameObject maps;
    public Button RewardBt;
    public GameObject rewardPanel;
    public GameObject getRewardItem;

    /// <summary>
    /// Rich-text descriptions shown by showdes, indexed by the same zero-based map index as MAPS.
    /// </summary>
    private string[] Des = {"<size=30>可产出：\nC级道具 普通细胞\n\n可遇到稀有生物：\n【死亡骑士】\n【诺姆】\n【战锤】</size>",
        "<size=30>可产出：\nC级道具，极小概率B级道具，普通细胞\n\n可能遇到稀有生物:\n【炎龙】\n【火焰领主】\n【飓狼】\n【荒原野兽】</size>",
        "<size=30>可产出：\nC级道具，小概率B级道具，细胞\n\n可能遇到稀有生物:\n【伊泽拉】\n【幻影猎手】\n<color=#FFF6BBFF>【罗格咆哮】</color></size>",
        "<size=30>可产出：\nC级道具，小概率B级道具,极小概率A级道具，细胞\n\n可能遇到稀有生物:\n【战争古树】\n【悟森】</size>",
        "<size=30>可产出：\nC级道具，小概率B级道具,极小概率A级道具，细胞\n\n可能遇到稀有生物:\n【月魔】\n【魔剑☆雷吼】</size>",
        "可产出：\nC级道具，小概率B级道具,极小概率A级道具，细胞\n\n可能遇到稀有生物：\n【冰晶石魔】\n【波塞冬】\n【章鱼法师】\n【变体海元素】\n【符文岩龙】\n【海灵】\n【狮鹫】",
        "<size=30>可产出：\nC级道具，小概率B级道具,极小概率A级道具，细胞\n\n可能遇到稀有生物:\n【木灵】\n【源生之力】</size>"
    };

    public LevelDifficulty levelDifficulty;
    /// <summary>
    /// Zero-based index of the map whose page is open. ReshMapSumStar adds one to turn it into the
    /// map number that GetSumStar expects.
    /// </summary>
    public int openMap;
    [HideInInspector]
    public GameObject currentLevel;
    /// <summary>
    /// Stage pages by zero-based map index.
    /// </summary>
    public List<GameObject> levelList;
    /// <summary>
    /// One effect prefab per zero-based map index. ReshMapEffect spawns it under effectParent, and
    /// openMaps destroys everything there.
    /// </summary>
    public GameObject[] mapEffects;
    public Transform effectParent;

    public Text TiLi;
    public GameObject starAward;
    public GameObject LightAward;
    /// <summary>
    /// Egg object of the open map's page. Each openLevel call looks it up again, and the server
    /// replies show or hide it.
    /// </summary>
    GameObject eggGM;//神秘宠物

    public Sprite getOverAward;



    void updateTiLi()
    {
        // Shown as current/max, for example 35/120.
        TiLi.text = AppGlobal.UM.TiLi + "/" + AppGlobal.UM.maxTiLi;
    }
    //显示难度描述
    void showdes(int mapIndex)
    {
        // mapIndex is the zero-based map index passed on by ReshMapName.
        DesTxt.text = Des[mapIndex];
    }
    void Awake()
    {

        // Subscribes first and then paints once, so the label is right before the first event
        // fires.
        AppGlobal.UM.updateTiLiEvt += updateTiLi;
        updateTiLi();
    }

    void RewardForMapCheck(int mapNum)
    {
        // The egg stays hidden until the reply reports eggLq as "0".
        eggGM.gameObject.SetActive(false);
        WWWForm wwwForm = new WWWForm();
        HttpUtil httpUtil = new HttpUtil();
        // mapId carries the zero-based map index, encrypted with AppGlobal.MMKey.
        wwwForm.AddField("mapId", JHCodeUtil.Encrypt(mapNum.ToString(), AppGlobal.MMKey));
        httpUtil.resultHandler += GetStarRewardResult2;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getMapStarJlInfo, wwwForm);
    }
    /// <summary>
    /// Reply to RewardForMapCheck. Besides setting the badges, it stores dbCt as a string in
    /// CanFignt and decides whether the egg shows.
    /// </summary>
    void GetStarRewardResult2(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        AppGlobal.UM.CanFignt = jd["dbCt"].ToString();
        // Badges show when at least one of the three tiers is unclaimed, whatever the current star
        // total.
        if (checkLq(jd))
        {
            starAward.gameObject.SetActive(true);
            LightAward.gameObject.SetActive(true);
        }
        else
        {
            starAward.gameObject.SetActive(false);
            LightAward.gameObject.SetActive(false);
        }
        if (jd["eggLq"].ToString() == "0")
        {
            eggGM.gameObject.SetActive(true);

        }

    }
    /// <summary>
    /// Returns true if any of lq10, lq20 or lq30 in data reads 0. For example lq10=1, lq20=0,
    /// lq30=1 gives true, and all three at 1 give false.
    /// </summary>
    bool checkLq(JsonData jd)
    {
        JsonData data = jd["data"];
        bool canLq = false;
        for (int i = 10; i <= 30; i += 10)
        {
            int lq = JHJsonUtils.optionInt(data, "lq" + i);
            if (lq == 0)
            {
                canLq = true;
            }
        }
        return canLq;//如果奖励没领取 true.领取了 false
    }
    public void WishClick()
    {
        AppGlobal.UM.diamondExchangeUICtrl.openDialog("1003", null, null);
    }

    public void openLevel(int level)
    {
        // Callers pass a one-based map number. From here on, level is the zero-based index into
        // lv, levelList, MAPS and mapEffects.
        level -= 1;
        eggGM = transform.GetComponent<MaoXianControl>().lv[level].Find("Egg").gameObject;
        int tempLevel = level;
        Button btn = eggGM.GetComponent<Button>();
        // Clearing first keeps repeated opens from stacking listeners. The listener captures the
        // copy tempLevel.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(delegate ()
        {
            clickPetEgg(tempLevel);
        });
        // This is the highest open map index: maoxianLevel / 10, minus one on an exact multiple of
        // ten. maoxianLevel 20 gives 1, so maps 0 and 1 are open; 21 gives 2. At 0 it stays 0, so
        // map 0 is never locked and MAPS[level - 1] is only read for level 1 or more.
        int mapNum = AppGlobal.UM.maoxianLevel / 10;
        if (AppGlobal.UM.maoxianLevel > 0 && AppGlobal.UM.maoxianLevel % 10 == 0)
        {
            mapNum--;
        }
        if (mapNum < level)
        {

            AppGlobal.UM.messageRect.showMessage("通关" + MAPS[level - 1] + "后开启");
            return;
        }
        if (currentLevel != null)
        {
            currentLevel.SetActive(false);
        }
        currentLevel = levelList[level];
        // openMap must be set before ReshMapSumStar, which reads it.
        openMap = level;
        gameObject.SetActive(true);

        ReshMapSumStar();
        ReshMapName(level);
        ReshMapEffect(level);
        // This needs eggGM from above, because it hides the egg before posting.
        RewardForMapCheck(level);
        AppGlobal.UM.setActiveForAnim(currentLevel, true, 0, true, true);
        AppGlobal.UM.setActiveForAnim(maps, false);

        levelDifficulty.ReshLevelDifficlty(this);
        RewardBt.onClick.RemoveAllListeners();
        // The listener captures the zero-based level. It hides both badges, then requests the data
        // that fills rewardPanel.
        RewardBt.onClick.AddListener(delegate()
        {
            starAward.gameObject.SetActive(false);
            LightAward.gameObject.SetActive(false);
            RewardForMap(level);
        });
    }

    public void clickPetEgg(int mapNum)
    {
        // mapNum is zero-based, and (maoxianLevel - 1) / 10 is the map index of the current stage.
        // The egg can be claimed only once that index is past mapNum. For mapNum 0, maoxianLevel
        // 11 gives index 1 and sends the request, while 10 gives 0 and shows the hint instead.
        int mapIndex = (AppGlobal.UM.maoxianLevel - 1) / 10;

        if (mapIndex >= (mapNum + 1))
        {
            WWWForm wWWForm = new WWWForm();
            AppGlobal.UM.loding.showLoding();
            HttpUtil httpUtil = new HttpUtil();
            // Unlike the star-reward requests, this one sends the one-based map number.
            wWWForm.AddField("mapId", JHCodeUtil.Encrypt((mapNum + 1).ToString(), AppGlobal.MMKey));
            httpUtil.resultHandler += agg_result;
            httpUtil.post(AppGlobal.SERVER_IP + ServerAction.mxFuHuaAgg, wWWForm);
        }
        else
        {
            List<TalkContentModel> talks = new List<TalkContentModel>();
            talks.Add(new TalkContentModel()
            {
                nickName = "洛怡",
                content = "通过本章第十关后即可获得一只神秘生物哦！",
                headId = 145.ToString(),
                isLeft = false
            });


            AppGlobal.UM.TK.startTk(talks, null);
        }


    }

    /// <summary>
    /// Reply to clickPetEgg. On success it hides the egg, adds the monster from newMos locally, and
    /// passes that monster's mid and name to the result animation.
    /// </summary>
    void agg_result(WWW www, JsonData jd)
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

        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

            Debug.Log("json空的");
            return;
        }

        eggGM.SetActive(false);
        JHDataTools.addUsMonster(jd["newMos"]);
        loadEggPanel(jd["newMos"]["mid"].ToString(), jd["newMos"]["name"].ToString());

    }
    void loadEggPanel(string mosID, string name)
    {

        // The prefab is loaded from Resources on each call. It is parented with worldPositionStays
        // false so it keeps its prefab layout under Window/NamalTools.
        PetEggControl petEggPanel = Instantiate(Resources.Load<PetEggControl>("dialog/eggResult"));
        petEggPanel.gameObject.transform.SetParent(GameObject.Find("Window/NamalTools").transform, false);
        petEggPanel.initEggPanelAnim(mosID, name);
        Debug.Log(mosID);
    }

    public void openMaps()
    {
        maps.SetActive(true);
        AppGlobal.UM.setActiveForAnim(maps, true, 0, true, true);
        AppGlobal.UM.setActiveForAnim(gameObject, false, 0.3f);
        // Destroy is deferred to the end of the frame, so childCount and GetChild(i) stay stable
        // while the loop runs and every spawned effect is reached.
        for (int i = 0; i < effectParent.childCount; i++)
        {
            Destroy(effectParent.GetChild(i).gameObject);
        }
    }
    void ReshMapEffect(int mapNum)
    {
        // This adds to effectParent without clearing it; openMaps is what removes earlier effects.
        Instantiate(mapEffects[mapNum], effectParent);
    }

    void RewardForMap(int mapNum)
    {
        WWWForm wwwForm = new WWWForm();
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        // Same endpoint as RewardForMapCheck, but here GetStarRewardResult builds and opens
        // rewardPanel instead of setting badges.
        wwwForm.AddField("mapId", JHCodeUtil.Encrypt(mapNum.ToString(), AppGlobal.MMKey));
        httpUtil.resultHandler += GetStarRewardResult;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getMapStarJlInfo, wwwForm);
    }

    void GetStarRewardResult(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        refreshUI(jd);
        rewardPanel.SetActive(true);

    }
    void refreshUI(JsonData jd)
    {
        JsonData data = jd["data"];
        //情况面板
        Transform content = rewardPanel.transform.Find("Bg/Black/GetRewardItem/content");
        foreach (Transform item in content)
        {
            Destroy(item.gameObject);
        }
        // The reply's mapId is parsed with int.Parse, and GetSumStar treats it as a one-based map
        // number.
        string mapID = JHJsonUtils.optionString(data, "mapId");
        rewardPanel.transform.Find("Bg/StarSum").GetComponent<Text>().text = GetSumStar(int.Parse(mapID)).ToString();
        //生产宝箱
        for (int i = 10; i <= 30; i += 10)
        {

            GameObject obj = Instantiate(getRewardItem);
            obj.transform.SetParent(content, false);
            // Four icon slots, one per child of RewardImagePanel. All of them stay hidden until a
            // reward entry fills them.
            Image[] images = new Image[4];
            for (int j = 0; j < obj.transform.Find("RewardImagePanel").childCount; j++)
            {
                images[j] = obj.transform.Find("RewardImagePanel").GetChild(j).GetComponent<Image>();
                images[j].gameObject.SetActive(false);


            }
            Button getRewardBt = obj.transform.Find("GetBt").GetComponent<Button>();

            // With too few stars the button gets the getOverAward sprite and a grey label. An
            // unclaimed tier still gets a listener below, and that listener checks the stars again
            // on click.
            if (GetSumStar(int.Parse(mapID)) < i)
            {
                getRewardBt.GetComponent<Image>().overrideSprite = getOverAward;
                getRewardBt.GetComponentInChildren<Text>().text = "<color=#B2B1B2FF>未满足</color>";

            }
            obj.transform.Find("TipsBlack/tips (1)").GetComponent<Text>().text = "" + i;
            // star10, star20 and star30 hold entries split by '|', each written as id*count. For
            // example "a*2|b*5" shows two icons labelled ×2 and ×5. Entries without '*' are
            // skipped, and no more entries are read than there are slots.
            string wpStr = JHJsonUtils.optionString(data, "star" + i);
            if (wpStr != null)
            {
                string[] wps = wpStr.Split('|');

                int length = Mathf.Min(images.Length, wps.Length);
                for (int j = 0; j < length; j++)
                {
                    // wp is declared inside the loop, so each icon's listener captures its own
                    // item id.
                    string[] wp = wps[j].Split('*');
                    if (wp.Length >= 2)
                    {

                        images[j].overrideSprite = JhUtils.getWuPiIcon(wp[0], false);
                        //点击           

                        images[j].GetComponent<Button>().onClick.AddListener(delegate ()
                        {
                            AppGlobal.UM.zhuangBeiDes.openZbInfo(wp[0]);
                        });
                        images[j].transform.Find("Text").GetComponent<Text>().text = "×" + wp[1];
                        images[j].gameObject.SetActive(true);
                    }



                }
            }
            // lq 0 means unclaimed, and the click posts the claim. Any other value marks the row
            // as claimed.
            int lq = JHJsonUtils.optionInt(data, "lq" + i);
            if (lq == 0)
            {
                // _i is the tier number 1, 2 or 3, sent as hid. The star check against _i * 10
                // runs again at click time.
                int _i = i / 10;
                getRewardBt.onClick.AddListener(delegate ()
               {
                   if (GetSumStar(int.Parse(mapID)) >= (_i) * 10)
                   {
                       WWWForm wwwForm = new WWWForm();
                       AppGlobal.UM.loding.showLoding();
                       HttpUtil httpUtil = new HttpUtil();
                       wwwForm.AddField("map", JHCodeUtil.Encrypt(mapID.ToString(), AppGlobal.MMKey));
                       wwwForm.AddField("hid", JHCodeUtil.Encrypt(_i.ToString(), AppGlobal.MMKey));
                       httpUtil.resultHandler += GetRewardOk;
                       httpUtil.post(AppGlobal.SERVER_IP + ServerAction.sureStarLq, wwwForm);
                   }
                   else
                   {
                       AppGlobal.UM.messageRect.showMessage("对不起，你的星级数不足" + (_i) * 10);
                   }
               });
            }
            else
            {
                getRewardBt.GetComponentInChildren<Text>().text = "<color=#B2B1B2FF>已领取</color>";
                // GetComponentInChildren also searches the button itself, so this reaches the
                // button's own Image if it has one.
                getRewardBt.GetComponentInChildren<Image>().overrideSprite = getOverAward;
            }
        }

    }
    /// <summary>
    /// Reply to a tier claim. It must carry the same data shape, because the panel is rebuilt from
    /// it before the items in wuPins are shown.
    /// </summary>
    void GetRewardOk(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        refreshUI(jd);
        AppGlobal.UM.wuPinJLDig.showWuPin(jd["wuPins"]);
    }
    /// <summary>
    /// 返回地图总星
    /// </summary>
    /// <returns></returns>
    public int GetSumStar(int map)
    {
        // Covers stages (map - 1) * 10 + 1 to map * 10, so map 2 sums stages 11 to 20. Stages
        // missing from userStarInfo count as 0.
        int minMap = (map - 1) * 10;
        int maxMap = map * 10;
        int sumStart = 0;
        for (int i = minMap + 1; i <= maxMap; i++)
        {
            int c = 0;
            if (UserInfoJH.userStarInfo.ContainsKey(i.ToString()))
            {
                c = UserInfoJH.userStarInfo[i.ToString()];
            }
            sumStart += c;
        }
        return sumStart;
    }


    void ReshMapName(int mapLevel)
    {
        // mapLevel is zero-based here, as in MAPS and Des.
        transform.Find("TitleBg/titleName").GetComponent<Text>().text = MAPS[mapLevel];
        showdes(mapLevel);
    }

    public void ReshMapSumStar()
    {


        // openMap is zero-based and GetSumStar one-based, hence the + 1.
        transform.Find("TitleBg/AllStart").GetComponent<Text>().text = "" + GetSumStar(openMap + 1);
    }
}
