/*
 * Shows the player's cached items from UserInfoJH.userWupinList as a paged backpack with an item
 * tab and an equipment tab, 20 tiles per page, and lets the player use or sell them. initBackPacks
 * rebuilds both lists, and ShowItem draws the current page. Clicking a tile fills the detail
 * dialog and records currentUsWpId, currentWpId and zbType. The confirm path, dialogOkClickOk,
 * then reads these fields to decide what happens: a hint, a redirect to another panel, a monster
 * picker, or an encrypted useWuPin post. The post handlers close the loading overlay, update
 * cached counts, currencies or monsters, and restart initBackPacks on the tab that isDaoju
 * records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Backpacks : MonoBehaviour
{
    public GameObject gaiMingGm;
    public UIUtilManager UM;
    public Text desTxtbt;
    public Text desChuShouBt;
    public Text desTypt;
    public Text desDescript;
    public Text desName;
    public Text desGod;
    public Image desWpTitleImage;
    public GameObject desDialog;
    public Transform backPackParent;
    public Image propBtImage;
    public Image equipmentBtImage;
    public GameObject createMoester;
    public GameObject monsterDG;
    /// <summary>
    /// Race picker used by two item ids; it posts its own useWuPin request and sends the reply to
    /// hu_resultHandler.
    /// </summary>
    public SelectShuLianDu selectShuLianGm;
    /// <summary>
    /// Tile prefab; ShowItem clones it once for each item on the page.
    /// </summary>
    public WuPinGmselect wupinItemGm;
    public GameObject daomuGM;

    public GameObject chongzhiGm;

    public GameObject useCtGm;
    public Text useCtTitle;
    public InputField useCtNumTxt;
    /// <summary>
    /// Key into UserInfoJH.userWupinList for the clicked stack. wuPinClick sets it, and
    /// maichu_resultHandler resets it to "-1" once a sell reply is parsed.
    /// </summary>
    string currentUsWpId;

    /// <summary>
    /// Item-definition id of the clicked stack; most branches in dialogOkClickOk compare against
    /// it.
    /// </summary>
    string currentWpId;
    public Text ShowQuality;

    public Sprite wupDefault;

    public GameObject DaoJuClickBG;
    public GameObject ZhuangBeiClickBG;
    public Text showPage;


    /// <summary>
    /// Type string of the clicked item. Only "道具" reaches the generic use post; "装备" and "基因" open
    /// the monster panel instead.
    /// </summary>
    string zbType = "道具";

    /// <summary>
    /// Both lists are rebuilt from the cache by initBackPacks and cleared in OnDisable.
    /// </summary>
    List<WupinData> daoju = new List<WupinData>();
    List<WupinData> zhuangbei = new List<WupinData>();

    /// <summary>
    /// 1-based page index into whichever list is showing.
    /// </summary>
    int currentPage = 1;
    public int sumPag = 1;
    /// <summary>
    /// Tracks which tab is showing, so each server handler can refresh that same tab.
    /// </summary>
    bool isDaoju = true;
    private CoMonSelectUI comSelectUI;
    /// <summary>
    /// "-1" means no monster is chosen. Branches that need a monster open the picker while it holds
    /// "-1", and the value is reset after each use reply.
    /// </summary>
    string selectedUsMid = "-1";
    private evolution evolutionAnim;

    /// <summary>
    /// Sorts every cached item into one of the two lists, then opens a tab. Items of type "装备" or
    /// "基因" whose guaiWuId is not "0" (bound to a monster) go into neither list. isOpenDJ picks the
    /// item tab, and savePg keeps currentPage instead of resetting it to 1.
    /// </summary>
    IEnumerator initBackPacks(bool isOpenDJ = false, bool savePg=false)
    {
        // The first yield defers the rebuild to the next frame. Any cache removal that the caller
        // performs right after StartCoroutine therefore lands before the lists are read.
        yield return null;
        zhuangbei.Clear();
        daoju.Clear();

        foreach (WupinData wd in UserInfoJH.userWupinList.Values)
        {
            if (wd.type == "装备" || wd.type == "基因")
            {
                if (wd.guaiWuId == "0")
                {
                    zhuangbei.Add(wd);
                }
            }
            else
            {
                daoju.Add(wd);
            }
        }

        if (isOpenDJ)
        {
            openDaoju(true,savePg);
        }
        else
        {
            openZhuangbeiOk(false,savePg);
        }
        yield return null;
    }

    /// <summary>
    /// Each time the panel is shown it opens on the item tab at page 1.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(initBackPacks(true));
    }

    /// <summary>
    /// Tiles are destroyed on hide, so the next OnEnable draws from the current cache.
    /// </summary>
    void OnDisable()
    {
        zhuangbei.Clear();
        daoju.Clear();
        JhDataInfo.clearAllGm(backPackParent);
    }

    // Use this for initialization
    void Start()
    {
     
    }

    /// <summary>
    /// Closes the detail dialog. For the listed ids with more than one in the stack, it opens the
    /// count prompt preset to 1; otherwise it uses a single item at once.
    /// </summary>
    public void dialogOkClick()
    {
        AppGlobal.UM.closeGmScritp.closeGM(desDialog);

        List<string> numItm = new List<string> { "1014", "12", "1004", "13", "1006", "1000", "1001", "1002", "1003", "1008", "1016","1100" };
        if (numItm.Contains(currentWpId) && UserInfoJH.userWupinList[currentUsWpId].count > 1)
        {
            useCtNumTxt.text = "1";
            useCtTitle.text = "请设置要使用<color=yellow>"+UserInfoJH.userWupinList[currentUsWpId].name+"</color>的数量";
            useCtGm.SetActive(true);
        }
        else
        {
            useCtNumTxt.text = "1";
            dialogOkClickOk();
        }
    }

    /// <summary>
    /// Fills the count prompt with the whole stack's count.
    /// </summary>
    public void maxCt()
    {
        useCtNumTxt.text = UserInfoJH.userWupinList[currentUsWpId].count.ToString();
    }

    /// <summary>
    /// Loads the monster picker from Resources under this panel. Confirming posts the chosen
    /// monster id and closes the picker; cancelling only closes it.
    /// </summary>
    void forgottenSk()
    {
        CoMonSelectUI comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform, false);

        comSelectUI.showComSelectUI(delegate (string tempSelectMid)
        {
            forgottenSkHttp(tempSelectMid);
            comSelectUI.close();
        }, delegate
        {
            comSelectUI.close();
        },"选择生物");
    }


    /// <summary>
    /// The loading overlay stays up until fogottenSk_resultHandler closes it.
    /// </summary>
    void forgottenSkHttp(string sUsMid)
    {
        UM.loding.showLoding();

        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("usMid", JHCodeUtil.Encrypt(sUsMid, AppGlobal.MMKey));
        hu.resultHandler += fogottenSk_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.fogottenSk, form, false);
    }

    /// <summary>
    /// Network errors and a null reply end early after the overlay closes. On state "1" the reply's
    /// monster replaces the cached entry under its userMoId, one rmWpId item is removed, and the
    /// tab is rebuilt (the page is kept on the item tab). Any other state shows the server's msg.
    /// </summary>
    void fogottenSk_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        if (jd["state"].ToString() == "1")
        {
            string ywId = jd["ywId"].ToString();
            Monsters newMons = JHDataTools.getMonster(jd["newMos"]);
            string mName = newMons.name;
            UM.messageRect.showMessage("你的【"+ mName + "】成功却遗忘了"+UserInfoJH.Skills[ywId].name);
            UserInfoJH.userMonsters[newMons.userMoId] = newMons;

            JHDataTools.removeUserWuPin(jd["rmWpId"].ToString(), 1);

            if (isDaoju)
            {
                StartCoroutine(initBackPacks(true,true));
            }
            else
            {
                StartCoroutine(initBackPacks());
            }
        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }


    }


    /// <summary>
    /// Dispatches a use request, and the order of the checks matters. The stack and count checks
    /// come first, then id-specific redirects, then type-based redirects, then the ids that need a
    /// monster, and finally the generic post for "道具". battleEnter calls this again after a monster
    /// is picked; selectedUsMid is then no longer "-1", so the gated branches fall through.
    /// </summary>
    public void dialogOkClickOk()
    {

        // An earlier reply may already have removed the stack from the cache.
        if (!UserInfoJH.userWupinList.ContainsKey(currentUsWpId))
        {
            AppGlobal.UM.messageRect.showMessage("该物品已经用完！");
            return;
        }

        // int.Parse throws FormatException on non-numeric text. Example: with a stack of 3 and
        // input 5, the message shows, the field becomes 3 and the prompt stays open.
        if(int.Parse(useCtNumTxt.text)> UserInfoJH.userWupinList[currentUsWpId].count )
        {
            UM.messageRect.showMessage("你没有这么多道具噢！");
            useCtNumTxt.text = UserInfoJH.userWupinList[currentUsWpId].count.ToString();
            return;
        }


        // The prompt is hidden only after the count passes, so an over-count leaves it visible.
        useCtGm.SetActive(false);
        if(currentWpId == "1010")
        {
            UM.messageRect.showMessage("使用方法：打开好友列表->点击好友头像->强行PK");
            return;
        }

        // Hides the backpack and instantiates "dialog/zhuangBeiXiLian" under the backpack's
        // parent.
        if (currentWpId == "1021")
        {

            gameObject.SetActive(false);

            AppGlobal.UM.setParent(transform.parent);
            AppGlobal.UM.instenceGm("dialog/zhuangBeiXiLian");
            return;

        }
        if (currentWpId == "1009")
        {
            UM.messageRect.showMessage("该道具不能直接使用，请在冒险关卡进行小游戏时自动使用");
            return;

        }
        // This and the similar branches below show a hint, open the monster panel through
        // setActiveForAnim and hide the backpack, without contacting the server.
        if (currentWpId == "1013")
        {
            UM.messageRect.showMessage("该道具不能直接使用，请在技能面板点击绑定技能");
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            return;

        }
        if (currentWpId == "2004")
        {
            UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择换个颜色");
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            return;

        }
        //重置缘分
        if (currentWpId == "2005")
        {
            UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择重置缘分");
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            return;

        }

        //成长评定
        if (currentWpId == "2003")
        {
            UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择刷新成长");
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            return;

        }

        if (currentWpId == "2002")
        {
            UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择转生");
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            return;

        }
        //精炼石
        if ( currentWpId == "30001" || currentWpId == "30001")
        {
            UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择【精炼】");
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            return;

        }

        if (currentWpId == "2000")
        {
            UM.messageRect.showMessage("这个物品充满了神秘力量，只有当碰到与之有缘的生物时才会展现它的效果（野外碰到生物时，可以捕捉）");
            return;

        }



        //重置性格
        if (currentWpId == "2001")
        {
            UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择转换性格");
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            return;

        }

        // This branch has no return, so the checks after it still run for this id.
        if (currentWpId == "9")
        {
            gameObject.SetActive(false);
            UM.setActiveForAnim(gaiMingGm, true, 0, true);
        }

        if(currentWpId == "19")
        {
            UM.setActiveForAnim(daomuGM,true,0,true);
            gameObject.SetActive(false);
            return;
        }

        // Type-based redirects are checked only after the id-based ones above.
        if (zbType == "细胞")
        {
            UM.setActiveForAnim(createMoester, true, 0, true);
            gameObject.SetActive(false);
            return;
        }
        if (zbType == "盘古石" || currentWpId == "10")
        {
            UM.messageRect.showMessage("请在技能面板进行学习！");
            monsterDG.SetActive(true);
            // Reaches MonsterSelect through a fixed child path under monsterDG and opens its 盘古石
            // view.
            monsterDG.transform.Find("bg/MonsterOption/monsterSelect").GetComponent<MonsterSelect>().OpenPanGuShi();
            gameObject.SetActive(false);
            return;
        }

        //孢子就是种子,要打开的页面交monsterSelet父物体MonsterOption来做
        if (zbType == "孢子")
        {
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            UM.messageRect.showMessage("点击生物模型,打开孢子页面进行植入！");
            return;
        }

        if (currentWpId=="15")
        {
            UM.messageRect.showMessage("该道具需要进入【生物洞窟】->【融合】自动使用");
            return;
        }

        // Id "14" opens the race picker with type 0 and id "1005" with type 1. SelectShuLianDu
        // then sends the request itself.
        if (currentWpId == "14")
        {
            selectShuLianGm.openSelect(currentUsWpId);
            return;
        }
        if (currentWpId == "1005")
        {
            selectShuLianGm.openSelect(currentUsWpId,1);
            return;
        }

        // Finds the ShowFuli component by a fixed scene path and opens panel 13 on it.
        if (currentWpId == "1015")
        {
            GameObject.Find("Window/ScenceWinowMain/LeftPanel/fuLi").GetComponent<ShowFuli>().showFuliPanel(13);
            gameObject.SetActive(false);
            return;
        }

        // The first pass opens the picker. battleEnter re-enters with the chosen id, and the
        // request then goes through the generic post below.
        if (currentWpId == "1101" || currentWpId == "1102" || currentWpId == "1103")
        {
            if (selectedUsMid == "-1")
            {
                showSelectMons();
                return;
            }
        }
        if (currentWpId == "1025")
        {
            forgottenSk();
            return;
        }

        // A confirmation dialog comes before the picker; cancelling leaves the selection at "-1"
        // and sends nothing.
        if (currentWpId == "1024")
        {
            if (selectedUsMid == "-1")
            {
                AppGlobal.UM.dialogisOK.openDialog("该道具使用后会永久绑定，无法交易，融合，是否使用？", "使用", "取消", delegate
                {
                    showSelectMons();
                });
                return;
            }
        }

        // Ids are parsed as integers only for the 7001–7007 range check; a non-numeric id would
        // throw here.
        int itemId = int.Parse(currentWpId);

        //7001-7007
        if (itemId>=7001 && itemId<=7007)
        {
            UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择【进阶】");
            return;
        }
        // Always opens the picker. showSelectMons sends this id to chuanQiHuiWubattleEnter, which
        // posts through convertChuanQiOK instead of re-entering here.
        if (currentWpId=="5001")
        {
            showSelectMons();
            return;
        }

        // Posts the encrypted stack id, the count text and the monster id ("-1" when no monster is
        // involved). The reply goes to hu_resultHandler.
        if (zbType == "道具")
        {
            HttpUtil hu = new HttpUtil();
            WWWForm form = new WWWForm();
            form.AddField("uwpId", JHCodeUtil.Encrypt(currentUsWpId, AppGlobal.MMKey));
            form.AddField("useCt", JHCodeUtil.Encrypt(useCtNumTxt.text, AppGlobal.MMKey));
            form.AddField("usMid", JHCodeUtil.Encrypt(selectedUsMid, AppGlobal.MMKey));

            hu.resultHandler += new HttpUtil.ResultEvent(hu_resultHandler);

            hu.post(AppGlobal.SERVER_IP + ServerAction.useWuPin, form, false);
            UM.loding.showLoding();
        }        

        if (zbType == "装备" || zbType == "基因")
        {
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// Shared reply handler for useWuPin posts from this class, convertChuanQiOK and
    /// SelectShuLianDu. It shows msg unless that is "-1" and restarts the list rebuild. For a
    /// positive state it removes rCount from the used stack, then applies the update for that state
    /// code. Because initBackPacks yields first, the removal lands before the lists are rebuilt.
    /// </summary>
    public void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        int state = JHJsonUtils.optionInt(jd, "state");
        if (jd["msg"].ToString() != "-1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
        
        if (isDaoju)
        {
            StartCoroutine(initBackPacks(true,true));
        }
        else
        {
            StartCoroutine(initBackPacks());
        }

        if (state > 0)
        {
            int rCount=JHJsonUtils.optionInt(jd, "rCount");
            JHDataTools.removeUserWuPin(currentUsWpId, rCount);
            // These states update a single displayed value and return, skipping the monster,
            // wpData and newMos steps below.
            if (state==12 || state== 1004)
            {
                UM.TiLi = jd["tiLi"].ToString();
                return;
            }
            else if (state== 13) //钻石
            {
                UM.playAudio(UM.audioManager.b_god);
                UM.jinBi.text = jd["jinbi"].ToString();
                return;
            }
            else if (state== 1006|| state== 2012)
            {
                UM.zuanShi.text = jd["zuanshi"].ToString();
                return;
            }
            else if (state == 14) //增加熟练度
            {
                UserInfoJH.ShuLianDus = jd["shulianArr"];
                return;
            }
            else if (state == 1007)
            {
                JsonData jd1 = new JsonData();
                jd1.Add(jd["wpData"]);
                UM.wuPinJLDig.showWuPin(jd1);
                return;
            }else if (state==1003 || state == 1002)
            {
                // Adds adCt to the CanFignt counter, then falls through to the steps below.
                AppGlobal.UM.CanFignt = (int.Parse(AppGlobal.UM.CanFignt) + JHJsonUtils.optionInt(jd,"adCt")).ToString();
            }else if (state == 1008)
            {
                JHDataTools.updateMonExp(jd["newMos"]);
                return;
           }else if (state == 1100 || state == 1020)
           {
                UM.playAudio(UM.audioManager.b_god);
                UM.mingWang = jd["mingWang"].ToString();
                return;
           }else if (state == 5001)
            {
                // Drops the chosen monster from the cache; a newMos in the reply is added further
                // down.
                UserInfoJH.userMonsters.Remove(selectedUsMid);
            }
            if (currentWpId == "1101" || currentWpId == "1102" || currentWpId == "1103" || currentWpId == "1024")
            {
                //食物链升级丹、种族升级丹、属性重置石、重置技能石
                UserInfoJH.userMonsters.Remove(selectedUsMid);
                UM.playAudio(UM.audioManager.b_ding);
            }
            // Clears the selection so the next use prompts for a monster again.
            selectedUsMid = "-1";

            // When the reply carries wpData, it is wrapped in an array and shown as a reward, and
            // newMos is not processed.
            JsonData wpData = JHJsonUtils.optionJson(jd, "wpData");
            if (wpData != null)
            {
                JsonData jd1 = new JsonData();
                jd1.Add(wpData);
                UM.wuPinJLDig.showWuPin(jd1);
                return;
            }

            JsonData newMons = JHJsonUtils.optionJson(jd, "newMos");
            if (newMons != null)
            {
                JHDataTools.addUsMonster(newMons);
                return;
            }
        }
        else
        {
            // Failed uses also clear the selection.
            selectedUsMid = "-1";
        }
        
    }
    /// <summary>
    /// Does nothing on page 1; otherwise steps back one page and redraws the current list.
    /// </summary>
    public void LastPageOnClick()
    {
        if (currentPage <2)
        {
            return;
        }
        currentPage--;
        if (isDaoju)
        {
            ShowItem(daoju);
        }
        else
        {
            ShowItem(zhuangbei);
        }

        showPage.text = currentPage + "/" + sumPag;
    }

    /// <summary>
    /// Does nothing on the last page; otherwise steps forward one page and redraws the current
    /// list.
    /// </summary>
    public void NextPageOnClick()
    {
        if (currentPage >= sumPag)
        {
            return;
        }
        currentPage++;

        if (isDaoju)
        {
            ShowItem(daoju);
        }
        else
        {
            ShowItem(zhuangbei);
        }
        showPage.text = currentPage + "/" + sumPag;
    }

    /// <summary>
    /// Re-reads the stack from the cache by uWpId rather than using the tile's captured copy, so
    /// the counts and fields are current. It sets the state that dialogOkClickOk and chushou depend
    /// on and shows the detail dialog.
    /// </summary>
    public void wuPinClick(WupinData wd, Sprite sp)
    {
        currentUsWpId = wd.uWpId;
        WupinData tempWd = UserInfoJH.userWupinList[wd.uWpId];
        zbType = tempWd.type;
        currentWpId = tempWd.wpId;
        string usdes = JHDataTools.getZhuangBeiShuXing(tempWd);

        string zhuang=string.Empty;
        // A guaiWuId other than "0" means the item is bound to a monster, which adds the "(已装备)"
        // suffix.
        if(tempWd.guaiWuId != "0")
        {
            zhuang = "(已装备)";
        }
        
        desName.text =tempWd.name+ zhuang;
        if (tempWd.gouMaiGod == 0)
        {
            desGod.text ="购价:-";
        }
        else
        {
            desGod.text = "购价:" + tempWd.gouMaiGod;
        }
        ShowQuality.text = JhDataInfo.getZhuangBeiPinJi(tempWd.wpLevel);
        desTypt.text = "类型:" + tempWd.type;
        desDescript.text = tempWd.description + "\n<color=#00DA94FF>"+ usdes+ "</color>" ;
        if (tempWd.type == "盘古石")
        {
            // Takes the second '|'-separated entry of skils as a skill id. "-1" adds nothing, and
            // a string without '|' would throw on the index.
            string sk2 = tempWd.skils.Split('|')[1];
            if (sk2 != "-1")
            {
                desDescript.text += "(" + UserInfoJH.Skills[sk2].race + ")\n" + UserInfoJH.Skills[sk2].description;
            }
        }

        desWpTitleImage.overrideSprite = sp;
        AppGlobal.UM.showGmScritp.showGM(desDialog);
    }


    public void openZhuangbei(bool IsClick=false)
    {
        openZhuangbeiOk(IsClick);
    }

    /// <summary>
    /// Sets sumPag to the ceiling of count/20, with a minimum of 1. Examples: 45 items give 2 plus
    /// 1 for the remainder, so 3; 40 give 2; 0 gives 0, raised to 1. IsClick switches the tab
    /// highlight backgrounds.
    /// </summary>
    public void openZhuangbeiOk(bool IsClick = false,bool savePg = false)
    {
        if (IsClick)
        {
            ZhuangBeiClickBG.SetActive(true);
            DaoJuClickBG.SetActive(false);
        }
        isDaoju = false;
        desTxtbt.text = "装备";
        if (!savePg)
        {
            currentPage = 1;
        }

        sumPag = zhuangbei.Count / 20;
        if (zhuangbei.Count != 0 && zhuangbei.Count % 20 != 0)
        {
            sumPag++;
        }
        if (sumPag == 0)
            sumPag++;

        showPage.text = currentPage + "/" + sumPag;
        ShowItem(zhuangbei);
    }

	/// <summary>
	/// Parameterless entry that passes IsClick true to openDaoju.
	/// </summary>
	public void OpenDaoju(){

		openDaoju (true);

	}


    /// <summary>
    /// Same as openZhuangbeiOk, but for the item list and with the button label "使用".
    /// </summary>
    public void openDaoju(bool IsClick = false,bool savePg = false)
    {
        if (IsClick)
        {
            DaoJuClickBG.SetActive(true);
            ZhuangBeiClickBG.SetActive(false);
        }
        desTxtbt.text = "使用";
        isDaoju = true;

        if (!savePg)
        {
            currentPage = 1;
        }


        sumPag = daoju.Count / 20;
        if (daoju.Count != 0 && daoju.Count % 20 != 0)
        {
            sumPag++;
        }
        if (sumPag == 0)
            sumPag++;

        showPage.text = currentPage + "/" + sumPag;

        ShowItem(daoju);
    }

    /// <summary>
    /// Copies at most 20 entries starting at (currentPage-1)*20; with 45 items, page 2 covers
    /// indices 20–39. It then destroys the old tiles and builds one per entry, with a count badge
    /// only when the count is above 1.
    /// </summary>
    void ShowItem(List<WupinData> tempWd)
    {
        List<WupinData> item = new List<WupinData>();

        int num = 0;
        for (int i = (currentPage - 1) * 20; i < tempWd.Count; i++)
        {
            if (num > 19)
            {
                break;
            }
            num++;
            item.Add(tempWd[i]);
        }

        JhDataInfo.clearAllGm(backPackParent);

        for (int i = 0; i < item.Count; i++)
        {
            WuPinGmselect wp = Instantiate(wupinItemGm);

            //建立临时变量存放数据，注意变量是void内的，每次循环都会新建一个，而不是重复利用一个变量%
            WupinData td = item[i];
            Sprite sp= JhUtils.getWuPiIcon(item[i].wpId);

            //增加触发事件
            wp.GetComponent<Button>().onClick.AddListener(() => { wuPinClick(td,sp); });

            //设置父物体
            wp.transform.SetParent(backPackParent, false);

            wp.HeadIcon.sprite= sp;

            wp.wpName.text = item[i].name;
            wp.usWpId = item[i].uWpId;
            if (item[i].count > 1)
            {
                wp.wpNum.text = "×" + item[i].count;
                wp.wpNum.gameObject.SetActive(true);
            }
            else
            {
                wp.wpNum.text = string.Empty;
                wp.wpNum.gameObject.SetActive(false);
            }
        }
        item.Clear();
    }

    /// <summary>
    /// Requires a level of at least 30, parsed from the level text, and a confirmation before
    /// posting an empty form.
    /// </summary>
    public void sellOutAllForC()
    {
        if (int.Parse(AppGlobal.UM.level.text) < 30)
        {
            AppGlobal.UM.messageRect.showMessage("该功能可以一键卖出全部C级装备，食物链30开启该功能");
            return;
        }

        UM.dialogisOK.openDialog("该功能可以一件卖出C级装备,确定全部卖出吗？", "全部卖出", "取消",delegate
        {
            UM.loding.showLoding();

            HttpUtil hu = new HttpUtil();
            WWWForm form = new WWWForm();

            hu.resultHandler += new HttpUtil.ResultEvent(sellOutAllForC_resultHandler);

            hu.post(AppGlobal.SERVER_IP + ServerAction.sellOutAllForC, form, false);
        });
    }

    /// <summary>
    /// On state "1" it removes one of each id in deleteArr and rebuilds without keeping the page.
    /// It adds the returned jinbi to the displayed gold, unlike maichu_resultHandler, which
    /// replaces the gold with the returned value.
    /// </summary>
    private void sellOutAllForC_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString()=="1"){
            
            UM.playAudio(UM.audioManager.b_god);

            JsonData jd1 = jd["deleteArr"];

            for (int i = 0; i < jd1.Count; i++)
            {
                JHDataTools.removeUserWuPin(jd1[i]["id"].ToString(), 1);
            }

            if (isDaoju == true)
            {
                StartCoroutine(initBackPacks(true));
            }
            else
            {
                StartCoroutine(initBackPacks());
            }
            int jb=JHJsonUtils.optionInt(jd, "jinbi");
            UM.jinBi.text = (int.Parse(UM.jinBi.text)+jb).ToString();
        }
    }

    /// <summary>
    /// Does nothing while no stack is selected. Items with wpLevel above 3 need a confirmation
    /// first.
    /// </summary>
    public void chushou()
    {
        if (currentUsWpId != "-1")
        {
            if (UserInfoJH.userWupinList[currentUsWpId].wpLevel > 3)
            {
                UM.dialogisOK.openDialog("该物品极其珍贵，确定卖出？", "卖出", "取消", () =>
                {
                    goChuShou();
                });
            }
            else
            {
                goChuShou();
            }
        }
    }

    void goChuShou()
    {
        UM.loding.showLoding();

        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("id", JHCodeUtil.Encrypt(currentUsWpId, AppGlobal.MMKey));
        hu.resultHandler += new HttpUtil.ResultEvent(maichu_resultHandler);

        hu.post(AppGlobal.SERVER_IP + ServerAction.chuShou, form, false);
    }

    /// <summary>
    /// On state "1" it removes one item, rebuilds keeping the page on either tab and sets the gold
    /// text to the returned value. The reset to "-1" happens only after a reply is parsed, because
    /// a network error or null JSON returns before it.
    /// </summary>
    private void maichu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString()=="1"){
            
            UM.playAudio(UM.audioManager.b_god);

            JHDataTools.removeUserWuPin(currentUsWpId, 1);

            if (isDaoju == true)
            {
                StartCoroutine(initBackPacks(true, true));
            }
            else
            {
                StartCoroutine(initBackPacks(false, true));
            }
            string jinbi = jd["jinbi"].ToString();
            UM.jinBi.text = jinbi;
        }
        currentUsWpId = "-1";
    }

    /// <summary>
    /// Clears any earlier selection and keeps the picker in comSelectUI so chuanQiHuiWubattleEnter
    /// can close it. Id "5001" gets its own confirm callback.
    /// </summary>
    void showSelectMons()
    {
        selectedUsMid = "-1";
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform, false);

        if (currentWpId=="5001")
        {
            comSelectUI.showComSelectUI(chuanQiHuiWubattleEnter, closeSelectMons);
        }
        else
        {
            comSelectUI.showComSelectUI(battleEnter, closeSelectMons);
        }
    }

    /// <summary>
    /// Instantiates the enhancement animation under "Window/dialog" and starts it with the given
    /// ids and message.
    /// </summary>
    void ShowEvolution(string monId, string wpId, string skillId,string msg)
    {
        evolutionAnim= Instantiate(Resources.Load<evolution>("dialog/EnhancedAnim"));
        evolutionAnim.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        
        evolutionAnim.AnimBegin(monId, wpId, skillId, msg);
    }
    

    /// <summary>
    /// Picker callback: stores the monster id and runs dialogOkClickOk again, so the monster-gated
    /// branches now reach the post.
    /// </summary>
    public void battleEnter(string selectId)
    {
        selectedUsMid = selectId;
        if (selectedUsMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您还未选择生物！");
            return;
        }
        dialogOkClickOk();
    }

    /// <summary>
    /// Closes the picker and opens the race selector. The chosen index looks up a label in zzs (0
    /// to 6), and only after the final confirmation does it store the monster, close the selector
    /// and post.
    /// </summary>
    public void chuanQiHuiWubattleEnter(string selectId)
    {
        if (selectId == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您还未选择生物！");
            return;
        }
        comSelectUI.close();

        SelectZhongZu zz = Instantiate(Resources.Load<SelectZhongZu>("dialog/selectZhonZu"));
        zz.transform.SetParent(transform, false);

        zz.openZhongZu("请选择一个要转换的目标种族！", delegate (int zzId)
        {
            string[] zzs = new string[] { "亡灵", "兽族", "娜迦", "巨岩", "普通", "精灵", "龙族" };
            string title = zzs[zzId];
            AppGlobal.UM.dialogisOK.openDialog("确定要转换传奇生物吗？目标种族:"+title, "转换", "取消", delegate
            {

                selectedUsMid = selectId;
                zz.close();

                convertChuanQiOK(zzId);

            });
        });
    }
    
    /// <summary>
    /// Sends the same fields as the generic use post, plus pm1 carrying the race index.
    /// </summary>
    void convertChuanQiOK(int zzId)
    {
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("uwpId", JHCodeUtil.Encrypt(currentUsWpId, AppGlobal.MMKey));
        form.AddField("useCt", JHCodeUtil.Encrypt(useCtNumTxt.text, AppGlobal.MMKey));
        form.AddField("usMid", JHCodeUtil.Encrypt(selectedUsMid, AppGlobal.MMKey));
        form.AddField("pm1", zzId.ToString());

        hu.resultHandler += new HttpUtil.ResultEvent(hu_resultHandler);

        hu.post(AppGlobal.SERVER_IP + ServerAction.useWuPin, form, false);
        UM.loding.showLoding();
    }
    

    /// <summary>
    /// Cancel callback of the picker; it only clears the selection.
    /// </summary>
    public void closeSelectMons()
    {
        selectedUsMid = "-1";
    }


    private delegate void Sorting(List<WupinData> id);
    
}
