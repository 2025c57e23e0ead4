/*
 * Runs a slide-in side panel that lists the player's unattached items (equipment, genes or "盘古石"
 * stones) twelve to a page, and sends equip, unequip and skill-learning requests to the server.
 * The Open methods choose the item kind, fill zhuangbeiList from UserInfoJH.userWupinList, and
 * call MakeUIUpdate to draw the current page into the child buttons. Clicking a grid cell or an
 * equipped slot fills and shows the shared item dialog and records currentWuPinId and
 * DialogZbType. zhuangbeiZb then posts the request that DialogZbType selects. Each result handler
 * updates the shared user data, refreshes MonsterSelect and redraws the grid and the equipped
 * slots.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
public class WupinSelect : MonoBehaviour
{
    public Text pageTxt;
    /// <summary>
    /// Page count and 1-based current page; MakeUIUpdate recomputes allPage and clamps currentPage
    /// into 1..allPage.
    /// </summary>
    private int allPage = 1;
    private int currentPage = 1;
    public Image zb1;   //装备1
    public Image zb2; //装备2
    public Image zbjy; //基因
    /// <summary>
    /// One Button per child of wupinParent, in child order. MakeUIUpdate indexes it 0..11, so it
    /// needs at least 12 children.
    /// </summary>
    private List<Button> mosList = new List<Button>();
    /// <summary>
    /// uWpId shown in each of the 12 visible cells, or empty for a blank cell; zhuangBeiClickItem
    /// reads this to ignore clicks on blank cells.
    /// </summary>
    private string[] wupinIds = new string[12];
    private List<WupinData> zhuangbeiList = new List<WupinData>();
    /// <summary>
    /// wpId of the selected monster's gene, first equipment and second equipment, in that order;
    /// empty when that slot has nothing.
    /// </summary>
    public string[] zbnums = new string[3];
    public Sprite defaultWupinSp;
    public MonsterSelect monsterSelect;
    public UIUtilManager UM;
    private RectTransform RT;
    private Button bgClose;
    public Transform wupinParent;
    public Text PanelName;
    public GameObject TopImageDes;
    public int currentType = 0;  //0装备，1基因，3盘古石
    /// <summary>
    /// uWpId of the item the dialog is showing, which the equip, unequip and learn requests send.
    /// </summary>
    private string currentWuPinId = "0";
    public GameObject zhuangBeiDialog;
    public Text zbname, zbType, zbDes, zbShuxing, zbPinZhiTxt, dialogSuTxt;
    /// <summary>
    /// Which action the dialog button runs: 1 equip, 2 unequip, 3 learn; set by showWuPinDialog.
    /// </summary>
    private int DialogZbType = 1;
    /// <summary>
    /// uWpId held in each equipped slot: 0 and 1 are the two equipment slots, 2 is the gene slot (a
    /// different order from zbnums); null means empty.
    /// </summary>
    private string[] zbOverIds = new string[3];
    public Image Zbicon;
    /// <summary>
    /// Index into zhuangbeiList of the last clicked grid item, used by the equip result handler.
    /// </summary>
    private int currentListId;

    /// <summary>
    /// The panel's button cells are read once from wupinParent's children, so cells added later are
    /// not used.
    /// </summary>
    void Awake()
    {
        RT = GetComponent<RectTransform>();
        bgClose = transform.Find("BG/ZhuangBeiClose").GetComponent<Button>();
        for (int i = 0; i < wupinParent.childCount; i++)
        {
            mosList.Add(wupinParent.GetChild(i).GetComponent<Button>());
        }
    }

    /// <summary>
    /// Lists only "盘古石" items that are attached to no monster, i.e. whose guaiWuId is "0".
    /// </summary>
    private void initPanGuShi()
    {
        currentType = 3;
        zhuangbeiList.Clear();
        foreach (WupinData wd in UserInfoJH.userWupinList.Values)
        {
            if (wd.guaiWuId == "0")
            {
                if (wd.type == "盘古石")
                {
                    zhuangbeiList.Add(wd);
                }
            }
        }
        MakeUIUpdate();
    }

    /// <summary>
    /// type 0 collects unattached "装备" items sorted by level, type 1 collects unattached "基因"
    /// items; any other type leaves the list empty. The list is rebuilt from scratch each call.
    /// </summary>
    private void initZhuangbeiWupin(int type)
    {
        currentType = type;
        zhuangbeiList.Clear();
        foreach (WupinData wd in UserInfoJH.userWupinList.Values)
        {
            if (type == 0 && wd.guaiWuId == "0")
            {
                if (wd.type == "装备") //装备
                {
                    zhuangbeiList.Add(wd);
                    //排序,按等级最高排前面
                    SortingLevel(zhuangbeiList);
                }
            }
            if (type == 1 && wd.guaiWuId == "0")
            {
                if (wd.type == "基因")
                {
                    zhuangbeiList.Add(wd);
                }
            }
        }
        MakeUIUpdate();
    }

    /// <summary>
    /// currentPage is reset before the list is built so MakeUIUpdate draws page 1.
    /// </summary>
    public void OpenZhuangbeiPanel(int type)
    {
        OpenAnim();
        currentPage = 1;
        initZhuangbeiWupin(type);
        if (type == 1)
        {
            PanelName.text = "基  因";
            TopImageDes.SetActive(true);
        }
        else
        {
            PanelName.text = "装  备";
            TopImageDes.SetActive(false);
        }
    }

    public void OpenPanGuShi()
    {
        OpenAnim();
        currentPage = 1;
        initPanGuShi();
        PanelName.text = "盘古石";
    }

    /// <summary>
    /// Bubble sort in place, descending by wpLevel; equal levels are never swapped, so they keep
    /// their order.
    /// </summary>
    private void SortingLevel(List<WupinData> wpData)
    {
        int n = wpData.Count;
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < n - 1 - i; j++)
            {
                if (wpData[j].wpLevel < wpData[j + 1].wpLevel)
                {
                    WupinData temp = wpData[j + 1];
                    wpData[j + 1] = wpData[j];
                    wpData[j] = temp;
                }
            }
        }
    }

    /// <summary>
    /// Slides the panel from x = -246 to x = 246 over 0.2 s. The background close listener is added
    /// only when the slide ends, so a tap during the slide does not start a close; DOKill stops any
    /// running tween first.
    /// </summary>
    private void OpenAnim()
    {
        gameObject.SetActive(true);
        RT.anchoredPosition = new Vector3(-246, 0, 0);
        RT.DOKill();
        RT.DOAnchorPosX(246, 0.2f).SetEase(Ease.Linear).OnComplete(delegate ()
        {
            bgClose.onClick.AddListener(CloseAnim);
        });
    }

    /// <summary>
    /// Removes every background listener before sliding back to -246, so repeated opens do not
    /// stack CloseAnim handlers; the object is deactivated only after the tween ends.
    /// </summary>
    public void CloseAnim()
    {
        if (!gameObject.activeSelf)
            return;
        bgClose.onClick.RemoveAllListeners();
        RT.DOKill();
        RT.DOAnchorPosX(-246, 0.2f).SetEase(Ease.Linear).OnComplete(delegate ()
        {
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Fires whatever listeners the background button still has, then empties the item list so the
    /// next open rebuilds it.
    /// </summary>
    private void OnDisable()
    {
        bgClose.onClick.Invoke();
        zhuangbeiList.Clear();
    }

    //当选中了生物的时候,生物对应的装备需要显示到前面
    public void selectMonsterToZBChange(string guaiwuId)
    {
        // All three slots and their id arrays are cleared first, so a monster with nothing
        // equipped shows empty slots.
        zb1.overrideSprite = null;
        zb2.overrideSprite = null;
        zbjy.overrideSprite = null;
        // Counts the equipment slots filled: the first matching "装备" goes to zb1 and the second to
        // zb2; a third is not shown. A gene always goes to zbjy, so with several genes the last
        // one enumerated wins.
        int intTemp = 1;
        zbOverIds[0] = null;
        zbOverIds[1] = null;
        zbOverIds[2] = null;
        zbnums[0] = string.Empty;
        zbnums[1] = string.Empty;
        zbnums[2] = string.Empty;
        foreach (WupinData wd in UserInfoJH.userWupinList.Values)
        {
            if (wd.guaiWuId == guaiwuId)
            {
                // Items with guaiWuId "0" are unattached, so passing "0" fills no slot.
                if (wd.guaiWuId != "0")
                {
                    Sprite spTem = JhUtils.getWuPiIcon(wd.wpId, false);
                    if (wd.type == "基因")
                    {
                        zbnums[0] = wd.wpId;
                        zbjy.overrideSprite = spTem;
                        zbOverIds[2] = wd.uWpId;
                    }
                    if (intTemp == 1 && wd.type == "装备")
                    {
                        zbnums[1] = wd.wpId;
                        zb1.overrideSprite = spTem; intTemp++;
                        zbOverIds[0] = wd.uWpId;
                        // Skips the second-slot check so the same item does not also fill zb2.
                        continue;
                    }
                    if (intTemp == 2 && wd.type == "装备")
                    {
                        zbnums[2] = wd.wpId;
                        zbOverIds[1] = wd.uWpId;
                        zb2.overrideSprite = spTem;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Worked example: 25 items give 25/12 = 2, and 25 % 12 = 1, so 3 pages; 24 items give exactly
    /// 2; 0 to 11 items give 0, raised to 1 page.
    /// </summary>
    private void MakeUIUpdate()
    {
        allPage = zhuangbeiList.Count / 12;
        if (allPage < 1)
        {
            allPage = 1;
            currentPage = 1;
        }
        if (zhuangbeiList.Count % 12 != 0 && zhuangbeiList.Count > 12)
        {
            allPage++;
        }
        if (currentPage > allPage)
        {
            currentPage = allPage;
        }
        pageTxt.text = currentPage + "/" + allPage;

        // First list index on this page: page 3 starts at (3-1)*12 = 24.
        int ditem = (currentPage - 1) * 12;
        int intt = 0;
        for (int i = ditem; i < ditem + 12; i++, intt++)
        {
            // Every cell is reset first, so cells past the end of the list show the default sprite
            // with no name or count.
            mosList[intt].image.sprite = defaultWupinSp;
            mosList[intt].transform.Find("name").GetComponent<Text>().text = string.Empty;
            Text numTxt = mosList[intt].transform.Find("num").GetComponent<Text>();
            numTxt.gameObject.SetActive(false);

            wupinIds[intt] = string.Empty;
            if (i < zhuangbeiList.Count)
            {
                wupinIds[intt] = zhuangbeiList[i].uWpId;
                Sprite sp = JhUtils.getWuPiIcon(zhuangbeiList[i].wpId, false);
                mosList[intt].image.sprite = sp;
                mosList[intt].transform.Find("name").GetComponent<Text>().text = zhuangbeiList[i].name;
                // The count label is shown only for stacks larger than 1.
                if (zhuangbeiList[i].count > 1)
                {
                    numTxt.gameObject.SetActive(true);
                    numTxt.text = zhuangbeiList[i].count.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Clamps at the last page, then MakeUIUpdate redraws the cells for the new page.
    /// </summary>
    public void nextPage()
    {
        if (allPage == 0)
            return;
        currentPage++;
        if (currentPage > allPage)
        {
            currentPage = allPage;
        }
        pageTxt.text = currentPage + "/" + allPage;
        MakeUIUpdate();
    }

    /// <summary>
    /// Clamps at page 1, then redraws.
    /// </summary>
    public void upPage()
    {
        if (allPage == 0)
            return;
        currentPage--;
        if (currentPage == 0)
        {
            currentPage = 1;
        }
        pageTxt.text = currentPage + "/" + allPage;
        MakeUIUpdate();
    }

    /// <summary>
    /// index is the cell position 0..11; the list item is found from the page, e.g. page 2, index 3
    /// gives (2-1)*12 + 3 = 15.
    /// </summary>
    public void zhuangBeiClickItem(int index)
    {
        Debug.Log(index);
        if (wupinIds[index] == null || wupinIds[index] == string.Empty)
        {
            Debug.Log("空");
            return;
        }
        int ditem = (currentPage - 1) * 12;
        currentListId = ditem + index;
        WupinData dd = zhuangbeiList[currentListId];
        currentWuPinId = dd.uWpId;
        Sprite sp = mosList[index].image.sprite;

        // "盘古石" stones open the dialog in learn mode (3); every other item opens it in equip mode
        // (1).
        if (dd.type == "盘古石")
        {
            showWuPinDialog(dd, sp, 3);
        }
        else
        {
            showWuPinDialog(dd, sp, 1);
        }
    }

    //wdd要显示的数据,sp装备的图片   type=1装备上,2=卸下,3=学习技能
    private void showWuPinDialog(WupinData wdd, Sprite sp, int type)
    {
        // Stored so zhuangbeiZb knows which request the dialog button sends.
        DialogZbType = type;
        zbShuxing.gameObject.SetActive(true);
        if (type == 1)
        {
            dialogSuTxt.text = "装备";
        }
        if (type == 2)
        {
            dialogSuTxt.text = "卸下";
        }
        if (type == 3)
        {
            dialogSuTxt.text = "学习";
        }
        zbname.text = wdd.name;
        zbType.text = "类型:" + wdd.type;
        zbPinZhiTxt.text = JhDataInfo.getZhuangBeiPinJi(wdd.wpLevel);
        zbDes.text = wdd.description;
        Zbicon.sprite = sp;
        // Genes show the monster icon looked up from gwIdJh; other types hide the top image, which
        // the stone branch below may show again.
        if (wdd.type == "基因")
        {
            TopImageDes.GetComponent<Image>().overrideSprite = JhUtils.getMonseterIcon(wdd.gwIdJh);
        }
        else
        {
            TopImageDes.gameObject.SetActive(false);
        }
        //计算属性在这里显示
        String shuxing = JHDataTools.getZhuangBeiShuXing(wdd, true);
        zbShuxing.text = shuxing;
        if (wdd.type == "盘古石")
        {
            TopImageDes.gameObject.SetActive(true);
            // The skill id is the second '|'-separated field of skils; "-1" means no skill, which
            // hides the top image and adds no skill text.
            string skid = wdd.skils.Split('|')[1];
            if (skid != "-1")
            {
                zbShuxing.text += "<color=#CCF6FFFF>(" + UserInfoJH.Skills[skid].zhongzu + ")</color>\n" + UserInfoJH.Skills[skid].description;
            }
            else {
                TopImageDes.gameObject.SetActive(false);
            }

            TopImageDes.GetComponent<Image>().overrideSprite = JhUtils.getSkillIcon(skid);
        }

        // The dialog is shown only if it is not already open, so a second click just refreshes its
        // contents.
        if (!zhuangBeiDialog.activeSelf)
            AppGlobal.UM.showGmScritp.showGM(zhuangBeiDialog);
    }

    //点击已装备的格子,index 0=装备1,1=装备2,2=基因,弹出卸下对话框
    public void zhuangbeiUP(int index)
    {
        // A null id means this slot is empty, as set by selectMonsterToZBChange.
        if (zbOverIds[index] == null)
        {
            Debug.Log("没有装备");
            return;
        }
        string uwpId = zbOverIds[index];
        currentWuPinId = uwpId;
        WupinData dd = UserInfoJH.userWupinList[uwpId];
        Sprite sp = null;
        // Reuses the slot's current sprite as the dialog icon, so no new icon lookup is needed.
        switch (index)
        {
            case 0:
                sp = zb1.overrideSprite;
                break;
            case 1:
                sp = zb2.overrideSprite;
                break;
            case 2:
                sp = zbjy.overrideSprite;
                break;
        }
        showWuPinDialog(dd, sp, 2);
    }

    //1=装备,2=卸下,3=学习技能
    public void zhuangbeiZb()
    {
        zhuangBeiDialog.SetActive(false);
        // Every action needs a monster chosen in MonsterSelect; the dialog is closed first either
        // way.
        if (MonsterSelect.currentUserMosId == string.Empty)
        {
            UM.messageRect.showMessage("你还没有选择左边的生物噢");
            return;
        }
        if (DialogZbType == 1)
        {
            UM.loding.showLoding();
            HttpUtil hu = new HttpUtil();
            WWWForm wf = new WWWForm();
            // Ids are encrypted with AppGlobal.MMKey before posting; unequip sends only the item
            // id, while equip and learn also send the monster id.
            wf.AddField("guaiId", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
            wf.AddField("zbId", JHCodeUtil.Encrypt(currentWuPinId, AppGlobal.MMKey));
            hu.resultHandler += hu_resultHandler;
            hu.post(AppGlobal.SERVER_IP + ServerAction.zhuangbei, wf, false);
        }
        if (DialogZbType == 2)
        {
            UM.loding.showLoding();
            HttpUtil hu = new HttpUtil();
            WWWForm wf = new WWWForm();
            wf.AddField("zbId", JHCodeUtil.Encrypt(currentWuPinId, AppGlobal.MMKey));
            hu.resultHandler += hu_resultHandlerOut;
            hu.post(AppGlobal.SERVER_IP + ServerAction.zhuangBeiUp, wf, false);
        }
        if (DialogZbType == 3)
        {
            // Players with maoxianLevel above 9 must confirm first, because learning may replace
            // an existing skill; lower levels learn at once.
            if (AppGlobal.UM.maoxianLevel > 9)
            {
                UM.dialogisOK.openDialog("学习技能大几率替换其他技能,最高可以学习到5个(进阶后的生物无法提升技能数量),是否确定学习该技能", "确定", "取消",
      studySkill, null);
            }
            else {
                studySkill();
            }
        }
    }

    private void studySkill() {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("uwpId", JHCodeUtil.Encrypt(currentWuPinId, AppGlobal.MMKey));
        wf.AddField("gwId", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
        hu.resultHandler += studySk_result;
        hu.post(AppGlobal.SERVER_IP + ServerAction.studySk, wf, false);
    }

    /// <summary>
    /// Network errors and a null body stop here. State "2" shows the server message, and only state
    /// "1" changes local data.
    /// </summary>
    private void studySk_result(WWW www, JsonData jd)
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
        if (jd["state"].ToString() == "2")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        string newSKid = jd["stId"].ToString();
        string ywid = jd["ywId"].ToString();
        if (jd["state"].ToString() == "1")
        {
            string guaiName = UserInfoJH.userMonsters[MonsterSelect.currentUserMosId].name;
            // ywId "0" means no old skill was forgotten; any other value names the forgotten
            // skill.
            if (ywid == "0")
            {
                UM.messageRect.showMessage("恭喜你,你的" + guaiName
                    + "聪慧的学会了" + UserInfoJH.Skills[newSKid].name);
            }
            else {
                UM.messageRect.showMessage("恭喜你,你的" + guaiName
                    + "学会了" + UserInfoJH.Skills[newSKid].name + ",但却遗忘了" + UserInfoJH.Skills[ywid].name);
            }
            // The monster from the server replaces the local copy, one stone is taken from the
            // bag, and the stone list and skill view are redrawn.
            Monsters newMos = JHDataTools.getMonster(jd["newMos"][0]);
            UserInfoJH.userMonsters[MonsterSelect.currentUserMosId] = newMos;
            monsterSelect.moSelect(MonsterSelect.currentUserMosId);
            JHDataTools.removeUserWuPin(currentWuPinId, 1);
            initPanGuShi();
            monsterSelect.ShowMonJiNeng();
        }
    }

    //卸下装备
    private void hu_resultHandlerOut(WWW www, JsonData jd)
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
        // The server's monster copy replaces the local one. The item is marked unattached and
        // added back to the grid only if it matches the kind being shown.
        if (jd["state"].ToString() == "1")
        {
            UM.messageRect.showMessage("操作成功");
            Monsters newMos = JHDataTools.getMonster(jd["mos"][0]);
            UserInfoJH.userMonsters[newMos.userMoId] = newMos;
            monsterSelect.moSelect(MonsterSelect.currentUserMosId);
            WupinData wd = UserInfoJH.userWupinList[currentWuPinId];
            wd.guaiWuId = "0";
            if (currentType == 1 && wd.type == "基因")
            {
                zhuangbeiList.Add(wd);
            }
            if (currentType == 0 && wd.type == "装备")
            {
                zhuangbeiList.Add(wd);
                //排序,按等级最高排前面
                SortingLevel(zhuangbeiList);
            }
            MakeUIUpdate();
            selectMonsterToZBChange(MonsterSelect.currentUserMosId);
            monsterSelect.playBtnAnimCtrl();
        }
        else
        {
            UM.messageRect.showMessage("卸下失败");
        }
    }

    /// <summary>
    /// The server message is shown whatever the state, but local data changes only on state "1".
    /// </summary>
    private void hu_resultHandler(WWW www, JsonData jd)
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
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            Monsters newMos = JHDataTools.getMonster(jd["mos"][0]);
            UserInfoJH.userMonsters[newMos.userMoId] = newMos;
            //刷新UI
            monsterSelect.moSelect(MonsterSelect.currentUserMosId);
            monsterSelect.playBtnAnimCtrl();
            // Attaching the item to the monster keeps it out of the rebuilt list, since the filter
            // only takes guaiWuId "0".
            UserInfoJH.userWupinList[currentWuPinId].guaiWuId = MonsterSelect.currentUserMosId;
            //刷新背包界面
            zhuangbeiList.RemoveAt(currentListId);
            initZhuangbeiWupin(currentType);
            MakeUIUpdate();
            selectMonsterToZBChange(MonsterSelect.currentUserMosId);
        }
    }

    /// <summary>
    /// Closes the item dialog through the shared UI helper, not SetActive.
    /// </summary>
    public void CloseZBDialog()
    {
        AppGlobal.UM.closeGmScritp.closeGM(zhuangBeiDialog);
    }
}
