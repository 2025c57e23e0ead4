/*
 * Drives a daily activity panel that lists tasks, totals the activity points they earned, and lets
 * the player claim per-task rewards and up to five point-threshold chests. Each time the panel is
 * shown, init fetches the task list, and hu_resultHandler builds one row per task, sets the slider
 * and digit images, and derives maxBoxNum (chests the points afford) and usLvNum (chests already
 * claimed). openBox, GetBoxReward and getHuoYueJl use those two numbers to decide whether a chest
 * claim is sent. The same component counts and lists other claimable rewards from the red-point
 * data held by HttpGetMsg, shows an egg icon from its own request, and keeps an idle-reward red
 * point from server minutes plus the local clock. Every request builds a new HttpUtil. Its
 * callback checks for a transport error, then null JSON, then state "1".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using System;
using LitJson;
using System.Collections.Generic;

public class HuoYue : MonoBehaviour
{
    /// <summary>
    /// Found once in Awake; its RiChang component is what goTask and the reward-tip buttons call to
    /// open the matching feature panel.
    /// </summary>
    GameObject riChangPanel;
    GameObject rewardTipsPanel;
    /// <summary>
    /// Parent of the rows built by ShowRewardTipsPanel; it is emptied before each rebuild and again
    /// in CloseHuoYue.
    /// </summary>
    public Transform TipsList;
    /// <summary>
    /// A single effect object that refreshEffect moves onto the next chest that can be claimed, or
    /// hides when there is none.
    /// </summary>
    public Transform canGetEffect;
    Transform window;
    /// <summary>
    /// Source of getRedPointData and of the red-point polling coroutine that RefreshReward
    /// restarts.
    /// </summary>
    HttpGetMsg HGM;

    Transform boxParent;
    /// <summary>
    /// Filled in Awake from the children of boxParent, so that parent may have at most five
    /// children or the index throws.
    /// </summary>
    Transform[] boxList = new Transform[5];
    /// <summary>
    /// Assigned from "huoYueList" by the list callback; openBox reads entry num as an item-id to
    /// count map for chest num.
    /// </summary>
    JsonData boxDataList;
    GameObject boxRewardShowPanel;
    Transform rewardParent;
    public Button wpItem;
    Text rewardText;
    Button getRewardBt;
    [HideInInspector]
    public GameObject guaJiTipImage;

    /// <summary>
    /// HatchFinish is shown when the server reports the egg as taken (lq 1 or a successful hatch),
    /// HatchOld otherwise.
    /// </summary>
    public Sprite HatchFinish, HatchOld;
    public Image HatchIcon;

    public JsonData data = new JsonData();
    /// <summary>
    /// Indexed in step with baoXiangs: entry i is the sprite for chest i when claimed or unclaimed.
    /// </summary>
    public Sprite[] opendedImgs, notOpendedImgs;
    public GameObject item;
    public GameObject getRewardItem;
    public Text rewardNum;
    public Transform itemParent;
    public Slider sl;
    /// <summary>
    /// Chest buttons; child 0 of each is a marker that refreshEffect hides for claimed chests and
    /// OnDisable shows again.
    /// </summary>
    public Button[] baoXiangs;
    /// <summary>
    /// maxBoxNum is total points divided by 30 (integer division), usLvNum the claimed chest count;
    /// GetBoxReward compares a chest index against both.
    /// </summary>
    int maxBoxNum;
    int usLvNum;
    /// <summary>
    /// Row whose claim request is in flight; lqHuoYueSinger_resultHandler relabels and moves this
    /// row.
    /// </summary>
    Transform currentBt;
    /// <summary>
    /// Hour and minute worked out by hu_guaJiresultHandler and compared with the clock in
    /// checkGuaJiLocal.
    /// </summary>
    public int[] oldGetGuaJiRewardTime = new int[2];

    /// <summary>
    /// When true, the list callback starts at most one guide step for the current adventure level
    /// and then clears it.
    /// </summary>
    public bool haveYinDao;
    /// <summary>
    /// Two digit-image sets: ShowLiveness is drawn by ShowLivenessImage2 and ShowLiveness2 by
    /// ShowLivenessImage.
    /// </summary>
    public Image[] ShowLiveness;
    public Image[] ShowLiveness2;
    public GameObject firendGm;
    public GameObject daoMuGm;
    public GameObject daTiGm;
    public GameObject huSongGm;
    public GameObject lingDiGm;
    public GameObject paiWeiGm;
    public GameObject qianCengTaGm;
    public GameObject ranshaoGm;
    public GameObject chuangZaoGm;
    public GameObject MapGm;
    public GameObject huSong;

    /// <summary>
    /// Latches once the idle red point is turned on, so checkGuaJiLocal skips its clock test from
    /// then on.
    /// </summary>
    public bool GuaJiRedOn;

    /// <summary>
    /// Caches scene objects by hierarchy path, so each path must exist when this runs. It then
    /// wires each chest child to openBox and asks the server for idle-reward data once.
    /// </summary>
    void Awake()
    {
        riChangPanel = GameObject.Find("Window/dialog/riChang");
        rewardTipsPanel = transform.Find("bg/rewardTipsPanel").gameObject;

        window = GameObject.Find("Window").transform;

        boxParent = transform.Find("bg/heshuo");
        HGM = GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>();

        boxRewardShowPanel = transform.Find("bg/BoxRewardShow").gameObject;
        rewardParent = boxRewardShowPanel.transform.Find("bg/Black/content");
        rewardText = boxRewardShowPanel.transform.Find("bg/Tip").GetComponent<Text>();
        getRewardBt = boxRewardShowPanel.transform.Find("bg/close").GetComponent<Button>();
        guaJiTipImage = transform.Find("bg/guaJiTips/RedPoint").gameObject;

        for(int i = 0; i < boxParent.childCount; i++)
        {
            boxList[i] = boxParent.GetChild(i);
            // The index is copied into a fresh local so each listener captures its own value;
            // capturing i would make every chest pass the loop's final value.
            int number = i;
            boxList[i].GetComponent<Button>().onClick.AddListener(()=> {
                openBox(number);
            });
        }
        CheckGuaJi();
    }



    #region 进入游戏时检测是否有孵化蛋（活跃度与签到各自的）
    /// <summary>
    /// 获取孵化蛋信息
    /// </summary>
    public void getFuHuaAggInFo()
    {
        HttpUtil hu = new HttpUtil();
        WWWForm data = new WWWForm();
        hu.resultHandler += new HttpUtil.ResultEvent(getFuHuaAggInFo_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getFuHuaAggInFo, data,false);
    }

    /// <summary>
    /// Only sets the egg icon; lq of 1 selects the finished sprite and any other value the
    /// unfinished one.
    /// </summary>
    private void getFuHuaAggInFo_resultHandler(WWW www, JsonData jd)
    {
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
        }
        else if (jd["state"].ToString() == "1")//成功
        {
            int lq = JHJsonUtils.optionInt(jd ,"lq");//是否领取 0，1
            if (lq== 1)
            {
                HatchIcon.overrideSprite = HatchFinish;
            }
            else
            {
                HatchIcon.overrideSprite = HatchOld;
            }
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }

    }
    #endregion

    #region 开取孵化蛋

    /// <summary>
    /// Shows the loading overlay, which agg_result closes before checking anything else, so the
    /// overlay is also removed on failure.
    /// </summary>
    public void fuHuaEggClick()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm data = new WWWForm();
        hu.resultHandler += new HttpUtil.ResultEvent(agg_result);
        hu.post(AppGlobal.SERVER_IP + ServerAction.fuHuaAgg, data,false);
    }

    private void agg_result(WWW www, JsonData jd)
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
        }
        else
        {
            // The server message is shown whatever the state; only state "1" adds the monster and
            // opens the egg result.
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            if (jd["state"].ToString() == "1")//成功
            {
                // The new monster is added to local data before the result panel is built from its
                // mid and name.
                JHDataTools.addUsMonster(jd["newMos"]);
                loadEggPanel(jd["newMos"]["mid"].ToString(), jd["newMos"]["name"].ToString());
                HatchIcon.overrideSprite = HatchFinish;
            }
            
        }
    }
    /// <summary>
    /// 福利蛋
    /// </summary>
    /// <param name="mosID">Mos identifier.</param>
    /// <param name="name">Name.</param>
    private void loadEggPanel(string mosID, string name)
    {
        // Loads the egg result prefab, places it under the dialog root without keeping world
        // position, and starts its animation with the id and name.
        PetEggControl g = Instantiate(Resources.Load<PetEggControl>("dialog/eggResult"));
        g.gameObject.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        g.initEggPanelAnim(mosID, name);
        Debug.Log(mosID);
    }

    #endregion


    /// <summary>
    /// Runs every time the panel is shown, so the egg icon, task rows, badge and idle red point are
    /// refreshed on each opening.
    /// </summary>
    void OnEnable()
    {
        getFuHuaAggInFo();

        // Old rows are removed because init builds a new set. Destroy takes effect at frame end,
        // so childCount stays fixed while this loop runs.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }
        init();
        // The badge shows how many reward categories are claimable, and its parent is hidden when
        // the count is zero.
        rewardNum.text = ChackRewardNum().ToString();
        if(ChackRewardNum() <= 0)
        {
            rewardNum.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            rewardNum.transform.parent.gameObject.SetActive(true);
        }
        // The local idle-time check runs three seconds later, giving CheckGuaJi's response time to
        // fill oldGetGuaJiRewardTime first.
        Invoke("checkGuaJiLocal",3);
    }

    /// <summary>
    /// Clears the rows and puts every chest back to the unclaimed sprite with its marker shown, so
    /// the next list response starts from that look.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }
        for(int i = 0; i < baoXiangs.Length; i++)
        {
            baoXiangs[i].GetComponent<Image>().overrideSprite = notOpendedImgs[i];
            baoXiangs[i].transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    //初始化
    void init()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm data = new WWWForm();
        hu.resultHandler += new HttpUtil.ResultEvent(hu_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getHuoYueList, data,false);
    }

    /// <summary>
    /// A transport error or null JSON closes the panel itself. A non-success state only shows the
    /// server message and leaves the panel open.
    /// </summary>
    void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            gameObject.SetActive(false);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            gameObject.SetActive(false);
        }
        else
        {
            if (jd["state"].ToString() == "1")//成功
            {
                JsonData dataArr = jd["data"];
                JsonData lqArrs = jd["lqArrs"];
                int totalHuoYue = 0;
                List<Transform> lingquList = new List<Transform>();
                // Rows are built from the last task to the first. Claimable rows are then pulled
                // to the top one by one, so the task with the lowest index ends up first; for
                // example tasks 3 then 1 give the order 1, 3.
                for(int i = dataArr.Count - 1; i >= 0; i --)
                {
                    Transform go = Instantiate(item).transform;
                    go.SetParent(itemParent, false);
                    go.Find("title").GetComponent<Text>().text = dataArr[i]["des"].ToString();
                    go.Find("border/ct").GetComponent<Text>().text = "×" + dataArr[i]["jinBi"].ToString();
                    // maxCt goes through int.Parse, so a missing or non-numeric value throws here.
                    int ct =JHJsonUtils.optionInt(dataArr[i] ,"ct");
                    int maxCt = int.Parse(dataArr[i]["maxCt"].ToString());
                    // Each task adds count times its per-completion points; for example ct 2 and
                    // addHuoYue 5 add 10.
                    totalHuoYue += (ct * JHJsonUtils.optionInt(dataArr[i],"addHuoYue"));
                    go.Find("jindu").GetComponent<Text>().text = dataArr[i]["ct"] + "/" + dataArr[i]["maxCt"];
                    go.Find("addHuoYue").GetComponent<Text>().text = dataArr[i]["addHuoYue"].ToString();
                    string  type = dataArr[i]["evtName"].ToString();
                    // An unfinished task gets a button that routes to the task's feature. type is
                    // declared inside the loop, so each lambda keeps its own value.
                    if (ct<maxCt)  //去做
                    {
                        Button bt = go.Find("bt").GetComponent<Button>();
                        bt.onClick.AddListener(() => goTask(type));
                    }
                    else  //可领取
                    {
                        bool lingqu = false;
                        // A finished task counts as claimed when any lqArrs entry has the same
                        // hyType; otherwise it becomes a claim button.
                        for(int j = 0; j < lqArrs.Count; j ++)
                        {
                            if(lqArrs[j]["hyType"].ToString() == type)
                            {
                                lingqu = true;
                                break;
                            }
                        }
                        if (lingqu) //领取
                        {
                            lingquList.Add(go);
                            go.Find("bt").GetChild(0).GetComponent<Text>().text = "<color=#B1B1B1FF>已领取</color>";
                            go.Find("bt").GetChild(1).gameObject.SetActive(false);
                        }
                        else
                        {
                            go.transform.SetAsFirstSibling();
                            Transform bt = go.Find("bt");
                            bt.GetChild(0).GetComponent<Text>().text = "<color=#FFF5BBFF>可领取</color>";
                            bt.GetChild(1).gameObject.SetActive(true);
                            Button button = go.Find("bt").GetComponent<Button>();
                            // The row itself is passed along so the callback can relabel and move
                            // exactly this row.
                            button.onClick.AddListener(() => lQhuoYue(type, go));
                        }
                    }
                }
                // Claimed rows are sent to the bottom in collection order, which is descending
                // task index, so the last one moved (lowest index) ends up at the very end.
                for(int i = 0; i < lingquList.Count; i ++)
                {
                    lingquList[i].SetAsLastSibling();
                }

                sl.value = totalHuoYue;
                // Both digit sets show the same total; the two helpers differ only in which image
                // slots they fill.
                ShowLivenessImage2 (totalHuoYue, ShowLiveness);
                ShowLivenessImage (totalHuoYue, ShowLiveness2);

                int usLv = int.Parse(jd["usLv"].ToString());

                boxDataList = jd["huoYueList"];

                // usLv is the number of claimed chests and indexes baoXiangs, so it must not
                // exceed the number of chest buttons.
                for(int i = 0; i < usLv; i ++)
                {
                    baoXiangs[i].GetComponent<Image>().overrideSprite = opendedImgs[i];
                }

                // Every full 30 points unlocks one chest; for example 95 points gives 3.
                maxBoxNum = totalHuoYue / 30;
                usLvNum = usLv;
                refreshEffect(usLv, maxBoxNum);

                // Each guide step belongs to one adventure level (12, 14 or 15), and clearing
                // haveYinDao means only the first matching list response starts it.
                if (AppGlobal.UM.maoxianLevel == 12 && haveYinDao == true)
                {
                    haveYinDao = false;
                    AppGlobal.UM.newPlayerGuide.huoYueStart();
                }
                if (AppGlobal.UM.maoxianLevel == 14 && haveYinDao == true)
                {
                    haveYinDao = false;
                    AppGlobal.UM.newPlayerGuide.RenWu2Nd();
                }
                if (AppGlobal.UM.maoxianLevel == 15 && haveYinDao == true)
                {
                    haveYinDao = false;
                    AppGlobal.UM.newPlayerGuide.RenWu3rd();
                }
            }
            else
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            }
        }
    }

    /// <summary>
    ///领取活跃度奖励
    /// </summary>
    void lQhuoYue(string type, Transform t)
    {
        currentBt = t;
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm data = new WWWForm();

        //活跃度类型
        data.AddField("typeId", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));

        hu.resultHandler += new HttpUtil.ResultEvent(lqHuoYueSinger_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.lqHuoYueSinger, data,false);
    }

    /// <summary>
    /// 领取活跃度奖励-回调
    /// </summary>
    /// <param name="www">Www.</param>
    /// <param name="jd">Jd.</param>
    void lqHuoYueSinger_resultHandler(WWW www, JsonData jd)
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
        }
        else
        {
            // The server message is shown on every non-null reply; on success the row turns grey,
            // moves to the bottom, and the gains are added to the displayed totals.
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            if (jd["state"].ToString() == "1")//成功
            {
                AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_god, false);

                currentBt.Find("bt").GetChild(0).GetComponent<Text>().text = "<color=#B1B1B1FF>已领取</color>";
                currentBt.Find("bt").GetChild(1).gameObject.SetActive(false);

                currentBt.SetAsLastSibling();

                // Coins and reputation are held as text, so each is parsed, added to and written
                // back; for example "120" plus an adJb of 30 gives "150".
                AppGlobal.UM.jinBi.text = (int.Parse(AppGlobal.UM.jinBi.text)+int.Parse(jd["adJb"].ToString())).ToString();
                AppGlobal.UM.mingWang = (int.Parse(AppGlobal.UM.mingWang) + int.Parse(jd["admw"].ToString())).ToString();
            }
        }
    }

    //前往每日活动任务
    void goTask(string type)
    {
        // The panel is hidden before any routing, so a type with no case here just closes the
        // panel.
        gameObject.SetActive(false);
        AppGlobal.UM.setParent(GameObject.Find("Window/dialog").transform);
        // Some types open a panel through RiChang or setActiveForAnim. Some only show a hint, and
        // the three tribe types all open the same buluo prefab with different hints.
        switch (type)
        {
            case "daoMu":
                riChangPanel.GetComponent<RiChang>().openDaoMu (daoMuGm);
                break;
            case "daTi":
                riChangPanel.GetComponent<RiChang>().openDaTi (daTiGm);
                break;
            case "huSong":
                riChangPanel.GetComponent<RiChang>().openHuSongCaiBao (huSongGm);
                break;
            case "lingDi":
                riChangPanel.GetComponent<RiChang>().openLingDi (lingDiGm);
                break;
            case "paiWei":
                riChangPanel.GetComponent<RiChang>().openPaiWei (paiWeiGm);
                break;
            case "qianCengTa":
                riChangPanel.GetComponent<RiChang>().openQianCeng (qianCengTaGm);
                break;
            case "ranShaoJunTuan":
                riChangPanel.GetComponent<RiChang>().opeRanShao (ranshaoGm);
                break;
            case "tongLing":
                riChangPanel.GetComponent<RiChang>().opeTongLing("dialog/tongling");
                break;
            case "yiYu":
                AppGlobal.UM.messageRect.showMessage("每个整点会在随机地图刷新异域使者,击败他们即可获得奖励！");
            break;
            case "firendPk":
                AppGlobal.UM.setActiveForAnim(firendGm, true, 0, true,true);
                break;
            case "chuangZao":
                AppGlobal.UM.setActiveForAnim(chuangZaoGm, true, 0, true,true);
                break;
            case "maoXian":
                AppGlobal.UM.setActiveForAnim(MapGm, true, 0, true,true);
                break;
            case "moShou":
                riChangPanel.GetComponent<RiChang>().opeMoShou("dialog/sgjuntuan");
                break;
            case "qiangHuSong":
                riChangPanel.GetComponent<RiChang>().openHuSongCaiBao(huSong);
                break;
            case "qiangZiYuan":
                GameObject guanggao = Instantiate(Resources.Load<GameObject>("dialog/buluo"));
                guanggao.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
                AppGlobal.UM.messageRect.showMessage("加入部落后,选择【资源攻占】，抢夺其他部落玩家！从而完成任务！");
                break;
            case "juanXian":
                GameObject buluo = Instantiate(Resources.Load<GameObject>("dialog/buluo"));
                buluo.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
                AppGlobal.UM.messageRect.showMessage("加入部落后,选择【建设】，即可进入建设面板进行建设！从而完成任务！");
                break;
            case "blBoss":
                GameObject bluo = Instantiate(Resources.Load<GameObject>("dialog/buluo"));
                bluo.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
                AppGlobal.UM.messageRect.showMessage("加入部落后,选择【部落BOSS】，挑战后！即可完成任务！");
                break;
            case "SmallGame":
                AppGlobal.UM.messageRect.showMessage("每个冒险地图都有一款特别游戏的小游戏，去试一试吧！");
                break;
            case  "yanJiu":
                GameObject Research = Instantiate(Resources.Load<GameObject>("dialog/xiBaoResearch"));
                Research.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
                break ;
        }

    }

    //刷新宝箱特效
    void refreshEffect(int haveLv, int maxLv)
    {
        // Every marker is shown first, then the first haveLv are hidden, so claimed chests lose
        // their marker.
        for(int i = 0; i < baoXiangs.Length; i ++)
        {
            baoXiangs[i].transform.GetChild(0).gameObject.SetActive(true);
        }

        if(haveLv != 0)
        {
            for (int i = 0; i < haveLv; i++)
            {
                baoXiangs[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }

        // Both counts are capped at five chests. When maxLv is above haveLv after the cap, haveLv
        // is at most 4, so boxList[haveLv] stays in range.
        if(maxLv >= 5)
        {
            maxLv = 5;
        }
        if(haveLv >= 5)
        {
            haveLv = 5;
        }
        
        // The effect marks the first unclaimed chest when it is affordable; for example haveLv 2
        // and maxLv 4 place it on the third chest.
        if (maxLv > haveLv)
        {
            canGetEffect.gameObject.SetActive(true);
            canGetEffect.SetParent(boxList[haveLv],false);
        }
        else
        {
            canGetEffect.gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// 打开宝箱
    /// </summary>
    /// <param name="num"></param>
    public void openBox(int num)
    {
        // The reward panel opens even when no chest data has arrived; its contents are filled only
        // when boxDataList has entries.
        boxRewardShowPanel.SetActive(true);
        if(boxDataList.Count > 0)
        {
            // The title shows the chest's point threshold; for example num 2 gives "90活跃度宝箱奖励".
            rewardText.text = (num + 1) * 30 + "活跃度宝箱奖励";
            JsonData dic = boxDataList[num];

            // The chest entry is read as a map of item id to count, and one clickable icon is made
            // per pair.
            IDictionary idc = dic;
            foreach (object wpid in idc.Keys)
            {
                string id = wpid.ToString();
                string wpCount = idc[wpid].ToString();
                Button item = Instantiate(wpItem);
                item.transform.SetParent(rewardParent, false);
                item.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(id, false);
                item.transform.Find("Num").GetComponent<Text>().text = wpCount;
                item.onClick.AddListener(() => AppGlobal.UM.zhuangBeiDes.openZbInfo(id));
            }
            // Old listeners are removed so the close button claims only the chest opened most
            // recently.
            getRewardBt.onClick.RemoveAllListeners();
            getRewardBt.onClick.AddListener(() => GetBoxReward(num));
        }
    }

    void GetBoxReward(int BoxNum)
    {
        // The checks run in order. For example, with maxBoxNum 3 and usLvNum 1: chest 3 is
        // unaffordable, chest 1 is claimed, chest 0 is already taken, and chest 2 waits for chest
        // 1. Every branch closes the panel.
        if (BoxNum > maxBoxNum - 1) { AppGlobal.UM.messageRect.showMessage("对不起，你的活跃度不足，赶紧去完成任务吧！"); CloseBox(); return; }
        if (BoxNum <= maxBoxNum - 1 && BoxNum == usLvNum) { getHuoYueJl(); CloseBox(); return; }
        if (BoxNum <= usLvNum - 1) { AppGlobal.UM.messageRect.showMessage("对不起，你已领取该宝箱物品，不能重复领取"); CloseBox(); return; }
        if (BoxNum <= maxBoxNum - 1 && BoxNum > usLvNum) { AppGlobal.UM.messageRect.showMessage("你前面的宝箱还没领取呢，快去领取吧！"); CloseBox(); return; }
    }

    /// <summary>
    /// Removes the reward icons that openBox added, then closes the panel through the shared close
    /// helper.
    /// </summary>
    public void CloseBox()
    {
        for (int i = 0; i < rewardParent.childCount; i++)
        {
            Destroy(rewardParent.GetChild(i).gameObject);
        }
        AppGlobal.UM.closeGmScritp.closeGM(boxRewardShowPanel);
    }

    #region 获取活跃度宝箱奖励
    /// <summary>
    /// No chest index is sent; the server picks which chest to grant, which is why GetBoxReward
    /// only calls this for chest usLvNum.
    /// </summary>
    public void getHuoYueJl()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm data = new WWWForm();
        hu.resultHandler += new HttpUtil.ResultEvent(getHuoYueBaoXiang_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getHuoYueBaoXiang, data,false);
    }

    void getHuoYueBaoXiang_resultHandler(WWW www, JsonData jd)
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
        }
        else if (jd["state"].ToString() == "1")//成功
        {
            // On success the granted items are shown and usLvNum takes the server's new claimed
            // count. maxBoxNum is kept, so the effect moves to the next affordable chest.
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);

            int usLv = int.Parse(jd["usLv"].ToString());
            usLvNum = usLv;
            for (int i = 0; i < usLv; i++)
            {
                baoXiangs[i].GetComponent<Image>().overrideSprite = opendedImgs[i];
            }
            refreshEffect(usLv, maxBoxNum);
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }
    #endregion

    #region 回调----可领取奖励提示页面
    /// <summary>
    /// 显示可领取奖励提示页面
    /// </summary>
    public void ShowRewardTipsPanel()
    {
        rewardNum.text = ChackRewardNum().ToString();
        if (ChackRewardNum() <= 0)
        {
            rewardNum.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            rewardNum.transform.parent.gameObject.SetActive(true);
        }
        for (int i = 0; i < TipsList.childCount; i++)
        {
            Destroy(TipsList.GetChild(i).gameObject);
        }

        // Each row's button closes both panels before opening the feature. Most of them also zero
        // that key through RefreshReward so the count drops at once.
        if (JHJsonUtils.optionInt(HGM.getRedPointData ,"cJResult") > 0)
        {
            Transform item = Instantiate(getRewardItem).transform;
            item.transform.SetParent(TipsList, false);
            item.Find("Place").GetComponent<Text>().text = "可领取成就奖励";
            item.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(() => {
                CloseHuoYue();
                AppGlobal.UM.showGmScritp.showGM(window.Find("dialog/chengJiu").gameObject);
                RefreshReward("cJResult");
            });
        }

        // The welfare row only needs a non-empty hDResult collection, and its button does not zero
        // any key.
        if (JHJsonUtils.optionJson(HGM.getRedPointData ,"hDResult") != null && HGM.getRedPointData["hDResult"].Count > 0)
        {
            Transform item = Instantiate(getRewardItem).transform;
            item.transform.SetParent(TipsList, false);
            item.Find("Place").GetComponent<Text>().text = "可领取福利活动奖励";
            item.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(() => {
                CloseHuoYue();
                GameObject.Find("Window/ScenceWinowMain/LeftPanel/fuLi").GetComponent<ShowFuli>().showFuliPanel(0);
            });
        }

        if (JHJsonUtils.optionInt(HGM.getRedPointData ,"lDResult") > 0)
        {
            Transform item = Instantiate(getRewardItem).transform;
            item.transform.SetParent(TipsList, false);
            item.Find("Place").GetComponent<Text>().text = "可领取领地奖励";
            item.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(() => {
                CloseHuoYue();
                riChangPanel.GetComponent<RiChang>().openLingDi(lingDiGm);
                RefreshReward("lDResult");
            });
        }

        if(JHJsonUtils.optionInt(HGM.getRedPointData ,"hSResult")> 0)
        {
            Transform item = Instantiate(getRewardItem).transform;
            item.transform.SetParent(TipsList, false);
            item.Find("Place").GetComponent<Text>().text = "可领取护送财宝奖励";
            item.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(() =>
            {
                CloseHuoYue();
                riChangPanel.GetComponent<RiChang>().openHuSongCaiBao(huSongGm);
                RefreshReward("hSResult");
            });
        }

        if (JHJsonUtils.optionInt(HGM.getRedPointData,"xLResult") > 0)
        {
            Transform item = Instantiate(getRewardItem).transform;
            item.transform.SetParent(TipsList,false);
            item.Find("Place").GetComponent<Text>().text = "可领取新训练宠物";
            item.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(() =>
            {
                CloseHuoYue();
                AppGlobal.UM.setParent(GameObject.Find("Window/dialog").transform);
                AppGlobal.UM.instenceGm("dialog/jiaoPei");
                RefreshReward("xLResult");
            });
        }

        // The extraction row also needs a player level of at least 17, parsed from the level text.
        if (JHJsonUtils.optionInt(HGM.getRedPointData ,"jYResult")>0 && int.Parse(AppGlobal.UM.level.text) >= 17)
        {
            Transform item = Instantiate(getRewardItem).transform;
            item.transform.SetParent(TipsList, false);
            item.Find("Place").GetComponent<Text>().text = "可免费进行提取";
            item.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(() => {
                CloseHuoYue();
                GameObject.Find("Window/NamalTools/Tools").GetComponent<OpenTools>().openZhuZao();
                AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.Find("ScenceWinowMain/createMonster/MarkBG").transform);
                RefreshReward("jYResult");
            });
        }
        // The tribe wage row opens the tribe panel and clears the tribe tip marker, but does not
        // zero blgzResult.
        if (JHJsonUtils.optionInt(HGM.getRedPointData ,"blgzResult") > 0)
        {
            Transform item = Instantiate(getRewardItem).transform;
            item.transform.SetParent(TipsList, false);
            item.Find("Place").GetComponent<Text>().text = "可领取部落工资";
            item.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(() => {
                CloseHuoYue();
                AppGlobal.UM.setParent(GameObject.Find("Window/dialog").transform);
                AppGlobal.UM.instenceGm("dialog/buluo");
                AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.Find("ScenceWinowMain/itemScroll/buluo").transform);
            });
        }
        AppGlobal.UM.showGmScritp.showGM(rewardTipsPanel);
    }

    /// <summary>
    /// 因为红点后台是定时刷新的，所以点击领取后立刻重置红点状态为0
    /// </summary>
    /// <param name="dataStr"></param>
    void RefreshReward(string dataStr)
    {
        int forNum = Random.Range(15, 30);
        HGM.setRedPointData(dataStr, "0");
        HGM.StopCoroutine(HGM.cortine);
        HGM.StartCoroutine(HGM.getRedPointMsg(forNum));
        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window/NamalTools/Tools/huoyue").transform);
    }
    #endregion

    /// <summary>
    /// Turns the idle red point on when the current hour differs from the stored hour and the
    /// stored minute is below the current minute. For example, stored 9:20 and now 10:45 turns it
    /// on, while now 10:10 does not.
    /// </summary>
    private void checkGuaJiLocal()
    {
        if (GuaJiRedOn)
        {
            return;
        }
        else
        {
            int hour = DateTime.Now.Hour;
            int minute = DateTime.Now.Minute;
            Debug.Log("现在时间：" + hour + "时" +minute + "分");
            Debug.Log("上次领取时间：" + oldGetGuaJiRewardTime[0] + "时" + oldGetGuaJiRewardTime[1] + "分");
            if (oldGetGuaJiRewardTime[0] != hour &&oldGetGuaJiRewardTime[1]<minute)
            {
                guaJiTipImage.SetActive(true);
                GuaJiRedOn = true;
            }
        }
        
    }
     //第一次判断挂机
    void CheckGuaJi()
    {
        HttpUtil hu = new HttpUtil();
        WWWForm data = new WWWForm();
        hu.resultHandler += new HttpUtil.ResultEvent(hu_guaJiresultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getGuaJiData, data,false);
    }

    /// <summary>
    /// An m above 60 turns the red point on at once. Otherwise m is taken as minutes since the last
    /// claim and subtracted from the clock with a borrow.
    /// </summary>
    void hu_guaJiresultHandler(WWW www, JsonData jd)
    {
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
        }
        else
        {
            if (jd["state"].ToString() == "1")//成功
            {
                if(int.Parse(jd["m"].ToString()) > 60)//剩有可领取的
                {
                    guaJiTipImage.SetActive(true);
                    GuaJiRedOn = true;
                }
                else
                {
                    int oldTime = int.Parse(jd["m"].ToString());
                    int nowH = DateTime.Now.Hour;
                    int nowM = DateTime.Now.Minute;
                    // For example, at 10:15 with m 40 the minutes go negative, so the hour drops
                    // to 9 and the minute becomes 60 - 25 = 35.
                    if (nowM - oldTime < 0)
                    {
                        nowH--;
                        nowM = 60 - (oldTime - nowM);
                    }
                    else
                    {
                        nowM = nowM - oldTime;
                    }
                    Debug.Log("上次领取时间：" + nowH + "时" + nowM + "分");
                    oldGetGuaJiRewardTime[0] = nowH;
                    oldGetGuaJiRewardTime[1] = nowM;
                    guaJiTipImage.SetActive(false);
                    GuaJiRedOn = false;
                }
                
            }
        }
    }

    /// <summary>
    /// Removes the tip rows and closes the tips panel without animation, then closes this panel
    /// with the animated close.
    /// </summary>
    void CloseHuoYue()
    {
        for (int i = 0; i < TipsList.childCount; i++)
        {
            Destroy(TipsList.GetChild(i).gameObject);
        }
        AppGlobal.UM.closeGmScritp.closeGmNotAnim(rewardTipsPanel);
        AppGlobal.UM.closeGmScritp.closeGM(gameObject);
    }

    /// <summary>
    /// 统计红点数量
    /// </summary>
    /// <returns></returns>
    int ChackRewardNum()
    {
        int rewardNum = 0;
        if (JHJsonUtils.optionInt(HGM.getRedPointData,"cJResult") > 0)
        {
            rewardNum++;
        }
        if (JHJsonUtils.optionJson(HGM.getRedPointData ,"hDResult") != null && HGM.getRedPointData["hDResult"].Count > 0)
        {
            rewardNum++;
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData,"lDResult") > 0)
        {
            rewardNum++;
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData,"hSResult") > 0)
        {
            rewardNum++;
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData,"xLResult") > 0)
        {
            rewardNum++;
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData,"jYResult") > 0 && int.Parse(AppGlobal.UM.level.text) >= 17)
        {
            rewardNum++;
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData,"blgzResult") > 0)
        {
            rewardNum++;
        }
        return rewardNum;
    }

    /// <summary>
    /// Draws the number with sprites loaded from "VIPNumber/&lt;digit&gt;", right-aligned in three
    /// slots. 85 fills slots 1 and 2 with 8 and 5, and 7 fills only slot 2. Only the first three
    /// digits are read.
    /// </summary>
    private void ShowLivenessImage(int ChongZhi, Image[] images)
    {
        foreach (Image image in images)
        {
            image.gameObject.SetActive(false);
        }
        if (ChongZhi >= 100)
        {
            images[0].gameObject.SetActive(true);
            images[1].gameObject.SetActive(true);
            images[2].gameObject.SetActive(true);

            string left = ChongZhi.ToString().Substring(0, 1);
            string middle = ChongZhi.ToString().Substring(1, 1);
            string right = ChongZhi.ToString().Substring(2, 1);
            images[0].sprite = Resources.Load<Sprite>("VIPNumber/" + left);
            images[1].sprite = Resources.Load<Sprite>("VIPNumber/" + middle);
            images[2].sprite = Resources.Load<Sprite>("VIPNumber/" + right);
        }
        else if (ChongZhi >= 10)
        {
            images[0].gameObject.SetActive(false);
            images[1].gameObject.SetActive(true);
            images[2].gameObject.SetActive(true);

            string left = ChongZhi.ToString().Substring(0, 1);
            string middle = ChongZhi.ToString().Substring(1, 1);
            images[1].sprite = Resources.Load<Sprite>("VIPNumber/" + left);
            images[2].sprite = Resources.Load<Sprite>("VIPNumber/" + middle);
        }
        else
        {
            images[0].gameObject.SetActive(false);
            images[1].gameObject.SetActive(false);
            images[2].gameObject.SetActive(true);

            string left = ChongZhi.ToString().Substring(0, 1);
            images[2].sprite = Resources.Load<Sprite>("VIPNumber/" + left);
        }
    }

    /// <summary>
    /// Uses a different layout: three digits go in slots 0 to 2, two digits in slots 3 and 4, and
    /// one digit in slot 1. The array therefore needs at least five images for two-digit totals.
    /// </summary>
    private void ShowLivenessImage2(int ChongZhi, Image[] images)
    {
        foreach (Image image in images)
        {
            image.gameObject.SetActive(false);
        }
        if (ChongZhi >= 100)
        {
            images[0].gameObject.SetActive(true);
            images[1].gameObject.SetActive(true);
            images[2].gameObject.SetActive(true);

            string left = ChongZhi.ToString().Substring(0, 1);
            string middle = ChongZhi.ToString().Substring(1, 1);
            string right = ChongZhi.ToString().Substring(2, 1);
            images[0].sprite = Resources.Load<Sprite>("VIPNumber/" + left);
            images[1].sprite = Resources.Load<Sprite>("VIPNumber/" + middle);
            images[2].sprite = Resources.Load<Sprite>("VIPNumber/" + right);
        }
        else if (ChongZhi >= 10)
        {
            images[3].gameObject.SetActive(true);
            images[4].gameObject.SetActive(true);

            string left = ChongZhi.ToString().Substring(0, 1);
            string middle = ChongZhi.ToString().Substring(1, 1);
            images[3].sprite = Resources.Load<Sprite>("VIPNumber/" + left);
            images[4].sprite = Resources.Load<Sprite>("VIPNumber/" + middle);
        }
        else
        {
            images[1].gameObject.SetActive(true);

            string left = ChongZhi.ToString().Substring(0, 1);
            images[1].sprite = Resources.Load<Sprite>("VIPNumber/" + left);
        }
    }

}
