/*
 * Chapter-selection panel for exploration maps. On enable it asks the server for the highest
 * unlocked chapter, restores the locally saved position and shows one chapter card at a time,
 * which the left and right buttons slide in and out. currentOption is a zero-based card index,
 * BornOption turns it into a one-based level, and maxMaps caps moves to the right. Pressing a card
 * opens a creature selector; enterSelect then checks the creature and any save, and OpenMaoXian
 * fetches the map and hands off to the exploration scene. The last viewed card is kept in a
 * per-server, per-user text file.
 */
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using Spine.Unity;
using UnityEngine;
using System.IO;
using System;
using UnityEngine.UI;

public class ExploreChooseUI : MonoBehaviour
{
    public Transform parent;
    public GameObject exploreOption;

    /// <summary>
    /// Zero-based index of the shown card; index n shows level n+1. ChoiceOption keeps it between 0
    /// and the unlock cap.
    /// </summary>
    private int currentOption = 0;

    /// <summary>
    /// Highest zero-based index the player may move to, taken from the server's current level and
    /// clamped to sumZhangJie; stays 0 until the reply arrives.
    /// </summary>
    private int maxMaps = 0;

    /// <summary>
    /// Raised during a card swap to block input; lowered when the outgoing card finishes sliding or
    /// when a move is refused.
    /// </summary>
    public GameObject mask;

    /// <summary>
    /// Arrow effects: playing means a move that way is allowed, stopped means it is not.
    /// </summary>
    public ParticleSystem dirRight, dirLeft;

    Transform scene;

    public AudioClip changeOptionAudio;
    public Image black;

    /// <summary>
    /// Set when the first-exploration guide runs; makes enterSelect skip the load-or-restart
    /// question.
    /// </summary>
    private bool isNewPlayer;

    /// <summary>
    /// Total chapter count, set in the inspector; upper bound for levels and for maxMaps.
    /// </summary>
    public int sumZhangJie;

