/*
 * Drives a Unity screen for viewing and managing the player's monsters. OnEnable builds one button
 * per entry in UserInfoJH.userMonsters, and clicking a button runs moSelect, which fills every
 * stat, skill and quality widget and records the choice in the static currentUserMosId. Actions
 * such as recolour, sacrifice, nature change, rebirth, attribute allocation, skill binding, growth
 * refresh and fate reset share one pattern: check the required item, confirm, then post the
 * encrypted id to the server. Each handler then stores the returned monster in userMonsters and
 * calls moSelect again so the view shows the server's data. Panels slide in and out through
 * panelLeftAnim, and the three tabs are switched with PlayBtnAnim.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using System;

public class MonsterSelect : MonoBehaviour {
    /// <summary>
    /// Id of the selected monster, set at the end of moSelect. It is static, so every instance
    /// shares it, and every server action and popup on this screen reads it.
    /// </summary>
    public static string currentUserMosId = string.Empty;
    public string currentUserMosZhongzu = string.Empty;
    public Text pkValueTxt;
    public WupinSelect wpSelect;
    public GameObject monsterItem;
    public Transform monsItemParent;
    public UIUtilManager UM;
    public Transform skParent;
    public Text xingGe;
    public Text shengWuTxt;
    public Animator[] AllBtnAnim;

    [HideInInspector]
    public Text currentNameTxt;
    [HideInInspector]
    public Text currentLevelTxt;
    private Image currentHeadImg;
    public Image head;
    public Text huigenTxt;
    public Text nameJh;
    public Text zhongzu;
    public Text level;
    public Text liliang;
    public Text moli;
    public Text minji;
    public Text ack;
    public Text shengMing;
    public Text huJia;
    public Text fakang;
    public Text teGong;
    public Text mofa;
    public Text sudu;
    public GameObject YiXing;
    public GameObject LockObj;
    public Sprite defaultSkIcon;
    public MonCanXingGe monCanXingGe;
    /// <summary>
    /// Insight points of the selected monster. moSelect copies them here; the allocation dialog
    /// uses them as its start value and as the per-stat cap.
    /// </summary>
    private int huiGenInt;
    public GameObject mosPinZhi;
    public MonGaiMing MGM;
    public Transform attParent;

    /// <summary>
    /// Index of the largest growth bonus, as computed in moSelect: 0 strength, 1 agility, 2 magic.
    /// tuiJianHuiGen passes it to maxHuiGen.
    /// </summary>
    private int currentMaxIndex;
    /// <summary>
    /// Level of the selected monster. The fate tab and the fate reset both refuse to run below 50.
    /// </summary>
    private int currMonLv;
    public Image SkillDescription;
    public Image SkillDescriptionBanding;
    /// <summary>
    /// Ten skill slot buttons cached in Awake. Slot i shows the skill at skillIds[i].
    /// </summary>
    Button[] sksBt;
    /// <summary>
    /// Last slot opened in the skill popup. Tapping the same slot again while the popup is open
    /// closes it.
    /// </summary>
    public int lastIndex = 0;
    public int lastIndex2 = 0;
    public GameObject bgCloseGm;
    public Image zhongzuIconView;
    public Image zhongzuIconViewBanding;
    #region --选项卡动画播放变量--
    /// <summary>
    /// Tab flags. Each tab handler sets its own flag and clears the other two, and playBtnAnimCtrl
    /// reads them to replay the tab animation.
    /// </summary>
    private Boolean IsSkillClick = false;
    private Boolean IsInfoDataClick = false;
    private Boolean IsYuanFenClick = false;
    #endregion
    /// <summary>
    /// Highlights one tab button. Every other animator gets the "Go" trigger and the chosen one
    /// gets "Pressed". Index -1 is a no-op, which callers use when no tab should change.
    /// </summary>
    public void PlayBtnAnim(int index) {
        if (index == -1) {
            return;
        }
        for (int i = 0; i < AllBtnAnim.Length; i++) {
            if (i == index) {
                continue;
            }
            AllBtnAnim[i].SetTrigger("Go");
        }
        AllBtnAnim[index].SetTrigger("Pressed");
    }


    //========================================3个变色弹窗=============================
    public Text hgLiLiang;
    public Text hgMinJie;
    public Text ghMoLi;
    public Text hgHuiGen;
    public GameObject huigenDia;
    public Text[] huiGenTxts;
    public GameObject bangDingSkillDg;
    public Button Binding_Btn;
    public GameObject lockGm;
    public GameObject sureRefreshObj;
    public Sprite RedArrows, GreenArrows;//向下的红箭，向上的绿箭
    public Image ShowArrows1, ShowArrows2, ShowArrows3;
    public Text MaxStrength, MaxMagic, MaxAgiligy;
    //=================================================================================
    private int mosSkillCount = -1;//用于培养和兽究院中选中的生物是否能进行绑定
    /// <summary>
    /// Level of the monster whose list button was clicked last. It stays -1 until a click, and
    /// playBtnAnimCtrl does nothing in that case.
    /// </summary>
    int mosLV = -1;
    #region ---选项卡对象---
    public GameObject yuanFenGm;
    public GameObject skPanelGm;
    public GameObject infoDataGm;
    #endregion
    public Image showQuality;
    /// <summary>
    /// Skill ids for slots 0-9, filled by moSelect from the Skills string with its first segment
    /// skipped. An empty string marks an empty slot.
    /// </summary>
    private string[] skillIds = new string[11];
    /// <summary>
    /// Growth bonuses of the selected monster in the order strength, agility, magic.
    /// showSureRefresh compares them with a refreshed roll.
    /// </summary>
    private float[] currentSanWeis = new float[3];
    /// <summary>
    /// Raw '|'-separated skill string of the selected monster, kept so the bind panel can rebuild
    /// its icons without a lookup.
    /// </summary>
    private string currentSkills = string.Empty;
    /// <summary>
    /// Opens the given panel and plays the first tab's animation.
    /// </summary>
    public void initMonsterGB(GameObject GB) {
        UM.showGmScritp.showGM(GB);
        UM.PlayAnim(AllBtnAnim[0]);
    }
    /// <summary>
    /// Looks up children "0/BG" through "9/BG" under skParent, so the prefab must have ten slots
    /// named by index.
    /// </summary>
    void Awake() {
        sksBt = new Button[10];
        for (int i = 0; i < 10; i++) {
            sksBt[i] = skParent.Find((string.Empty + i) + "/BG").GetComponent<Button>();
        }
    }

    /// <summary>
    /// Opens the item picker in WupinSelect and switches to the skill tab so the slots stay
    /// visible.
    /// </summary>
    public void OpenPanGuShi() {
        wpSelect.OpenPanGuShi();
        ShowMonJiNeng();
    }

    /// <summary>
    /// Adds one list button per owned monster. Only the first one added gets isFirst, and that one
    /// is selected right away. Afterwards the first child is styled as selected, so the list must
    /// not be empty.
    /// </summary>
    void initSelectMos() {
        Boolean isFirst = true;
        foreach (Monsters m in UserInfoJH.userMonsters.Values) {
            addMonsterItem(m, isFirst);
            isFirst = false;
        }

        //选中第一个生物按钮的样式
        monsItemParent.GetChild(0).Find("In").gameObject.SetActive(true);
        monsItemParent.GetChild(0).Find("Birght_BG").gameObject.SetActive(true);

        // Monster capacity for each VIP level, used as the limit in the "count/limit" header. For
        // example, vipLevel 2 gives 24, so 5 monsters show "(5/24)".
        int[] arry = new int[] { 20, 22, 24, 26, 28, 30, 32, 34, 36, 38, 40, 42, 44, 46, 60, 80 };
        shengWuTxt.text = "生物" + "<size=30><color=#9FD7FFFF>(" + UserInfoJH.userMonsters.Count + "/" + arry[AppGlobal.UM.vipLevel] + ")</color></size>";
    }

    #region 变色
    /// <summary>
    /// 打开变色对话框
    /// </summary>
    public void OpenBianSe(Transform SetParentObj) {
        //如果该生物不是异形生物就返回
        if (UserInfoJH.userMonsters[currentUserMosId].isBY == "0") {
            UM.messageRect.showMessage("该生物不是异形不能变色");
            return;
        }
        BianSe byPrefab = GameObject.Instantiate<BianSe>(Resources.Load<BianSe>("dialog/BianSe"));
        byPrefab.name = "BianSe";
        byPrefab.MosName.text = UserInfoJH.userMonsters[currentUserMosId].name;
        byPrefab.transform.SetParent(SetParentObj.parent, false);
        //显示弹出框
        AppGlobal.UM.showGmScritp.showGM(byPrefab.gameObject);
        byPrefab.monSel = this;
        byPrefab.Init(currentUserMosId);
    }

    /// <summary>
    /// Needs one of item 2004. If it is missing, the exchange dialog for that item opens instead.
    /// Otherwise the chosen colour is sent after the player confirms.
    /// </summary>
    public void bianseClick(string value) {
        if (!JHDataTools.checkWuPin("2004", 1)) {
            UM.messageRect.showMessage("改变颜色需要【彩虹之泪】");
            UM.diamondExchangeUICtrl.openDialog("2004");
            return;
        }
        UM.dialogisOK.openDialog("确定消耗彩虹之泪来改变颜色？", "变色", "取消", () => {
            bianse(value);
        });
    }

    /// <summary>
    /// Posts the encrypted monster id and colour value. The result arrives in bianSe_resultHandler.
    /// </summary>
    void bianse(string bianSeValue) {
        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm map = new WWWForm();
        map.AddField("userMid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        map.AddField("color", JHCodeUtil.Encrypt(bianSeValue, AppGlobal.MMKey));
        http.resultHandler += bianSe_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.bianSe, map, false);
    }

    /// <summary>
    /// On state "1", removes the spent item, applies the new colour to the list head image,
    /// replaces the cached monster and redraws it. It then destroys the sibling named "BianSe"
    /// created by OpenBianSe.
    /// </summary>
    void bianSe_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }

        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
            return;
        JHDataTools.removeUserWuPin(jd["rWpId"].ToString(), 1);
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi, false);
        Monsters newMon = JHDataTools.getMonster(jd["newMons"]);
        if (newMon.isBY == "1") {
            if (currentHeadImg != null) {
                JhDataInfo.setByColor(newMon.byColor, currentHeadImg);
            }
        }
        UserInfoJH.userMonsters[currentUserMosId] = newMon;
        moSelect(currentUserMosId);
        GameObject bianseGm = transform.parent.Find("BianSe").gameObject;
        if (bianseGm != null) {
            AppGlobal.UM.destroyGm(bianseGm);
        }
    }
    #endregion
    //献祭
    public void xianjiMos() {
        // Asks for confirmation first, because the server deletes the monster.
        UM.dialogisOK.openDialog("献祭后生物消失，你将获得该生物图鉴和熟练度", "献祭", "取消", goXianJi);
    }

    void goXianJi() {
        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm map = new WWWForm();
        map.AddField("userMid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        http.resultHandler += xinjiHttp_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.xianjiMos, map, false);
    }

    /// <summary>
    /// On success, stores the returned proficiency data and removes the monster by the id the
    /// server sends back. It then clears and rebuilds the list and shows the rewarded items.
    /// </summary>
    void xinjiHttp_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }

        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1") {
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi, false);
            UserInfoJH.ShuLianDus = jd["shulianArr"];
            UserInfoJH.userMonsters.Remove(jd["userMid"].ToString());
            OnDisable();
            initSelectMos();
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wpData"]);
        }
    }



    /// <summary>
    /// 添加生物按钮
    /// </summary>
    /// <param name="m"></param>
    public void addMonsterItem(Monsters m, Boolean isFirst = false) {
        Button tgm = GameObject.Instantiate(monsterItem).GetComponent<Button>();
        string tempM = m.userMoId;
        MonsterItemScript mi = tgm.gameObject.GetComponent<MonsterItemScript>();
        Sprite mimg = JhUtils.getMonseterIcon(m.mid);
        mi.headImg.overrideSprite = mimg;
        if (m.isBY == "1") {//异形设置
            JhDataInfo.setByColor(m.byColor, mi.headImg);
        }
        mi.nameTxt.text = m.name;
        Text ntxt = mi.nameTxt;
        mi.levelTxt.text = m.level.ToString();
        Text crLevelTxt = mi.levelTxt;
        Image hd = mi.headImg;
        // pkPostion greater than zero marks a deployed monster, the same test used by moSelect and
        // the fate check.
        if (m.pkPostion > 0) {
            mi.isChuZhan.SetActive(true);
            //判断规则：出战生物+生物慧根大于0+不是第一个生物
            if (m.huiGen > 0 && isFirst != true) {
                AppGlobal.UM.ShowTipsHas(tgm.transform, new Vector3(-35, 35, 0), new Vector3(0.9f, 0.9f, 1f));
                tgm.onClick.AddListener(delegate () {
                    AppGlobal.UM.DestoryTipsHas(tgm.transform);
                });
            }
        }
        tgm.transform.SetParent(monsItemParent, false);

        //默认第一个生物选中
        if (isFirst) {
            currentNameTxt = ntxt;
            currentLevelTxt = crLevelTxt;
            currentHeadImg = hd;
            moSelect(tempM);
        }


        // On click, selects this monster, clears the "In" and "Birght_BG" highlight on every
        // sibling, lights up this button, and records its level for playBtnAnimCtrl.
        tgm.onClick.AddListener(delegate () {
            currentNameTxt = ntxt;
            currentLevelTxt = crLevelTxt;
            currentHeadImg = hd;
            moSelect(tempM);
            for (int i = 0; i < monsItemParent.childCount; i++) {
                monsItemParent.GetChild(i).Find("In").gameObject.SetActive(false);
                monsItemParent.GetChild(i).Find("Birght_BG").gameObject.SetActive(false);
            }
            tgm.transform.Find("In").gameObject.SetActive(true);
            tgm.transform.Find("Birght_BG").gameObject.SetActive(true);
            mosLV = m.level;
            playBtnAnimCtrl();
        });

        // mosSkillCount is whatever the latest moSelect stored, so a button only receives a value
        // after some monster has been selected.
        if (mosSkillCount != -1) {
            mi.MosSkillCount = mosSkillCount;
        }
    }

    /// <summary>
    /// 动画选项卡播放控制
    /// </summary>
    public void playBtnAnimCtrl() {
        if (mosLV == -1) {
            return;
        }
        if (mosLV >= 50 && !IsYuanFenClick) {
            PlayBtnAnim(-1);
        } else {
            if (IsYuanFenClick) {
                PlayBtnAnim(0);
            }
            if (IsSkillClick) {
                PlayBtnAnim(-1);
            }
            if (IsInfoDataClick) {
                PlayBtnAnim(-1);
            }
        }
    }

    /// <summary>
    /// Destroys every list button. Unity defers Destroy to the end of the frame, so childCount and
    /// the GetChild indices stay valid during the loop. It also removes the tip badge from the
    /// toolbar's Monster button.
    /// </summary>
    void OnDisable() {
        int mosICount = monsItemParent.childCount;
        for (int i = 0; i < mosICount; i++) {
            Destroy(monsItemParent.GetChild(i).gameObject);
        }

        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window/NamalTools/Tools/Monster").transform);

    }

    /// <summary>
    /// Rebuilds the list each time the screen is shown, so it reflects userMonsters at that moment.
    /// </summary>
    void OnEnable() {
        initSelectMos();
    }

    void Start() {
        animAdle(head.rectTransform);
    }


    /// <summary>
    /// Renaming needs one of item 10. Without it, the exchange dialog opens.
    /// </summary>
    public void gaiMingClick() {
        //先检测是否有忘情石
        if (!JHDataTools.checkWuPin("10", 1)) {
            UM.messageRect.showMessage("生物改名需要生物忘情石!");
            UM.diamondExchangeUICtrl.openDialog("10");
            return;
        }
        MGM.showGaiMing(currentUserMosId, this);
    }

    /// <summary>
    /// Idle "breathing" motion: Y scale yoyos to 0.98 forever, with a random 0.8-1.2 second period.
    /// </summary>
    public void animAdle(RectTransform img) {
        float t = UnityEngine.Random.Range(0.8f, 1.2f);
        img.DOScaleY(0.98f, t).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    /**
        选择在我的生物里面选择生物
    */
    public void moSelect(string usermMid) {
        if (!skPanelGm.activeSelf) {
            infoDataGm.SetActive(true);
            yuanFenGm.SetActive(false);
        }
        lockGm.SetActive(false);
        Monsters m = UserInfoJH.userMonsters[usermMid];
        SkillDescription.gameObject.SetActive(false);
        wpSelect.selectMonsterToZBChange(m.userMoId);
        Sprite mimg = JhUtils.getMonseterModel(m.mid);
        head.sprite = mimg;
        head.SetNativeSize();

        // Variant monsters get their colour applied and the variant badge shown. For others, the
        // material is reset so no earlier tint remains.
        if (m.isBY == "1") {
            JhDataInfo.setByColor(m.byColor, head);
            YiXing.gameObject.SetActive(true);
        } else {
            YiXing.gameObject.SetActive(false);
            head.material = null;
        }
        nameJh.text = m.name;
        if (m.canJY == 0) {
            LockObj.gameObject.SetActive(true);
        } else {
            LockObj.gameObject.SetActive(false);
        }
        currMonLv = m.level;
        nameJh.transform.parent.Find("dengJi").GetComponent<Text>().text = m.level.ToString();
        xingGe.text = UserInfoJH.XingGes[m.xingGeId]["xname"];
        monCanXingGe.xinggeId = m.xingGeId;
        zhongzu.text = m.zhongzu;
        zhongzu.transform.parent.Find("JiaCheng/Text").GetComponent<Text>().text = ZhongZuJiaCheng(m.zhongzu);

        level.text = m.exp + "/" + m.needExp + string.Empty;
        // The level-cap marker appears once the monster's level reaches twice the player's level,
        // parsed from the level label. For example, player level 20 and monster level 40 shows it.
        if (m.level >= int.Parse(AppGlobal.UM.level.text) * 2) {
            level.transform.parent.Find("xianZhi").gameObject.SetActive(true);
        } else {
            level.transform.parent.Find("xianZhi").gameObject.SetActive(false);
        }

        // Each base stat is followed by its growth bonus to one decimal, coloured by
        // JhDataInfo.getMonsterAttColor.
        liliang.text = m.liliang + " (<color='#" + JhDataInfo.getMonsterAttColor(m.liliangAdd) + "'>+" + m.liliangAdd.ToString("f1") + "</color>)";
        moli.text = m.moli + " (<color='#" + JhDataInfo.getMonsterAttColor(m.moliAdd) + "'>+" + m.moliAdd.ToString("f1") + "</color>)";
        minji.text = m.minjie + " (<color='#" + JhDataInfo.getMonsterAttColor(m.minjieAdd) + "'>+" + m.minjieAdd.ToString("f1") + "</color>)";

        currentSanWeis[0] = m.liliangAdd;
        currentSanWeis[1] = m.minjieAdd;
        currentSanWeis[2] = m.moliAdd;

        shengMing.text = m.shengming.ToString();
        huJia.text = m.sHujia.ToString();
        fakang.text = m.sFakang.ToString();
        ack.text = m.sAttack.ToString();
        pkValueTxt.text = "战力:" + m.pkValue;

        //计算三围中属性值最大的
        currentMaxIndex = 0;
        if (m.liliangAdd < m.minjieAdd && m.moliAdd < m.minjieAdd) {
            currentMaxIndex = 1;
        }
        if (m.minjieAdd < m.moliAdd && m.liliangAdd < m.moliAdd) {
            currentMaxIndex = 2;
        }
        currentUserMosId = m.userMoId;
        currentUserMosZhongzu = m.zhongzu;
        teGong.text = m.teGong.ToString();//特攻
        attParent.Find("bg/lingqi").GetComponent<Text>().text = "灵气:" + m.lingQi.ToString();
        attParent.Find("bg/czLv").GetComponent<Text>().text = "成长率:" + m.czLv.ToString();
        attParent.Find("bg/baoji").GetComponent<Text>().text = "暴击率:" + m.baoji.ToString() + "%";
        attParent.Find("bg/baojiSh").GetComponent<Text>().text = "暴击伤害:" + m.baojish.ToString();
        mofa.text = string.Empty + m.mofa.ToString();
        sudu.text = string.Empty + m.speed.ToString();
        attParent.Find("bg/wuXing").GetComponent<Text>().text = "悟性:" + m.akJhValue.ToString();
        attParent.Find("bg/canJPCount").GetComponent<Text>().text = "可训练次数:" + m.canJPCount.ToString();
        attParent.Find("bg/canShuaXin").GetComponent<Text>().text = "可刷新成长次数:" + m.canRest;
        attParent.Find("bg/jieWei").GetComponent<Text>().text = "进阶:" + m.jinJie + "阶";

        huigenTxt.text = m.huiGen.ToString();
        // The insight tip badge shows only for deployed monsters with unspent insight.
        if (m.huiGen > 0 && m.pkPostion > 0) {
            AppGlobal.UM.ShowTipsHas(huigenTxt.transform, new Vector3(32, 12, 0), new Vector3(0.6f, 0.6f, 1));
        } else {
            AppGlobal.UM.DestoryTipsHas(huigenTxt.transform);
        }
        huiGenInt = m.huiGen;
        currentSkills = m.Skills;
        // The Skills string is split on '|' and its first segment is skipped. For "x|a|b", slot 0
        // gets a, slot 1 gets b, and mosSkillCount becomes 3. At most ten skills (segments 1-10)
        // are shown.
        string[] sksId = m.Skills.Split('|');

        showQuality.overrideSprite = JhDataInfo.getMosPjImg(m.pingJia);
        mosPinZhi.transform.Find("MonPingFen").GetComponent<Text>().text = m.pingJia.ToString();
        // All ten slots are cleared first, so a monster with fewer skills does not keep icons from
        // the previous selection.
        for (int i = 0; i < 10; i++) {
            sksBt[i].image.overrideSprite = defaultSkIcon;
            sksBt[i].image.gameObject.SetActive(false);
            skillIds[i] = string.Empty;
        }
        mosSkillCount = sksId.Length;
        if (sksId.Length > 1) {
            for (int i = 1; i < sksId.Length; i++) {
                if (i < 11) {
                    sksBt[i - 1].image.overrideSprite = JhUtils.getSkillIcon(sksId[i]);
                    sksBt[i - 1].image.gameObject.SetActive(true);
                    skillIds[i - 1] = sksId[i];
                }
            }
        }



        // Asks the server which skill is bound. The reply places lockGm on that slot.
        checkSkillBd();
    }

    /// <summary>
    /// Maps a race name to the bonus text shown next to it. Unknown races get an empty string.
    /// </summary>
    private string ZhongZuJiaCheng(string zu) {
        switch (zu) {
            case "亡灵":
                return "魔法值+15";
            case "兽族":
                return "暴击率+5%";
            case "娜迦":
                return "特攻+5%";
            case "巨岩":
                return "生命值+10%";
            case "普通":
                return "攻击力+5%";
            case "精灵":
                return "触发率+5%";
            case "龙族":
                return "灵气+8%";
        }
        return string.Empty;
    }


    /// <summary>
    /// 技能说明方法
    /// </summary>
    /// <param name="index"></param>
    public void skillClick(int index) {
        if (lastIndex == index && SkillDescription.IsActive() == true) {
            SkillDescription.gameObject.SetActive(false);
            bgCloseGm.SetActive(false);
            return;
        }
        lastIndex = index;
        if (skillIds[index] != string.Empty) {
            bgCloseGm.SetActive(true);
            SkilsData sk = UserInfoJH.Skills[skillIds[index]];
            string zhuLiJiaCheng = string.Empty;
            // When the skill's race matches the monster's race, "+6%" is appended after the
            // trigger chance.
            if (UserInfoJH.userMonsters[currentUserMosId].zhongzu == sk.zhongzu) {
                zhuLiJiaCheng = "+6%";
            }
            SkillDescription.transform.Find("TopHeadLine_BG/Text").GetComponent<Text>().text = sk.name + "(" + "<color=#CECECEFF>" + sk.isZhuDong + "</color>" + ")";
            SkillDescription.transform.Find("SkillConsume_Text").GetComponent<Text>().text = "技能消耗:" + "<color=#00C1FFFF>" + sk.mp + "mp" + "</color>";
            SkillDescription.transform.Find("SkillOnsetRandom_Text").GetComponent<Text>().text = "发动机率:" + "<color=#00DA94FF>" + sk.jiLv + "%" + zhuLiJiaCheng + "</color>";
            SkillDescription.transform.Find("SkillOnsetTime_Text").GetComponent<Text>().text = "发动时机:" + "<color=#00DA94FF>" + sk.shiji + "</color>";
            SkillDescription.transform.Find("SkillDes_Text").GetComponent<Text>().text = "" + sk.description + "";
            Sprite img = JhUtils.getSkillIcon(sk.id);
            SkillDescription.transform.Find("MiddleBG/Skill_Icon/SkillHead").GetComponent<Image>().sprite = img;
            zhongzuIconView.overrideSprite = (Sprite)Resources.Load<Sprite>("zhongzu/" + sk.zhongzu);
            AppGlobal.UM.showGmScritp.showGM(SkillDescription.gameObject);//显示技能弹出框
        } else {
            wpSelect.OpenPanGuShi();
        }
    }

    /// <summary>
    /// Same as skillClick but for the bind panel's popup. It also stores the slot in tempIndex for
    /// the bind confirmation, and empty slots do nothing.
    /// </summary>
    public void BindingPanelSkillClick(int index) {
        if (lastIndex2 == index && SkillDescriptionBanding.IsActive() == true) {
            SkillDescriptionBanding.gameObject.SetActive(false);
            bgCloseGm.SetActive(false);
            return;
        }
        lastIndex2 = index;
        tempIndex = index;
        if (skillIds[index] != string.Empty) {
            bgCloseGm.SetActive(true);
            SkilsData sk = UserInfoJH.Skills[skillIds[index]];
            string zhuLiJiaCheng = string.Empty;
            if (UserInfoJH.userMonsters[currentUserMosId].zhongzu == sk.zhongzu) {
                zhuLiJiaCheng = "+6%";
            }
            SkillDescriptionBanding.transform.Find("TopHeadLine_BG/Text").GetComponent<Text>().text = sk.name;
            SkillDescriptionBanding.transform.Find("SkillConsume_Text").GetComponent<Text>().text = "技能消耗:" + "<color=#00C1FFFF>" + sk.mp + "mp" + "</color>";
            SkillDescriptionBanding.transform.Find("SkillOnsetRandom_Text").GetComponent<Text>().text = "发动机率:" + "<color=#00DA94FF>" + sk.jiLv + "%" + zhuLiJiaCheng + "</color>";
            SkillDescriptionBanding.transform.Find("SkillOnsetTime_Text").GetComponent<Text>().text = "发动时机:" + "<color=#00DA94FF>" + sk.shiji + "(" + sk.isZhuDong + ")" + "</color>";
            SkillDescriptionBanding.transform.Find("SkillDes_Text").GetComponent<Text>().text = "" + sk.description + "";
            Sprite img = JhUtils.getSkillIcon(sk.id);
            SkillDescriptionBanding.transform.Find("MiddleBG/Skill_Icon/SkillHead").GetComponent<Image>().sprite = img;
            zhongzuIconViewBanding.overrideSprite = (Sprite)Resources.Load<Sprite>("zhongzu/" + sk.zhongzu);
            AppGlobal.UM.showGmScritp.showGM(SkillDescriptionBanding.gameObject);//显示技能弹出框
        }
    }

    /// <summary>
    /// 关闭技能说明界面方法
    /// </summary>
    public void CloseSkillDescription() {
        bgCloseGm.SetActive(false);
        AppGlobal.UM.closeGmScritp.closeGM(SkillDescription.gameObject);//关闭技能弹出框
    }

    /// <summary>
    /// Starts the allocation dialog with all three stats at 0 and the full insight total remaining,
    /// then slides it in.
    /// </summary>
    public void showHuiGenDia() {
        hgHuiGen.text = "当前慧根:" + huiGenInt.ToString();
        hgLiLiang.text = "力量:" + 0;
        hgMinJie.text = "敏捷:" + 0;
        ghMoLi.text = "魔力:" + 0;

        huigenPanelAnim(true);
    }

    /// <summary>
    /// Puts all insight into the stat chosen by currentMaxIndex.
    /// </summary>
    public void tuiJianHuiGen() {
        maxHuiGen(currentMaxIndex);
    }

    /// <summary>
    /// 推荐慧根
    /// </summary>
    /// <param name="index"></param>
    /// 一键分配
    public void maxHuiGen(int index) {
        //重置慧根
        int currentHg = int.Parse(hgHuiGen.text.Split(':')[1]);//当前剩余的慧根
        for (int i = 0; i < 3; i++) {
            string[] txts = huiGenTxts[i].text.Split(':');
            huiGenTxts[i].text = txts[0] + ":0";
            currentHg += int.Parse(txts[1]);
        }
        hgHuiGen.text = "当前慧根:0";
        string[] huigenArr = huiGenTxts[index].text.Split(':');
        if (currentHg < 1) {
            Debug.Log("----回去了");
            return;
        }
        huiGenTxts[index].text = huigenArr[0] + ":" + currentHg.ToString();
    }

    /// <summary>
    /// Moves one point from the remaining pool to stat index. Nothing happens if that stat already
    /// holds huiGenInt points or if no points remain.
    /// </summary>
    public void huigenClickAdd(int index) {
        string[] current = huiGenTxts[index].text.Split(':');
        int temp = int.Parse(current[1]);
        if (temp >= huiGenInt) {
            return;
        }

        int currentHg = int.Parse(hgHuiGen.text.Split(':')[1]);//当前剩余的慧根
        if (currentHg < 1) {
            Debug.Log("----回去了");
            return;
        }
        currentHg = currentHg - 1;
        hgHuiGen.text = "当前慧根:" + currentHg.ToString();

        temp = temp + 1;
        huiGenTxts[index].text = current[0] + ":" + temp;
    }

    /// <summary>
    /// 慧根自减
    /// </summary>
    /// <param name="index"></param>
    public void huigenClickJian(int index) {
        string[] current = huiGenTxts[index].text.Split(':');
        int temp = int.Parse(current[1]);
        if (temp < 1) {
            return;
        }
        int currentHg = int.Parse(hgHuiGen.text.Split(':')[1]);//当前剩余的慧根
        currentHg = currentHg + 1;
        hgHuiGen.text = "当前慧根:" + currentHg.ToString();

        temp = temp - 1;
        huiGenTxts[index].text = current[0] + ":" + temp.ToString();
    }

    /// <summary>
    /// Reads the three allocated values back from the labels. If all are zero, it just hides the
    /// dialog. Otherwise it posts them encrypted, keyed min, li and mo.
    /// </summary>
    public void feiPeiClick() {
        int min = int.Parse(hgMinJie.text.Split(':')[1]);
        int li = int.Parse(hgLiLiang.text.Split(':')[1]);
        int mo = int.Parse(ghMoLi.text.Split(':')[1]);
        if (min + li + mo < 1) {
            UM.messageRect.showMessage("您还未分配属性");
            huigenDia.SetActive(false);
            return;
        }

        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm map = new WWWForm();
        map.AddField("mid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        map.AddField("min", JHCodeUtil.Encrypt(hgMinJie.text.Split(':')[1], AppGlobal.MMKey));
        map.AddField("li", JHCodeUtil.Encrypt(hgLiLiang.text.Split(':')[1], AppGlobal.MMKey));
        map.AddField("mo", JHCodeUtil.Encrypt(ghMoLi.text.Split(':')[1], AppGlobal.MMKey));
        http.resultHandler += peiPeiClick_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.fenPeiShuXing, map, false);

    }

    /// <summary>
    /// 分配属性
    /// </summary>
    /// <param name="jd"></param>
    /// <param name="s"></param>
    void peiPeiClick_resultHandler(WWW www, JsonData jd) {
        huigenPanelAnim(false);
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1") {
            Monsters mos = JHDataTools.getMonster(jd["mos"][0]);
            UserInfoJH.userMonsters[mos.userMoId] = mos;
            moSelect(currentUserMosId);
        }
    }

    /// <summary>
    /// 性格转换
    /// </summary>
    public void xingGeConvet() {
        if (!JHDataTools.checkWuPin("2001", 1)) {
            UM.messageRect.showMessage("转换性格需要【性格宝石】");
            UM.diamondExchangeUICtrl.openDialog("2001");
            return;
        }
        UM.dialogisOK.openDialog("确定性格转换？", "转换", "取消", goConvertXingGe);
    }

    void goConvertXingGe() {
        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm map = new WWWForm();
        map.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        http.resultHandler += xingGeConvet_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.xingGeConver, map, false);
    }

    /// <summary>
    /// Shows the server message only on failure. On success it spends the item and builds its own
    /// message from the new nature name in UserInfoJH.XingGes.
    /// </summary>
    void xingGeConvet_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1") {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        JHDataTools.removeUserWuPin(jd["rWpId"].ToString(), 1);
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi, false);
        Monsters convMs = JHDataTools.getMonster(jd["newMons"]);
        UM.messageRect.showMessage("成功转换为：【" + UserInfoJH.XingGes[convMs.xingGeId]["xname"] + "】性格");
        UserInfoJH.userMonsters[currentUserMosId] = convMs;
        moSelect(currentUserMosId);
    }

    /// <summary>
    /// Rebirth resets the monster's level. It needs one of item 2002 and a confirmation.
    /// </summary>
    public void zhuanSheng() {
        if (!JHDataTools.checkWuPin("2002", 1)) {
            UM.messageRect.showMessage("转生需要【转生罗盘】");
            UM.diamondExchangeUICtrl.openDialog("2002");
            return;
        }
        UM.dialogisOK.openDialog("确定重置生物等级？", "转生", "取消", goZhuanSheng);
    }

    void goZhuanSheng() {
        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm map = new WWWForm();
        map.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        http.resultHandler += zhuanSheng_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.zhuanSheng, map, false);
    }

    /// <summary>
    /// On success, sets the list button's level label to "1" directly, because moSelect only
    /// updates the detail panel. It then stores the new monster and shows the returned items.
    /// </summary>
    void zhuanSheng_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1") {
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi, false);
            JHDataTools.removeUserWuPin(jd["rWpId"].ToString(), 1);
            currentLevelTxt.text = "1";
            Monsters zsMos = JHDataTools.getMonster(jd["newMons"]);
            UserInfoJH.userMonsters[currentUserMosId] = zsMos;
            moSelect(currentUserMosId);
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wpData"]);
        }
    }

    /// <summary>
    /// 退出按钮
    /// </summary>
    public void itemAnim(Boolean isOpen) {
        RectTransform itemRt = GameObject.Find("Window/dialog/Monsters/item").GetComponent<RectTransform>();
        if (isOpen) {
            panelLeftAnim(itemRt, isOpen);
        } else {
            panelLeftAnim(itemRt, isOpen);
        }
    }

    public void bangdingSkillAnim(Boolean isOpen) {

        if (isOpen) {
            panelLeftAnim(bangDingSkillDg.GetComponent<RectTransform>(), isOpen);
        } else {
            panelLeftAnim(bangDingSkillDg.GetComponent<RectTransform>(), isOpen);
        }
    }

    /// <summary>
    /// Slides the insight dialog in or out through panelLeftAnim.
    /// </summary>
    public void huigenPanelAnim(Boolean isOpen) {
        if (isOpen) {
            panelLeftAnim(huigenDia.GetComponent<RectTransform>(), isOpen);
        } else {
            panelLeftAnim(huigenDia.GetComponent<RectTransform>(), isOpen);
        }
    }

    /// <summary>
    /// Slides a panel between x = -487 (hidden) and 0 over 0.2 seconds. The panel's "bgClose"
    /// button is disabled while the tween runs so it cannot fire mid-slide. When closing, the panel
    /// is deactivated only after it finishes sliding out.
    /// </summary>
    public void panelLeftAnim(RectTransform rectTF, Boolean isOpen = true) {
        if (isOpen) {
            rectTF.anchoredPosition = new Vector3(-487, 0, 0);
            rectTF.gameObject.SetActive(true);
            rectTF.DOAnchorPosX(0, 0.2f).SetEase(Ease.InSine).OnStart(delegate () {
                rectTF.transform.Find("bgClose").GetComponent<Button>().enabled = false;
            }).OnComplete(delegate () {
                rectTF.transform.Find("bgClose").GetComponent<Button>().enabled = true;
            });
        } else {
            rectTF.DOAnchorPosX(-487, 0.2f).SetEase(Ease.InSine).OnStart(delegate () {
                rectTF.transform.Find("bgClose").GetComponent<Button>().enabled = false;
            }).OnComplete(delegate () {
                rectTF.transform.Find("bgClose").GetComponent<Button>().enabled = true;
                rectTF.gameObject.SetActive(false);
            });
        }
    }

    //========================================绑定技能=============================
    public void bangDingSKillClick() {
        Transform skillParent = bangDingSkillDg.transform.Find("bg/sks");
        string[] sksId = currentSkills.Split('|');

        if (sksId.Length < 2) {
            UM.messageRect.showMessage("该生物没有技能可以绑定噢！");
            return;
        }
        bangdingSkillAnim(true);
        for (int i = 0; i < skillParent.childCount; i++) {
            Button skb = skillParent.GetChild(i).GetComponent<Button>();
            skb.image.overrideSprite = defaultSkIcon;
        }

        if (sksId.Length > 1) {
            for (int i = 1; i < sksId.Length; i++) {
                if (i < 11) {
                    Button skb = skillParent.GetChild(i - 1).GetComponent<Button>();
                    skb.image.overrideSprite = JhUtils.getSkillIcon(sksId[i]);
                }
            }
            Binding_Btn.onClick.RemoveAllListeners();
            Binding_Btn.onClick.AddListener(() => {
                // The dialog names the skill from the bind popup's title, which
                // BindingPanelSkillClick set. Confirming binds tempIndex.
                UM.dialogisOK.openDialog("绑定技后学习技能必定不会遗忘该技能(最多同时绑定一个)，是否确定绑定【" + SkillDescriptionBanding.transform.Find("TopHeadLine_BG/Text").GetComponent<Text>().text + "】", "绑定技能", "取消", delegate () {
                    bangDingOk(tempIndex);
                });
            });
        }
    }

    /// <summary>
    /// Runs without the loading overlay, and errors are only logged, because it is a background
    /// refresh of the lock icon.
    /// </summary>
    void checkSkillBd() {
        HttpUtil http = new HttpUtil();
        WWWForm map = new WWWForm();
        map.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        http.resultHandler += checkMonSkilIsBd_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.checkMonSkilIsBd, map, false);
    }

    void checkMonSkilIsBd_resultHandler(WWW www, JsonData jd) {
        if (www.error != null) {
            Debug.Log("服务器连接失败,请检查网络，检查技能失败");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1") {
            return;
        }

        // The reply is used only if it still matches the current selection, since the player may
        // have switched monsters while it was pending. skIndex is 1-based and -1 means nothing is
        // bound, so skIndex 1 attaches the lock to sksBt[0].
        if (currentUserMosId == jd["userMid"].ToString()) {
            int index = int.Parse(jd["skIndex"].ToString());
            if (index != -1) {
                lockGm.SetActive(true);
                lockGm.transform.SetParent(sksBt[index - 1].transform, false);
            }
        }
    }

    /// <summary>
    /// Bind-panel slot chosen last, 0-based. It is -1 until a slot is tapped.
    /// </summary>
    private int tempIndex = -1;
    /// <summary>
    /// Needs one of item 1013. The slot is sent 1-based, so slot 0 is sent as "1", matching the
    /// skIndex the server returns.
    /// </summary>
    void bangDingOk(int index) {
        if (!JHDataTools.checkWuPin("1013", 1)) {
            UM.messageRect.showMessage("绑定技能需要【技能绑定石】");
            UM.diamondExchangeUICtrl.openDialog("1013");
            return;
        }
        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm map = new WWWForm();
        index = index + 1;
        map.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        map.AddField("index", JHCodeUtil.Encrypt(index.ToString(), AppGlobal.MMKey));
        http.resultHandler += monSkBangDing_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.monSkBangDing, map, false);
    }

    /// <summary>
    /// On success, closes the bind panel and popup, then asks the server again so the lock moves to
    /// the newly bound slot.
    /// </summary>
    void monSkBangDing_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
            return;
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi, false);
        JHDataTools.removeUserWuPin(jd["rWpId"].ToString(), 1);
        bangdingSkillAnim(false);
        AppGlobal.UM.closeGmScritp.closeGM(SkillDescriptionBanding.gameObject);
        checkSkillBd();
    }
    //========================================刷新成长=============================
    public void reloadAttClick() {
        UM.dialogisOK.openDialog("确定刷新成长？", "刷新", "取消", reloadAtt);
    }

    /// <summary>
    /// Asks the server for a new growth roll. The result is only shown for comparison; nothing is
    /// applied until doNewAtt is confirmed.
    /// </summary>
    public void reloadAtt() {
        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm map = new WWWForm();
        map.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        http.resultHandler += reloadAtt_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.reloadAtt, map, false);
    }

    void reloadAtt_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        // State "3" opens the exchange dialog for item 2003. On "1", rWpCt units of rWpId are
        // removed and the new roll and its caps are shown next to the current bonuses.
        if (jd["state"].ToString() == "3") {//弹出购买刷新成长石
            UM.diamondExchangeUICtrl.openDialog("2003");
            return;
        }
        if (jd["state"].ToString() != "1")
            return;
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_CLOSE, false);
        JHDataTools.removeUserWuPin(jd["rWpId"].ToString(), int.Parse(jd["rWpCt"].ToString()));
        float[] changed = new float[] { float.Parse(jd["liliangAdd"].ToString()), float.Parse(jd["minjieAdd"].ToString()), float.Parse(jd["moliAdd"].ToString()) };
        float[] maxArr = new float[] { float.Parse(jd["maxLi"].ToString()), float.Parse(jd["maxMin"].ToString()), float.Parse(jd["maxMo"].ToString()) };
        showSureRefresh(currentSanWeis, changed, maxArr);
    }

    /// <summary>
    /// Warns that each monster can adopt a new growth only once before it sends the accept request.
    /// </summary>
    public void doNewAtt() {
        UM.dialogisOK.openDialog("每只生物只能使用一次新的成长，请<color=#EC5463FF>慎重</color>选择!确定使用本成长值作为新成长？", "刷新", "取消", doNewAttOk);
    }

    void doNewAttOk() {
        UM.loding.showLoding();
        WWWForm map = new WWWForm();
        map.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        HttpUtil http = new HttpUtil();
        http.resultHandler += reloadAttToOk_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.reloadAttToOk, map, false);
    }

    /// <summary>
    /// On success, stores the monster with the accepted growth, redraws it and closes the
    /// comparison panel.
    /// </summary>
    void reloadAttToOk_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
            return;
        Monsters changedMons = JHDataTools.getMonster(jd["newMons"]);
        UserInfoJH.userMonsters[currentUserMosId] = changedMons;
        moSelect(currentUserMosId);
        sureRefreshObj.SetActive(false);
    }

    /// <summary>
    /// The three arrays are in the order strength, agility, magic. Each row shows old and new
    /// values. The difference gets a green arrow when zero or higher, and a red arrow with its
    /// absolute value when lower. For example, old 1.2 and new 0.9 show red "0.3".
    /// </summary>
    void showSureRefresh(float[] origi, float[] changed, float[] maxArr) {
        if (!sureRefreshObj.activeSelf) {
            UM.setActiveForAnim(sureRefreshObj, true);
        }
        sureRefreshObj.transform.Find("bg/strengthInfo/strengthOri").GetComponent<Text>().text = origi[0].ToString("F1");
        sureRefreshObj.transform.Find("bg/quickInfo/quickInfoOri").GetComponent<Text>().text = origi[1].ToString("F1");
        sureRefreshObj.transform.Find("bg/magicInfo/magicOri").GetComponent<Text>().text = origi[2].ToString("F1");
        Text temp = sureRefreshObj.transform.Find("bg/strengthInfo/strengthChange").GetComponent<Text>();
        temp.text = "<color=#" + JhDataInfo.getMonsterAttColor(changed[0]) + ">" + changed[0].ToString("F1") + "</color>";
        MaxStrength.text = "力量成长上限：" + maxArr[0];
        MaxAgiligy.text = "敏捷成长上限：" + maxArr[1];
        MaxMagic.text = "魔力成长上限：" + maxArr[2];
        float dis = changed[0] - origi[0];
        string str = string.Empty;
        if (dis >= 0) {
            ShowArrows1.overrideSprite = GreenArrows;
            str = "<color=#00D792FF>" + dis.ToString("F1") + "</color>";
        } else {
            ShowArrows1.overrideSprite = RedArrows;
            dis = Math.Abs(dis);
            str = "<color=#EB5463FF>" + dis.ToString("F1") + "</color>";
        }
        temp.transform.parent.Find("cg").GetComponent<Text>().text = str;

        temp = sureRefreshObj.transform.Find("bg/quickInfo/quickInfoChange").GetComponent<Text>();
        temp.text = "<color=#" + JhDataInfo.getMonsterAttColor(changed[1]) + ">" + changed[1].ToString("F1") + "</color>";
        dis = changed[1] - origi[1];
        str = string.Empty;
        if (dis >= 0) {
            ShowArrows2.overrideSprite = GreenArrows;
            str = "<color=#00D792FF>" + dis.ToString("F1") + "</color>";
        } else {
            ShowArrows2.overrideSprite = RedArrows;
            dis = Math.Abs(dis);
            str = "<color=#EB5463FF>" + dis.ToString("F1") + "</color>";
        }
        temp.transform.parent.Find("cg").GetComponent<Text>().text = str;

        temp = sureRefreshObj.transform.Find("bg/magicInfo/magicInfoChange").GetComponent<Text>();
        temp.text = "<color=#" + JhDataInfo.getMonsterAttColor(changed[2]) + ">" + changed[2].ToString("F1") + "</color>";
        dis = changed[2] - origi[2];
        str = string.Empty;
        if (dis >= 0) {
            ShowArrows3.overrideSprite = GreenArrows;
            str = "<color=#00D792FF>" + dis.ToString("F1") + "</color>";
        } else {
            ShowArrows3.overrideSprite = RedArrows;
            dis = Math.Abs(dis);
            str = "<color=#EB5463FF>" + dis.ToString("F1") + "</color>";
        }
        temp.transform.parent.Find("cg").GetComponent<Text>().text = str;
    }

    #region ---怪物选项卡操作---
    // 缘分
    public void yuanFenClick() {
        IsYuanFenClick = true;
        IsSkillClick = false;
        IsInfoDataClick = false;
        if (currMonLv < 50) {
            AppGlobal.UM.messageRect.showMessage("怪物等级达到50级解锁缘分");
            IsYuanFenClick = false;
            PlayBtnAnim(-1);
            return;
        }
        PlayBtnAnim(2);
        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm map = new WWWForm();
        map.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        http.resultHandler += selectYuanFenInfo_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.selectYuanFenInfo, map, false);
    }

    // 信息卡
    public void ShowInfoData() {
        IsInfoDataClick = true;
        IsSkillClick = false;
        IsYuanFenClick = false;
        PlayBtnAnim(0);
        UM.showGmScritp.showGM(infoDataGm);
        skPanelGm.SetActive(false);
        yuanFenGm.SetActive(false);
    }

    // 技能
    public void ShowMonJiNeng() {
        IsSkillClick = true;
        IsInfoDataClick = false;
        IsYuanFenClick = false;
        Debug.Log("技能被点击为" + IsSkillClick);
        PlayBtnAnim(1);
        UM.showGmScritp.showGM(skPanelGm);
        infoDataGm.SetActive(false);
        yuanFenGm.SetActive(false);
    }

    /// <summary>
    /// Each data entry is "attribute|description|kind|id". Kind "zb" is equipment; anything else is
    /// a monster. At most four entries are drawn, into children 0-3 of yuanFenGm.
    /// </summary>
    void selectYuanFenInfo_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "1") {
            infoDataGm.SetActive(false);
            skPanelGm.SetActive(false);
            UM.showGmScritp.showGM(yuanFenGm);
            JsonData d = jd["data"];
            for (int i = 0; i < d.Count; i++) {
                if (i >= 4) {
                    return;
                }
                yuanFenGm.transform.GetChild(i).gameObject.SetActive(true);
                string[] temp = d[i].ToString().Split('|');
                Text desTxt = yuanFenGm.transform.GetChild(i).Find("des").GetComponent<Text>();
                Text attTxt = yuanFenGm.transform.GetChild(i).Find("att").GetComponent<Text>();
                // Equipment fate counts as met when the id is in one of the three slots of
                // wpSelect.zbnums. It is then drawn green, otherwise grey.
                if (temp[2] == "zb") {
                    yuanFenGm.transform.GetChild(i).Find("Image").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(temp[3], false);
                    bool isHaveYuanFen = false;
                    for (int j = 0; j < 3; j++) {
                        if (wpSelect.zbnums[j] == temp[3]) {
                            isHaveYuanFen = true;
                            break;
                        }
                    }
                    if (isHaveYuanFen) {
                        attTxt.color = new Color(0, 0.8156863f, 0, 1);
                    } else {
                        attTxt.color = new Color(0.6470588f, 0.6470588f, 0.6470588f, 1);
                    }
                } else {
                    yuanFenGm.transform.GetChild(i).Find("Image").GetComponent<Image>().overrideSprite = JhUtils.getMonseterIcon(temp[3]);
                    bool isHaveYuanFen = false;
                    foreach (Monsters ms in UserInfoJH.userMonsters.Values) {
                        // Monster fate counts as met when another deployed monster, not the
                        // selected one, has the same mid.
                        if (ms.mid == temp[3] && ms.pkPostion > 0 && ms.userMoId != currentUserMosId) {
                            isHaveYuanFen = true;
                            break;
                        }
                    }
                    if (isHaveYuanFen) {
                        attTxt.color = new Color(0f, 0.8156863f, 0f, 1f);
                    } else {
                        attTxt.color = new Color(0.6470588f, 0.6470588f, 0.6470588f, 1);
                    }
                }
                desTxt.text = temp[1];
                attTxt.text = temp[0];
            }
        } else {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    /// <summary>
    /// Resetting fate needs level 50 and one of item 2005, then a confirmation.
    /// </summary>
    public void reloadYuanFenClick() {
        if (currMonLv < 50) {
            AppGlobal.UM.messageRect.showMessage("怪物等级达到50级解锁缘分");
            return;
        }
        if (!JHDataTools.checkWuPin("2005", 1)) {
            UM.messageRect.showMessage("重置缘分需要【缘分结】");
            UM.diamondExchangeUICtrl.openDialog("2005");
            return;
        }
        UM.dialogisOK.openDialog("确定重置缘分？", "刷新", "取消", reloadYuanFen);
    }

    private void reloadYuanFen() {
        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm map = new WWWForm();
        map.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        http.resultHandler += reloadYuanFen_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.reloadYuanFen, map, false);
    }

    /// <summary>
    /// Reuses the fate handler to redraw the list. That handler shows the message only on failure,
    /// so the success message and the item removal (rmusWpId) happen here.
    /// </summary>
    void reloadYuanFen_resultHandler(WWW www, JsonData jd) {
        selectYuanFenInfo_resultHandler(www, jd);
        if (www.error == null && jd != null && jd["state"].ToString() == "1") {
            UM.messageRect.showMessage(jd["msg"].ToString());
            JHDataTools.removeUserWuPin(jd["rmusWpId"].ToString(), 1);
        }
    }
    #endregion
    //自动关闭
    public void canClose(GameObject gm) {
        AppGlobal.UM.dialogisOK.openDialog("退出后视为<color=#EC5463FF>放弃</color>本次刷新结果！确定退出？", "放弃", "考虑一下", delegate () {
            gm.SetActive(false);
        });
    }

    /// <summary>
    /// Opens the refining dialog for the current monster. moSelect is its callback, so the view
    /// redraws when it reports back.
    /// </summary>
    public void reFineClick() {//放在这里是需要当前的选择的生物
        Refining rfn = GameObject.Instantiate(Resources.Load<Refining>("dialog/refining"));
        rfn.open(currentUserMosId, new Refining.calSelect(moSelect));
        rfn.transform.SetParent(transform.parent.parent, false);
    }
    /// <summary>
    /// 进阶系统在此实例化
    /// </summary>
    public void jinJieClick() {
        if (UserInfoJH.userMonsters[currentUserMosId].level < 50) {
            UM.messageRect.showMessage("生物达到50级，可开启进阶功能");
            return;
        }
        string[] sksId = UserInfoJH.userMonsters[currentUserMosId].Skills.Split('|');
        if (sksId.Length < 4) {
            UM.messageRect.showMessage("技能数量低于3个，无法进阶");
            return;
        }
        JinJie jj = GameObject.Instantiate(Resources.Load<JinJie>("dialog/jinJie"));
        jj.openJinJie(currentUserMosId, new JinJie.calSelect(reLoadAndSelect));
        jj.transform.SetParent(transform.parent.parent, false);
    }

    /// <summary>
    /// Callback for the advance dialog. It clears and rebuilds the whole list, then selects the
    /// given monster.
    /// </summary>
    public void reLoadAndSelect(string userMid) {
        OnDisable();
        initSelectMos();
        moSelect(userMid);
    }
}
