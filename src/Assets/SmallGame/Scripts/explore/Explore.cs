/*
 * Runs one exploration session as a singleton Unity component. goMap records the chosen level and
 * the server data, Start builds the session, and LodeMap creates one floor ("layer") either from a
 * saved per-floor snapshot or from the level's original JSON. Server box and monster entries are
 * indexed by floor and cell index, so map objects can take server values through updateBox and
 * upateMon. Picked boxes, tasks, HP/MP and items go into one JSON file per level through saveMap
 * and come back through loadLastArchive, and a save whose ids no longer match or whose version is
 * older is wiped. Finishing posts the picked box ids to the server, while leaving fades out, gives
 * back borrowed UI and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Explore : MonoBehaviour
{
    /// <summary>
    /// Key given to JHCodeUtil for the in-memory strings, the prop list, task counts and the save
    /// file; only passGame uses AppGlobal.MMKey instead.
    /// </summary>
    private const string EXPLORE_CODE_KEY = "EXPLORE_KEY_16CH";

    /// <summary>
    /// 功能界面
    /// </summary>
    [HideInInspector]
    public ExploreChooseUI expUI;
    /// <summary>
    /// 黑渐变
    /// </summary>
    private Image shady;
    /// <summary>
    /// 黑雾
    /// </summary>
    [HideInInspector]
    public Image blackMask;
    [HideInInspector]
    public playerMzgInfo playerInfo;
    private UIMZGPropCtrl propCtrl;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before an Explore wakes and after
    /// it is destroyed; a second Explore waking would replace it.
    /// </summary>
    private static Explore instance;
    /// <summary>
    /// Areas handed to the map's EXTouchLayer in LodeMap; Awake appends three chat and friends
    /// rectangles found under the scene's "Window" object to whatever the Inspector assigned.
    /// </summary>
    public List<RectTransform> rect;
    public UIMZGPropCtrl PropCtrl
    {
        get
        {
            return propCtrl;
        }
    }
    private Transform UILayer;
    private MapInfo _mapInfo;
    private ExMsgRect _emr;
    public ExMsgRect EMR { get { return _emr; } }
    public JsonData mapBoxDatas { get; set; }

    private SettleMent Settlement;
    private Transform mapNameT;
    private DialogMZGBox digBox;
    [HideInInspector]
    public Transform tipsPlace;
    private Transform tempChatParent;
    [HideInInspector]
    public Transform charsGm;

    /// <summary>
    /// Holds the level number in the form JHCodeUtil.Encrypt returns once Awake has run, so read
    /// and write it through getMapName. With the default "1", Awake encodes it and getMapName then
    /// returns "1".
    /// </summary>
    public string _mapName = "1";
    /// <summary>
    /// Its value names the save folder ("map" + value) and the map object, and is parsed as the
    /// level given to MapInfo, so it must be set before any save is read or written.
    /// </summary>
    public string getMapName
    {
        get
        {
            return JHCodeUtil.Decrypt(_mapName, EXPLORE_CODE_KEY);
        }
        set
        {
            _mapName = JHCodeUtil.Encrypt(value, EXPLORE_CODE_KEY);
        }
    }

    /// <summary>
    /// Total floor count in the same encoded form as _mapName; goMap fills it from the level JSON's
    /// "SumLevel".
    /// </summary>
    public string _sumCeng;
    public static Explore Instance
    {
        get
        {
            return instance;
        }
    }
    public MapInfo mapInfo
    {
        get
        {
            return _mapInfo;
        }
    }
    public string sumCeng
    {
        get
        {
            return JHCodeUtil.Decrypt(_sumCeng, EXPLORE_CODE_KEY);
        }
        set
        {
            _sumCeng = JHCodeUtil.Encrypt(value, EXPLORE_CODE_KEY);
        }
    }



    #region 音效
    /// <summary>
    /// 攻击音效
    /// </summary>
    public AudioClip attackAudio;
    /// <summary>
    /// 受击音效
    /// </summary>
    public AudioClip hitAudio;
    /// <summary>
    /// 恢复血量
    /// </summary>
    public AudioClip hpAudio;
    /// <summary>
    /// 回蓝音效
    /// </summary>
    public AudioClip mpAudio;
    /// <summary>
    /// 打开锁定的宝箱
    /// </summary>
    public AudioClip lockBoxAudio;
    /// <summary>
    /// 踩地板
    /// </summary>
    public AudioClip sendAudio;
    /// <summary>
    /// 洞
    /// </summary>
    public AudioClip dibanAudio;
    /// <summary>
    /// 获得道具
    /// </summary>
    public AudioClip getPropAudio;
    /// <summary>
    /// 不可前进音效
    /// </summary>
    public AudioClip cantMoveAudio;
    /// <summary>
    /// 前进音效
    /// </summary>
    public AudioClip moveAudio;
    /// <summary>
    /// 敲击
    /// </summary>
    public AudioClip knockAudio;
    /// <summary>
    /// 后退
    /// </summary>
    public AudioClip HouAudio;
    /// <summary>
    /// 萌动草丛
    /// </summary>
    public AudioClip cansBrokenAudio;
    /// <summary>
    /// 遭遇敌人
    /// </summary>
    public AudioClip beginPkAudio;
    /// <summary>
    /// 发现隐藏物
    /// </summary>
    public AudioClip foundHideAudio;
    /// <summary>
    /// 瞬移
    /// </summary>
    public AudioClip sendOffAudiio;
    /// <summary>
    /// 石头破碎
    /// </summary>
    public AudioClip stoneBroken;
    /// <summary>
    /// 石头滚动
    /// </summary>
    public AudioClip stoneMoveBroken;
    /// <summary>
    /// 完成
    /// </summary>
    public AudioClip finishAudio;
    /// <summary>
    /// 点击
    /// </summary>
    public AudioClip clickAudio;
    /// <summary>
    /// 破碎的木板
    /// </summary>
    public AudioClip brokenWoodAudio;
    /// <summary>
    /// 火烧
    /// </summary>
    public AudioClip huoAudio;
    /// <summary>
    /// 尖刺
    /// </summary>
    public AudioClip jitanAudio;
    #endregion

    /// <summary>
    /// Text in "picked/total" form that RefreshBoxTips and passGame_resultHandler split on '/', so
    /// it must keep exactly one slash.
    /// </summary>
    private Text boxTips;

    /// <summary>
    /// 存档是否加密
    /// </summary>
    public bool isEncode;

    /// <summary>
    /// 地图存档版本号
    /// </summary>
    public int versionNum = 1;

    /// <summary>
    /// Looks up its UI children by fixed path, so a renamed child makes Find return null and the
    /// following GetComponent call throw. It also starts the endless shady tween and loads the prop
    /// table, and goMap must run after it because Awake encodes the Inspector values the setters
    /// would have written.
    /// </summary>
    private void Awake()
    {
        instance = this;
        shady = transform.Find("shady").GetComponent<Image>();
        ChangeShady();
        playerInfo = transform.Find("UILayer/playerInfo").GetComponent<playerMzgInfo>();
        propCtrl = transform.Find("UILayer/UIPropCtrl").GetComponent<UIMZGPropCtrl>();
        _emr = transform.Find("UILayer/message").GetComponent<ExMsgRect>();
        UILayer = transform.Find("UILayer");
        Settlement = transform.Find("UILayer/Settlement").GetComponent<SettleMent>();
        mapNameT = transform.Find("UILayer/mapName");
        blackMask = transform.Find("UILayer/BlackMask").GetComponent<Image>();
        blackMask.gameObject.SetActive(true);
        digBox = transform.Find("UILayer/dialogBox").GetComponent<DialogMZGBox>();
       
        tipsPlace = UILayer.Find("TipsPlace");
        loadLocalPropJson();
        // Done once so the getters, which decode, see the encoded form; encoding again later would
        // make them return encoded text.
        _mapName = JHCodeUtil.Encrypt(_mapName, EXPLORE_CODE_KEY);
        _sumCeng = JHCodeUtil.Encrypt(_sumCeng, EXPLORE_CODE_KEY);
        boxTips = transform.Find("UILayer/boxAmount").GetComponent<Text>();
        // The chat list is moved into the prop controller by GenerateMap and moved back by the
        // exit methods; it is also one of the touch rectangles.
        charsGm = GameObject.Find("Window").transform.Find("NamalTools/chatBtn/chats").transform;
        rect.Add((RectTransform)charsGm);
        rect.Add((RectTransform)GameObject.Find("Window").transform.Find("Chat/Winodow"));
        rect.Add((RectTransform)GameObject.Find("Window").transform.Find("firents/bgMask"));
    }


    public Transform getUILayer()
    {
        return UILayer;
    }


    /// <summary>
    /// 描述卷轴所获得的附加值
    /// </summary>
    private List<string> realRewardList = new List<string>();

    /// <summary>
    /// 加载本地的道具json
    /// </summary>
    private void loadLocalPropJson()
    {
        // The asset text is encoded with the same key and must decode to a JSON array of objects
        // with string fields.
        TextAsset asset = Resources.Load<TextAsset>("propInfoDic/propList");
        string propStr = JHCodeUtil.Decrypt(asset.text, EXPLORE_CODE_KEY);
        JsonData jd = JHJsonUtils.getJson(propStr);
        for (int i = 0; i < jd.Count; i++)
        {
            JsonData item = jd[i];
            string id = JHJsonUtils.optionString(item, "id");
            string name = JHJsonUtils.optionString(item, "name");
            string _type = JHJsonUtils.optionString(item, "type");
            string des = JHJsonUtils.optionString(item, "des");
            string eff = JHJsonUtils.optionString(item, "eff");
            string exception = JHJsonUtils.optionString(item, "exception");
            string hp = JHJsonUtils.optionString(item, "hp");
            string mp = JHJsonUtils.optionString(item, "mp");
            string atk = JHJsonUtils.optionString(item, "atk");
            string defend = JHJsonUtils.optionString(item, "defend");
            PropInfo info = new PropInfo(id, name, _type, des, eff, exception, hp, mp, atk, defend);
            // For a repeated id the first entry is kept and later ones are dropped.
            if (!localPropsDic.ContainsKey(id))
            {
                localPropsDic.Add(id, info);
            }
        }
    }

    /// <summary>
    /// Prop id to its info, filled in Awake; getPropInfo returns null for an unknown id.
    /// </summary>
    public Dictionary<string, PropInfo> localPropsDic = new Dictionary<string, PropInfo>();

    public PropInfo getPropInfo(string id)
    {
        if (localPropsDic.ContainsKey(id))
        {
            return localPropsDic[id];
        }
        return null;
    }



    /// <summary>
    /// 本地存储已经被打开的宝箱的index列表
    /// </summary>
    private List<string> openBoxsIndexs = new List<string>();


    /// <summary>
    /// 层次id,index列表
    /// </summary>
    public Dictionary<int, List<string>> pickBoxIndexs = new Dictionary<int, List<string>>();

    /// <summary>
    /// 层 index 宝箱信息 从服务器上加载的宝箱信息
    /// </summary>
    public Dictionary<int, Dictionary<int, LockBoxInfo>> serverBoxInfos = new Dictionary<int, Dictionary<int, LockBoxInfo>>();

    /// <summary>
    /// Records a picked box only when the server listed an unclaimed box at that floor and index;
    /// for any other index the call does nothing. After recording, it raises the on-screen counter
    /// by one.
    /// </summary>
    public void addBoxIndex(int layerIndex, string boxIndex)
    {
        if (!serverBoxInfos.ContainsKey(layerIndex))
        {
            return;
        }
        Dictionary<int, LockBoxInfo> layerBox = serverBoxInfos[layerIndex];
        // boxIndex is the string form of the cell index and is parsed with getValueByStr to match
        // the int keys of the server table.
        if (!layerBox.ContainsKey(playerMzgInfo.getValueByStr(boxIndex)))
        {
            return;
        }


        // A floor's index list is created on its first pick.
        if (pickBoxIndexs.ContainsKey(layerIndex))
        {
            if (!pickBoxIndexs[layerIndex].Contains(boxIndex))
            {
                pickBoxIndexs[layerIndex].Add(boxIndex);

            }
        }
        else
        {
            List<string> boxIndexs = new List<string>();
            boxIndexs.Add(boxIndex);
            pickBoxIndexs.Add(layerIndex, boxIndexs);
        }
        RefreshBoxTips();
    }
    /// <summary>
    /// Uses currentLayer, so it must be called while the floor holding the box is loaded.
    /// </summary>
    public void pickBox(int index)
    {
        addBoxIndex(currentLayer, index.ToString());
    }
    /// <summary>
    /// True only if this index on the current floor went through addBoxIndex since the last reset
    /// in loadLastArchive.
    /// </summary>
    public bool havePickBox(int index)
    {
        if (pickBoxIndexs.ContainsKey(currentLayer) && pickBoxIndexs[currentLayer].Contains(index.ToString()))
        {
            return true;
        }
        return false;
    }


    public bool updateBox(int index, UiImageCrl box)
    {
        // box must really be a LockBoxEvent, or the cast throws InvalidCastException.
        LockBoxEvent lockBoxEvent = (LockBoxEvent)box;

        // A box with isCans set needs no server data and reports success untouched; otherwise the
        // result is true only when server data for this floor and index was applied.
        if (lockBoxEvent.isCans)
        {
            return true;
        }
        if (serverBoxInfos.ContainsKey(currentLayer))
        {
            Dictionary<int, LockBoxInfo> boxs = serverBoxInfos[currentLayer];
            if (boxs.ContainsKey(index))
            {
                UnityEngine.Debug.Log("将要修改的index=" + index);
                LockBoxInfo serveBoxInfo = boxs[index];
                lockBoxEvent.setWpid(serveBoxInfo.wpid);
                lockBoxEvent.setKeyCount(serveBoxInfo.keyCount);
                return true;
            }
        }
        return false;
    }

    #region 加载服务器信息
    public Dictionary<int, Dictionary<int, MonInfo>> serverMonInfos = new Dictionary<int, Dictionary<int, MonInfo>>();

    /// <summary>
    /// Overwrites the monster's id and name with the server entry for this floor and index and sets
    /// monType to "1"; with no entry the monster keeps its map values. mon must be a MonEvent when
    /// an entry exists.
    /// </summary>
    public void upateMon(int index, UiImageCrl mon)
    {
        if (serverMonInfos.ContainsKey(currentLayer))
        {
            Dictionary<int, MonInfo> monDict = serverMonInfos[currentLayer];
            if (monDict.ContainsKey(index))
            {
                UnityEngine.Debug.Log("将要修改的Monindex=" + index);
                MonEvent monEvent = (MonEvent)mon;
                MonInfo monInfo = monDict[index];
                monEvent.monId = monInfo.imageid;
                monEvent.monName = monInfo.mName;
                monEvent.monType = "1";
            }
        }
    }

    /// <summary>
    /// Returns the server record id, not the image id that upateMon applies, or "-1" when the
    /// server listed no monster at this floor and index.
    /// </summary>
    public string getCurrentMonid(int index)
    {
        string monId="-1";
        if (serverMonInfos.ContainsKey(currentLayer))
        {
            Dictionary<int, MonInfo> monDict = serverMonInfos[currentLayer];
            if (monDict.ContainsKey(index))
            {
                MonInfo monInfo = monDict[index];
                monId = monInfo.id;
            }
        }
        return monId;
    }
    #endregion
    private void Start()
    {
        // Pushes the shared dialog canvas far back while exploring; OutExplore and
        // OutExploreToMaoXian set it to -5 again.
        GameObject.Find("Window/dialog").GetComponent<Canvas>().sortingOrder = -1500;
        // Reads SeverData, so goMap has to be called before Start runs.
        GenerateMap();
    }

    private int boxCounts;
    private int currentNum;
    private JsonData severData;
    public JsonData SeverData { get; set; }
    /// <summary>
    /// Display name shown on the map label; goMap replaces it with the level JSON's "mapName".
    /// </summary>
    public string currentMapName = "诺森德";
    /// <summary>
    /// 准备探索传送到具体的关卡
    /// </summary>
    /// <param name="jd"></param>
    /// <param name="mapLevel"></param>
    /// <param name="uMonid"></param>
    public void goMap(JsonData jd, string mapLevel, string uMonid)
    {
        // With no file for the level it logs and returns before any field changes, so the session
        // keeps its earlier level and server data.
        localOriginalMapData = MapInfo.getOriginalJsonDataByLevel(playerMzgInfo.getValueByStr(mapLevel));
        if (localOriginalMapData == null)
        {
            UnityEngine.Debug.Log("找不到第" + mapLevel + "关文件!");
            return;
        }
        getMapName = mapLevel;
        currentMapName = JHJsonUtils.optionString(localOriginalMapData, "mapName");
        UnityEngine.Debug.Log("地图名" + currentMapName);


        sumCeng = JHJsonUtils.optionString(localOriginalMapData, "SumLevel");

        UnityEngine.Debug.Log("总层数" + sumCeng);

        playerInfo.setMonId(uMonid);

        // Read once by GenerateMap to build the box and monster tables; a later goMap call does
        // not rebuild them.
        SeverData = jd;

    }

    /// <summary>
    /// Unmodified level JSON holding "mapName", "SumLevel" and one "mapDataN" object per floor;
    /// LodeMap builds a fresh floor from it when no snapshot exists.
    /// </summary>
    public JsonData localOriginalMapData;
    private void GenerateMap()
    {

        // Detaches to the scene root, then fills the server tables before loadLastArchive, because
        // replayed picks pass through addBoxIndex, which only accepts indexes already in
        // serverBoxInfos.
        transform.SetParent(null);
        loadServerBoxlBox(SeverData);
        loadServerMonlBox(SeverData);
        loadLastArchive();
        // Remembered so OutExplore and OutExploreToMaoXian can put the chat list back.
        tempChatParent = charsGm.parent;
        charsGm.SetParent(propCtrl.transform);

        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_smallgame, 0.5f);
    }



    /// <summary>
    /// 当前层数
    /// </summary>
    public int currentLayer = 1;

    /// <summary>
    /// 候补任务
    /// </summary>
    public Dictionary<string, string> currentTask = new Dictionary<string, string>();

    /// <summary>
    /// 当前祭坛处任务
    /// </summary>
    public Dictionary<string, string> currentAltarTask = new Dictionary<string, string>();
    /// <summary>
    /// 加载上一次的存档
    /// </summary>
    public void loadLastArchive()
    {
        // Resets to floor 1 with no tasks, then overwrites from the save if one exists. If the
        // player part or the box part carries another user or server id, the level folder is
        // emptied and the method calls itself; the file is then gone, both reads return null and a
        // fresh floor 1 starts. It is also the "reload" button of the failure dialog.
        currentLayer = 1;
        currentTask.Clear();
        currentAltarTask.Clear();
        JsonData playerData = getPlayerData();
        if (playerData != null)
        {
            string uid = JHJsonUtils.optionString(playerData, "uid");
            string sid = JHJsonUtils.optionString(playerData, "serveid");
            //判断是否合法
            if (!isLegal(uid, sid))
            {
                AppGlobal.UM.messageRect.showMessage("存档异常,自动清空存档,重新开始探索!");
                deleMapJson(getMapName);
                loadLastArchive();
                return;
            }
            // Saved floor number, loaded by InitMap at the end of this method.
            currentLayer = JHJsonUtils.optionInt(playerData, "currentLayer");
            JsonData taskData = JHJsonUtils.optionJson(playerData, "tasks");
            for (int i = 0; i < taskData.Count; i++)
            {
                JsonData task = taskData[i];
                string taskid = JHJsonUtils.optionString(task, "taskid");
                string taskCount = JHJsonUtils.optionString(task, "count");
                // Counts are kept in the encoded form they were saved in and decoded by
                // getCurrentTaskCount; a repeated taskid in the file makes Dictionary.Add throw.
                currentTask.Add(taskid, taskCount);
            }
            JsonData altarTaskData = JHJsonUtils.optionJson(playerData, "altarTasks");
            for (int i = 0; i < altarTaskData.Count; i++)
            {
                JsonData task = altarTaskData[i];
                string altarid = JHJsonUtils.optionString(task, "altarid");
                string taskCount = JHJsonUtils.optionString(task, "count");
                currentAltarTask.Add(altarid, taskCount);
            }



            playerData.Clear();
            playerData = null;
        }
        // Resets the counter to the server baseline before local picks are replayed. With 5 server
        // boxes of which 2 have a nonzero uid it shows "2/5", and each restored pick below raises
        // the left number by one.
        boxTips.text = currentNum + "/" + boxCounts;
        // Cleared so a reload does not keep picks from the run being abandoned.
        pickBoxIndexs.Clear();

        JsonData boxData = getLocalBoxsData();

        if (boxData != null)
        {
            JsonData boxsData = boxData["box"];
            string uid = JHJsonUtils.optionString(boxData, "uid");
            string sid = JHJsonUtils.optionString(boxData, "serveid");
            //判断是否合法
            if (!isLegal(uid, sid))
            {
                AppGlobal.UM.messageRect.showMessage("存档异常,自动清空存档,重新开始探索!");
                deleMapJson(getMapName);
                loadLastArchive();
                return;
            }
            for (int i = 0; i < boxsData.Count; i++)
            {
                JsonData item = boxsData[i];
                int layerIndex = JHJsonUtils.optionInt(item, "layerIndex");
                JsonData boxcData = item["boxData"];
                for (int j = 0; j < boxcData.Count; j++)
                {
                    JsonData item1 = boxcData[j];
                    string index = JHJsonUtils.optionString(item1, "index");
                    addBoxIndex(layerIndex, index);
                    UnityEngine.Debug.Log("layerindex=" + layerIndex + "index=" + index);
                }
            }
            boxsData.Clear();
            boxsData = null;
        }

        Settlement.gameObject.SetActive(false);
        // Stays opaque until the fade at the end of LodeMap, hiding the rebuild.
        blackMask.color = Color.black;
        InitMap(currentLayer.ToString());


    }


    /// <summary>
    /// Any save is refused when no user is signed in (empty or "0" id); otherwise both ids must
    /// equal the current session's.
    /// </summary>
    private bool isLegal(string uid, string sid)
    {
        if (string.IsNullOrEmpty(AppGlobal.USER_ID) || AppGlobal.USER_ID == "0")
        {
            return false;
        }
        if (uid == AppGlobal.USER_ID && sid == AppGlobal.serverId)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// boxCounts counts every listed box. Boxes with a nonzero uid count as already collected
    /// (currentNum) and are not stored, while uid 0 boxes go into serverBoxInfos by floor and cell
    /// index, the first entry winning on duplicates. With no "boxInfos" the counter reads "0/0".
    /// </summary>
    private void loadServerBoxlBox(JsonData jd)
    {
        JsonData boxInfos = JHJsonUtils.optionJson(jd, "boxInfos");
        if (boxInfos == null)
        {
            boxTips.text = "0/0";
            return;
        }
        boxCounts = boxInfos.Count;
        for (int i = 0; i < boxInfos.Count; i++)
        {
            JsonData item = boxInfos[i];
            string id = JHJsonUtils.optionString(item, "id");
            int layerIndex = JHJsonUtils.optionInt(item, "layerIndex");
            int index = JHJsonUtils.optionInt(item, "index");
            string wpid = JHJsonUtils.optionString(item, "wpid");
            string keyCount = JHJsonUtils.optionString(item, "keyCount");
            int uid = JHJsonUtils.optionInt(item, "uid");
            if (uid == 0)
            { LockBoxInfo lockBox = new LockBoxInfo(id, layerIndex, index, wpid, keyCount);
                if (serverBoxInfos.ContainsKey(layerIndex))
                {
                    Dictionary<int, LockBoxInfo> indexs = serverBoxInfos[layerIndex];
                    if (!indexs.ContainsKey(index))
                    {
                        indexs.Add(index, lockBox);
                    }
                }
                else
                {
                    Dictionary<int, LockBoxInfo> indexs = new Dictionary<int, LockBoxInfo>();
                    indexs.Add(index, lockBox);
                    serverBoxInfos.Add(layerIndex, indexs);
                }
            }
            else
            {
                currentNum++;
            }
        }
    }


    /// <summary>
    /// Adds one to the number left of the slash and rewrites the total from boxCounts, so "2/5"
    /// becomes "3/5".
    /// </summary>
    private void RefreshBoxTips()
    {
        string[] nums = (boxTips.text).Split(new char[] { '/' });
        int num = playerMzgInfo.getValueByStr(nums[0]);
        num++;
        boxTips.text = num + "/" + boxCounts;
    }

    /// <summary>
    /// Same floor-then-index layout as the box table but with no uid filter; the first entry at a
    /// position is kept.
    /// </summary>
    private void loadServerMonlBox(JsonData jd)
    {
        JsonData monInfos = JHJsonUtils.optionJson(jd, "monInfos");
        if (monInfos == null)
        {
            return;
        }
        for (int i = 0; i < monInfos.Count; i++)
        {
            JsonData item = monInfos[i];
            string id = JHJsonUtils.optionString(item, "id");
            int layerIndex = JHJsonUtils.optionInt(item, "layerIndex");
            int index = JHJsonUtils.optionInt(item, "index");
            string mId = JHJsonUtils.optionString(item, "mid");
            MonInfo monInfo = new MonInfo(id, layerIndex, index, mId, JHJsonUtils.optionString(item, "name"));
            if (serverMonInfos.ContainsKey(layerIndex))
            {
                Dictionary<int, MonInfo> indexs = serverMonInfos[layerIndex];
                if (!indexs.ContainsKey(index))
                {
                    indexs.Add(index, monInfo);
                }
            }
            else
            {
                Dictionary<int, MonInfo> indexs = new Dictionary<int, MonInfo>();
                indexs.Add(index, monInfo);
                serverMonInfos.Add(layerIndex, indexs);
            }
        }
    }

    public void showPlayerPos(Vector2 v2)
    {
        // Shows the column, then the row counted from the bottom: with map_Row 10 and v2 (2, 3)
        // the label reads "位置: 3,7".
        playerInfo.playerPos.text = "位置: " + v2.y + "," + (mapInfo.map_Row - (v2.x) - 1);
    }

    /// <summary>
    /// Each tween's completion starts the next, so the pulse runs until killed; every step picks a
    /// scale in 1–1.5 and a duration in 0.5–0.9 seconds.
    /// </summary>
    private void ChangeShady()
    {
        float sca = UnityEngine.Random.Range(1f, 1.5f);
        shady.transform.DOScale(sca, UnityEngine.Random.Range(0.5f, 0.9f)).SetEase(Ease.InOutSine).OnComplete(delegate () { ChangeShady(); });
    }

    /// <summary>
    /// Kills the colour and scale tweens to stop the loop, flashes dark red for 0.1 s and back to
    /// black for 0.1 s, then restarts the loop after 0.2 s. Invoke finds ChangeShady by its name
    /// string, so renaming the method stops the restart.
    /// </summary>
    public void RedShady()
    {
        shady.DOKill(false);
        shady.transform.DOKill(false);
        CancelInvoke("ChangeShady");
        shady.DOColor(new Color(80f / 255f, 0, 0, 255f / 255f), 0.1f).OnComplete(delegate ()
        {
            shady.DOColor(new Color(0, 0, 0, 255f / 255f), 0.1f);
        });
        Invoke("ChangeShady", 0.2f);
    }

    public void InitMap(string num)
    {
        // num is parsed with getValueByStr, and the floor is then built over the following frames
        // by the coroutine.
        currentLayer = playerMzgInfo.getValueByStr(num);
        StartCoroutine(LodeMap());
    }
    public void initRandomMap()
    {
        // Random.Range with int bounds excludes the upper bound, so floors 1 to sumCeng can be
        // drawn, and the current floor is drawn again unless there is only one. With sumCeng 3 on
        // floor 2 the result is 1 or 3.
        int sumCeng = playerMzgInfo.getValueByStr(Explore.Instance.sumCeng);
        int randomLayer;
        do
        {
            randomLayer = UnityEngine.Random.Range(1, sumCeng + 1);
        } while (currentLayer == randomLayer && sumCeng > 1);

        InitMap(randomLayer.ToString());
    }

    private IEnumerator LodeMap()
    {
        // Object.Destroy only takes effect at the end of the frame, so the old floor is removed
        // and one frame awaited before the new one is built.
        if (_mapInfo != null)
        {
            GameObject.Destroy(_mapInfo.gameObject);
            _mapInfo = null;

            Resources.UnloadUnusedAssets();
            GC.Collect();

            yield return null;
        }
        AppGlobal.UM.loding.showLoding();

        // A saved snapshot is used only when both this floor's entry and the player part exist;
        // otherwise the floor is built fresh.
        JsonData mapData = getCurrentSavedMapData();
        JsonData playerData = getPlayerData();
        if (mapData != null && playerData != null)
        {
            int localVersionNum = JHJsonUtils.optionInt(mapData, "versionNum");
            UnityEngine.Debug.Log("地图banb" + localVersionNum);
            // An older snapshot triggers the same wipe and restart as a foreign save; the loading
            // screen is closed here because the restart runs a new coroutine.
            if (localVersionNum < versionNum)
            {
                AppGlobal.UM.messageRect.showMessage("地图版本更新 , 自动清空存档 , 重新开始探索");
                deleMapJson(getMapName);
                loadLastArchive();
                AppGlobal.UM.loding.closeLoding();
                yield break;
            }
            string uid = JHJsonUtils.optionString(mapData, "uid");
            string sid = JHJsonUtils.optionString(mapData, "serveid");
            //判断是否合法
            if (!isLegal(uid, sid))
            {
                AppGlobal.UM.messageRect.showMessage("存档异常,自动清空存档,重新开始探索!");
                deleMapJson(getMapName);
                loadLastArchive();
                AppGlobal.UM.loding.closeLoding();
                yield break;
            }
            UnityEngine.Debug.Log("读取地图");
            // Both branches build from the same prefab and differ only in the source JSON and in
            // the player position: the saved cell index here, -1 in the fresh branch.
            _mapInfo = Instantiate(Resources.Load<MapInfo>("map/map"));
            _mapInfo.name = "map" + getMapName + "_" + currentLayer;
            _mapInfo.setLevelAndLayer(playerMzgInfo.getValueByStr(getMapName), currentLayer);
            Maps.instance.InitPraseData();
            int playerIndex = JHJsonUtils.optionInt(mapData, "playerIndex");
            int maprow = JHJsonUtils.optionInt(mapData, "maprow");
            int mapcol = JHJsonUtils.optionInt(mapData, "mapcol");
            int upToDown = JHJsonUtils.optionInt(mapData, "isUpTODown");


            _mapInfo.setRowAndCol(maprow, mapcol, mapData["borns"], upToDown);
            _mapInfo.createMap();
            _mapInfo.makeNewMap(mapData["map"]);
            _mapInfo.LoadePlayer(playerIndex);
        }
        else
        {

            UnityEngine.Debug.Log("创建地图");
            _mapInfo = Instantiate(Resources.Load<MapInfo>("map/map"));
            _mapInfo.name = "map" + getMapName + "_" + currentLayer;
            _mapInfo.setLevelAndLayer(playerMzgInfo.getValueByStr(getMapName), currentLayer);
            Maps.instance.InitPraseData();
            // Key is "mapData" plus the floor number, for example "mapData2" for floor 2, the same
            // scheme saveMap uses for snapshots.
            JsonData mapCData = JHJsonUtils.optionJson(localOriginalMapData, "mapData" + currentLayer);
            int maprow = JHJsonUtils.optionInt(mapCData, "maprow");
            int mapcol = JHJsonUtils.optionInt(mapCData, "mapcol");
            int upToDown = JHJsonUtils.optionInt(mapCData, "isUpTODown");
            _mapInfo.setRowAndCol(maprow, mapcol, mapCData["borns"], upToDown);
            _mapInfo.createMap();
            _mapInfo.makeNewMap(mapCData["map"]);
            _mapInfo.LoadePlayer(-1);
        }


        // Defaults for a floor without a save, overwritten below when player data exists; the item
        // bar is emptied before saved items are loaded.
        playerInfo.initHpAndMp(100, 100);
        PropCtrl.clearAllPropItems();
        if (playerData != null)
        {
            int hp = JHJsonUtils.optionInt(playerData, "Hp");
            int mp = JHJsonUtils.optionInt(playerData, "Mp");
            int maxHp = JHJsonUtils.optionInt(playerData, "MaxHp");
            int maxMp = JHJsonUtils.optionInt(playerData, "MaxMp");
            playerInfo.initHpAndMp(hp, maxHp, mp, maxMp);
            string wps = JHJsonUtils.optionString(playerData, "wps");
            propCtrl.loadJson(wps);
        }
        //初始化完成



        mapInfo.GetComponent<EXTouchLayer>().rects = rect;
        mapInfo.transform.SetParent(transform, false);
        mapNameT.Find("mapName").GetComponent<Text>().text = currentMapName;
        // Shows for example "2/5层"; the total is the decoded sumCeng.
        mapNameT.Find("layer").GetComponent<Text>().text = currentLayer + "/" + sumCeng + "层";
        playerInfo.updateSlider();
        // Touch stays closed until half a second after the map exists, then the player moves in
        // and the black mask fades out over 0.4 s.
        mapInfo.getExtouchLayer.closeTouch();


        yield return mapInfo;
        yield return new WaitForSeconds(0.5f);
        mapInfo.getExtouchLayer.openTouch();
        mapInfo.playerMoveIn();
        AppGlobal.UM.loding.closeLoding();
        blackMask.color = Color.black;
        blackMask.DOFade(0, 0.4f);
    }

    public void addHp(int hp)
    {
        // Zero is ignored. A positive value gets a "+" in the popup and a negative one already
        // carries "-", so 5 shows "+5" and -3 shows "-3".
        if (hp == 0)
        {
            return;
        }
        mapInfo.ShowNum(true, hp > 0 ? "+" + hp : "" + hp);
        playerInfo.addHp(hp);
    }
    public void addMp(int mp)
    {
        // Same rules as addHp, shown on the MP side of the popup.
        if (mp == 0)
        {
            return;
        }
        mapInfo.ShowNum(false, mp > 0 ? "+" + mp : "" + mp);
        playerInfo.addMp(mp);
    }


    /// <summary>
    /// 获得道具
    /// </summary>
    /// <param name="wpid"></param>
    /// <param name="count"></param>
    public PropItem gainWps(string wpid, int count)
    {
        // Delegates to the prop controller and returns the PropItem it gives back.
        return propCtrl.gainWp(wpid, count);

    }

    private void OnDestroy()
    {
        // Clears the static Instance and empties every per-session table, then asks Unity to
        // unload unused assets and runs a garbage collection.
        instance = null;
        foreach (var item in pickBoxIndexs)
        {
            item.Value.Clear();

        }
        pickBoxIndexs.Clear();
        foreach (var item in serverBoxInfos)
        {
            item.Value.Clear();
        }
        serverBoxInfos.Clear();
        
        foreach (var item in serverMonInfos)
        {
            item.Value.Clear();
        }
        serverMonInfos.Clear();
        _mapInfo = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
    /// <summary>
    /// 是否包含道具包
    /// </summary>
    /// <param name="wpid"></param>
    /// <returns></returns>
    public PropItem containWpid(string wpid)
    {
        return propCtrl.containWpid(wpid);
    }


    public void userWp(string wpid)
    {
        propCtrl.userWp(wpid);
    }
    /// <summary>
    /// 增加到被打开过的宝箱id
    /// </summary>
    /// <param name="index"></param>
    public void addOpenedBox(int index)
    {
        // Indexes are stored encoded, and an index already stored is ignored.
        string boxIndex = JHCodeUtil.Encrypt(index.ToString(), EXPLORE_CODE_KEY);

        if (openBoxsIndexs.Contains(boxIndex))
        {
            return;
        }
        openBoxsIndexs.Add(boxIndex);
    }

    public AtkFwCtrl atkFwCtrlPre;
    public void showAtkFw(Action<int> a, string state)
    {
        // A new instance is created under UILayer on every call; a and state are handed straight
        // to AtkFwCtrl.show.
        AtkFwCtrl atkCtrl = Instantiate(atkFwCtrlPre);
        atkCtrl.transform.SetParent(transform.Find("UILayer"), false);
        atkCtrl.show(a, state);
    }

    public GamBling gambling;
    /// <summary>
    /// 开启赌博
    /// </summary>
    public void showGamBling(Transform monPos, string getReward)
    {
        // A new instance under UILayer on every call, started with the monster's transform and the
        // reward string.
        GamBling gam = Instantiate(gambling);
        gam.transform.SetParent(transform.Find("UILayer"), false);
        gam.Begin(monPos, getReward);
    }

    public static string getSavePathName()
    {
        // Without a signed-in user, saves go under Application.dataPath/test; otherwise under
        // persistentDataPath/serverId/userId/tempMapInfo, so each account and server keeps
        // separate saves.
        string path = string.Empty;
        if (string.IsNullOrEmpty(AppGlobal.USER_ID) || AppGlobal.USER_ID == "0")
        {
            path = Application.dataPath + "/test";
        }
        else
        {
            path = Application.persistentDataPath + "/" + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/tempMapInfo";
        }
        return path;
    }

    public string getMapFileName()
    {

        // Creates the level folder as a side effect, so even a read leaves an empty folder. Level
        // "3" gives ".../tempMapInfo/map3/map.json".
        string path = getSavePathName();

        path = path + "/map" + Explore.Instance.getMapName;

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        path = path + "/map.json";
        return path;
    }

    private JsonData getMapData()
    {
        // Reads the whole file on each call, so every getter below re-reads it. A missing file
        // returns null, and a decode failure is logged and treated like no save.
        string path = getMapFileName();

        JsonData mapData = null;


        if (File.Exists(path))
        {
            string jsonStr = File.ReadAllText(path);
            if (isEncode)
            {
                try
                {
                    jsonStr = JHCodeUtil.Decrypt(jsonStr, EXPLORE_CODE_KEY);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log("错误异常:" + e);
                    return null;
                }
            }

            mapData = JHJsonUtils.getJson(jsonStr);

        }
        return mapData;
    }
    private JsonData getCurrentSavedMapData()
    {
        // Only this floor's snapshot; it can be null while the file exists if this floor was never
        // saved.
        JsonData mapData = getMapData();
        if (mapData == null)
        {
            return null;
        }
        return JHJsonUtils.optionJson(mapData, "mapData" + currentLayer);

    }
    private JsonData getPlayerData()
    {
        JsonData mapData = getMapData();
        if (mapData == null)
        {
            return null;
        }
        JsonData plauerData = JHJsonUtils.optionJson(mapData, "player");
        return plauerData;
    }

    private JsonData getLocalBoxsData()
    {
        JsonData mapData = getMapData();
        if (mapData == null)
        {
            return null;
        }
        JsonData boxData = JHJsonUtils.optionJson(mapData, "boxs");
        return boxData;

    }

    public void saveMap()
    {
        // Starts from the existing file so snapshots of other floors are kept, then replaces this
        // floor's snapshot, the player part and the box part. Each part is tagged with the user
        // and server ids, and the snapshot also with versionNum, which isLegal and LodeMap check
        // on load.
        if (mapInfo == null)
        {
            EMR.showMessage("保存失败,地图信息为空!", null);
            return;
        }
        string path = getMapFileName();
        JsonData mapData = getMapData();
        if (mapData == null)
        {
            mapData = new JsonData();
        }

        JsonData currentMapData = mapInfo.getCurrentMapData();
        // Needs the player mover singleton; the index stored here is what LodeMap passes to
        // LoadePlayer on reload.
        currentMapData["playerIndex"] = playerMzgMove.instance.getIndex();
        currentMapData["uid"] = AppGlobal.USER_ID;
        currentMapData["serveid"] = AppGlobal.serverId;
        currentMapData["versionNum"] = versionNum;
        mapData["mapData" + currentLayer] = currentMapData;

        JsonData playerData = new JsonData();
        playerData["Hp"] = playerInfo.Hp;
        playerData["Mp"] = playerInfo.Mp;
        playerData["MaxHp"] = playerInfo.MaxHp;
        playerData["MaxMp"] = playerInfo.MaxMp;
        playerData["wps"] = PropCtrl.getWpInfo();
        playerData["currentLayer"] = currentLayer;
        JsonData taskData = new JsonData();
        // Typed as an array up front so the list is written as a JSON array even with no tasks,
        // which the Count loop in loadLastArchive reads back.
        taskData.SetJsonType(JsonType.Array);
        foreach (KeyValuePair<string, string> keyValue in currentTask)
        {
            var taskid = keyValue.Key;
            var taskCount = keyValue.Value;
            JsonData jd = new JsonData();
            jd["taskid"] = taskid;
            jd["count"] = taskCount;
            taskData.Add(jd);
        }
        JsonData altarTaskData = new JsonData();
        altarTaskData.SetJsonType(JsonType.Array);
        foreach (KeyValuePair<string, string> keyValue in currentAltarTask)
        {
            var altarid = keyValue.Key;
            var taskCount = keyValue.Value;
            JsonData jd = new JsonData();
            jd["altarid"] = altarid;
            jd["count"] = taskCount;
            altarTaskData.Add(jd);
        }
        playerData["tasks"] = taskData;
        playerData["altarTasks"] = altarTaskData;
        playerData["uid"] = AppGlobal.USER_ID;
        playerData["serveid"] = AppGlobal.serverId;
        mapData["player"] = playerData;


        JsonData boxsData = new JsonData();

        JsonData localBoxs = new JsonData();
        localBoxs.SetJsonType(JsonType.Array);
        foreach (KeyValuePair<int, List<string>> ks in pickBoxIndexs)
        {
            int layerIndex = ks.Key;
            List<string> openBoxs = ks.Value;
            JsonData ksJson = new JsonData();

            foreach (string index in openBoxs)
            {
                JsonData boxData = new JsonData();
                boxData["index"] = index;
                ksJson.Add(boxData);

            }
            JsonData layerData = new JsonData();
            layerData["layerIndex"] = layerIndex;
            layerData["boxData"] = ksJson;
            localBoxs.Add(layerData);
        }

        boxsData["box"] = localBoxs;
        boxsData["uid"] = AppGlobal.USER_ID;
        boxsData["serveid"] = AppGlobal.serverId;
        mapData["boxs"] = boxsData;
        string jsonData = mapData.ToJson();

        if (isEncode)
        {
            jsonData = JHCodeUtil.Encrypt(jsonData, EXPLORE_CODE_KEY);
        }
        // Replaces the whole file; the part objects are cleared only after the text has been
        // written.
        File.WriteAllText(path, jsonData);
        currentMapData.Clear();
        currentMapData = null;
        playerData.Clear();
        playerData = null;
        boxsData.Clear();
        boxsData = null;
        localBoxs.Clear();
        localBoxs = null;
    }

    public DialogMZGBox DialogBox
    {
        get
        {
            return digBox;
        }
    }
    public void GetRealReward(string num)
    {
        realRewardList.Add(num);
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public void ExitGameBt()
    {
        // Saves only on confirm; the cancel button passes null and leaves the session running.
        getExdialogLayer(getUILayer()).showDialogYesOrNo("是否退出探索模式？系统将为你保存当前进度", delegate ()
        {
            saveMap();
            DestoryExplore();
        }, null, "确认", "取消", "0");
    }

    public void ExitGame(bool finish)
    {
        // Touch is closed in both cases. On success, passGame's reply handler reopens it, and on
        // failure the dialog offers leaving to the adventure panel or reloading the save through
        // loadLastArchive.
        if (Explore.Instance.mapInfo != null)
        {
            Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        }
        if (finish)
        {
            //如果是完成了
            passGame();

            AppGlobal.UM.playAudio(finishAudio, false);

        }
        else
        {
            getExdialogLayer(getUILayer()).showDialogYesOrNo("探索失败！请选择\n去变强：将离开探索模式，并失去所有宝箱奖励。\n读档重来：从存档点重新开始探索。", LeaveExplreToMaoXian, loadLastArchive, "去变强", "读档重来", "0");
        }
    }

    /// <summary>
    /// 删除指定关卡的存档
    /// </summary>
    /// <param name="mapLevel"></param>
    public static void deleMapJson(string mapLevel)
    {
        // Deletes every file in the level folder, not only map.json, and leaves the folder itself;
        // being static, it works without an instance.
        string path = getSavePathName() + "/map" + mapLevel;
        if (Directory.Exists(path))
        {
            string[] allFilea = Directory.GetFiles(path);
            for (int i = 0; i < allFilea.Length; i++)
            {
                string filePath = allFilea[i].Replace('\\', '/');
                File.Delete(filePath);
            }
        }
    }
    /// <summary>
    /// 指定关卡是否有存档
    /// </summary>
    /// <param name="mapLevel"></param>
    public static bool haveArchives(string mapLevel)
    {
        // Checks only that the file exists, not its ids or version.
        string path = getSavePathName() + "/map" + mapLevel + "/map.json";

        if (File.Exists(path))
        {
            return true;
        }
        return false;
    }


    public void DestoryExplore()
    {
        // Fades to black over 0.3 s, then runs OutExplore by name through Invoke.
        blackMask.DOFade(1, 0.3f);
        Invoke("OutExplore", 0.3f);
    }


    private void OutExplore()
    {

        // Undoes Start and GenerateMap: the chat list goes back, the dialog canvas returns to -5
        // and default music plays. expUI is reactivated and notified before this object is
        // destroyed, and it must have been assigned or this throws.
        charsGm.SetParent(tempChatParent);
        GameObject.Find("Window/dialog").GetComponent<Canvas>().sortingOrder = -5;
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 0.5f);
        UnityEngine.Debug.Log("exp" + expUI);
        expUI.gameObject.SetActive(true);
        expUI.ExploreFinisnCallBack();
        AppGlobal.UM.destroyGm(this.gameObject);

    }


    private void LeaveExplreToMaoXian()
    {
        blackMask.DOFade(1, 0.3f);
        Invoke("OutExploreToMaoXian", 0.3f);
    }


    private void OutExploreToMaoXian()
    {

        // Same teardown as OutExplore, but asks expUI to open the adventure panel instead of
        // calling its finish callback.
        charsGm.SetParent(tempChatParent);
        GameObject.Find("Window/dialog").GetComponent<Canvas>().sortingOrder = -5;
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 0.5f);
        UnityEngine.Debug.Log("exp" + expUI);
        expUI.gameObject.SetActive(true);
        expUI.OpenMaoXianPanel();
        AppGlobal.UM.destroyGm(this.gameObject);

    }


    public void DestoryGam(GameObject gam)
    {
        AppGlobal.UM.destroyGm(gam);
    }

    public static EXDialogLayer getExdialogLayer(Transform parent)
    {
        // Creates a new dialog under parent on each call; a null parent returns null, and a caller
        // chaining showDialogYesOrNo would then throw.
        if (parent == null)
        {
            return null;
        }
        EXDialogLayer emr = Instantiate(Resources.Load<EXDialogLayer>("dialog/dialogOkLayer"), parent, false);
        return emr;
    }

    public static void showPlot(int plotNum)
    {
        // Static but uses instance, so it only works while an Explore exists. Inserting at the
        // message box's sibling index puts the plot just before it, so the message box still draws
        // on top.
        PlotEvent plot = Instantiate(Resources.Load<PlotEvent>("dialog/Plot"), instance.getUILayer(), false);
        plot.transform.SetSiblingIndex(instance.EMR.transform.GetSiblingIndex());
        plot.SetGuide(plotNum);
    }
    /// <summary>
    /// 获得拔宝箱相关的信息
    /// </summary>
    /// <returns></returns>
    private string getPickBoxInfoStr()
    {
        // Maps picked indexes to server box ids and joins them with commas, dropping the last
        // comma. Picks 3 and 5 whose server ids are 101 and 102 give "101,102"; indexes with no
        // server entry are skipped, and no picks gives "".
        string ss = string.Empty;
        foreach (KeyValuePair<int, List<string>> item in pickBoxIndexs)
        {
            int layer = item.Key;
            if (!serverBoxInfos.ContainsKey(layer))
            {
                continue;
            }
            Dictionary<int, LockBoxInfo> lockInfo = serverBoxInfos[layer];
            List<string> indexs = item.Value;
            for (int i = 0; i < indexs.Count; i++)
            {
                int inex = playerMzgInfo.getValueByStr(indexs[i]);
                UnityEngine.Debug.Log("NEEDinex=" + inex);
                if (!lockInfo.ContainsKey(inex))
                {
                    UnityEngine.Debug.Log("没有key=" + inex);
                    continue;
                }
                LockBoxInfo serveBox = lockInfo[inex];
                string id = serveBox.id;
                ss += id + ",";
            }
        }
        if (ss.Length > 0)
        {
            ss = ss.Substring(0, ss.Length - 1);
        }
        return ss;
    }


    private void delelocalPickBox()
    {
        // Rewrites the save without its "boxs" part, so a later loadLastArchive replays no picks
        // while snapshots and player data stay.
        JsonData mapData = getMapData();
        ((IDictionary)mapData).Remove("boxs");
        if (JHJsonUtils.optionJson(mapData, "boxs") == null)
        {
            UnityEngine.Debug.Log("宝箱清空了");
        }
        string path = getMapFileName();
        string jsonStr = mapData.ToJson();
        if (isEncode)
        {
            jsonStr = JHCodeUtil.Encrypt(jsonStr, EXPLORE_CODE_KEY);
        }
        File.WriteAllText(path, jsonStr);
    }





    public void passGame()
    {
        // Sends the level and the comma list of picked box ids, each encoded with AppGlobal.MMKey;
        // the loading screen stays until passGame_resultHandler runs.
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm frm = new WWWForm();
        frm.AddField("mapLevel", JHCodeUtil.Encrypt(getMapName, AppGlobal.MMKey));
        frm.AddField("boxIndexs", JHCodeUtil.Encrypt(getPickBoxInfoStr(), AppGlobal.MMKey));
        hu.resultHandler += passGame_resultHandler;
        hu.post(AppGlobal.SERVER_IP + "index.php/Explore/sumbitBoxs", frm, false);
    }

    private void passGame_resultHandler(WWW www, JsonData jd)
    {
        // A network error or an empty reply leaves touch open and the session running. On state
        // "1" it saves, strips the box list from the file, shows rewards and counts, records the
        // level as the user's explored map and adds addMW to the reputation. Any other state shows
        // the server message and reopens touch.
        AppGlobal.UM.loding.closeLoding();
        mapInfo.getExtouchLayer.openTouch();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            UnityEngine.Debug.Log("json空的");
            return;
        }
        mapInfo.getExtouchLayer.closeTouch();
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            UnityEngine.Debug.Log("过关");
            saveMap();
            delelocalPickBox();
            Settlement.showWps(jd["wps"]);
            string[] nums = boxTips.text.Split(new char[] { '/' });
            // Settlement takes the total first, then the picked count: "3/5" gives (5, 3).
            Settlement.ShowBoxTips(int.Parse(nums[1]), int.Parse(nums[0]));
            UserInfoJH.userExploreMapInfo = getMapName;
            int addMW = JHJsonUtils.optionInt(jd, "addMW");
            // mingWang is kept as a string, so it is parsed, raised by addMW and written back as
            // text.
            AppGlobal.UM.mingWang = (int.Parse(AppGlobal.UM.mingWang) + addMW).ToString();
            Settlement.transform.Find("Bg/rewardFrame/jiesuan").GetComponent<Text>().text = "名望+" + addMW.ToString();
        }
        else
        {
            mapInfo.getExtouchLayer.openTouch();

        }
    }
    public void addTask(string id)
    {

        // A task starts at an encoded "0", and an id already present keeps its count.
        if (currentTask.ContainsKey(id))
        {
            return;
        }
        currentTask.Add(id, JHCodeUtil.Encrypt("0", EXPLORE_CODE_KEY));
        UnityEngine.Debug.Log("任务数" + currentTask.Count);
    }
    public void removeTask(string id)
    {
        if (!currentTask.ContainsKey(id))
        {
            return;
        }
        currentTask.Remove(id);
    }
    public void addTaskCount(string id, int count)
    {
        // Ignored for ids never added; the count may be negative and is not clamped, unlike
        // addAltarTask.
        if (!currentTask.ContainsKey(id))
        {
            return;
        }
        string taskCount = currentTask[id];
        taskCount = JHCodeUtil.Decrypt(taskCount, EXPLORE_CODE_KEY);
        int value = playerMzgInfo.getValueByStr(taskCount);
        value += count;
        UnityEngine.Debug.Log("增加进度");
        currentTask[id] = JHCodeUtil.Encrypt(value.ToString(), EXPLORE_CODE_KEY);
    }

    public int getCurrentTaskCount(string id)
    {
        // Returns 0 for an unknown id, the same as a task with no progress.
        if (!currentTask.ContainsKey(id))
        {
            return 0;
        }
        string taskCount = currentTask[id];
        taskCount = JHCodeUtil.Decrypt(taskCount, EXPLORE_CODE_KEY);
        int value = playerMzgInfo.getValueByStr(taskCount);
        return value;
    }

    public void addAltarTask(string id, int count)
    {
        // Creates the entry on first use, and the total is clamped at zero: 2 plus -5 stores 0.
        if (!currentAltarTask.ContainsKey(id))
        {
            currentAltarTask.Add(id, JHCodeUtil.Encrypt("0", EXPLORE_CODE_KEY));
        }

        string taskCount = currentAltarTask[id];
        taskCount = JHCodeUtil.Decrypt(taskCount, EXPLORE_CODE_KEY);
        int value = playerMzgInfo.getValueByStr(taskCount);
        value += count;
        if (value <= 0)
        {
            value = 0;
        }
        UnityEngine.Debug.Log("增加进度");
        currentAltarTask[id] = JHCodeUtil.Encrypt(value.ToString(), EXPLORE_CODE_KEY);
    }

    public int getCurrentAltarTaskCount(string id)
    {
        // Returns 0 for an unknown altar id.
        if (!currentAltarTask.ContainsKey(id))
        {
            return 0;
        }
        string taskCount = currentAltarTask[id];
        taskCount = JHCodeUtil.Decrypt(taskCount, EXPLORE_CODE_KEY);
        int value = playerMzgInfo.getValueByStr(taskCount);
        return value;
    }
    /// <summary>
    /// 判断物品是否足够
    /// </summary>
    /// <param name="wps"></param>
    /// <returns></returns>
    public bool containNeedWps(string wps)
    {
        // wps is "id*count" pairs joined by '&'; "12*2&15*1" needs two of item 12 and one of item
        // 15. A missing item or a short count returns false, and a pair without '*' makes
        // itemStr[1] throw.
        string[] manyWps = wps.Split(new char[] { '&' });
        foreach (string item in manyWps)
        {
            string[] itemStr = item.Split(new char[] { '*' });

            string wpid = itemStr[0];
            int needCount = playerMzgInfo.getValueByStr(itemStr[1]);
            PropItem propc = containWpid(wpid);
            if (propc == null)
            {
                return false;
            }
            int count = playerMzgInfo.getValueByStr(propc.count);
            if (count < needCount)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 消耗道具
    /// </summary>
    /// <param name="wps"></param>
    /// <returns></returns>
    public bool consumeTaskWps(string wps)
    {
        // Checks every pair before spending anything, so a failed check leaves the inventory
        // untouched; only when all pass is each item spent through ExternalUse with its needed
        // count.
        string[] manyWps = wps.Split(new char[] { '&' });

        List<PropItem> needItems = new List<PropItem>();
        List<int> counts = new List<int>();
        foreach (string item in manyWps)
        {
            string[] itemStr = item.Split(new char[] { '*' });

            string wpid = itemStr[0];
            int needCount = playerMzgInfo.getValueByStr(itemStr[1]);
            PropItem propc = containWpid(wpid);
            if (propc == null)
            {
                needItems.Clear();
                needItems = null;
                counts.Clear();
                counts = null;
                return false;
            }
            int count = playerMzgInfo.getValueByStr(propc.count);
            if (count < needCount)
            {
                needItems.Clear();
                needItems = null;
                counts.Clear();
                counts = null;
                return false;
            }
            needItems.Add(propc);
            counts.Add(needCount);

        }
        for (int i = 0; i < needItems.Count; i++)
        {
            PropItem item = needItems[i];
            int value = counts[i];

            item.ExternalUse(value);
        }
        needItems.Clear();
        needItems = null;
        counts.Clear();
        counts = null;
        return true;
    }
}
