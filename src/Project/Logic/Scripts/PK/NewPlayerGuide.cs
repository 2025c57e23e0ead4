/*
 * Runs a scripted new-player tutorial. Each step shows dialog lines through
 * AppGlobal.UM.TK.startTk, then highlights one UI button found by its hierarchy path and waits for
 * the player to click it; that click's handler starts the next step. addEvent highlights a clone
 * of the button placed on the newPlayerView overlay, while addEvent2 and addEvent3 move the real
 * button onto the overlay and remember its old parent in tempParent. clearClick and clearClick3
 * undo the highlight and hide the overlay and the selectTf marker. Each handler calls them before
 * registering its successor, because tempButton, tempParent and HierarchyNum track only one
 * highlighted button at a time. Public methods such as maoXianOverTalk, BeginLev and the
 * TalkIn...Begin methods start chains, and delays use Invoke by method name, coroutines or a
 * DOTween sequence.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using System.IO;
using DG.Tweening;
/// <summary>
/// Holds one highlight at a time. Every addEvent variant overwrites tempButton and tempParent, and
/// addEvent2 also overwrites HierarchyNum, so a second highlight started before clearClick runs
/// replaces the first one's restore data.
/// </summary>
public class NewPlayerGuide: MonoBehaviour {
    /// <summary>
    /// Sprite that ShowHand assigns to the pointer image it creates under a target transform.
    /// </summary>
    public Sprite handImage;
    public AudioSource audioSource;
    /// <summary>
    /// CloseXiBaoShop sets isNewPlayer10 on it once the cell purchase has been confirmed in the
    /// shop.
    /// </summary>
    public CreatResult creatResult;
    /// <summary>
    /// Set when FirstToExplore clicks the explore entry for a player whose saved explore progress
    /// is missing, zero or unreadable; InExplore1 clears it.
    /// </summary>
    public bool isFirstToExplore;
    /// <summary>
    /// Set on the saved-progress path of FirstToExplore and in FirstOpenYanJiu; cleared only in the
    /// startTk callback of InYanJiu1.
    /// </summary>
    public bool isFirstToYanJiu;
    /// <summary>
    /// Set by OverSWLToTiQu right after it starts its talk, without waiting for the talk's
    /// callback.
    /// </summary>
    public bool firstTiQu;
    /// <summary>
    /// Follow-up stored by CloseLuoSenDe; CloseMaps registers it on the maps close button, so it
    /// runs only after both map windows have been clicked closed.
    /// </summary>
    UnityAction normalCloseMapEvent;
    /// <summary>
    /// Click counter used by Up3XiBao; it is reset to 0 once three clicks have been counted.
    /// </summary>
    int count2 = 0;
    /// <summary>
    /// Its parent object is hidden through setActiveForAnim when the second creation talk ends.
    /// </summary>
    public Transform createMoesterGo;
    /// <summary>
    /// Set by ToRedLoong only when vipLevel is 0, at the moment the talk starts.
    /// </summary>
    public bool isFirstRedLoong;
    /// <summary>
    /// Set by ScendToExplore; ToExplore2 and InExplore1 clear it.
    /// </summary>
    public bool isSecondExplore;
    /// <summary>
    /// Set by FirstFuLi2 when the welfare entry is highlighted; TalkInFistFuLi clears it before its
    /// talk.
    /// </summary>
    public bool newToEat;
    /// <summary>
    /// goHuoDong stores the activity name, the optional talk and the follow-up here for
    /// goHuoDongClick and removeHuodongClick to read later, so a second goHuoDong call before those
    /// run replaces all three.
    /// </summary>
    string huodong_name;
    List<TalkContentModel> m_talk;
    /// <summary>
    /// Run by removeHuodongClick after the activity's entry button is clicked; when it is null, the
    /// chain ends there.
    /// </summary>
    UnityAction m_action;
    /// <summary>
    /// Set by GoRenWu and FinishRenWu before their talk; zhuXianRenWu clears it once the main-task
    /// panel button has been clicked.
    /// </summary>
    public bool zhuXianYinDao;
    /// <summary>
    /// Gates shenQingBuLuo so that its join-tribe talk plays only once after CloseSWLToBuLuo has
    /// set it.
    /// </summary>
    bool isFirstBuLuoYinDao;
    /// <summary>
    /// Set by OverSWLToDanTiao; DantiaoClick_Click1 runs its talk only while this is true and
    /// clears it afterwards.
    /// </summary>
    bool isNewDanTiao;
    /// <summary>
    /// Shown through setActiveForAnim at the start of ShowBuZhenNewPlayer, before the monster count
    /// check.
    /// </summary>
    public GameObject buZhenGm;
    public GameObject shiWuLianGo;
    /// <summary>
    /// Parent that clearClick and clearClick3 move tempButton back under. addEvent2 and addEvent3
    /// set it to the button's original parent; addEvent sets it to newPlayerView itself, because
    /// its clone already lives there.
    /// </summary>
    Transform tempParent;
    /// <summary>
    /// The button being highlighted. It is a clone on the overlay after addEvent, or the real
    /// button moved onto the overlay after addEvent2 or addEvent3. clearClick keeps the reference
    /// when destroy is false, and several handlers use that to set the returned button's sibling
    /// order.
    /// </summary>
    [HideInInspector]
    public Button tempButton;
    /// <summary>
    /// Supplies levelList and openLevel, which maoXianOverTalk and goToClickEgg use to open
    /// adventure levels and point at their Egg buttons.
    /// </summary>
    public Adventure AV;
    /// <summary>
    /// Deactivated directly in the startTk callback of toFirstMaoLv3, before mapClick continues the
    /// chain.
    /// </summary>
    public GameObject buzhenGm;
    /// <summary>
    /// Used only as an anchor: its parent's "xibao" child and its grandparent's
    /// "pangushiBG/pangushi" child are the shop tabs that get highlighted.
    /// </summary>
    public Button shopItemBt;
    /// <summary>
    /// Entry button that goHuoDong lifts onto the overlay before the named activity inside it is
    /// highlighted.
    /// </summary>
    public Button huodongBt;
    public Button monsterItemBt;
    /// <summary>
    /// Objects that goHuoDong, goitemScrollBtn and goitemScenceWinowMainBtn deactivate before
    /// highlighting, so they are out of the way of the entry buttons.
    /// </summary>
    public GameObject[] shiwulianNeedCloses;
    /// <summary>
    /// Sibling index that addEvent2 records before moving a button onto the overlay; clearClick
    /// puts the button back at this index. addEvent3 does not update it.
    /// </summary>
    int HierarchyNum;
    /// <summary>
    /// Pointers created by ShowHand. Every removal destroys element 0 and then clears the list, and
    /// each removal follows a single ShowHand call.
    /// </summary>
    List<GameObject> handGoInScence = new List<GameObject>();
    /// <summary>
    /// Set by FirstKaoGu when the archaeology activity is being highlighted.
    /// </summary>
    public bool isKaoGuGoing;
    /// <summary>
    /// Public entry to the very first guide step.
    /// </summary>
    public void firstGuideTalk() {
        FirstToExplore();
    }
    /// <summary>
    /// Reads the saved explore progress. A positive integer in the file sends the player to the
    /// create-monster entry. A missing file, a non-number, or a value of 0 or below falls through
    /// to opening the explore entry directly.
    /// </summary>
    void FirstToExplore() {
        // The file lives under DataPath, then the server id and user id folders, then
        // ExploreMap/ExploreMap.txt.
        string path_Town = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/ExploreMap/ExploreMap.txt";
        if (File.Exists(path_Town)) {
            // Backslashes become forward slashes, so the path uses one separator style.
            string path = path_Town.Replace('\\', '/');
            string tasklines_Town = File.ReadAllText(path, Encoding.UTF8);
            // Example: a file holding "3" parses to 3, which is above 0, so the create-monster
            // path runs; a file holding "abc" parses to 0 and falls through.
            if (IsNumberic(tasklines_Town) > 0) {
                goitemScrollBtn("createMonster", null, FirstOpenYanJiu);
                isFirstToYanJiu = true;
                Debug.Log("当前探索关" + IsNumberic(tasklines_Town));
                return;
            }
        }
        // This local variable hides the tempButton field. Invoking onClick runs the button's
        // listeners directly without highlighting it, so the player never has to click here.
        Button tempButton = GameObject.Find("Window/ScenceWinowMain/itemScroll/tanSuo").GetComponent<Button>();
        tempButton.onClick.Invoke();
        isFirstToExplore = true;
    }
    /// <summary>
    /// Returns 0 for input Convert.ToInt32 cannot read: an empty string, letters or a value beyond
    /// int range throw and are caught, and null converts to 0. Surrounding whitespace such as a
    /// trailing newline is accepted, so "3\n" gives 3.
    /// </summary>
    int IsNumberic(string oText) {
        try {
            int var = Convert.ToInt32(oText);
            return var;
        } catch {
            return 0;
        }
    }
    /// <summary>
    /// Public step for the explore window. It starts the begin → select monster → ok click chain
    /// and clears both explore flags at once.
    /// </summary>
    public void InExplore1() {
        ToExplore1();
        isFirstToExplore = false;
        isSecondExplore = false;
    }
    /// <summary>
    /// Also reused by ScendInExplore as the callback after the elder's talk, so both explore visits
    /// share the same click chain.
    /// </summary>
    void ToExplore1() {
        Button temp_1 = GameObject.Find("Window/ExploreChooseUI(Clone)/chapter/bg2/content/ExploreOption/begin").GetComponent<Button>();
        // addEvent2 lifts the real begin button after 0.1 seconds, so the button's own listeners
        // still open the selection screen when it is clicked.
        addEvent2(temp_1, SelectMo, 0.1f);
    }
    /// <summary>
    /// clearClick removes SelectMo from the begin button and returns that button to its parent
    /// before the next button is lifted.
    /// </summary>
    void SelectMo() {
        clearClick(SelectMo, false);
        Button select = GameObject.Find("Window/ExploreChooseUI(Clone)/selectMo(Clone)/selectMo/mask/content/item(Clone)/head").GetComponent<Button>();
        // The longer 0.13-second wait gives the selectMo list time to exist before the head button
        // is moved onto the overlay.
        addEvent2(select, EnterExplore, 0.13f);
    }
    /// <summary>
    /// Returns the monster head button, then lifts the ok button; CleanEvent2 ends this chain.
    /// </summary>
    void EnterExplore() {
        clearClick(EnterExplore, false);
        Button temp_okEx = GameObject.Find("Window/ExploreChooseUI(Clone)/selectMo(Clone)/selectMo/ok").GetComponent<Button>();
        addEvent2(temp_okEx, CleanEvent2, 0.13f);
    }
    /// <summary>
    /// Shared last step of several chains. It only removes itself from the lifted button and
    /// returns that button to its place, so nothing further is highlighted.
    /// </summary>
    public void CleanEvent2() {
        clearClick(CleanEvent2, false);
    }
    /// <summary>
    /// Public alternative opening that plays two introduction lines and then clicks through to the
    /// same create-monster path as FirstToExplore.
    /// </summary>
    public void FirstToYanJiu() {
        clearClick(FirstToYanJiu, false);
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "初次见面，请多指教！我叫洛怡。以后就由我带你来了解这个世界噢！", headId = "145", isLeft = false, Dubbing = "vo_ly01" });
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "请跟我来，我先带你认识一下这个世界最重要的组成\n <color=yellow>-【细胞】</color>", headId = "145", isLeft = false, Dubbing = "vo_ly02" });
        goitemScrollBtn("createMonster", talk_1, FirstOpenYanJiu);
    }
    /// <summary>
    /// Reached from goitemScrollBtn's callback, which has already destroyed the clone and nulled
    /// tempButton, so this clearClick only hides the overlay and marker. addEvent2 then shows the
    /// overlay again.
    /// </summary>
    void FirstOpenYanJiu() {
        clearClick(FirstOpenYanJiu, false);
        addEvent2(GameObject.Find("Window/dialog/createMoester/xibaoMons/yanjiu").GetComponent<Button>(), CleanEvent2, 0.13f);
        isFirstToYanJiu = true;
    }
    /// <summary>
    /// Public step. After the talk it highlights research slot "1" and clears isFirstToYanJiu in
    /// the same callback.
    /// </summary>
    public void InYanJiu1() {
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "这里是我们的细胞研究所，可以产出神奇的道具物品", headId = "145", isLeft = false, Dubbing = "vo_ly03" });
        AppGlobal.UM.TK.startTk(talk_1, () => {
            ChoiceJiYinInYanJiu();
            isFirstToYanJiu = false;
        });
    }

    /// <summary>
    /// The 0.2-second wait is longer than usual, before the research panel's slot is lifted.
    /// </summary>
    void ChoiceJiYinInYanJiu() {
        addEvent2(GameObject.Find("Window/dialog/xiBaoResearch(Clone)/bg/xibaoPanel/1").GetComponent<Button>(), CleanEvent2, 0.2f);
    }
    /// <summary>
    /// Public step. It returns the previous button, then lifts the create-monster window's close
    /// button, whose click leads to jiyinChouBtOver3.
    /// </summary>
    public void OverYanJiu() {
        clearClick(OverYanJiu, false);
        addEvent2(GameObject.Find("Window/dialog/createMoester/xibaoMons/Global/Top_BG (1)/close (1)").GetComponent<Button>(), jiyinChouBtOver3,0.13f);
    }

    /// <summary>
    /// Public step. It lifts the shiWuLian close button, and closing that window starts the
    /// extraction introduction.
    /// </summary>
    public void FirstTiQu() {
        NormalOverShiWuLian(OverSWLToTiQu);
    }
    /// <summary>
    /// firstTiQu is set right after startTk returns, not inside its callback.
    /// </summary>
    void OverSWLToTiQu() {
        clearClick(OverSWLToTiQu, false);
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "你解锁了提取功能，似乎有什么宝贝在那儿等着我们，过去看看吧", headId = "145", isLeft = false, Dubbing = "vo_ly87" });
        AppGlobal.UM.TK.startTk(talk_1, () => {
            addEvent2(GameObject.Find("Window/ScenceWinowMain/itemScroll/zuzao").GetComponent<Button>(), OverTiQuClick, 0.13f);
        });
        firstTiQu = true;
    }
    void OverTiQuClick() {
        clearClick(OverTiQuClick, false);
    }
    /// <summary>
    /// Public step. In the startTk callback it lifts the equipment window's fightBtn, ending at
    /// jiyinChouBtOver.
    /// </summary>
    public void jiyinChouQuOver() {
        //打完提取转场回到这里，弹出提示
        clearClick(jiyinChouQuOver, false);
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "这里可以进行基因及装备的提取，若获得好的基因或装备会对你有极大的提升！", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_1, ()=>{
            addEvent2(GameObject.Find("Window/dialog/zhuzao/ZhuangBei/BG/fightBtn").GetComponent<Button>(), jiyinChouBtOver,0.13f);
        });
    }
    void jiyinChouBtOver() {
        clearClick(jiyinChouBtOver, false);
    }
    /// <summary>
    /// Returns the close button, then talks about genes. If checkPan finds a matching item, it goes
    /// to the monster window to implant it; otherwise it skips straight to mapClick.
    /// </summary>
    void jiyinChouBtOver3() {
        clearClick(jiyinChouBtOver3, false);
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "哇哦，好厉害！你获得了一颗<color=yellow>基因</color>也！你可以为生物植入", headId = "145", isLeft = false, Dubbing = "vo_ly04"});
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "植入<color=yellow>基因</color>后在战斗中能<color=yellow>进化</color>为该基因生物，并获得其<color=yellow>能力</color>", headId = "145", isLeft = false, Dubbing = "vo_ly05"});
        AppGlobal.UM.TK.startTk(talk_1, () => {
            if (checkPan()) {
                addEvent2(GameObject.Find("Window/NamalTools/Tools/Monster").GetComponent<Button>(), OpenZhuangBeiLan, 0.13f);
            } else {
                mapClick();
            }
        });
    }
    /// <summary>
    /// Linear scan of UserInfoJH.userWupinList that returns true at the first entry whose wpId is
    /// "11" and whose guaiWuId is "0", and returns false for an empty list.
    /// </summary>
    bool checkPan() {
        foreach (WupinData var in UserInfoJH.userWupinList.Values) {
            if (var.wpId == "11" && var.guaiWuId == "0") {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// addEvent3 waits 0.5 seconds before lifting the gene tab, and unlike addEvent2 it leaves
    /// HierarchyNum unchanged.
    /// </summary>
    void OpenZhuangBeiLan() {
        clearClick(OpenZhuangBeiLan, false);
        addEvent3(GameObject.Find("Window/dialog/Monsters/bg/Below_Middle_BG/jiyin").GetComponent<Button>(), monWpClick2, 0.5f);
    }
    /// <summary>
    /// tempButton is assigned here at once; addEvent3Go assigns the same button again after its
    /// 0.5-second wait.
    /// </summary>
    void monWpClick2() {
        clearClick(monWpClick2, false);
        tempButton  = GameObject.Find("Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/0").GetComponent<Button>();
        addEvent3(tempButton, monWpClick3, 0.5f);
    }
    /// <summary>
    /// Public step. The yes button of the confirm dialog is highlighted as a clone through
    /// addEvent, so the real dialog button stays in place.
    /// </summary>
    public void monWpClick3() {
        clearClick(monWpClick3, false);
        addEvent(GameObject.Find("Window/dialog/Monsters/bg/OkOrNoDialog/yes").GetComponent<Button>(), monWpClick3Over, 0.13f);
    }
    /// <summary>
    /// destroy true removes the yes clone from the overlay; the monster info page's close button is
    /// then lifted and its click leads to mapClick.
    /// </summary>
    public void monWpClick3Over() {
        clearClick(monWpClick3Over,true);
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/close").GetComponent<Button>(), mapClick, 0.13f);
    }


    /// <summary>
    /// Transform.Find is used because it can reach an inactive child, which GameObject.Find cannot.
    /// If the Adventure view is already active, the map selection steps are skipped.
    /// </summary>
    public void mapClick() {
        clearClick(mapClick, false);
        if (GameObject.Find("Window").transform.Find("Adventure").gameObject.activeSelf) {
            luoSenDePointClick();
        } else {
            addEvent2(GameObject.Find("Window/ScenceWinowMain/itemScroll/maps").GetComponent<Button>(), luoSenDeClick);
        }
    }
    /// <summary>
    /// Returns the maps entry button and lifts the luoSenDe title, whose click opens that area's
    /// level points.
    /// </summary>
    public void luoSenDeClick() {
        clearClick(luoSenDeClick, false);
        addEvent2(GameObject.Find("Window/maps/luoSenDe/Finish/title").GetComponent<Button>(), luoSenDePointClick, 0.16f);
    }
    /// <summary>
    /// The level point is chosen by name from maoxianLevel, for example level 3 selects
    /// "Window/Adventure/luosende/3". GameObject.Find returns null if that child is missing or
    /// inactive.
    /// </summary>
    public void luoSenDePointClick() {
        clearClick(luoSenDePointClick, false);
        Debug.Log(AppGlobal.UM.maoxianLevel.ToString() + "daskjldaskljdlkasjdlksa");
        addEvent2(GameObject.Find("Window/Adventure/luosende/" + AppGlobal.UM.maoxianLevel.ToString()).GetComponent<Button>(), luoSenDePoint1Over, 0.16f);
    }
    /// <summary>
    /// Last step of the map chain; it only returns the level point button.
    /// </summary>
    public void luoSenDePoint1Over() {
        clearClick(luoSenDePoint1Over, false);
    }
    /// <summary>
    /// Public step, also started 11 seconds into battle by BeginLev(1). It clears isGoPkAnim,
    /// points the hand 80 units above the first left monster's jh marker, and resumes through
    /// JinHuaOver after the talk.
    /// </summary>
    public void ShowJinHuaZhi() {
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        AppGlobal.UM.PC.isGoPkAnim = false;
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "你的生物每一次行动，都会增加与<color=yellow>【悟性】</color>等量的<color=yellow>进化值</color>（悟性可以在战斗中，点击你的生物查看）", headId = "145", isLeft = false, Dubbing = "vo_ly86_1" });
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "每杀死一只怪物进化值增加50。当进化值达到<color=yellow>100</color>，怪物就会<color=yellow>进化</color>", headId = "145", isLeft = false, Dubbing = "vo_ly86_2" }) ;
        Transform monTf = AppGlobal.UM.PC.MC.lefts[1].transform.Find("shengming/jh");
        ShowHand(monTf, 80f);
        AppGlobal.UM.TK.startTk(talk_1, () => {
            // Invoke finds JinHuaOver by its name string, so renaming that method would silently
            // stop the battle from resuming.
            Invoke("JinHuaOver", 1f);
        });
    }
    /// <summary>
    /// Destroys the single hand from ShowJinHuaZhi, empties the list, then lets the battle continue
    /// through BeginPK.
    /// </summary>
    public void JinHuaOver() {
        Destroy(handGoInScence[0]);
        handGoInScence.Clear();
        BeginPK();
    }
    /// <summary>
    /// Closes the adventure map in two clicks, then runs evt. The maps button is highlighted as a
    /// clone through addEvent, and CloseMaps destroys it.
    /// </summary>
    public void CloseLuoSenDe(UnityAction evt) {
        normalCloseMapEvent = evt;
        addEvent(GameObject.Find("Window/Adventure/maps").GetComponent<Button>(), CloseMaps, 0.13f);
    }
    /// <summary>
    /// Reached through CloseLuoSenDe from maoXianOverTalk case 23. clearClick returns the lifted
    /// maps close button before the training talk starts.
    /// </summary>
    void FirstToXunLian() {
        clearClick(FirstToXunLian, false);
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "你解锁了生物【训练】功能，去看看吧", headId = "145", isLeft = false, Dubbing = "vo_ly77" });
        AppGlobal.UM.TK.startTk(talk_2, ()=> {
            goitemScrollBtn("createMonster",null,createMonsterToXunLian);
        });
    }
    /// <summary>
    /// No clearClick is needed here, because goitemScrollBtn's callback already destroyed its clone
    /// before calling this.
    /// </summary>
    void createMonsterToXunLian() {
        addEvent2(GameObject.Find("Window/dialog/createMoester/LeftBtn/jiaoPei").GetComponent<Button>(), TalkInXunLian, 0.13f);
    }
    /// <summary>
    /// The talk ends with a null callback, so the training introduction stops after the jiaoPei
    /// button click.
    /// </summary>
    void TalkInXunLian() {
        clearClick(TalkInXunLian, false);
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "如果你觉得你的生物不够强大，你可以对它进行训练", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "在这里发布需要训练的生物，寻找相同的生物进行配对训练", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "或者等待其他支配者主动配对训练", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "训练结束后的生物会获得各主属性<color=yellow>0.1~0.5成长值</color>提升，有概率学习到对方自己所没有的技能", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "每只生物一共可以训练3次，这是重要的生物强化途径！", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_2, null);
    }
    /// <summary>
    /// The default destroy argument removes the maps clone. The real close button is then lifted,
    /// with the marker placed on its inner close child rather than on the button itself.
    /// </summary>
    public void CloseMaps() {
        clearClick(CloseMaps);
        addEvent2(GameObject.Find("Window/maps/close").GetComponent<Button>(), GameObject.Find("Window/maps/close/close").transform.position, normalCloseMapEvent, 0.13f);
    }
    /// <summary>
    /// Destroys the current clone, then lifts the trade entry; its click leads to the shop
    /// introduction.
    /// </summary>
    void OpenShop() {
        clearClick(OpenShop);
        addEvent2(GameObject.Find("Window/NamalTools/Tools/jiaoyi").GetComponent<Button>(), shopItemClick1);
    }
    /// <summary>
    /// Also the follow-up of FirstToShopOverMaoXian9. After the shop talk it lifts the xibao tab
    /// beside shopItemBt.
    /// </summary>
    void shopItemClick1() {
        clearClick(shopItemClick1, false);
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "这里是魔之谷的商店，道具购买，生物交易等操作都在这里完成", headId = "145", isLeft = false, Dubbing = "vo_ly42" });
        AppGlobal.UM.TK.startTk(talk_1, () => {
            addEvent2(shopItemBt.transform.parent.Find("xibao").GetComponent<Button>(), OverXiBaoClick, 0.13f);
        });
    }
    /// <summary>
    /// Returns the xibao tab; the flow continues when ChoiceNormalXiBao is called.
    /// </summary>
    void OverXiBaoClick() {
        clearClick(OverXiBaoClick, false);
    }
    /// <summary>
    /// Public step. In the callback it turns off the shop grid's GridLayoutGroup so that lifting
    /// its first item out does not make the layout rearrange the rest, then waits 0.1 seconds
    /// before the item is highlighted.
    /// </summary>
    public void ChoiceNormalXiBao() {
        clearClick(ChoiceNormalXiBao, false);
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "<color=yellow>【细胞】</color>：这里出售八大种族的细胞，是你们支配者最常来的地方。", headId = "145", isLeft = false});
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "<color=yellow>【细胞】</color>：想要拥有更多的生物搭配，那就购买细胞去研究出更为强大的生物吧！", headId = "145", isLeft = false});
        AppGlobal.UM.TK.startTk(talk_1, () => {
            Transform tr = GameObject.Find("Window").transform.Find("dialog/shops/List/title/listBg/shop/content");
            // The overlay is shown right away, so it is already up during the 0.1-second gap
            // before ShopBtDelay lifts the item.
            AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
            tr.GetComponent<GridLayoutGroup>().enabled = false;
            Invoke("ShopBtDelay", 0.1f);
        });
    }
    /// <summary>
    /// Lifts the first child of the shop content grid, so the guide relies on the grid's first item
    /// being the cell to buy.
    /// </summary>
    void ShopBtDelay() {
        addEvent2(GameObject.Find("Window").transform.Find("dialog/shops/List/title/listBg/shop/content").GetChild(0).GetComponent<Button>(), BuyXiBao1, 0.2f);
    }
    /// <summary>
    /// The grid layout is turned back on before clearClick returns the item to its old index. If
    /// the gold label is below 4200, a message is shown and the chain stops with the overlay
    /// hidden; int.Parse throws if the label is not a plain integer.
    /// </summary>
    void BuyXiBao1() {
        GameObject.Find("Window").transform.Find("dialog/shops/List/title/listBg/shop/content").gameObject.GetComponent<GridLayoutGroup>().enabled = true;
        clearClick(BuyXiBao1, false);
        // Example: a label of "4199" fails the check; "4200" continues to the purchase
        // confirmation.
        if (int.Parse(GameObject.Find("Window/ScenceWinowMain/info/jinbi/jinbi").GetComponent<Text>().text) < 4200) {
            AppGlobal.UM.messageRect.showMessage("你的金币数量不足");
            return;
        }
        addEvent2(GameObject.Find("Window/dialog/shops/infoPage/bg/submit").GetComponent<Button>(), CloseXiBaoShop, 0.13f);
        // tempButton still refers to the shop item here, because addEvent2's coroutine only
        // replaces it after its 0.13-second wait. The item is moved back to the first position.
        tempButton.transform.SetAsFirstSibling();
    }
    /// <summary>
    /// Returns the submit button and lifts the shop close button. It also sets isNewPlayer10 on
    /// creatResult while that close button is still pending.
    /// </summary>
    void CloseXiBaoShop() {
        clearClick(CloseXiBaoShop, false);
        addEvent2(GameObject.Find("Window/dialog/shops/bg/close").GetComponent<Button>(), SecondToCreateMonster, 0.13f);
        creatResult.isNewPlayer10 = true;
    }

    /// <summary>
    /// Follow-up of maoXianOverTalk case 2 through CloseLuoSenDe. The create-monster entry click
    /// leads to UpXiBao.
    /// </summary>
    void FirstOpenChuangZhao() {
        clearClick(FirstOpenChuangZhao, false);
        goitemScrollBtn("createMonster", null, UpXiBao);
    }
    /// <summary>
    /// Returns the shop close button, then closes the adventure map in two clicks before opening
    /// the create-monster window again.
    /// </summary>
    void SecondToCreateMonster() {
        clearClick(SecondToCreateMonster, false);
        CloseLuoSenDe(ToCreateMonster2);
    }
    void ToCreateMonster2() {
        clearClick(ToCreateMonster2, false);
        goitemScrollBtn("createMonster", null, UpXiBao);
    }
    /// <summary>
    /// Reads the count label of cell source 0. Fewer than 3, for example "2", shows a message and
    /// stops the chain; otherwise the source button is lifted.
    /// </summary>
    void UpXiBao() {
        clearClick(UpXiBao, false);
        if (int.Parse(GameObject.Find("Window/dialog/createMoester/xibaoMons/source/0/Text").GetComponent<Text>().text) < 3) {
            AppGlobal.UM.messageRect.showMessage("你的细胞数量不足，请去购买细胞后进行创造操作");
            return;
        }
        addEvent2(GameObject.Find("Window/dialog/createMoester/xibaoMons/source/0").GetComponent<Button>(), Up3XiBao, 0.13f);
    }
    /// <summary>
    /// The listener stays registered for three clicks. Click one makes count2 1 and returns, click
    /// two makes it 2 and returns, and click three reaches 3, removes the listener, resets the
    /// counter and highlights submit.
    /// </summary>
    void Up3XiBao() {
        count2++;
        if (count2 < 3) {
            return;
        }
        clearClick(Up3XiBao, false);
        count2 = 0;
        // submit is highlighted as a clone, so ChuangZhaoNormalShengWu destroys it through the
        // default clearClick.
        addEvent(GameObject.Find("Window/dialog/createMoester/xibaoMons/submit").GetComponent<Button>(), ChuangZhaoNormalShengWu, 0.15f);
    }
    /// <summary>
    /// Destroys the submit clone and hides the marker; the creation result is handled later by
    /// OverFirstChuangZhao.
    /// </summary>
    void ChuangZhaoNormalShengWu() {
        clearClick(ChuangZhaoNormalShengWu);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
    }
    /// <summary>
    /// Public step. The result window's ok button is highlighted as a clone, so
    /// overFirstCreateMoester can destroy it.
    /// </summary>
    public void OverFirstChuangZhao() {
        addEvent(GameObject.Find("Window/dialog/createMoester/CreateResult(Clone)/ok/ok").GetComponent<Button>(), overFirstCreateMoester, 0.13f);
    }
    /// <summary>
    /// Runs only for a vipLevel of 0. It instantiates "dialog/shouChong" under Window/dialog in the
    /// startTk callback and sets isFirstRedLoong immediately; other VIP levels do nothing.
    /// </summary>
    void ToRedLoong() {
        if (AppGlobal.UM.vipLevel == 0) {
            List<TalkContentModel> talk_1 = new List<TalkContentModel>();
            talk_1.Add(new TalkContentModel() { nickName = "炎龙", content = "我仿佛听到了智慧者的召唤，年轻的冒险者，我只属于充满智慧的强者", headId = "40", isLeft = false, Dubbing = "vo_yl01" });
            AppGlobal.UM.TK.startTk(talk_1, () => {
                AppGlobal.UM.setParent(GameObject.Find("Window/dialog").transform);
                AppGlobal.UM.instenceGm("dialog/shouChong");
            });
            isFirstRedLoong = true;
        }
    }

    /// <summary>
    /// Public step, also the callback of Over8ToShiWuLian9. It sets isSecondExplore and, after the
    /// elder's line, waits for the shiWuLian window to be closed.
    /// </summary>
    public void ScendToExplore() {
        clearClick(ScendToExplore, false);
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "长者", content = "支配者，请过来", headId = "82", isLeft = false, Dubbing = "vo_zz01"});
        isSecondExplore = true;
        AppGlobal.UM.TK.startTk(talk_2, () => {
            NormalOverShiWuLian(GoSecondToExplore);
        });
    }
    /// <summary>
    /// goitemScrollBtn receives no follow-up, so the chain pauses after the explore entry click
    /// until ToExplore2 is called.
    /// </summary>
    void GoSecondToExplore() {
        clearClick(GoSecondToExplore, false);
        goitemScrollBtn("tanSuo");
    }
    /// <summary>
    /// Plays the elder's request and then reuses ToExplore1, so the second visit goes through the
    /// same begin, select and ok buttons.
    /// </summary>
    void ScendInExplore() {
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "长者", content = "请协助我们寻找造物神，让这片大地重回秩序", headId = "82", isLeft = false, Dubbing = "vo_zz02" });
        AppGlobal.UM.TK.startTk(talk_2, ToExplore1);
    }
    /// <summary>
    /// Public step. It clears isSecondExplore before the talk starts.
    /// </summary>
    public void ToExplore2() {
        isSecondExplore = false;
        ScendInExplore();
    }
    /// <summary>
    /// Public step. It lifts the explore window's close button; closing it leads to the first
    /// food-chain challenge.
    /// </summary>
    public void SecondOverExplore() {
        Button temp_4 = GameObject.Find("Window/ExploreChooseUI(Clone)/close").GetComponent<Button>();
        addEvent2(temp_4, OverExploreToMaoXian, 0.13f);
    }
    void OverExploreToMaoXian() {
        clearClick(OverExploreToMaoXian, false);
        FirstToShiWuLian();
    }
    /// <summary>
    /// Destroys the ok clone from OverFirstChuangZhao, explains the food chain, then lifts the real
    /// ok button through ReadyToShiWuLian.
    /// </summary>
    public void overFirstCreateMoester() {
        clearClick(overFirstCreateMoester);
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "恭喜你成功创造出了你第一只生物！除了使用细胞创造，在野外还有可能捕抓到稀有生物噢。有许多野生的生物，是无法使用细胞创造的！", headId = "145", isLeft = false, Dubbing = "vo_ly10" });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "但是现在你还不能上阵你的新生物", headId = "145", isLeft = false, Dubbing = "vo_ly11"});
        talk_2.Add(new TalkContentModel() { content = "为什么呢？", isLeft = true });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "因为必须达到指定的<color=yellow>食物链等级</color>才能同时召唤2只生物上场", headId = "145", isLeft = false, Dubbing = "vo_ly12" });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "为了出战你的第二个伙伴，我们要先去挑战<color=yellow>食物链</color>增加自己的出战数量！", headId = "145", isLeft = false, Dubbing = "vo_ly13" });
        AppGlobal.UM.TK.startTk(talk_2, () => {
            ReadyToShiWuLian();
        });
    }
    /// <summary>
    /// Also the callback of ShiWuLian2Talk. The real ok button of CreateResult(Clone) is lifted,
    /// and its click closes the result before the window is closed.
    /// </summary>
    void ReadyToShiWuLian() {
        Debug.Log("前往第一次食物链");
        clearClick(ReadyToShiWuLian, false);
        addEvent2(GameObject.Find("Window/dialog/createMoester/CreateResult(Clone)/ok/ok").GetComponent<Button>(), closeCreateResult, 0.13f);
    }
    /// <summary>
    /// Returns the ok button and lifts the create-monster window's close button, whose click opens
    /// the food chain.
    /// </summary>
    void closeCreateResult() {
        clearClick(closeCreateResult, false);
        addEvent2(GameObject.Find("Window/dialog/createMoester/xibaoMons/Global/Top_BG (1)/close (1)").GetComponent<Button>(), FirstToShiWuLian,0.13f);
    }
    /// <summary>
    /// Reached from closeCreateResult and OverExploreToMaoXian, so the first challenge can follow
    /// either monster creation or the second explore.
    /// </summary>
    void FirstToShiWuLian() {
        clearClick(FirstToShiWuLian, false);
        goitemScrollBtn("shiwulian", null, OpenShiWuLian);
        Debug.Log("第一次打开了食物链");
    }
    /// <summary>
    /// Always reached from goitemScrollBtn's callback, which has already destroyed the clone, so
    /// clearClick here only hides the overlay before the challenge button is lifted.
    /// </summary>
    void OpenShiWuLian() {
        clearClick(OpenShiWuLian);
        addEvent2(GameObject.Find("Window/dialog/shiWuLian/tiaozhan").GetComponent<Button>(), OpenShiWuLianEnd, 0.13f);
    }
    /// <summary>
    /// Returns the challenge button and hides the marker; the battle that follows is handled
    /// outside this chain.
    /// </summary>
    void OpenShiWuLianEnd() {
        clearClick(OpenShiWuLianEnd, false);

        Debug.Log("第一次食物链挑战完毕");
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
    }
    /// <summary>
    /// Public step. After the talk it waits for the shiWuLian window to close and then moves on to
    /// the formation screen.
    /// </summary>
    public void firstOverShiWuLian() {
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "你已经达到了食物链2级，可以同时上阵2只生物了，赶紧试一试吧", headId = "145", isLeft = false, Dubbing = "vo_ly14" });
        AppGlobal.UM.TK.startTk(talk_1, () => {
            NormalOverShiWuLian(CloseSWLToBuZhen);
        });
    }
    /// <summary>
    /// Returns the close button and lifts the formation entry; its click opens the formation screen
    /// through the button's own listeners.
    /// </summary>
    void CloseSWLToBuZhen() {
        clearClick(CloseSWLToBuZhen,false);
        addEvent2(GameObject.Find("Window/NamalTools/Tools/buZhen").GetComponent<Button>(), ShowBuZhenNewPlayer);
    }
    /// <summary>
    /// Returns the entry button, then shows buZhenGm. With fewer than two monsters it shows a
    /// message and stops; otherwise it adds the "newPlayer" prefab and highlights the second slot.
    /// </summary>
    public void ShowBuZhenNewPlayer() {
        clearClick(ShowBuZhenNewPlayer, false);
        AppGlobal.UM.setActiveForAnim(buZhenGm, true, 0f, true);
        if (UserInfoJH.userMonsters.Values.Count < 2) {
            AppGlobal.UM.messageRect.showMessage("你的生物数量不足，请去创造生物后再来进行布阵操作");
            return;
        }
        // The prefab from Resources is parented with worldPositionStays false, so it takes its
        // layout from the buZhens parent.
        GameObject creatNewGo = Instantiate(Resources.Load<GameObject>("newPlayer")) as GameObject;
        creatNewGo.transform.SetParent(GameObject.Find("Window/dialog/buZhens").transform, false);
        // Both the slot click and a click on the prefab itself destroy the prefab and run
        // goToBuZhen, so whichever the player clicks first ends this step.
        addEvent2(GameObject.Find("Window/dialog/buZhens/bg/leftSelect/selectMonsters/0 (1)/1").GetComponent<Button>(), () => {
            Destroy(creatNewGo);
            goToBuZhen();
        },0.13f);
        creatNewGo.GetComponent<Button>().onClick.AddListener(() => {
            Destroy(creatNewGo);
            goToBuZhen();
        });
    }
    /// <summary>
    /// Returns the lifted formation slot to its parent and hides the overlay.
    /// </summary>
    void goToBuZhen() {
        clearClick(goToBuZhen, false);
    }
    /// <summary>
    /// Public step that only undoes the current highlight.
    /// </summary>
    public void CloseBuZhenNewPlayer() {
        clearClick(CloseBuZhenNewPlayer, false);
    }
    /// <summary>
    /// Public step. In the callback it hides buzhenGm directly and continues to the adventure map
    /// through mapClick.
    /// </summary>
    public void toFirstMaoLv3() {

        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "超棒噢，不过布阵也是十分注重策略的！", headId = "145", isLeft = false, Dubbing = "vo_ly15" });
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "如果你仔细观察，敌人的攻击顺序，你会发现，敌人是优先攻击你前排的。", headId = "145", isLeft = false, Dubbing = "vo_ly16"});
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "所以一般情况下，支配者们都会把力量成长比较高的生物放在第一列", headId = "145", isLeft = false, Dubbing = "vo_ly17" });
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "这样普通攻击都不会伤害到你后排的小伙伴了！你记住了吗？", headId = "145", isLeft = false, Dubbing = "vo_ly18" });
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "当然，这个岛上也有很多神奇的生物可以无视这个规矩", headId = "145", isLeft = false,Dubbing = "vo_ly19"});
        AppGlobal.UM.TK.startTk(talk_1, () => {
            buzhenGm.SetActive(false);
            mapClick();
        });
    }
    /// <summary>
    /// Started 1.5 seconds into battle by BeginLev(3). It clears isGoPkAnim and runs four talks in
    /// sequence before asking the player to tap an enemy.
    /// </summary>
    void IntoMaoXian3() {
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "现在给你说明魔之谷的<color=yellow>攻击机制</color>，还有如何查看敌人<color=yellow>生物信息</color>", headId = "145", isLeft = false, Dubbing = "vo_ly21"});
        AppGlobal.UM.TK.startTk(talk_1, ()=> {
            IntoMaoXian3Talk2();
        });
    }
    /// <summary>
    /// The hand is placed 200 units above enemy slot 2 and destroyed in the callback before the
    /// next talk shows its own hand.
    /// </summary>
    void IntoMaoXian3Talk2() {
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        ShowHand(GameObject.Find("Window/PK/right/2").transform, 200f);
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "生物的普通攻击会优先针对位于<color=yellow>前排</color>，<color=yellow>同一行</color>的敌人", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_1, () => {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            IntoMaoXian3Talk3();
        });
    }
    /// <summary>
    /// Same pattern with enemy slot 1 and an offset of 150; each talk owns exactly one hand.
    /// </summary>
    void IntoMaoXian3Talk3() {
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        ShowHand(GameObject.Find("Window/PK/right/1").transform, 150f);
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "当敌人死亡或者前排同一行没有敌人时会优先攻击<color=yellow>前排</color>，<color=yellow>相近一行</color>的敌人", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_1, () => {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            IntoMaoXian3Talk4();
        });
    }
    /// <summary>
    /// Points at enemy slot 5 for the back-row rule, then moves on to the enemy dialog.
    /// </summary>
    void IntoMaoXian3Talk4() {
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        ShowHand(GameObject.Find("Window/PK/right/5").transform, 200f);
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "只有敌方前排没有生物存在时，才会对<color=yellow>下一排</color>的敌人进行普通攻击。有一些技能可以直接对后排敌人进行输出", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_1, () => {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            InMaoXian3Talk();
        });
    }
    /// <summary>
    /// Two enemy lines with no hand, followed by the tap on the second right-side monster.
    /// </summary>
    void InMaoXian3Talk() {
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "怪娃", content = " <color=yellow>魔法攻击</color>对我来说就是挠痒痒~", headId = "47", isLeft = false });
        talk_1.Add(new TalkContentModel() { nickName = "恶犬", content = "<color=yellow>护甲</color>低可是会被我消灭的哟~", headId = "6", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_1, () => {
            InMaoXian3Click();
        });
    }
    /// <summary>
    /// The monster is highlighted as a clone. Its click first runs IntoMaoXian3Massage, which
    /// destroys the clone, and then activates the real monster object.
    /// </summary>
    void InMaoXian3Click() {
        Transform tf = AppGlobal.UM.PC.MC.rights[1].GetComponent<Transform>();
        Button bt = tf.GetComponent<Button>();
        addEvent(bt, () => {
            IntoMaoXian3Massage();
            tf.gameObject.SetActive(true);
        });
    }
    /// <summary>
    /// Destroys the monster clone, then adds a Button to the skills/1 info object at run time so it
    /// can be highlighted. Its listener calls skillClick and shows the description panel's parent.
    /// </summary>
    void IntoMaoXian3Massage() {
        clearClick(IntoMaoXian3Massage,true);
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "你可以在战斗中查看生物的战斗属性、技能。如果战斗吃力，可以根据敌人的属性进行<color=yellow>克制</color>布阵", headId = "145", isLeft = false });
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "<color=yellow>魔法伤害</color>克制<color=red>护甲</color>高的敌人，良好的<color=yellow>魔抗</color>阵容能克制<color=red>特攻</color>高(魔法伤害)的敌人。还有更多克制方式需要你自己寻找发现", headId = "145", isLeft = false });
        Button addBt = GameObject.Find("Window/PK/info/skills/1").AddComponent<Button>();
        // PKCanMoInfoDown is read from the same GameObject the new Button was added to.
        PKCanMoInfoDown skillInfo = addBt.GetComponent<PKCanMoInfoDown>();
        addBt.onClick.AddListener(() => {
            skillInfo.skillClick();
            skillInfo.descriptionGm.transform.parent.gameObject.SetActive(true);
        });
        AppGlobal.UM.TK.startTk(talk_1, () => {
            // The just-added button is lifted with addEvent2 only after the talk, so the skill tap
            // happens with the explanation already shown.
            addEvent2(GameObject.Find("Window/PK/info/skills/1").GetComponent<Button>(), MaoXian3LookSkill);
        });
    }
    /// <summary>
    /// Returns the skill button. In the callback it resumes the battle, hides the description,
    /// removes the temporary Button and closes the monster info through PKControl.
    /// </summary>
    void MaoXian3LookSkill() {
        clearClick(MaoXian3LookSkill, false);
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "这是生物所拥有的技能，每次使用技能都消耗对应的<color=yellow>魔法值</color>，当魔法值不足时将无法触发技能", headId = "145", isLeft = false });
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "技能也能相互<color=yellow>克制</color>，当然，这需要你在此生存一段时间之后才能学会", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_1, () => {
            BeginPK();
            GameObject.Find("Window/PK/info/skills/1").GetComponent<PKCanMoInfoDown>().descriptionGm.transform.parent.gameObject.SetActive(false);
            Destroy(GameObject.Find("Window/PK/info/skills/1").GetComponent<Button>());
            GameObject.Find("Window/PkEvent").GetComponent<PKControl>().closeMosInfoGm();
        });
    }
    /// <summary>
    /// Follow-up of maoXianOverTalk case 3. It lifts the monster entry to start the
    /// point-allocation introduction.
    /// </summary>
    void ReadyToAddQianLi() {
        Button temp = GameObject.Find("Window/NamalTools/Tools/Monster").GetComponent<Button>();
        addEvent2(temp, openMonsterAddQIanLi);
    }
    /// <summary>
    /// Forces huigenDia to full scale while the huigen tab is highlighted by addEvent3 after 0.5
    /// seconds.
    /// </summary>
    void openMonsterAddQIanLi() {
        clearClick(openMonsterAddQIanLi, false);
        addEvent3(GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/InfoPanel/huigen").GetComponent<Button>(),openMonsterAddQIanLiClick,0.5f);
        GameObject.Find("Window").transform.Find("dialog/Monsters/bg/huigenDia").localScale = Vector3.one;
    }
    /// <summary>
    /// clearClick restores the tab to the HierarchyNum recorded for the earlier monster entry,
    /// because addEvent3 did not record one. The fixed SetSiblingIndex(12) then sets the position
    /// this tab actually needs.
    /// </summary>
    void openMonsterAddQIanLiClick() {
        clearClick(openMonsterAddQIanLiClick,false);
        tempButton.transform.SetSiblingIndex(12);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "你可以在这里使用<color=yellow>慧根</color>为生物的主属性加点。生物的主属性有三种，分别是<color=yellow>力量</color>、<color=yellow>敏捷</color>、<color=yellow>魔力</color>", headId = "145", isLeft = false });
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "<color=yellow>力量</color>影响生命值\n<color=yellow>魔力</color>影响魔法值、法抗、特攻\n<color=yellow>敏捷</color>影响护甲、速度、攻击", headId = "145", isLeft = false });
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "最高值的属性影响攻击，具体规则可以在生物界面右上角的问号内查看", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, ()=> {
            TuiJianClick();
        });
    }
    /// <summary>
    /// After the talk it hides maxadd's needGm and removes its Button, then goes on to the
    /// recommend-points tip.
    /// </summary>
    void OpenMonsterCaption() {
        clearClick(OpenMonsterCaption,false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "<color=yellow>力量</color>影响生命值、护甲\n<color=yellow>魔力</color>影响魔法值、法抗、特攻、生命值\n<color=yellow>敏捷</color>影响护甲、速度、攻击、生命值", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () => {
            GameObject.Find("Window/dialog/Monsters/bg/huigenDia/maxadd").GetComponent<OnDownScript>().needGm.SetActive(false);
            Destroy(GameObject.Find("Window/dialog/Monsters/bg/huigenDia/maxadd").GetComponent<Button>());
            TuiJianClick();
        });
    }
    /// <summary>
    /// After the talk it lifts the tuiJian button; the confirm and close steps follow.
    /// </summary>
    void TuiJianClick() {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "如果你不清楚该如何分配点数，可以选择<color=yellow>推荐加点</color>", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () => {
            addEvent2(GameObject.Find("Window/dialog/Monsters/bg/huigenDia/huiGenbg/tuiJian").GetComponent<Button>(), JiaDianOk);
        });
    }
    /// <summary>
    /// Returns tuiJian and lifts the ok button of the allocation dialog.
    /// </summary>
    void JiaDianOk() {
        clearClick(JiaDianOk, false);
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/huigenDia/huiGenbg/ok").GetComponent<Button>(), CloseMonster);
    }
    /// <summary>
    /// Returns ok and lifts the info page's close button, leading back to the current adventure
    /// level point.
    /// </summary>
    void CloseMonster() {
        clearClick(CloseMonster, false);
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/close").GetComponent<Button>(), luoSenDePointClick);
    }

    /// <summary>
    /// Follow-up of maoXianOverTalk case 4. The monster entry is looked up before the talk and
    /// lifted in its callback.
    /// </summary>
    void MonsterOpenForFirstZhuangBei() {
        Button biologicalBtn = GameObject.Find("Window/NamalTools/Tools/Monster").GetComponent<Button>();
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "你获得了一个装备，现在去使用它吧", headId = "145", isLeft = false, Dubbing = "vo_ly22"});
        AppGlobal.UM.TK.startTk(talk, ()=> {
            addEvent2(biologicalBtn, OpenZhuangBeiLan2);
        });
    }
    /// <summary>
    /// Returns the monster entry and lifts the lower-left equipment slot.
    /// </summary>
    void OpenZhuangBeiLan2() {
        clearClick(OpenZhuangBeiLan2, false);
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/Below_Left_BG").GetComponent<Button>(), SelectZhuangBei2);
    }
    /// <summary>
    /// addEvent3 waits 0.5 seconds before lifting the first item of the selection list.
    /// </summary>
    void SelectZhuangBei2() {
        clearClick(SelectZhuangBei2, false);
        addEvent3(GameObject.Find("Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/0").GetComponent<Button>(), CloseZhuangBei2, 0.5f);
    }
    /// <summary>
    /// clearClick3 matches the addEvent3 highlight. It returns the item and removes the listener
    /// but keeps tempButton and does not restore a sibling index; the yes button is then cloned.
    /// </summary>
    void CloseZhuangBei2() {
        clearClick3(CloseZhuangBei2);
        addEvent(GameObject.Find("Window/dialog/Monsters/bg/OkOrNoDialog/yes").GetComponent<Button>(), zhuangBeiClick2, 0.5f);
    }
    /// <summary>
    /// Destroys the yes clone. After the talk the Monsters window is deactivated directly and the
    /// food-chain entry is highlighted again.
    /// </summary>
    void zhuangBeiClick2() {
        clearClick(zhuangBeiClick2, true);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "现在你已经通过冒险地图获得了强大的提升，那么继续开始探索神秘的世界。", headId = "145", isLeft = false, Dubbing = "vo_ly23" });
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "记住，如果打不过了，一定要回来通过冒险<color=yellow>提升等级</color>！", headId = "145", isLeft = false, Dubbing = "vo_ly24"});
        AppGlobal.UM.TK.startTk(talk, () => {
            GameObject.Find("Window/dialog/Monsters").SetActive(false);
            goitemScrollBtn("shiwulian", null, OpenShiWuLian);
        });
    }

    /// <summary>
    /// Destroys the current clone, points the hand 60 units above the level label, and after the
    /// talk lifts the Monsters close button.
    /// </summary>
    void WatchMonGrade() {
        clearClick(WatchMonGrade);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "请注意你生物的<color=yellow>生物等级</color>，生物等级到达等级上限后将<color=yellow>不再获得经验</color>，需要提升食物链等级", headId = "145", isLeft = false });
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "生物的等级<color=yellow>上限</color>是你食物链等级的<color=yellow>2倍</color>  ", headId = "145", isLeft = false });
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "<color=yellow>食物链</color>没有提高，生物将无法提升等级的哟！", headId = "145", isLeft = false });
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "现在我们就去挑战食物链，提升生物等级上限", headId = "145", isLeft = false });
        Transform temp = GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/infoData/leve").transform;
        ShowHand(temp, 60f);
        AppGlobal.UM.TK.startTk(talk, ()=> {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            addEvent2(GameObject.Find("Window/dialog/Monsters/bg/close").GetComponent<Button>(), CloseLuoSenDeToShiWuLian2);
        });
    }
    /// <summary>
    /// Returns the close button, then closes the adventure map in two clicks before the next
    /// food-chain visit.
    /// </summary>
    void CloseLuoSenDeToShiWuLian2() {
        clearClick(CloseLuoSenDeToShiWuLian2,false);
        CloseLuoSenDe(SecendToShiWuLian);
    }
    /// <summary>
    /// The talk is handed to goitemScrollBtn, so the food-chain entry is highlighted only after
    /// that line has been shown.
    /// </summary>
    void SecendToShiWuLian() {
        clearClick(SecendToShiWuLian, false);
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "咦，前面好像有两拨人在战斗，我们躲一边看看吧", headId = "145", isLeft = false });
        goitemScrollBtn("shiwulian", talk_1, OpenShiWuLian);
        
    }
    /// <summary>
    /// Destroys the current clone and explains the scripted stage before ReadyToShiWuLian lifts the
    /// creation result's ok button.
    /// </summary>
    void ShiWuLian2Talk() {
        clearClick(ShiWuLian2Talk);
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "(该关卡为剧情关卡)\n想要通过更高等级的食物链需要一定技巧。接下来的战斗将会为你展示，战斗中布阵<color=yellow>站位</color>的重要性", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_2, ReadyToShiWuLian);
    }
    /// <summary>
    /// Public step. Invoke starts the pre-battle talk after 0.5 seconds by method name.
    /// </summary>
    public void TalkInShiWuLian2Begin() {
        Invoke("TalkInSW2Begin", 0.5f);
    }
    /// <summary>
    /// Clears isGoPkAnim before the three battle lines; BeginPK sets it again in the callback.
    /// </summary>
    void TalkInSW2Begin() {
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "兽人战士", content = "屠夫你死定了！我带了两个小弟来围殴你", headId = "1", isLeft = true, Dubbing = "vo_srzs01" });
        talk_2.Add(new TalkContentModel() { nickName = "憎恶屠夫", content = "哈哈哈，看你们这群蠢货的<color=yellow>站位</color>，我用技能<color=yellow>【横扫】</color>两下就能把你们干掉！！", headId = "36", isLeft = false, Dubbing = "vo_srtf01" });
        talk_2.Add(new TalkContentModel() { nickName = "兽人战士", content = "小的们，上！", headId = "1", isLeft = true, Dubbing = "vo_srzs02" });
        AppGlobal.UM.TK.startTk(talk_2, () => {
            BeginPK();
        });
    }
    /// <summary>
    /// Public step. The challenge button is cloned through addEvent, so IntoShiWuLian3 can destroy
    /// it.
    /// </summary>
    public void Over2ToShiWuLian3() {
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "憎恶屠夫", content = "弱者，<color=yellow>站位</color>都不会是没办法在魔之谷生存下去的", headId = "36", isLeft = false, Dubbing = "vo_srtf02" });
        talk_2.Add(new TalkContentModel() { nickName = "兽人战士", content = "你给我等着，我们还会回来的！ ", headId = "1", isLeft = true, Dubbing = "vo_srzs03" });
        AppGlobal.UM.TK.startTk(talk_2, () => {
            addEvent(GameObject.Find("Window/dialog/shiWuLian/tiaozhan").GetComponent<Button>(), IntoShiWuLian3);
        });
    }
    /// <summary>
    /// destroy true removes the challenge clone; the next battle starts outside this chain.
    /// </summary>
    void IntoShiWuLian3() {
        clearClick(IntoShiWuLian3, true);
    }
    /// <summary>
    /// Public step. It uses the same 0.5-second named Invoke as TalkInShiWuLian2Begin.
    /// </summary>
    public void TalkInShiWuLian3Begin() {
        Invoke("TalkInSW3Begin", 0.5f);
    }
    void TalkInSW3Begin() {
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> talk_3 = new List<TalkContentModel>();
        talk_3.Add(new TalkContentModel() { nickName = "憎恶屠夫", content = "又是你们，看来上次给你们的教训不够深刻啊", headId = "36", isLeft = false, Dubbing = "vo_srtf03" });
        talk_3.Add(new TalkContentModel() { nickName = "兽人战士", content = "没发现我们已经调整好<color=yellow>站位</color>了吗，小屠夫~我们要蹂躏你了哟，嘻嘻嘻嘻", headId = "1", isLeft = true, Dubbing = "vo_srzs04" });
        talk_3.Add(new TalkContentModel() { nickName = "憎恶屠夫", content = "啊啊啊啊啊！", headId = "36", isLeft = false, Dubbing = "vo_srtf04" });
        AppGlobal.UM.TK.startTk(talk_3, () => {
            BeginPK();
        });
    }

    /// <summary>
    /// Public step. Its callback is ScendToExplore, which chains into the second explore visit.
    /// </summary>
    public void Over8ToShiWuLian9() {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "根据敌人的属性技能来进行<color=yellow>站位调整</color>，可以获得更好的战斗效果", headId = "145", isLeft = false, Dubbing = "vo_ly78" });
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "你的生物等级上限已经提升了。", headId = "145", isLeft = false,Dubbing = "vo_ly79" });
        AppGlobal.UM.TK.startTk(talk, ScendToExplore);
    }
    /// <summary>
    /// clearClick returns the challenge button to its recorded index, then SetAsFirstSibling moves
    /// it to the front of its siblings instead.
    /// </summary>
    void IntoShiWuLian4() {
        clearClick(IntoShiWuLian4, false);
        tempButton.transform.SetAsFirstSibling();
    }
    /// <summary>
    /// Public step with a 1.2-second named Invoke before the battle talk.
    /// </summary>
    public void TalkInShiWuLian4Begin() {
        Invoke("ShiWuLian4YanShi", 1.2f);
    }
    /// <summary>
    /// After the talk it shows a hand over enemy slot 2 only if that slot exists, destroys element
    /// 0 only if the list is not empty, and then goes on.
    /// </summary>
    void ShiWuLian4YanShi() {
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> talk_4 = new List<TalkContentModel>();
        talk_4.Add(new TalkContentModel() { nickName = "洛怡", content = "一般前排的敌人会是肉盾型生物，我方生物的普通攻击也只会优先攻击前排的敌人", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_4, ()=> {
            if (GameObject.Find("Window/PK/right/2") != null) {
                ShowHand(GameObject.Find("Window/PK/right/2").transform, 1000f);
            }
            if (handGoInScence.Count > 0) {
                Destroy(handGoInScence[0]);
            }
            handGoInScence.Clear();
            ShiWuLian4YanShi2();
        });
    }
    /// <summary>
    /// The hand over enemy slot 8 is shown as soon as the talk list is built and is removed in the
    /// callback that resumes the battle.
    /// </summary>
    void ShiWuLian4YanShi2() {
        List<TalkContentModel> talk_4 = new List<TalkContentModel>();
        talk_4.Add(new TalkContentModel() { nickName = "洛怡", content = "如果敌方<color=yellow>后排</color>生物拥有<color=yellow>高伤害</color>或者<color=yellow>群体攻击</color>的技能，敌方前排生物会给后排生物争取到大量输出时间，给我方造成大量伤害", headId = "145", isLeft = false });
        ShowHand(GameObject.Find("Window/PK/right/8").transform, 200f);
        talk_4.Add(new TalkContentModel() { nickName = "洛怡", content = "因此需要把<color=yellow>后排</color>敌人作为首要打击<color=yellow>目标</color>", headId = "145", isLeft = false });
        talk_4.Add(new TalkContentModel() { nickName = "洛怡", content = "此时，我方生物是否拥有<color=yellow>暗杀</color>或者对<color=yellow>后排</color>生物进行打击效果的技能，对战斗有决定<color=yellow>胜负</color>的影响", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_4, () => {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            BeginPK();
        });
    }
    /// <summary>
    /// Follow-up of maoXianOverTalk case 5. The monster entry is cloned through addEvent, so
    /// LookSkillInMonster destroys it.
    /// </summary>
    public void OverShiWuLian4() {
        List<TalkContentModel> talk_4 = new List<TalkContentModel>();
        talk_4.Add(new TalkContentModel() { nickName = "洛怡", content = "掌握好生物与技能之间的搭配是支配者的基本素质", headId = "145", isLeft = false,Dubbing = "vo_ly80" });
        talk_4.Add(new TalkContentModel() { nickName = "洛怡", content = "现在想了解你怪物的<color=yellow>技能</color>了吗？跟我来吧", headId = "145", isLeft = false,Dubbing = "vo_ly81" });
        AppGlobal.UM.TK.startTk(talk_4, ()=> {
            addEvent(GameObject.Find("Window/NamalTools/Tools/Monster").GetComponent<Button>(), LookSkillInMonster, 0.13f);
        });
    }
    /// <summary>
    /// Destroys the entry clone and lifts the Skills/In tab of the info page.
    /// </summary>
    void LookSkillInMonster() {
        clearClick(LookSkillInMonster, true);
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/Skills/In").GetComponent<Button>(), SkillClick);
    }
    /// <summary>
    /// Returns the tab and lifts the background of skill slot 0.
    /// </summary>
    void SkillClick() {
        clearClick(SkillClick,false);
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/jiNengInfo/0/BG").GetComponent<Button>(), SkillClickTalk);
    }
    /// <summary>
    /// After clearClick returns the slot, SetSiblingIndex(1) places it at index 1 in place of the
    /// recorded HierarchyNum.
    /// </summary>
    void SkillClickTalk() {
        clearClick(SkillClickTalk, false);
        tempButton.transform.SetSiblingIndex(1);
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "在这里可以查看你生物的技能信息，对生物技能的充分认识是成为魔之谷强者的重要一步", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "当你无法击败敌人时，不一定是你的生物不够强大，而是你需要选择能<color=yellow>反制</color>对方技能的生物上阵", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "该如何选择？这就需要你从战斗中探索学习了", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_2, () => {
            addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/close").GetComponent<Button>(),mapClick);
        });
    }
    /// <summary>
    /// Destroys the current clone and highlights a clone of the achievement entry.
    /// </summary>
    void ShowChengJiu() {
        clearClick(ShowChengJiu);
        addEvent(GameObject.Find("Window/ScenceWinowMain/LeftPanel/chengJiu").GetComponent<Button>(), ChengJiuIsFirstShow);
    }

    /// <summary>
    /// Destroys the achievement entry clone; the flow continues when GetFirstChengJiu runs.
    /// </summary>
    void  ChengJiuIsFirstShow() {
        clearClick(ChengJiuIsFirstShow);
    }
    /// <summary>
    /// Coroutine that waits one frame, then stops without highlighting anything if the first
    /// achievement's bt child is inactive; otherwise it lifts that claim button.
    /// </summary>
    public IEnumerator GetFirstChengJiu() {
        yield return null;
        if (!GameObject.Find("Window/dialog/chengJiu/bg/mask (1)/content").transform.GetChild(0).Find("bt").gameObject.activeSelf) {
            yield break;
        }

        addEvent2(GameObject.Find("Window/dialog/chengJiu/bg/mask (1)/content").transform.GetChild(0).Find("bt").GetComponent<Button>(), OverFirstChengJiu);
    }
    /// <summary>
    /// Returns the claim button, lifts the achievement close button and goes back to the adventure
    /// level point.
    /// </summary>
    void OverFirstChengJiu() {
        clearClick(OverFirstChengJiu, false);
        addEvent2(GameObject.Find("Window/dialog/chengJiu/bg/close").GetComponent<Button>(), mapClick);
    }
    /// <summary>
    /// Chooses a delayed in-battle tutorial by level: 1 runs ShowJinHuaZhi after 11 seconds, 3 runs
    /// IntoMaoXian3 after 1.5 seconds, and any other value does nothing.
    /// </summary>
    public void BeginLev(int lev) {
        switch (lev) {
            case 1:
                Invoke("ShowJinHuaZhi", 11f);
                break;
            case 3:
                Invoke("IntoMaoXian3", 1.5f);
                break;
        }
    }

    /// <summary>
    /// Sets isGoPkAnim again. If the battle had set pkStop, it clears that flag and calls animOver
    /// so the battle continues.
    /// </summary>
    public void BeginPK() {
        AppGlobal.UM.PC.isGoPkAnim = true;
        if (AppGlobal.UM.PC.pkStop) {
            AppGlobal.UM.PC.pkStop = false;
            AppGlobal.UM.PC.animOver();
        }
    }
    /// <summary>
    /// Creates a pointer under TF, rotated -90 degrees on z and sized to the sprite. It bounces on
    /// local Y without end. Example: place 200 moves between 200 and 230 and back every 0.5
    /// seconds.
    /// </summary>
    void ShowHand(Transform TF, float place) {
        GameObject hand = new GameObject();
        hand.name = "HandShow";
        hand.transform.Rotate(0f, 0f, -90f);
        Image tempImage = hand.AddComponent<Image>();
        tempImage.overrideSprite = handImage;
        tempImage.SetNativeSize();
        // SetParent with false keeps the local values, so the scale and position set next are
        // relative to TF.
        hand.transform.SetParent(TF, false);
        hand.transform.localScale = new Vector3(1f, 1f, 1f);
        hand.transform.localPosition = new Vector3(0f, place, 0f);
        // SetLoops(-1, Yoyo) repeats the tween forever, so the hand moves until its GameObject is
        // destroyed.
        hand.transform.DOLocalMoveY(hand.transform.localPosition.y + 30f, 0.5f, false).SetLoops(-1, LoopType.Yoyo);
        handGoInScence.Add(hand);
    }
    /// <summary>
    /// Follow-up of maoXianOverTalk case 8. isFirstBook is set on HandBook right after startTk
    /// returns, not inside the callback.
    /// </summary>
    void ReadyToOpenHandBook() {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "这里有7大种族，分别为【普通】，【娜迦】，【巨岩】，【亡灵】，【兽族】，【精灵】和高贵的【龙族】", headId = "145", isLeft = false, Dubbing = "vo_ly29" });
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "魔之谷中很多稀有的<color=yellow>高级生物</color>需要在一定的<color=yellow>食物链等级</color>以后才能遇到或者创造", headId = "145", isLeft = false, Dubbing = "vo_ly33" });
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "想知道详细种族信息，可以点击<color=yellow>【图鉴】</color>进行查看。图鉴通过献祭对应生物解锁，收集越多的生物图鉴，是支配者越强大的证明噢！", headId = "145", isLeft = false, Dubbing = "vo_ly30" });
        Debug.Log("携程启动");
        AppGlobal.UM.TK.startTk(talk ,()=> {
            // After the talk, the adventure map is closed in two clicks before the right-hand menu
            // button is highlighted.
            CloseLuoSenDe(toHandBook1);
        });
        GameObject.Find("Window/dialog/handbook").GetComponent<HandBook>().isFirstBook = true;
    }
    /// <summary>
    /// Returns the maps close button and lifts the itemScroll right button.
    /// </summary>
    void toHandBook1() {
        clearClick(toHandBook1,false);
        addEvent2(GameObject.Find("Window/ScenceWinowMain/itemScroll/RightBtn").GetComponent<Button>(), toHandBook2);
    }
    /// <summary>
    /// addEvent3 waits 0.4 seconds before lifting the tujian entry in the right panel.
    /// </summary>
    void toHandBook2() {
        clearClick(toHandBook2, false);
        addEvent3(GameObject.Find("Window/ScenceWinowMain/RightPanel/tujian").GetComponent<Button>(), toHandBook3, 0.4f);
    }
    /// <summary>
    /// Returns the tujian entry; the next step starts from clickTuJian2.
    /// </summary>
    void toHandBook3() {
        clearClick(toHandBook3, false);
    }
    /// <summary>
    /// Public step. It shows the overlay for 0.22 seconds through a DOTween sequence, then turns
    /// off the monsters grid's layout and lifts its first item after another 0.3 seconds.
    /// </summary>
    public void clickTuJian2(string mid, HandBook hd) {
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        Sequence mySequence = DOTween.Sequence();
        mySequence.AppendInterval(0.22f);
        mySequence.OnComplete(() => {
            AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
            Button temp = GameObject.Find("Window/dialog/handbook/bg/ScrollBG/monstersMask/monsters").transform.GetChild(0).GetComponent<Button>();
            temp.transform.parent.GetComponent<GridLayoutGroup>().enabled = false;
            addEvent2(temp, removeClickTujian2, 0.3f);
        });
    }
    /// <summary>
    /// Copies the sprite of the handbook's item(Clone) head onto the head of the current
    /// tempButton.
    /// </summary>
    void TuJianImage() {
        tempButton.transform.Find("head").GetComponent<Image>().overrideSprite =
            GameObject.Find("Window/dialog/handbook/bg/ScrollBG/monstersMask/monsters/item(Clone)/head").GetComponent<Image>().overrideSprite;
    }
    /// <summary>
    /// Turns the grid layout back on before clearClick returns the item, then points the hand 50
    /// units above the acquisition text.
    /// </summary>
    void removeClickTujian2() {
        GameObject.Find("Window/dialog/handbook/bg/ScrollBG/monstersMask/monsters").GetComponent<GridLayoutGroup>().enabled = true;
        clearClick(removeClickTujian2,false);
        ShowHand(GameObject.Find("Window/dialog/handbook/monsterInfo/monsterInofo/att/Text").transform,50f);
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "图鉴上显示怪物的<color=yellow>获得方式</color>，一些强大的生物需要你达到一定食物链等级才能<color=yellow>解锁</color>获取，凭借它你能寻找到你想要的强大生物", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_1,()=> {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            removeClickTujian3();
        });
        // Runs right after startTk returns, moving the returned monster item to the front of the
        // grid.
        tempButton.transform.SetAsFirstSibling();
    }
    /// <summary>
    /// Final handbook line; its empty callback ends the chain.
    /// </summary>
    void removeClickTujian3() {
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "当你收集到生物并把它转成图鉴后，你能更加详细的看到怪物的<color=yellow>技能</color>和<color=yellow>成长潜力</color>", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_1, () =>
        {
        });
    }
    /// <summary>
    /// After the talk it lifts the challenge button, and IntoShiWuLian4 returns it and moves it to
    /// the front.
    /// </summary>
    void ToShiWuLian5() {
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "(该关卡为剧情关卡)\n接下来的战斗会为你展示如何克制拥有<color=yellow>复活效果</color>技能的生物", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_1, () => {
            addEvent2(GameObject.Find("Window/dialog/shiWuLian/tiaozhan").GetComponent<Button>(), IntoShiWuLian4);
        });
    }
    /// <summary>
    /// Public step with a 2-second named Invoke before the revival talk.
    /// </summary>
    public void InShiWuLian5Begin() {
        Invoke("TalkInShiWuLian5Begin", 2f);
    }
    /// <summary>
    /// Clears isGoPkAnim, explains counters to revival, and resumes the battle in the callback.
    /// </summary>
    void TalkInShiWuLian5Begin() {
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "敌方前排皆为拥有<color=yellow>【不死尸魂】</color>主动复活技能的亡灵生物。在魔法消耗完以前，敌人可以<color=yellow>无限复活</color>", headId = "145", isLeft = false });
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "克制复活技能的方法是使用<color=yellow>毒系技能</color>(中毒毒死后无法主动复活)、<color=yellow>【追魂】</color>(被该技能击杀无法主动复活)、<color=yellow>反击技能</color>(被反击类技能杀死无法主动复活)", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_1, () => {
            BeginPK();
        });
    }
    public void OverShiWuLian5() {
    }

    /// <summary>
    /// Lifts whatever tempButton currently holds and ends at game_smallGame.
    /// </summary>
    void FirstIntoSmallGame() {
        addEvent2(tempButton,game_smallGame);
    }
    /// <summary>
    /// Public step. After the talk the adventure maps button is lifted to start the new area.
    /// </summary>
    public void OverLuoSenDeGround() {
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "新的冒险场景《达拉然》已经解锁，赶快探索吧！", headId = "145", isLeft = false, Dubbing = "vo_ly46" });
        AppGlobal.UM.TK.startTk(talk_2, ()=> {
            addEvent2(GameObject.Find("Window/Adventure/maps").GetComponent<Button>(),ToBaiYangGuGround);
        });
    }
    /// <summary>
    /// Returns the maps button and lifts the daLaRan title.
    /// </summary>
    void ToBaiYangGuGround() {
        clearClick(ToBaiYangGuGround, false);
        addEvent2(GameObject.Find("Window/maps/daLaRan/Finish/title").GetComponent<Button>(),ToBaiYangGuToint);
    }
    /// <summary>
    /// The dalaran point name is maoxianLevel minus 10, for example level 12 selects
    /// "Window/Adventure/dalaran/2". A level of 10 or below gives "0" or a negative name.
    /// </summary>
    void ToBaiYangGuToint() {
        clearClick(ToBaiYangGuToint, false);
        addEvent2(GameObject.Find("Window/Adventure/dalaran/" + (AppGlobal.UM.maoxianLevel - 10).ToString()).GetComponent<Button>(), OverBaiYangGuToint,0.25f);
    }
    void OverBaiYangGuToint() {
        clearClick(OverBaiYangGuToint, false);
    }
    /// <summary>
    /// Follow-up of maoXianOverTalk case 13. After the talk it closes the adventure map before
    /// leading to the assistant.
    /// </summary>
    void ToSmallAssistant() {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "如果在游戏中迷失了方向，可以求助主菜单的<color=yellow>小助手</color>", headId = "145", isLeft = false,Dubbing = "vo_ly52" });
        AppGlobal.UM.TK.startTk(talk, ()=> {
            CloseLuoSenDe(ToSmallAssistant1);
        });
    }
    /// <summary>
    /// Returns the maps close button and lifts the right menu button after 0.3 seconds.
    /// </summary>
    void ToSmallAssistant1() {
        clearClick(ToSmallAssistant1, false);
        addEvent3(GameObject.Find("Window/ScenceWinowMain/itemScroll/RightBtn").GetComponent<Button>(), MapToSmallAssistant,0.3f);
    }
    /// <summary>
    /// The assistant entry is searched in RightPanel, and its click leads to FirstInSmallAssistant.
    /// </summary>
    void MapToSmallAssistant() {
        clearClick(MapToSmallAssistant, false);
        goitemScenceWinowMainBtn("zhuShou",null, FirstInSmallAssistant, "Window/ScenceWinowMain/RightPanel");
    }
    /// <summary>
    /// Adds a Button to the all4 select object at run time and makes its click turn the all4 Toggle
    /// on, so a toggle can be highlighted like a button.
    /// </summary>
    void FirstInSmallAssistant() {
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "小助手会告诉你怎么去提升能力，获取资源，为你指明前进的方向", headId = "145", isLeft = false });
        Button Bt = GameObject.Find("Window/dialog/assistant(Clone)/bg/LeftButtonScrollView/LeftToggleGroup/all4/select").AddComponent<Button>();
        Bt.onClick.AddListener(()=> {
            GameObject.Find("Window/dialog/assistant(Clone)/bg/LeftButtonScrollView/LeftToggleGroup/all4").GetComponent<Toggle>().isOn = true;
        });
        AppGlobal.UM.TK.startTk(talk_1, ()=> {
            addEvent2(Bt, SmallAssistantTalkShengWu);
        });
    }
    /// <summary>
    /// Returns the select object and, in the callback, removes the Button that
    /// FirstInSmallAssistant added.
    /// </summary>
    void SmallAssistantTalkShengWu() {
        clearClick(SmallAssistantTalkShengWu, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "例如你想获得生物，这里会推荐你获得生物的<color=yellow>途径</color>，并且可以让你马上前往目的地，这样你就再也不会迷茫了", headId = "145", isLeft = false });
            AppGlobal.UM.TK.startTk(talk, ()=> {
            Destroy(GameObject.Find("Window/dialog/assistant(Clone)/bg/LeftButtonScrollView/LeftToggleGroup/all4/select").GetComponent<Button>());
        });
    }
    /// <summary>
    /// Follow-up of maoXianOverTalk case 20. The coroutine waits for the end of the frame, plays
    /// the talk and then clones the Monster entry.
    /// </summary>
    void FirstToBaoZi() {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "你获得了一个新孢子，现在去装备它吧", headId = "145", isLeft = false, Dubbing = "vo_ly71" });
        StartCoroutine(goToNormalToolBtn("Monster", talk, "Window/NamalTools/Tools", BaoZiChaoZuoClick));
    }
    /// <summary>
    /// Lifts the CaoZuoButton of the monster info panel, leading to the spore slot.
    /// </summary>
    void BaoZiChaoZuoClick() {
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/InfoPanel/CaoZuoButton").GetComponent<Button>(), BaoZiInChaoZuoClick);
    }
    /// <summary>
    /// Lifts the spore slot after 0.5 seconds and marks BaoZi.isFirstBaoZi while that wait is
    /// running.
    /// </summary>
    void BaoZiInChaoZuoClick() {
        clearClick(BaoZiInChaoZuoClick, false);
        addEvent3(GameObject.Find("Window/dialog/Monsters/item/Anim/baozi").GetComponent<Button>(), OverBaoZiClick,0.5f);
        GameObject.Find("Window/dialog/Monsters/baozi").GetComponent<BaoZi>().isFirstBaoZi = true;
    }
    void OverBaoZiClick() {
        clearClick(OverBaoZiClick, false);
    }
    /// <summary>
    /// Public step. It undoes the current highlight and plays the spore lines with no follow-up.
    /// </summary>
    public void TalkInFirstBaoZi() {
        clearClick(TalkInFirstBaoZi, false);
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "在这里你可以为你的生物装备你所拥有的<color=yellow>孢子</color>，可以对生物直接增加孢子的属性", headId = "145", isLeft = false });
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "孢子是增强生物的重要手段，装备后<color=yellow>不能取下</color>，只能<color=yellow>销毁</color>。所以使用前需要慎重考虑", headId = "145", isLeft = false });
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "现在装上你的第一个孢子吧", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_1, null);
    }
    /// <summary>
    /// Follow-up of maoXianOverTalk case 22. clearClick returns the maps close button before the
    /// welfare talk.
    /// </summary>
    void FirstFuLi() {
        clearClick(FirstFuLi, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "如果觉得体力不够，可以到<color=yellow>活动界面</color>领取<color=yellow>免费大餐</color>的40体力（体力每2小时自动恢复20点）", headId = "145", isLeft = false,Dubbing = "vo_ly75" });
        AppGlobal.UM.TK.startTk(talk, ()=> {
            FirstFuLi1();
        });
    }
    /// <summary>
    /// Returns nothing new in practice and lifts the left menu button after 0.3 seconds.
    /// </summary>
    void FirstFuLi1() {
        clearClick(FirstFuLi1, false);
        addEvent3(GameObject.Find("Window/ScenceWinowMain/itemScroll/LeftBtn").GetComponent<Button>(),FirstFuLi2,0.3f);
    }
    /// <summary>
    /// Highlights the fuLi entry with no follow-up and sets newToEat, so TalkInFistFuLi continues
    /// the step.
    /// </summary>
    void FirstFuLi2() {
        clearClick(FirstFuLi2, false);
        goitemScenceWinowMainBtn("fuLi",null,null, "Window/ScenceWinowMain/LeftPanel");
        newToEat = true;
    }
    /// <summary>
    /// Public step. It clears newToEat before the welfare line, which ends with a null callback.
    /// </summary>
    public void TalkInFistFuLi() {
        newToEat = false;
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "在这里你不但可以<color=yellow>免费</color>获取体力，还能领取丰厚的资源奖励哦！福利多多，现在由你来体验吧", headId = "145", isLeft = false,Dubbing = "vo_ly76" });
        AppGlobal.UM.TK.startTk(talk_1, null);
    }
    /// <summary>
    /// Follow-up of maoXianOverTalk case 10. isSecendXiBao is set before the coroutine highlights
    /// the trade entry, because that coroutine first waits for the end of the frame.
    /// </summary>
    void FirstToShopOverMaoXian9() {
        
        StartCoroutine(goToNormalToolBtn("jiaoyi",null,"Window/NamalTools/Tools",shopItemClick1));
        GameObject.Find("Window/dialog/shops").GetComponent<ShopManager>().isSecendXiBao = true;
    }
    /// <summary>
    /// Public step. The ok button of the second creation result is lifted directly, not cloned.
    /// </summary>
    public void OverSecendChuangZhao() {
        addEvent2(GameObject.Find("Window/dialog/createMoester/CreateResult(Clone)/ok/ok").GetComponent<Button>(), overSecendCreateMoester, 0.13f);
    }
    /// <summary>
    /// Returns the ok button. After the talk it hides the create-monster window's parent and checks
    /// the VIP condition in ToRedLoong.
    /// </summary>
    void overSecendCreateMoester() {
        clearClick(overSecendCreateMoester,false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "还有许多神秘生物，需要特殊的途径或者条件才能遇到！", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, ()=> {
            AppGlobal.UM.setActiveForAnim(createMoesterGo.parent.gameObject, false);
            ToRedLoong();
        });
    }
    /// <summary>
    /// Follow-up of maoXianOverTalk case 18. It loads the SignSystem prefab from Resources, parents
    /// it under Window/dialog without keeping world position, and opens it with true.
    /// </summary>
    void FirstSign() {
        SignSystem ss = (Instantiate(Resources.Load<SignSystem>("dialog/SignSystem")));
        ss.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        ss.openSign(true);
    }
    /// <summary>
    /// Public step. After the talk it waits for the shiWuLian window to close and then moves to the
    /// chat button.
    /// </summary>
    public void WordTalk() {
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "去给这个世界打声招呼吧！", headId = "145", isLeft = false, Dubbing = "vo_ly88"});
        AppGlobal.UM.TK.startTk(talk_1, () => {
            NormalOverShiWuLian(CloseSWLToWordTalk);
        });
    }
    void CloseSWLToWordTalk() {
        clearClick(CloseSWLToWordTalk, false);
        addEvent2(GameObject.Find("Window/NamalTools/chatBtn/chats/dialogBg").GetComponent<Button>(), FirstOpenChat);
    }
    /// <summary>
    /// Fills the chat input with a greeting ending in the player's nickname, then lifts the send
    /// button.
    /// </summary>
    void FirstOpenChat() {
        clearClick(FirstOpenChat,false);
        GameObject.Find("Window/Chat/Winodow/bg/InputField").GetComponent<InputField>().text = ("萌新一枚，不服的可以加好友挑战我！我叫【" + AppGlobal.UM.nickName.text +"】");
        addEvent2(GameObject.Find("Window/Chat/Winodow/bg/send").GetComponent<Button>(), OpenChatReturn);
    }
    void OpenChatReturn() {
        clearClick(OpenChatReturn, false);
    }
    /// <summary>
    /// Lifts the shiWuLian close button after 0.13 seconds. evt must call clearClick itself,
    /// because this method registers no cleanup.
    /// </summary>
    public void NormalOverShiWuLian(UnityAction evt) {
        addEvent2(GameObject.Find("Window/dialog/shiWuLian/close").GetComponent<Button>(), evt, 0.13f);
    }
    /// <summary>
    /// Saves its arguments into fields, hides shiwulianNeedCloses and lifts huodongBt;
    /// goHuoDongClick continues from the saved fields.
    /// </summary>
    public void goHuoDong(string huoDongName, List<TalkContentModel> talk = null, UnityAction evt = null) {
        huodong_name = huoDongName;
        m_talk = talk;
        m_action = evt;
        for (int j = 0; j < shiwulianNeedCloses.Length; j++) {
            shiwulianNeedCloses[j].SetActive(false);
        }
        addEvent2(huodongBt, goHuoDongClick, 0.13f);
    }
    /// <summary>
    /// The activity button is the second child of riChang/bg/content/&lt;name&gt;. With a stored
    /// talk, it is lifted only in the talk's callback.
    /// </summary>
    void goHuoDongClick() {
        clearClick(goHuoDongClick, false);
        if (m_talk != null) {
            AppGlobal.UM.TK.startTk(m_talk, () => {
                Debug.LogError(GameObject.Find("Window/dialog/riChang/bg/content/" + huodong_name).transform.GetChild(1).GetComponent<Button>().name);
                Button temp = GameObject.Find("Window/dialog/riChang/bg/content/" + huodong_name).transform.GetChild(1).GetComponent<Button>();
                Debug.LogError(temp.name);
                addEvent2(temp, removeHuodongClick, 0.13f);
            });
        } else {
            Button temp_ = GameObject.Find("Window/dialog/riChang/bg/content/" + huodong_name).transform.GetChild(1).GetComponent<Button>();
            addEvent2(temp_, removeHuodongClick, 0.13f);
        }
    }
    /// <summary>
    /// Returns the activity button, then runs the saved follow-up if there is one.
    /// </summary>
    void removeHuodongClick() {
        clearClick(removeHuodongClick, false);
        if (m_action != null) {
            m_action();
        }
    }
    /// <summary>
    /// Coroutine that waits until the end of the frame, then looks up btnName under path, or under
    /// the left panel when path is null, and highlights it as a clone.
    /// </summary>
    IEnumerator goToNormalToolBtn(string btnName, List<TalkContentModel> talk = null, string path =null, UnityAction evt = null) {
        yield return new WaitForEndOfFrame();
        Transform ani;
        Button normalTool_btn;
        if (path!=null) {
            ani = GameObject.Find(path).transform;
            normalTool_btn = ani.transform.Find(btnName).GetComponent<Button>();
        } else {
            ani = GameObject.Find("Window/ScenceWinowMain/LeftPanel").transform;
            normalTool_btn = ani.transform.Find(btnName).GetComponent<Button>();
        }
        // In both branches the clone's listener destroys the clone before running evt, so evt
        // starts with tempButton null.
        if (talk!=null) {
            AppGlobal.UM.TK.startTk(talk, () => {
                addEvent(normalTool_btn,  () => {
                    clearClick( null, true);
                    if (evt!=null) {
                        evt();
                    }
                }, 0.13f);
            });
        }  else {
            addEvent(normalTool_btn,  () => {
                clearClick( null, true);
                if (evt != null) {
                    evt();
                }
            }, 0.13f);
        }
    }

    /// <summary>
    /// Hides shiwulianNeedCloses and highlights an entry as a clone with a 0-second wait, which
    /// still yields once before the clone appears. The clone's click destroys it and then runs evt.
    /// </summary>
    public void goitemScrollBtn(string itemName, List<TalkContentModel> talk =null, UnityAction evt = null, string path = null) {
        Button itemScroll_btn;
        for (int j = 0; j < shiwulianNeedCloses.Length; j++) {
            shiwulianNeedCloses[j].SetActive(false);
        }
        // Without path, the entry is looked up under Window/ScenceWinowMain/itemScroll, for
        // example "createMonster" gives Window/ScenceWinowMain/itemScroll/createMonster.
        if (path != null) {
            itemScroll_btn = GameObject.Find(path + "/" + itemName).GetComponent<Button>();
        } else {
            itemScroll_btn = GameObject.Find("Window/ScenceWinowMain/itemScroll/" + itemName).GetComponent<Button>();
        }

        if (talk!=null) {
            AppGlobal.UM.TK.startTk(talk, () => {
                addEvent(itemScroll_btn, ()=> {
                    clearClick(null, true);
                    if (evt != null) {
                        evt();
                    }
                },0f);
            });
        } else {
            addEvent(itemScroll_btn, ()=> {
                clearClick(null, true);
                if (evt != null) {
                    evt();
                }
            }, 0f);
        }
    }

    /// <summary>
    /// Like goitemScrollBtn, but it lifts the real button with addEvent2 and looks up names under
    /// Window/ScenceWinowMain by default.
    /// </summary>
    public void goitemScenceWinowMainBtn(string itemName, List<TalkContentModel> talk = null, UnityAction evt = null, string path = null) {
        Button itemScroll_btn;
        for (int j = 0; j < shiwulianNeedCloses.Length; j++) {
            shiwulianNeedCloses[j].SetActive(false);
        }
        if (path != null) {
            itemScroll_btn = GameObject.Find(path + "/" + itemName).GetComponent<Button>();
        } else {
            itemScroll_btn = GameObject.Find("Window/ScenceWinowMain/" + itemName).GetComponent<Button>();
        }
        if (talk != null) {
            AppGlobal.UM.TK.startTk(talk, () => {
                UnityAction temp_ect = null;
                // The handler is stored in temp_ect before it is registered, so inside the lambda
                // it can pass itself to clearClick and remove exactly the listener it was added
                // as.
                temp_ect = () => {
                    clearClick(temp_ect, false);
                    if (evt != null) {
                        evt();
                    }
                };
                addEvent2(itemScroll_btn, temp_ect, 0.13f);
            });
        } else {
            UnityAction temp_ect = null;
            temp_ect = () => {
                clearClick(temp_ect, false);
                if (evt != null) {
                    evt();
                }
            };
            addEvent2(itemScroll_btn, temp_ect, 0.13f);
        }
    }

    /// <summary>
    /// Follow-up of maoXianOverTalk case 9 through CloseLuoSenDe. It opens the "daomu" activity
    /// with no follow-up and marks isKaoGuGoing.
    /// </summary>
    void FirstKaoGu() {
        clearClick(FirstKaoGu, false);
        goHuoDong("daomu");
        isKaoGuGoing = true;
    }
    /// <summary>
    /// Public step. It destroys the current clone and clones the archaeology window's close button.
    /// </summary>
    public void KaoGuClick() {
        clearClick(KaoGuClick,true);
        Button tempBt = GameObject.Find("Window/dialog/kaoGu/bg/close").GetComponent<Button>();
        addEvent(tempBt, KaoGuCloseClick, 0.13f);
    }
    /// <summary>
    /// Destroys the close clone, hides pingBi and continues to the talent entry.
    /// </summary>
    void KaoGuCloseClick() {
        clearClick(KaoGuCloseClick, true);
        AppGlobal.UM.pingBi.SetActive(false);
        tianfuClick();
    }
    /// <summary>
    /// Marks TalentSystem.isFirstToTalent, then highlights the tianfu entry under the info head
    /// with no follow-up.
    /// </summary>
    void tianfuClick() {
        GameObject.Find("Window/dialog/TalentSystem").GetComponent<TalentSystem>().isFirstToTalent = true;
        StartCoroutine(goToNormalToolBtn("tianfu", null, "Window/ScenceWinowMain/info/head", null));
    }
    /// <summary>
    /// temp keeps the tempButton of the previous step. It is read before addEvent's coroutine
    /// replaces tempButton with the new clone, and that earlier object is destroyed immediately.
    /// </summary>
    public void clickAtkTF1() {
        Button temp = tempButton;
        // Each clone's click destroys that clone; the Center_Btn click then clones the talent
        // close button, whose click ends the chain.
        addEvent(GameObject.Find("Window/dialog/TalentSystem/bg/Viewport/Center_Btn").GetComponent<Button>(), () => {
            clearClick(null, true);
            Button temp1 = GameObject.Find("Window/dialog/TalentSystem/bg/close").GetComponent<Button>();
            addEvent(temp1, () => {
                clearClick(null, true);
            }, 0.13f);
        }, 0.1f);
        Destroy(temp.gameObject);
    }
    /// <summary>
    /// Returns the lifted button and ends the step.
    /// </summary>
    void game_smallGame() {
        clearClick(game_smallGame,false);
    }
    /// <summary>
    /// Follow-up of maoXianOverTalk case 14. It sets zhuXianYinDao before the talk and then leads
    /// to the task panel.
    /// </summary>
    void GoRenWu() {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "快速获得资源来成长是魔之谷中重要的生存之道", headId = "145", isLeft = false, Dubbing = "vo_ly54" });
        zhuXianYinDao = true;
        AppGlobal.UM.TK.startTk(talk, ()=> {
            goTozhuXianRenWu1();
        });
    }
    /// <summary>
    /// Follow-up of case 15. It uses the same flag and button chain as GoRenWu with a different
    /// line.
    /// </summary>
    void FinishRenWu() {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "你完成了第一个主线任务，去领取你的奖励吧", headId = "145", isLeft = false, Dubbing = "vo_ly57" });
        zhuXianYinDao = true;
        AppGlobal.UM.TK.startTk(talk, () => {
            goTozhuXianRenWu1();
        });
    }
    /// <summary>
    /// Public step. The method itself is the startTk callback, so the task chain starts once the
    /// talk calls back.
    /// </summary>
    public void RenWu2Nd() {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "主线任务的奖励极为丰富，要努力完成哟!", headId = "145", isLeft = false,Dubbing = "vo_ly56" });
        AppGlobal.UM.TK.startTk(talk, goTozhuXianRenWu1);
    }
    public void RenWu3rd() {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "完成主线任务的奖励比每日任务要丰厚，但是需要领取奖励才能继续下一步任务，所以要经常留意你的任务完成情况哟。", headId = "145", isLeft = false,Dubbing = "vo_ly58" });
        AppGlobal.UM.TK.startTk(talk, goTozhuXianRenWu1);
    }
    /// <summary>
    /// Lifts the huoyue entry; the main tab inside it is cloned next.
    /// </summary>
    void goTozhuXianRenWu1() {
        addEvent2(GameObject.Find("Window/NamalTools/Tools/huoyue").GetComponent<Button>(),goTozhuXianRenWu4);
    }
    /// <summary>
    /// Returns the huoyue entry and clones the main tab of the activity window.
    /// </summary>
    void goTozhuXianRenWu4() {
        clearClick(goTozhuXianRenWu4, false);
        addEvent(GameObject.Find("Window/dialog/huoyue/bg/main").GetComponent<Button>(), zhuXianRenWu);
    }
    /// <summary>
    /// Destroys the main tab clone, clears zhuXianYinDao, then lifts the main task's submit button.
    /// </summary>
    void zhuXianRenWu() {
        clearClick(zhuXianRenWu, true);
        zhuXianYinDao = false;
        Button arg = GameObject.Find("Window/dialog/mainTask(Clone)/bg/sumbit").GetComponent<Button>();
        addEvent2(arg, () => {
            clearRenWu();
        }, 0.13f);
    }
    void clearRenWu() {
        clearClick(clearRenWu, false);
    }
    /// <summary>
    /// Follow-up of maoXianOverTalk case 12.
    /// </summary>
    void goToHuoYue() {
        goToHuoYue3();
    }
    /// <summary>
    /// Sets HuoYue.haveYinDao through Transform.Find, which also reaches an inactive window, before
    /// the coroutine highlights the huoyue entry.
    /// </summary>
    void goToHuoYue3() {
        clearClick(goToHuoYue3, false);
        GameObject.Find("Window").transform.Find("dialog/huoyue").GetComponent<HuoYue>().haveYinDao = true;
        StartCoroutine(goToNormalToolBtn("huoyue", null, "Window/NamalTools/Tools", null));
    }
    /// <summary>
    /// Public step. It plays the three activity lines with an empty callback.
    /// </summary>
    public void huoYueStart() {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "活动这么多，如果不清楚哪些活动<color=yellow>奖励丰厚</color>，就打开任务面板，里面都是不容错过的高回报任务", headId = "145", isLeft = false,Dubbing = "vo_ly49" });
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "完成任务能增加<color=yellow>活跃度</color>，活跃度达到一定数值可以领取<color=yellow>宝箱奖励</color>。", headId = "145", isLeft = false,Dubbing = "vo_ly50_1" });
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "除了宝箱奖励外，每日活跃度到达<color=yellow>120</color>可以在<color=yellow>福利面板</color>中孵化<color=yellow>宠物蛋</color>，获得一只<color=yellow>随机宠物</color>", headId = "145", isLeft = false,Dubbing = "vo_ly50_2"});
        AppGlobal.UM.TK.startTk(talk, () => {
        });

    }
    /// <summary>
    /// Disables the reward panel's Animator and forces it to full scale while the box image is
    /// highlighted; CloseHuoYue enables the Animator again.
    /// </summary>
    void clickBox1() {
        Button temp = GameObject.Find("Window/dialog/huoyue/heshuo/Image").GetComponent<Button>();
        addEvent2(temp, GetBox1Reward,0.3f);
        GameObject.Find("Window/dialog/huoyue/BoxRewardShow").GetComponent<Animator>().enabled = false;
        GameObject.Find("Window").transform.Find("dialog/huoyue/BoxRewardShow").localScale = Vector3.one;
    }
    /// <summary>
    /// Returns the box image and lifts the reward panel's close button.
    /// </summary>
    void GetBox1Reward() {
        clearClick(GetBox1Reward,false);
        addEvent2(GameObject.Find("Window/dialog/huoyue/BoxRewardShow/bg/close").GetComponent<Button>(), CloseHuoYue,0.2f);
    }
    /// <summary>
    /// Re-enables the Animator, then clones the activity window's close button. Its click destroys
    /// the clone and highlights the food-chain entry with ShiWuLian6 as the follow-up.
    /// </summary>
    void CloseHuoYue() {
        clearClick(CloseHuoYue, false);
        GameObject.Find("Window/dialog/huoyue/BoxRewardShow").GetComponent<Animator>().enabled = true;
        addEvent(GameObject.Find("Window/dialog/huoyue/bg/close").GetComponent<Button>(),()=> {
            clearClick(null, true);
            goitemScrollBtn("shiwulian", null, ShiWuLian6);
        },0.13f);
    }
    /// <summary>
    /// No clearClick here, because goitemScrollBtn's callback already destroyed its clone.
    /// </summary>
    void ShiWuLian6() {
        addEvent2(GameObject.Find("Window/dialog/shiWuLian/tiaozhan").GetComponent<Button>(),OverShiWuLian6);
    }
    /// <summary>
    /// Returns the challenge button, then moves it to the front of its siblings.
    /// </summary>
    void OverShiWuLian6() {
        clearClick(OverShiWuLian6, false);
        tempButton.transform.SetAsFirstSibling();
    }
    /// <summary>
    /// Public step. Closing shiWuLian leads to the tribe introduction.
    /// </summary>
    public void ReadyToBuLuo() {
        NormalOverShiWuLian(CloseSWLToBuLuo);
    }
    /// <summary>
    /// Sets isFirstBuLuoYinDao before the talk. The buluo entry is then looked up with a path that
    /// has no leading "Window/".
    /// </summary>
    void CloseSWLToBuLuo() {
        clearClick(CloseSWLToBuLuo, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "现在可以加入部落，加入部落后可以获得<color=yellow>部落属性加成</color>", headId = "145", isLeft = false, Dubbing = "vo_ly83" });
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "完成部落任务能获得部落<color=yellow>贡献度</color>，贡献度可以在部落商店换取珍贵物品", headId = "145", isLeft = false, Dubbing = "vo_ly84" });
        isFirstBuLuoYinDao = true;
        AppGlobal.UM.TK.startTk(talk, () => {
            goitemScrollBtn("buluo", null, null, "ScenceWinowMain/itemScroll");
        });
    }
    /// <summary>
    /// Plays the application tips only the first time after CloseSWLToBuLuo, because the flag is
    /// cleared before the talk starts.
    /// </summary>
    public void shenQingBuLuo() {
        if (isFirstBuLuoYinDao) {
            isFirstBuLuoYinDao = false;
            List<TalkContentModel> talk = new List<TalkContentModel>();
            talk.Add(new TalkContentModel() { nickName = "洛怡", content = "<color=yellow>点击申请</color>就可以申请进入该部落了，等待部落酋长同意你的申请，你就是部落其中一员。", headId = "145", isLeft = false });
            talk.Add(new TalkContentModel() { nickName = "洛怡", content = "如果想快速加入部落，可以<color=yellow>一键申请</color>加入最多十个未满员的部落", headId = "145", isLeft = false });
            AppGlobal.UM.TK.startTk(talk, null);
        }
    }
    /// <summary>
    /// Follow-up of maoXianOverTalk case 6. It clones the trade entry and marks
    /// ShopManager.isSecendXiBao while the clone is pending.
    /// </summary>
    public void goShop3() {
        clearClick(goShop3, false);
        addEvent(GameObject.Find("Window/NamalTools/Tools/jiaoyi").GetComponent<Button>(),inShop3);
        GameObject.Find("Window/dialog/shops").GetComponent<ShopManager>().isSecendXiBao = true;
    }
    /// <summary>
    /// Destroys the trade clone and lifts the pangushi tab found two levels above shopItemBt.
    /// </summary>
    void inShop3() {
        clearClick(inShop3, true);
        addEvent2(shopItemBt.transform.parent.parent.Find("pangushiBG/pangushi").GetComponent<Button>(), OverPanGuClick, 0.13f);
    }
    void OverPanGuClick() {
        clearClick(OverPanGuClick, false);
    }
    /// <summary>
    /// Public step. After the talk it waits 0.1 seconds before lifting the first shop item.
    /// </summary>
    public void ShowPanGuPanel() {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "这里出售的是一些比较常用的技能盘古石，可以让生物学习新的技能，【普通】族技能可以给任意种族学习", headId = "145", isLeft = false,Dubbing = "vo_ly63" });
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "传闻还有80%左右的神秘技能无法通过盘古石学习！", headId = "145", isLeft = false,Dubbing = "vo_ly64"});
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "那些神秘技能都是各种稀有生物的专属技能噢！怎么样，激情澎湃了吧 ?！ ", headId = "145", isLeft = false,Dubbing = "vo_ly65" });
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "我先来教你自己搭配第一个技能吧！ ", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () => {
            Invoke("ShopBtDelayPanGu", 0.1f);
        });
    }
    /// <summary>
    /// Unlike ChoiceNormalXiBao, this does not turn off the grid layout before lifting the first
    /// item.
    /// </summary>
    void ShopBtDelayPanGu() {
        addEvent2(GameObject.Find("Window").transform.Find("dialog/shops/List/title/listBg/shop/content").GetChild(0).GetComponent<Button>(), BuypanGu, 0.2f);
    }
    /// <summary>
    /// Same flow as BuyXiBao1 with a 4000-gold threshold: for example "3999" shows the message and
    /// stops, and "4000" goes on to the purchase confirmation.
    /// </summary>
    void BuypanGu() {
        GameObject.Find("Window").transform.Find("dialog/shops/List/title/listBg/shop/content").gameObject.GetComponent<GridLayoutGroup>().enabled = true;
        clearClick(BuypanGu, false);
        if (int.Parse(GameObject.Find("Window/ScenceWinowMain/info/jinbi/jinbi").GetComponent<Text>().text) < 4000) {
            AppGlobal.UM.messageRect.showMessage("你的金币数量不足");
            return;
        }
        addEvent2(GameObject.Find("Window/dialog/shops/infoPage/bg/submit").GetComponent<Button>(), ClosePanGuShop, 0.13f);
        // tempButton still refers to the shop item, because the coroutine started by addEvent2 has
        // not run yet.
        tempButton.transform.SetAsFirstSibling();
    }
    /// <summary>
    /// Invokes the shop close button's listeners directly instead of highlighting it, then goes
    /// straight on to the monster window.
    /// </summary>
    void ClosePanGuShop() {
        clearClick(ClosePanGuShop, false);
        GameObject.Find("Window/dialog/shops/bg/close").GetComponent<Button>().onClick.Invoke();
        ReadyToShengWu();
    }
    /// <summary>
    /// Lifts the monster entry; its click opens the skill-learning steps.
    /// </summary>
    void ReadyToShengWu() {
        Button temp = GameObject.Find("Window/NamalTools/Tools/Monster").GetComponent<Button>();
        addEvent2(temp, openMonsterStudySk);
    }
    /// <summary>
    /// Adds a Button to the Skills/In object at run time so it can be highlighted;
    /// openMonsterStudySk2 removes it again.
    /// </summary>
    void openMonsterStudySk() {
        clearClick(openMonsterStudySk,false);
        GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/Skills/In").AddComponent<Button>();
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/Skills/In").GetComponent<Button>(),openMonsterStudySk2);
    }
    /// <summary>
    /// Reads MosSkillCount from the first monster in the selection list and lifts the first child
    /// of skill slot MosSkillCount minus 1. Example: 4 selects jiNengInfo/3, and any count above 10
    /// ends the step without a highlight.
    /// </summary>
    void openMonsterStudySk2() {
        clearClick(openMonsterStudySk2,false);
        Destroy(GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/Skills/In").GetComponent<Button>());
        int MosSkillCount = GameObject.Find("Window/dialog/Monsters/bg/MonsterOption/monsterSelect/selectMonMask (1)/selectMonsters").transform.GetChild(0).GetComponent<MonsterItemScript>().MosSkillCount;
        if(MosSkillCount - 1 > 9) { return; }
        Debug.Log("得到技能栏中的空位置索引" + MosSkillCount);
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/jiNengInfo/" + (MosSkillCount - 1)).transform.GetChild(0).GetComponent<Button>(), openMonsterStudySk4);
    }
    /// <summary>
    /// Keeps the first item of the selection list in tempButton at once and lifts it after 0.8
    /// seconds.
    /// </summary>
    void openMonsterStudySk4() {
        clearClick(openMonsterStudySk4,false);
        tempButton = GameObject.Find("Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/0").GetComponent<Button>();
        addEvent3(tempButton,openMonsterStudySk5,0.8f);
    }
    /// <summary>
    /// Public step. It returns the item and clones the confirm dialog's yes button.
    /// </summary>
    public void openMonsterStudySk5() {
        clearClick(openMonsterStudySk5,false);
        addEvent(GameObject.Find("Window/dialog/Monsters/bg/OkOrNoDialog/yes").GetComponent<Button>(), openMonsterStudySk6,0.13f);
    }
    /// <summary>
    /// Public step. It destroys the yes clone and lifts the info page close button, leading back to
    /// the adventure level point.
    /// </summary>
    public void openMonsterStudySk6() {
        clearClick(openMonsterStudySk6,true);
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/close").GetComponent<Button>(),mapClick);
    }
    /// <summary>
    /// Plays the leaderboard line with no follow-up.
    /// </summary>
    void paihangClick() {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "在排行榜，你可以看见<color=yellow>玩家的数据排行</color>。比如食物链等级、异域击杀数、生物评分等级等排行，可以不出门而知天下事", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, null);
    }
    /// <summary>
    /// Follow-up of maoXianOverTalk case 25 through CloseLuoSenDe. After the talk, the arena entry
    /// is highlighted.
    /// </summary>
    void goToJingJiChang() {
        clearClick(goToJingJiChang,false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "现在差不多可以去挑战竞技场了，与不同的玩家战斗，参考对手的阵容和技能搭配，从中找出适合自己的生物搭配。游戏中最长的路，就是深不可测的套路。", headId = "145", isLeft = false,Dubbing = "vo_ly69" });
        AppGlobal.UM.TK.startTk(talk,()=> {
            goitemScrollBtn("jingjichang", null, goToJingJiChang2);
        });
    }
    /// <summary>
    /// Lifts the arena's lei button and sets JinJiChang.haveYinDao through Transform.Find while the
    /// button is pending.
    /// </summary>
    void goToJingJiChang2() {
        clearClick(goToJingJiChang2, false);
        addEvent2(GameObject.Find("Window/dialog/jingjichang/Menu/MenuBtnList/JingJiChang/lei/bg").GetComponent<Button>(), cleargoToJingJiChang, 0.13f);
        GameObject.Find("Window").transform.Find("dialog/jingjichang").GetComponent<JinJiChang>().haveYinDao = true;
    }
    void cleargoToJingJiChang() {
        clearClick(cleargoToJingJiChang, false);
    }

    /// <summary>
    /// Public step. Closing shiWuLian leads to the escort introduction.
    /// </summary>
    public void huSongCaiBao() {
        NormalOverShiWuLian(CloseSWLToCaiBao);
    }
    /// <summary>
    /// After the unlock line, it opens the "husong" activity with husonClick as the follow-up.
    /// </summary>
    void CloseSWLToCaiBao() {
        clearClick(CloseSWLToCaiBao, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "你解锁了试炼之地<color=yellow>【护送财宝】</color>，它是你在魔之谷中重要的经济来源，过去看看吧", headId = "145", isLeft = false,Dubbing = "vo_ly82" });
        AppGlobal.UM.TK.startTk(talk, ()=> {
            goHuoDong("husong",null,husonClick);
        });
    }
    /// <summary>
    /// After the four escort lines, it clones the level-one escort button; its click destroys the
    /// clone and ends the chain.
    /// </summary>
    void husonClick() {
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "<color=yellow>【护送财宝】</color>中，护送分为3个等级，等级越高，奖励越多", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "以你现在的实力，可以选择护送1级的财宝。护送1小时后就可以来领取奖励！如果被其他玩家<color=yellow>打劫</color>，那么护送奖励会相应减少", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "当然你也可以去打劫其他的支配者，点击地图中生物即可发起挑战", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "打劫成功将获得金币奖励，被打劫者会损失金币", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_2, ()=> {
            addEvent(GameObject.Find("Window/dialog/escort/bg/husong1").GetComponent<Button>(), () => {
                clearClick(null, true);
            }, 0.13f);
        });
    }
    /// <summary>
    /// Public step for the tower. It follows the same close-then-activity pattern as the other
    /// unlock steps below.
    /// </summary>
    public void qianCengTa() {
        NormalOverShiWuLian(CloseSWLToQianCeng);
    }
    /// <summary>
    /// Opens the "qianCengTa" activity; the tower talk plays after its button is clicked.
    /// </summary>
    void CloseSWLToQianCeng() {
        clearClick(CloseSWLToQianCeng, false);
        goHuoDong("qianCengTa", null, qianCengTa_Click);
    }
    public void qianCengTa_Click() {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "现在你可以去挑战令人畏惧的千层塔了！每次胜利都会获得<color=yellow>大量的奖金</color>，你可以选择领奖走人，也可以选择继续挑战。当你被打败的时候，奖励会<color=yellow>减半</color>，所以别太贪心噢！", headId = "145", isLeft = false,Dubbing = "vo_ly93" });
        AppGlobal.UM.TK.startTk(talk, null);
    }

    /// <summary>
    /// Public step. Closing shiWuLian leads to the "moShou" activity.
    /// </summary>
    public void ShangGuMoShou() {
        NormalOverShiWuLian(OverSWLToMoShou);
    }
    void OverSWLToMoShou() {
        clearClick(OverSWLToMoShou, false);
        goHuoDong("moShou", null, shangGuMoShou_Click);
    }
    public void shangGuMoShou_Click() {
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "传闻有人在这里挖掘出了上古遗迹，还发现了上古魔兽的踪迹", headId = "145", isLeft = false,Dubbing = "vo_ly97" });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "现在可以叫上你的伙伴们，一起寻觅那传说中魔兽，听说打败他们就能获得他们守护至今的宝物", headId = "145", isLeft = false,Dubbing = "vo_ly98" });
        AppGlobal.UM.TK.startTk(talk_2, null);
    }
    /// <summary>
    /// Public step. Closing shiWuLian leads to the "pk3v3" activity.
    /// </summary>
    public void zhanDouDaoDi() {
        NormalOverShiWuLian(OverSWLTo3v3);
    }
    void OverSWLTo3v3() {
        clearClick(OverSWLTo3v3, false);
        goHuoDong("pk3v3", null, zhanDouDaoDi_Click);
    }
    public void zhanDouDaoDi_Click() {
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "现在你可以去挑战《战斗到底》了！", headId = "145", isLeft = false,Dubbing = "vo_ly92" });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "《战斗到底》活动中需要你上阵3只生物与敌人进行车轮战，每次战斗双方一轮只上阵一只生物", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "一方生物战死后，由后一位迎战，直到其中一方生物全部战败", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "每次最终胜利都会获得<color=yellow>魔票奖励</color>，能在魔票商店中换取珍贵道具哟！", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_2, null);
    }

    /// <summary>
    /// Public step. Closing shiWuLian leads to the "lingDi" activity.
    /// </summary>
    public void lingdiZhiZheng() {
        NormalOverShiWuLian(OverSWLToLingDi);
    }
    void OverSWLToLingDi() {
        clearClick(OverSWLToLingDi, false);
        goHuoDong("lingDi", null, lingdiZhiZheng_Click);
    }
    public void lingdiZhiZheng_Click() {
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "恭喜你，现在开始可以占领你的<color=yellow>领地</color>了。占领满120分钟，必定获得一个随机<color=yellow>【孢子】</color>。装备<color=yellow>【孢子】</color>可以大幅度提升生物战斗力", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "每5级食物链分配为一个领地区域，你现在处于的是最低级的领地区域。所以不用担心其他高级的支配者来骚扰你噢！", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "成功占领其他支配者的领地，还可以获得额外的奖励！", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_2, null);
    }
    /// <summary>
    /// Public step. Closing shiWuLian plays the unlock line before the "dati" activity is opened.
    /// </summary>
    public void DaTi() {
        NormalOverShiWuLian(OverSWLToDaTi);
    }
    void OverSWLToDaTi() {
        clearClick(OverSWLToDaTi, false);
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "你解锁了<color=yellow>【麦迪文考验】</color>，只要通过考验就能获得丰厚的奖品噢", headId = "145", isLeft = false,Dubbing = "vo_ly85" });
        AppGlobal.UM.TK.startTk(talk_2, () => {
            goHuoDong("dati", null, daTiClick);
        });
    }
    void daTiClick() {
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "答对题目可以快速获得经验和装备等道具", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "完成所有题目更会赠送<color=yellow>麦迪文的礼物</color>，打开礼物将随机获得珍宝！", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "每日零点和12点刷新答题机会，不要错过哟！", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_2, null);
    }

    /// <summary>
    /// Public step. Unlike the activity steps, it goes through the arena entry and its PaiWeiSai
    /// button instead of goHuoDong.
    /// </summary>
    public void paiWei() {
        NormalOverShiWuLian(OverSWLToPaiWei);
    }
    void OverSWLToPaiWei() {
        clearClick(OverSWLToPaiWei, false);
        addEvent2(GameObject.Find("Window/ScenceWinowMain/itemScroll/jingjichang").GetComponent<Button>(), OverSWLToPaiWei2);
    }
    void OverSWLToPaiWei2() {
        clearClick(OverSWLToPaiWei2, false);
        addEvent2(GameObject.Find("Window/dialog/jingjichang/Menu/MenuBtnList/PaiWeiSai/Button").GetComponent<Button>(), paiWei_Click);
    }
    /// <summary>
    /// Public step. It returns the PaiWeiSai button and plays its line with no follow-up.
    /// </summary>
    public void paiWei_Click() {
        clearClick(paiWei_Click, false);
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "在这里，你可以匹配到各地的支配者，派遣两只生物去争夺王者宝座。每个赛季都会有大量的奖励噢，千万不要错过！", headId = "145", isLeft = false,Dubbing = "vo_ly91" });
        AppGlobal.UM.TK.startTk(talk_1, null);
    }

    /// <summary>
    /// Public step. Closing shiWuLian leads to the "tongling" activity.
    /// </summary>
    public void tongLing() {
        NormalOverShiWuLian(OverSWLToTongLing);
    }
    void OverSWLToTongLing() {
        clearClick(OverSWLToTongLing, false);
        goHuoDong("tongling", null,tongLing_Click);
    }
    public void tongLing_Click() {
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "哇，你现在可以去参加<color=yellow>【通灵神殿】</color>多人副本了！", headId = "145", isLeft = false,Dubbing = "vo_ly90"});
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "要进入'通灵神殿'你可以选择创建房间，也可以加入其他人的房间。", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "每一名玩家只可以上阵<color=yellow>一只生物</color>，一个房间最多5名玩家同时上阵！", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "每成功通过一关，都会有丰厚的宝箱奖励，据说里面全是极稀有的道具噢！当你通关时候，还会奖励一个<color=yellow>额外</color>的宝箱，里面的道具更加珍贵！赶紧叫上小伙伴去试一试吧！！", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_2, null);
    }

    /// <summary>
    /// Public step. Closing shiWuLian leads to the "ransaojuntuan" activity.
    /// </summary>
    public void ranShaoJunTuan() {
        NormalOverShiWuLian(OverSWLToRanShao);
    }
    void OverSWLToRanShao() {
        clearClick(OverSWLToRanShao, false);
        goHuoDong("ransaojuntuan", null, ranShaoJunTuan_Click);
    }
    public void ranShaoJunTuan_Click() {
        List<TalkContentModel> talk_1 = new List<TalkContentModel>();
        talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "炎魔之王，很多人听到这个名字都已经畏惧三尺了！然而还是有无数的勇士去挑战他！他会把无尽的宝藏赠送给他所欣赏的支配者！", headId = "145", isLeft = false, Dubbing = "vo_ly94"});
        AppGlobal.UM.TK.startTk(talk_1, null);
    }

    /// <summary>
    /// Public step. Closing shiWuLian leads to the fusion introduction in the create-monster
    /// window.
    /// </summary>
    public void FirstToRongHe() {
        NormalOverShiWuLian(OverSWLToRongHe);
    }
    void OverSWLToRongHe() {
        clearClick(OverSWLToRongHe,false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "你解锁了生物融合功能，去看看吧", headId = "145", isLeft = false, Dubbing = "vo_ly95" });
        goitemScrollBtn("createMonster", talk, CMToRongHe);
    }
    /// <summary>
    /// No clearClick, because goitemScrollBtn's callback already destroyed the entry clone; the
    /// fanzhi tab is lifted next.
    /// </summary>
    void CMToRongHe() {
        addEvent2(GameObject.Find("Window/dialog/createMoester/LeftBtn/fanzhi").GetComponent<Button>(),InRongHe);
    }
    void InRongHe() {
        clearClick(InRongHe, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "在这里你能使用<color=yellow>【上古魔环】</color>把两只生物融合成一只新生物，有概率<color=yellow>继承</color>两者的<color=yellow>属性与技能</color>", headId = "145", isLeft = false });
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "新的生物物种必然是继承对象的其中一种", headId = "145", isLeft = false });
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "有许多不可思议的生物都是从这里诞生！！", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk,null);
    }
    /// <summary>
    /// Public step. Closing shiWuLian opens the "danTiao" activity with no follow-up and marks
    /// isNewDanTiao.
    /// </summary>
    public void DanTiaoZhiWang() {
        NormalOverShiWuLian(OverSWLToDanTiao);
    }
    void OverSWLToDanTiao() {
        clearClick(OverSWLToDanTiao, false);
        goHuoDong("danTiao");
        isNewDanTiao = true;
    }
    /// <summary>
    /// Public step that does nothing unless isNewDanTiao is set. It clears the flag right after
    /// startTk returns, so the talk cannot be started twice.
    /// </summary>
    public void DantiaoClick_Click1(PaiWeiModel pai) {
        if (!isNewDanTiao) {
            return;
        }
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "<color=yellow>【单挑之王】</color>需要选取一只生物与其他支配者的生物进行一对一战斗，上阵的生物至少需要<color=yellow>拥有4个技能</color>", headId = "145", isLeft = false, Dubbing = "vo_ly96"});
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "双方生物属性一致，比拼的是生物拥有的技能组合效果。<color=yellow>每天单挑次数最大为10次</color>", headId = "145", isLeft = false });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "上阵的生物种族受限于当天的要求种族。单挑胜利后获得可以兑换<color=yellow>强力道具</color>的<color=yellow>魔票</color>", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk_2, ()=> {
            // Clones pai's button and replaces the sprite of the clone's "model" child with
            // pai.model's sprite, so the highlighted copy shows the same monster.
            AppGlobal.UM.newPlayerGuide.addEvent(pai.GetComponent<Button>(), () => {
                AppGlobal.UM.newPlayerGuide.clearClick(null, true);
                AppGlobal.UM.newPlayerGuide.DantiaoClick_Click();
            }, 0.13f, "model", pai.model);
        });
        isNewDanTiao = false;
    }
    void DantiaoClick_Click() {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "现在可以选择符合活动当天要求的生物上阵了，去体检技能组合碾压的快感吧！", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk,null);
    }
    /// <summary>
    /// Public step. Closing shiWuLian leads to the friends tutorial.
    /// </summary>
    public void ChallengeGoodFreind() {
        NormalOverShiWuLian(OverSWLToFriend);
    }
    /// <summary>
    /// Highlights the friends entry under a path without a leading "Window/", and sets haveYinDao
    /// on both friend scripts found through Transform.Find.
    /// </summary>
    void OverSWLToFriend() {
        clearClick(OverSWLToFriend, false);
        List<TalkContentModel> talk_2 = new List<TalkContentModel>();
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "果然是不凡的冒险者，食物链已经达到20级了。现在你可以去尝试挑战好友，每日前10次挑战可是有<color=yellow>金币</color>和<color=yellow>经验</color>奖励的哟！", headId = "145", isLeft = false,Dubbing = "vo_ly89" });
        talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "那么请跟着指引，让我来教你怎么挑战好友吧！", headId = "145", isLeft = false });
        StartCoroutine(goToNormalToolBtn("firends", talk_2, "NamalTools/Tools", null));
        GameObject.Find("Window/").transform.Find("firents").GetComponent<FirendsControls>().haveYinDao = true;
        GameObject.Find("Window/").transform.Find("firents/bg/selectFirendWindow").GetComponent<AddFriend>().haveYinDao = true;
    }
    /// <summary>
    /// Public step. The lambda is stored in ev before registration so that clearClick3 can remove
    /// exactly that listener from the pk button.
    /// </summary>
    public void goTochallengeClick(FirendsControls fc) {
        UnityAction ev = null;
        ev = () => {
            clearClick3(ev);
        };
        addEvent3(fc.transform.Find("item/content/pk").GetComponent<Button>(), ev, 0.2f);
    }

    /// <summary>
    /// Activates the level's gm object and keeps its Egg button in tempButton. After the talk, that
    /// button is lifted with closeEgg as the last step.
    /// </summary>
    void goToClickEgg(int index) {
        AV.levelList[index].transform.Find("gm").gameObject.SetActive(true);
        tempButton = AV.levelList[index].transform.Find("Egg").GetComponent<Button>();
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "洛怡", content = "恭喜你获得了一直神秘宠物，点击宠物蛋即可免费领取一只宠物哦！", headId = "145", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () => {
            addEvent2(tempButton, closeEgg);
        });
    }
    void closeEgg() {
        clearClick(closeEgg, false);
    }

    /// <summary>
    /// Public entry after an adventure level. It plays the talk for maoxianLevel minus 1 and then,
    /// in the callback, starts the chain for Lv. Levels 1, 16 and 19, and any level without a case,
    /// do nothing more.
    /// </summary>
    public void maoXianOverTalk(int Lv) {
        List<TalkContentModel> talk = MaoXianTalkInit.getOverTak((AppGlobal.UM.maoxianLevel - 1));
        AppGlobal.UM.TK.startTk(talk, () => {
            switch (Lv) {
                case 1:
                    break;
                case 2:
                    CloseLuoSenDe(FirstOpenChuangZhao);
                    break;
                case 3:
                    List<TalkContentModel> talk_1 = new List<TalkContentModel>();
                    talk_1.Add(new TalkContentModel() { nickName = "洛怡", content = "恭喜，你的生物等级提升了，我们可以为生物自由分配潜能点，让他变得更强大！", headId = "145", isLeft = false , Dubbing = "vo_ly20" });
                    AppGlobal.UM.TK.startTk(talk_1, () => {
                        ReadyToAddQianLi();
                    });
                    break;
                case 4:
                    MonsterOpenForFirstZhuangBei();
                    break;
                case 5:
                    OverShiWuLian4();
                    break;
                case 6:
                    goShop3();
                    break;
                case 8:
                    ReadyToOpenHandBook();
                    break;
                case 9:
                    List<TalkContentModel> talk_2 = new List<TalkContentModel>();
                    talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "刚刚竟然得到一张藏宝图，藏宝图需要在<color=yellow>【考古】</color>活动中使用。", headId = "145", isLeft = false,Dubbing = "vo_ly35" });
                    talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "考古活动中藏有各种宝藏，更有传说中SS装备。当挖宝产生的幸运值达到一定程度，还会大大增加极品宝藏的出现率！", headId = "145", isLeft = false,Dubbing = "vo_ly36" });
                    talk_2.Add(new TalkContentModel() { nickName = "洛怡", content = "我们赶快去用藏宝图挖宝藏吧！", headId = "145", isLeft = false,Dubbing = "vo_ly37" });
                    AppGlobal.UM.TK.startTk(talk_2, () => {
                        CloseLuoSenDe(FirstKaoGu);
                    });
                    break;
                case 10:
                    FirstToShopOverMaoXian9();
                    break;
                // Cases 11, 21 and 31 open adventure level 1, 2 or 3 and point at egg index 0, 1
                // or 2, so the egg index is always one below the level number.
                case 11:
                    AV.openLevel(1);
                    goToClickEgg(0);
                    break;
                case 12:
                    goToHuoYue();
                    break;
                case 13:
                    ToSmallAssistant();
                    break;
                case 14:
                    GoRenWu();
                    break;
                case 15:
                    FinishRenWu();
                    break;
                case 16:
                    break;
                case 18:
                    FirstSign();
                    break;
                case 19:
                    break;
                case 20:
                    FirstToBaoZi();
                    break;
                case 21:
                    AV.openLevel(2);
                    goToClickEgg(1);
                    break;
                case 22:
                    CloseLuoSenDe(FirstFuLi);
                    break;
                case 23:
                    CloseLuoSenDe(FirstToXunLian);
                    break;
                case 31:
                    AV.openLevel(3);
                    goToClickEgg(2);
                    break;
                case 25:
                    CloseLuoSenDe(goToJingJiChang);
                    break;
            }
        });
    }

    /// <summary>
    /// With destroy true, it destroys tempButton and nulls it, which suits addEvent clones. With
    /// destroy false and a known parent, it moves the button back, removes ea and restores
    /// HierarchyNum. Either way, the marker and overlay are hidden.
    /// </summary>
    public void clearClick(UnityAction ea = null, bool destroy = true) {
        if (tempButton != null && destroy) {
            Destroy(tempButton.gameObject);
            tempButton = null;
        }else if(tempButton != null && tempParent != null) {
            tempButton.transform.SetParent(tempParent);
            // A null ea, or a delegate that is not the registered one, removes nothing, so
            // handlers pass their own method to take themselves off the button.
            tempButton.onClick.RemoveListener(ea);
            tempButton.transform.SetSiblingIndex(HierarchyNum);
        }
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }
    /// <summary>
    /// Shows the overlay at once and highlights a clone of bt after waitTime seconds.
    /// </summary>
    public void addEvent(Button bt, UnityAction evt,float waitTime = 0.13f, string imagePath = "", Image img = null) {
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        StartCoroutine(AddEventTime1(bt, evt, waitTime, imagePath, img));
    }
    /// <summary>
    /// Same as addEvent, except the marker is placed at vet instead of on the button.
    /// </summary>
    public void addEvent(Button bt,Vector3 vet, UnityAction evt, float waitTime = 0.13f, string imagePath = "", Image img = null) {
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        StartCoroutine(AddEventTime1(bt, evt, waitTime, imagePath, img, vet));
    }
    /// <summary>
    /// Copies bt onto the overlay, keeping its world placement. An empty imagePath copies bt's own
    /// override sprite. An imagePath equal to bt's name sets the clone's root image from img, and
    /// any other imagePath sets the image of that child of the clone.
    /// </summary>
    IEnumerator AddEventTime1(Button bt, UnityAction evt, float waitTime, string imagePath, Image img) {
        yield return new WaitForSeconds(waitTime);
            // Instantiate does not copy listeners added to bt at run time, so the clone runs evt
            // plus whatever onClick setup the button has serialized.
            GameObject g = Instantiate<GameObject>(bt.gameObject, AppGlobal.UM.newPlayerView.transform, true);
            g.transform.position = bt.transform.position;
            tempButton = g.GetComponent<Button>();
            if (imagePath != string.Empty) {
                if (imagePath == bt.name) {
                    tempButton.GetComponent<Image>().overrideSprite = img.overrideSprite;
                } else {
                    tempButton.transform.Find(imagePath).GetComponent<Image>().overrideSprite = img.overrideSprite;
                }
            } else {
                tempButton.GetComponent<Image>().overrideSprite = bt.GetComponent<Image>().overrideSprite;
            }
            AppGlobal.UM.selectTf.gameObject.SetActive(true);
            // tempParent points at the overlay itself, so clearClick with destroy false keeps a
            // clone where it already is instead of moving it back to bt's parent.
            tempParent = AppGlobal.UM.newPlayerView;
            AppGlobal.UM.selectTf.position = bt.transform.position;
            tempButton.onClick.AddListener(evt);
    }
    /// <summary>
    /// Same as the first AddEventTime1, except the marker goes to vec.
    /// </summary>
    IEnumerator AddEventTime1(Button bt, UnityAction evt, float waitTime, string imagePath, Image img,Vector3 vec) {
        yield return new WaitForSeconds(waitTime);
        GameObject g = Instantiate<GameObject>(bt.gameObject, AppGlobal.UM.newPlayerView.transform, true);
            g.transform.position = bt.transform.position;
            tempButton = g.GetComponent<Button>();
            if (imagePath != string.Empty) {
                if (imagePath == bt.name) {
                    tempButton.GetComponent<Image>().overrideSprite = img.overrideSprite;
                } else {
                    tempButton.transform.Find(imagePath).GetComponent<Image>().overrideSprite = img.overrideSprite;
                }
            } else {
                tempButton.GetComponent<Image>().overrideSprite = bt.GetComponent<Image>().overrideSprite;
            }
            AppGlobal.UM.selectTf.gameObject.SetActive(true);
            tempParent = AppGlobal.UM.newPlayerView;
            AppGlobal.UM.selectTf.position = vec;
            tempButton.onClick.AddListener(evt);
    }
    /// <summary>
    /// Records bt's sibling index immediately, before the wait, so clearClick can put the button
    /// back in the same slot after it has been moved.
    /// </summary>
    public void addEvent2(Button bt, UnityAction evt, float waitTime = 0.13f) {
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        HierarchyNum = bt.transform.GetSiblingIndex();
        StartCoroutine(AddEventTime2(bt, evt, waitTime));
    }

    /// <summary>
    /// After the wait it moves the real button under newPlayerView, keeping its world position,
    /// remembers the old parent and adds evt, so the button's own listeners also run on click.
    /// </summary>
    IEnumerator AddEventTime2(Button bt, UnityAction evt, float waitTime) {
        yield return new WaitForSeconds(waitTime);
        tempButton = bt;
            AppGlobal.UM.selectTf.gameObject.SetActive(true);
            tempParent = bt.transform.parent;

            bt.transform.SetParent(AppGlobal.UM.newPlayerView);
            AppGlobal.UM.selectTf.position = bt.transform.position;
            bt.onClick.AddListener(evt);
    }
    /// <summary>
    /// Overload of addEvent2 that places the marker at vec, as CloseMaps does for the maps close
    /// button.
    /// </summary>
    public void addEvent2(Button bt,Vector3 vec, UnityAction evt, float waitTime = 0.13f) {
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        HierarchyNum = bt.transform.GetSiblingIndex();
        StartCoroutine(AddEventTime2(bt, vec, evt, waitTime));
    }

    /// <summary>
    /// Same steps as the other AddEventTime2, with the marker set to vec instead of the button's
    /// position.
    /// </summary>
    IEnumerator AddEventTime2(Button bt,Vector3 vec, UnityAction evt, float waitTime) {
        yield return new WaitForSeconds(waitTime);
        tempButton = bt;
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        tempParent = bt.transform.parent;

        bt.transform.SetParent(AppGlobal.UM.newPlayerView);
        AppGlobal.UM.selectTf.position = vec;
        bt.onClick.AddListener(evt);
    }

    /// <summary>
    /// Like addEvent2, but it does not record HierarchyNum, so a later clearClick restores whatever
    /// index the last addEvent2 recorded.
    /// </summary>
    public void addEvent3(Button bt,UnityAction evt,float time = 0f) {
        StartCoroutine(addEvent3Go(bt, evt, time));
    }

    /// <summary>
    /// The overlay is activated both before and after the wait, so it ends up visible even if a
    /// clearClick hid it during the delay.
    /// </summary>
    IEnumerator addEvent3Go(Button bt, UnityAction evt, float time) {
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        yield return new WaitForSeconds(time);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        tempButton = bt;
        tempParent = bt.transform.parent;
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        AppGlobal.UM.selectTf.transform.position = tempButton.transform.position;
        tempButton.onClick.AddListener(evt);
        tempButton.transform.SetParent(AppGlobal.UM.newPlayerView);
    }
    /// <summary>
    /// Undo for addEvent3. It moves tempButton back to tempParent and removes evt, but it neither
    /// restores a sibling index nor clears tempButton; it then hides the marker and overlay.
    /// </summary>
    public void clearClick3(UnityAction evt) {
        tempButton.transform.SetParent(tempParent);
        tempButton.onClick.RemoveListener(evt);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }
}