    private CoMonSelectUI comSelectUI;
    /// <summary>
    /// Id of the creature picked in the selector; "-1" means none, and enterSelect refuses to start
    /// with it.
    /// </summary>
    private string userMonId = "-1";
    /// <summary>
    /// One-based level of the card whose button was pressed; read by enterSelect and its dialogs.
    /// </summary>
    private int currentIndex = -1;
    private void Awake()
    {
        // Awake runs before OnEnable, so the saved position is loaded before GetMaxMap's reply
        // uses it.
        ReadExploreMap();
        scene = transform.Find("Scene");
    }
    void Start()
    {
        // Drawn beneath sibling UI; the main scene windows stay hidden while this panel exists,
        // and Close shows them again.
        transform.SetAsFirstSibling();
        ChangeGamObject(false);
    }
    private void OnEnable()
    {
        // Each enable restarts the scenery tweens and refetches the unlock level; the card is
        // built only when the server replies.
        PanelAnim(true);
        GetMaxMap();
    }
    private void OnDisable()
    {
        PanelAnim(false);

        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and every card is removed before the next enable.
        for(int i = 0;i < parent.childCount;i++)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// 生成选项
    /// </summary>
    /// <param name="currentNum">当前play到地图数</param>
    /// <returns></returns>
    Transform BornOption(int currentNum)
    {
        // Converts the zero-based index to a one-based level: currentOption 2 builds level 3,
        // loads sprite mapImage/3 and labels it "3." plus the map name.
        currentNum ++;
        AppGlobal.UM.playAudio(changeOptionAudio, false);
        if (currentNum <= 0)
        {
            dirLeft.Stop();
        }
        else
        {
            dirLeft.Play();
        }
        // Levels above the chapter total are clamped to it.
        if (currentNum >= sumZhangJie)
        {
            currentNum = sumZhangJie;
            dirRight.Stop();
        }
        else
        {
            dirRight.Play();

        }

        JsonData jd1 = MapInfo.getOriginalJsonDataByLevel(currentNum);
        Debug.Log(currentNum);
        Transform exploreOptionT = Instantiate(exploreOption, parent).transform;
        exploreOptionT.name = exploreOption.name;
        Button playerExplore = exploreOptionT.Find("icon").GetComponent<Button>();
        playerExplore.image.overrideSprite = Resources.Load<Sprite>("mapImage/" + currentNum);

        // The picture and the begin button get the same handler, locked or unlocked according to
        // maxMaps at the moment the card is built.
        bindBtn(currentNum, playerExplore);

        Text chapterText = exploreOptionT.Find("ChapterName").GetComponent<Text>();
        chapterText.text = currentNum + "." + jd1["mapName"].ToString();

        Text desText = exploreOptionT.Find("des").GetComponent<Text>();
        desText.text = jd1["mapSummary"].ToString();

        Button beginBt = exploreOptionT.Find("begin").GetComponent<Button>();
        bindBtn(currentNum, beginBt);

        // Overrides the earlier arrow state. currentNum-1 is the zero-based index, so the right
        // arrow stops on the highest unlocked card; with maxMaps 2 it stops on level 3.
        if (currentNum-1 >= maxMaps)
        {
            Debug.Log("右按钮特效限制" + currentNum + "   " + maxMaps);
            dirRight.Stop();
        }
        // Level 1 is the leftmost card.
        if (currentNum == 1)
        {
            Debug.Log("左按钮按钮特效限制" + currentNum + "   " + maxMaps);
            dirLeft.Stop();
        }
        // Each card build stores the zero-based index and writes it to disk, so reopening the
        // panel returns to the last viewed card.
        UserInfoJH.userExploreMapInfo = (currentNum - 1).ToString();
        Save();
        return exploreOptionT;
    }
    /// <summary>
    /// Hides the arrows while the creature selector is open and restores them afterwards,
    /// recomputing from currentOption with the same limits as BornOption.
    /// </summary>
    void ChangeChoiceEffect(bool play)
    {
        if (play)
        {
            dirLeft.gameObject.SetActive(true);
            dirRight.gameObject.SetActive(true);
            //选项
            if (currentOption <= 0)
            {
                dirLeft.Stop();
            }
            else
            {
                dirLeft.Play();
            }
            if (currentOption >= sumZhangJie)
            {
                dirRight.Stop();
            }
            else
            {
                dirRight.Play();
            }
            //开放情况
            if (currentOption == maxMaps)
            {
                dirRight.Stop();
            }
        }
        else
        {
            dirLeft.gameObject.SetActive(false);
            dirRight.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Starts or stops the idle scenery motion; the stop branch kills tweens on the same
    /// transforms, so nothing keeps animating while the panel is disabled.
    /// </summary>
    void PanelAnim(bool run)
    {
        RectTransform lTF = (RectTransform)scene.Find("LeftFire/red");
        RectTransform rTF = (RectTransform)scene.Find("RightFire/red");
        RectTransform rYellow = (RectTransform)scene.Find("RightFire/red/yellow");
        RectTransform lYellow = (RectTransform)scene.Find("LeftFire/red/yellow");

        List<Transform> listTrees = new List<Transform>();
        Transform lTrees = scene.Find("LeftTree");
        for (int i = 0; i < lTrees.childCount; i++)
        {
            listTrees.Add(lTrees.GetChild(i));
        }
        Transform rTrees = scene.Find("RightTree");
        for (int i = 0; i < rTrees.childCount; i++)
        {
            listTrees.Add(rTrees.GetChild(i));
        }

        if (run)
        {
            RandomMove(lTF, 7.0f);
            RandomMove(rTF, 7.0f);
            RandomMove(lYellow, 4.0f);
            RandomMove(rYellow, 4.0f);

            for (int i = 0; i < listTrees.Count; i++)
            {
                RandomRotate(listTrees[i]);
            }
        }
        else
        {
            lTF.DOKill();
            rTF.DOKill();
            lYellow.DOKill();
            rYellow.DOKill();
            for (int i = 0; i < listTrees.Count; i++)
            {
                listTrees[i].DOKill();
            }
        }

    }
    /// <summary>
    /// Shows the loader and makes the black cover opaque until the reply; the cover fades only on
    /// success, and any failure closes the panel.
    /// </summary>
    void GetMaxMap()
    {
        AppGlobal.UM.loding.showLoding();
        black.color = Color.black;
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        // maxMap_resultHandler runs when the POST completes; the form is sent empty.
        hu.resultHandler += maxMap_resultHandler;
        hu.post(AppGlobal.SERVER_IP + "index.php/Explore/getCurrentLevel", form, false);
    }
    private void maxMap_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            Close();
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            Close();
            return;
        }

        // State "1" is success; any other state shows the server's msg and closes the panel.
        if (jd["state"].ToString() == "1")
        {
            string level = jd["current"].ToString();
            // A non-numeric current value parses to 0, which unlocks only the first card.
            maxMaps = IsNumberic(level);
            if (maxMaps> sumZhangJie)
            {
                maxMaps = sumZhangJie;
            }

            Debug.Log("当前探索关卡"+ UserInfoJH.userExploreMapInfo+"最高探索关卡"+ maxMaps);
            // The saved index can be ahead of the server; for example, saved 5 with maxMaps 3 is
            // pulled back to 3 before the card is built.
            if (IsNumberic(UserInfoJH.userExploreMapInfo)> maxMaps)
            {
                UserInfoJH.userExploreMapInfo = maxMaps.ToString();
            }
            currentOption = IsNumberic(UserInfoJH.userExploreMapInfo);
            Transform tf = BornOption(IsNumberic(UserInfoJH.userExploreMapInfo));
            // -19 is the resting y that ChoiceOption also uses for incoming cards.
            tf.localPosition = new Vector3(0, -19, 0);
            black.DOFade(0,0.3f);

            Debug.Log("最高完成探索关卡"+ maxMaps);

            // Guide hooks; the first-exploration step also sets isNewPlayer.
            if (AppGlobal.UM.newPlayerGuide.isFirstToExplore)
            {
                AppGlobal.UM.newPlayerGuide.InExplore1();
                isNewPlayer = true;
            }
            if (AppGlobal.UM.newPlayerGuide.isSecondExplore)
            {
                AppGlobal.UM.newPlayerGuide.ToExplore2();
            }
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            Debug.Log("获取最高完成探索关卡失败");
            Close();
        }
    }
    /// <summary>
    /// Resets to the anchor, moves to a random offset in 0.4s, then swings between that offset and
    /// its mirror forever. With value 7, the offset is up to ±2.8 in x and ±7 in y.
    /// </summary>
    void RandomMove(RectTransform tf,float value)
    {
        tf.anchoredPosition = Vector3.zero;
        float randomX = UnityEngine.Random.Range(-value*0.4f, value*0.4f);
        float randomY = UnityEngine.Random.Range(-value, value);
        tf.DOAnchorPosX(randomX, 0.4f).OnComplete(()=> { tf.DOAnchorPosX(-randomX, UnityEngine.Random.Range(0.5f,0.7f)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo); });
        tf.DOAnchorPosY(randomY, 0.4f).OnComplete(() => { tf.DOAnchorPosY(-randomY, UnityEngine.Random.Range(0.5f, 0.7f)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo); });
    }
    void RandomRotate(Transform tf)
    {
        // Starts from zero rotation each time, so repeated enables don't add up tilt; the tree
        // then sways to a random negative z angle and back over a random 0.5–1.6s cycle.
        tf.localEulerAngles = Vector3.zero;
        tf.DOLocalRotate(new Vector3(0, 0, UnityEngine.Random.Range(-5, -10)),UnityEngine.Random.Range(0.5f, 1.6f)).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
    }
    /// <summary>
    /// 选择关卡
    /// </summary>
    /// <param name="isLeft"></param>
    public void ChoiceOption(bool isLeft)
    {
        // BornOption renames every card to the prefab name, which lets Find locate the card on
        // screen.
        Transform oldExOp = parent.Find("ExploreOption");
        mask.SetActive(true);
        if (isLeft)
        {//向左
            // Already at level 1: nothing moves and the mask is released at once.
            if (currentOption <= 0)
            {
                mask.SetActive(false);
                return;
            }
            // The old card slides right and is destroyed after 0.3s, which also releases the mask,
            // while the new card enters from the left over 0.5s.
            oldExOp.DOLocalMoveX(700, 0.3f).OnComplete(()=> {
                mask.SetActive(false);
                Destroy(oldExOp.gameObject);
            });
            currentOption--;
            Transform newExOp = BornOption(currentOption);
            newExOp.localPosition = new Vector3(-700, -19, 0);
            newExOp.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutBack);
        }
        else
        {
            Debug.Log("当前地图数" + currentOption);
            // A right move is refused first at sumZhangJie-1 with a coming-soon message, then at
            // maxMaps with a finish-the-chapter message. With sumZhangJie 5 and maxMaps 2, index 2
            // hits the second check.
            if (currentOption >= sumZhangJie- 1)
            {
                mask.SetActive(false);
                AppGlobal.UM.messageRect.showMessage("新章节正在制作中，敬请期待");
                return;
            }
            if (currentOption >= maxMaps)
            {
                AppGlobal.UM.messageRect.showMessage("请先完成第本章探索地图!");
                mask.SetActive(false);
                return;
            }
            oldExOp.DOLocalMoveX(-700, 0.3f).OnComplete(() => {
                mask.SetActive(false);
                Destroy(oldExOp.gameObject);
            });
            currentOption++;
            Transform newExOp = BornOption(currentOption);
            newExOp.localPosition = new Vector3(700, -19, 0);
            newExOp.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutBack);
        }
    }
    /// <summary>
    /// index is one-based, so index-1 &lt;= maxMaps unlocks every level up to maxMaps+1; locked
    /// buttons only say which chapter to finish. The listener is fixed when the card is built.
    /// </summary>
    void bindBtn(int index, Button b)
    {
        if (index-1 <= maxMaps)
        {
            // 恢复正常
            b.onClick.AddListener(() =>
            {
                chooseIndex(index);
                AppGlobal.UM.playBtClickAudio("click");
            });
        }
        else
        {
            // 等级不足
            b.onClick.AddListener(() =>
            {
                AppGlobal.UM.messageRect.showMessage("请先完成第"+ (maxMaps+1)+"章探索地图!");
                AppGlobal.UM.playBtClickAudio("click");
            });
        }
    }
    private void chooseIndex(int index)
    {
        showSelectUI();
        // Remembers the pressed level for enterSelect and its archive dialogs.
        currentIndex = index;
    }
    public void showSelectUI()
    {
        // Loads the selector prefab, parents it to this panel keeping local layout, and hides the
        // arrows; the cancel callback restores them.
        CoMonSelectUI monUI = UnityEngine.Object.Instantiate<CoMonSelectUI>(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI = monUI;
        monUI.transform.SetParent(transform, false);

        ChangeChoiceEffect(false);
        monUI.showComSelectUI(enterSelect, () => { ChangeChoiceEffect(true); }, "选择生物", "-1");
    }
    private void enterSelect(string id)
    {
        this.userMonId = id;
        comSelectUI.noClick();
        if (userMonId != "-1")
        {
            if (!UserInfoJH.userMonsters.ContainsKey(userMonId))
            {
                AppGlobal.UM.messageRect.showMessage("怪物数据异常,请重新登录!");
                return;
            }
            Monsters mons = UserInfoJH.userMonsters[userMonId];
            // The deployment cap is twice the player level read from the UI text: at level 5, a
            // creature up to level 10 is allowed and level 11 is refused.
            if (int.Parse(AppGlobal.UM.level.text) * 2 < mons.level)
            {
                AppGlobal.UM.messageRect.showMessage("你最多只能上阵"+ int.Parse(AppGlobal.UM.level.text) * 2 + "级的生物");
                return;
            }
            // An existing save offers load, or a restart after a second confirmation that deletes
            // the save; cancelling that confirmation restores the arrows. New players skip the
            // question.
            if (Explore.haveArchives(currentIndex.ToString()))
            {
                //读取与重开地图
                if (isNewPlayer)
                {
                    //新手不进行读取
                    Debug.Log("无存档");
                    OpenMaoXian(currentIndex);
                }
                else
                {
                    AppGlobal.UM.dialogisOK.openDialog("系统检测到你有存档，是否读取上次存档？", "读取存档", "重新开始", () =>
                    {
                        OpenMaoXian(currentIndex);
                    }, () =>
                    {
                        AppGlobal.UM.dialogisOK.openDialog("确定重新开始吗?此操作会清空当前进度,是否清空!", "清空", "取消", () =>
                        {
                            Explore.deleMapJson(currentIndex.ToString());
                            OpenMaoXian(currentIndex);
                        }, () =>
                        {
                            ChangeChoiceEffect(true);
                        });
                    });
                }
               
            }
            else
            {
                OpenMaoXian(currentIndex);
            }


        }
        else
        {
            AppGlobal.UM.messageRect.showMessage("请先选择宠物!");
        }
    }
    public void OpenMaoXian(int index)
    {
        Debug.Log("进入");
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();

        // The level is sent encrypted with AppGlobal.MMKey; hu_resultMaoXianHandler continues on
        // reply.
        form.AddField("mapLevel", JHCodeUtil.Encrypt(index.ToString(), AppGlobal.MMKey));
        hu.resultHandler += hu_resultMaoXianHandler;
        hu.post(AppGlobal.SERVER_IP + "index.php/Explore/getMapBoxInfo", form, false);

    }
    private void hu_resultMaoXianHandler(WWW www, JsonData jd)
    {
        // Failures here only show a message and leave the panel open, unlike maxMap_resultHandler,
        // which closes it.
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
        if (jd["state"].ToString() == "1")
        {
            Debug.Log("创建explore");
            //进入地图及触发猫咸
            Explore ss = UnityEngine.Object.Instantiate<Explore>(Resources.Load<Explore>("dialog/ExploreScence"));
            Transform canvas = GameObject.Find("Window/dialog").transform;
            // The exploration scene gets a back-reference to this panel and starts from the server
            // reply, its mapLevel string and the chosen creature.
            ss.expUI = this;
            ss.transform.SetParent(canvas, false);
            ss.goMap(jd, JHJsonUtils.optionString(jd, "mapLevel"), userMonId);
            ss = null;
            // Disabling runs OnDisable, which stops the scenery tweens and destroys the card; the
            // panel itself is kept, and the main windows stay hidden.
            gameObject.SetActive(false);
           
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    public void OnDestroy()
    {
    }
    public void Close()
    {
        // Destroys the panel through AppGlobal.UM and brings back the main scene windows hidden in
        // Start.
        AppGlobal.UM.destroyGm(gameObject);
        ChangeGamObject(true);
    }
    /// <summary>
    /// true 为创建page错做起来其他不可以创建
    /// </summary>
    /// <param name="isOn"></param>
    private void ChangeGamObject(bool isOn)
    {
        Transform window = GameObject.Find("Window").transform;
        window.Find("ScenceWinowMain").gameObject.SetActive(isOn);
        window.Find("NamalTools").gameObject.SetActive(isOn);
        
    }
    /// <summary>
    /// 读取当前探索地图
    /// </summary>
    void ReadExploreMap()
    {
        // The path includes the server and user id, so each account keeps its own position.
        string Path = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/" + "ExploreMap";
        if (!Directory.Exists(Path))
        { 
            Directory.CreateDirectory(Path);
        }
        if (File.Exists( Path+"/ExploreMap.txt"))
        {
            string filePath = (Path + "/ExploreMap.txt").Replace('\\', '/');
            string jsonStr = File.ReadAllText(filePath, System.Text.Encoding.UTF8);
            // Only a non-zero number is adopted; empty, non-numeric or "0" content is overwritten
            // with the current in-memory value.
            if (IsNumberic(jsonStr) != 0)
            {
                UserInfoJH.userExploreMapInfo = jsonStr;
                Debug.Log("读取地图" + UserInfoJH.userExploreMapInfo);
            }
            else
            {
                Save();
            }
        }
        else
        {
            Save();
        }
    }
    /// <summary>
    /// 判断是不是数字
    /// </summary>
    /// <param name="oText"></param>
    /// <returns></returns>
    int IsNumberic(string oText)
    {  
        // Returns the parsed integer, or 0 when the text is not a valid Int32 (bad format or
        // overflow), so 0 also stands for failure; a null string converts to 0.
        try
        {
            int var = Convert.ToInt32(oText);
            return var;
        }
        catch 
        {
            return 0;
        }
     }
    /// <summary>
    /// 保存当前探索到地图
    /// </summary>
    void Save()
    {
        string Path = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/" + "ExploreMap";
        if (!Directory.Exists(Path))
        {
            Directory.CreateDirectory(Path);
        }
        if (!File.Exists(Path + "/ExploreMap.txt"))
        {
            FileStream stream = new FileStream(Path + "/ExploreMap.txt", FileMode.Create);
            stream.Close();
        }
        StreamWriter sw;
        // The writer opens with append false, so the file holds only the latest value.
        sw = new StreamWriter(Path + "/ExploreMap.txt", false);
        sw.Write(UserInfoJH.userExploreMapInfo);
        Debug.Log("写入信息" + UserInfoJH.userExploreMapInfo);
        sw.Flush();
        sw.Close();
    }
    #region 敬请期待

    public void OpenMaoXianPanel()
    {
        Close();
        GameObject.Find("Window").transform.Find("maps").gameObject.SetActive(true);
        // Adventure levels are grouped ten per page: maoxianLevel 1–10 opens page 1 and 23 opens
        // page 3. The maps object is on only for this call.
        GameObject.Find("Window").transform.Find("Adventure").GetComponent<Adventure>().openLevel((AppGlobal.UM.maoxianLevel-1)/10+1);
        GameObject.Find("Window").transform.Find("maps").gameObject.SetActive(false);
    }
    public void ExploreFinisnCallBack()
    {
    }
    #endregion
}
