/*
 * Runs a shop panel that lists server-supplied items and player-listed monsters, pages through
 * them and posts purchases. Item categories go through selectOk, and hu_resultHandler rebuilds the
 * itemContent children from a ten-row slice made by ShowPage; for "gushu" the full array is cached
 * in lastJsonData, so page turns re-slice it through pgsSelectOk without a request. Monster lists
 * go through monsterClick, which posts the page and orderByType each time, and huMo_resultHandler
 * builds those rows. currentShopType routes LastPage and NextPage, isZuanshi picks the price field
 * and purchase endpoint, and TemporaryNum switches row layout. A row click stores currentId or
 * currentUserMid, which the later purchase request sends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class ShopManager : MonoBehaviour {

    /// <summary>
    /// Shared UI helper: loading overlay, messages, click audio, the currency texts that are copied
    /// here, and show animations.
    /// </summary>
    public UIUtilManager UM;

    /// <summary>
    /// Set by hu_resultHandler when the loaded category is "zuanshi"; it selects the "zuanShi"
    /// price field and the diamond purchase endpoint in goumai.
    /// </summary>
    bool isZuanshi = false;

    public Text ShowGold;
    public Text ShowDiamond;

    public Animator InitanimBtn;         //妖精
    public Text ShowPageText;
    /// <summary>
    /// Zero-based page of the monster list; the label shows it plus one.
    /// </summary>
    int currentPage = 0;                 //商城页面
    /// <summary>
    /// Row count of the last monster response; zero sends the page back to 0.
    /// </summary>
    int lostMoItemCount = 0;

    public GameObject saiXuanGm;
    /// <summary>
    /// Layout switch: 5 (set by saiXuan) gives monster rows the level badge, rating, nickname and
    /// diamond sprite, and stays until selectOk("zuanshi") sets 6. 6 gives item rows the diamond
    /// sprite and is reset to 0 at the end of hu_resultHandler.
    /// </summary>
    int TemporaryNum = 0;
    public Text saiXuanTagTxt;             //赛选标签
    public Sprite SellTypeDiamond;         //钻石贴图

    public GameObject canPaiMaiLqGm;

    public ShopMonsterInfo SMI;

    public string currentUserMid;
    public GameObject title2;

    public Transform leftItems;
    /// <summary>
    /// Last type passed to selectOk; page turns replay it.
    /// </summary>
    string TempLastClickType = null;
    /// <summary>
    /// Full "data" array of the last "gushu" response; pgsSelectOk pages it locally.
    /// </summary>
    JsonData lastJsonData;
    public ShopItemData shopItem;
    public Transform itemContent;
    public GameObject infoPage;
    public Image itImg;
    public Text itName, itPice, itDesc;
    public string currentId = null;                   //选中的商城物品的ID

    /// <summary>
    /// Onboarding flag read by hu_resultHandler; whichever guide step fires clears it.
    /// </summary>
    public bool isSecendXiBao = false;
	/// <summary>
	/// Every time the panel is enabled it refreshes the currency texts and loads the "daoju"
	/// category from page 1.
	/// </summary>
	void OnEnable () {
        init();
        AppGlobal.UM.playBtClickAudio("click");
        select("daoju");
    }

    /// <summary>
    /// Sent encrypted to the server as the monster list's sort or race filter.
    /// </summary>
    int orderByType = 8;//排序种类  0:我的怪物   1：异形  2：评分-  3：评分+  4：价格-  5：价格+ 
                        //  6：等级-  7：等级+  8:全种族 9：龙族 10:娜迦 11: 兽族 12：精灵 13：亡灵 14：巨岩 15：普通
    string crrentType = "全种族";
    //赛选  
    int canNexMonPg = 1;//是否能翻页


    /// <summary>
    /// Endless tween loop: each OnComplete starts the next rotation, and times alternates 1 and 2
    /// so the Y angle alternates between the 5–20 and 0–15 ranges with a random duration of 0.7–1.5
    /// s.
    /// </summary>
    void RotateFlage(RectTransform rt, int times) {
        float value;
        if (times == 1) {
            value = Random.Range(5f, 20f);
            times = 2;
        } else {
            value = Random.Range(0f, 15f);
            times = 1;
        }
        rt.DOLocalRotate(new Vector3(0f, value, Random.Range(-10f, 10f)), Random.Range(0.7f,1.5f))
            .SetEase(Ease.InOutSine).OnComplete(() => RotateFlage(rt, times));
    }
    /// <summary>
    /// Copies the diamond and gold texts from UM and resets to gold mode; the next hu_resultHandler
    /// sets the mode again.
    /// </summary>
    public void init() {

        UM.PlayAnim(InitanimBtn);

        ShowDiamond.text = UM.zuanShi.text;
        ShowGold.text = UM.jinBi.text;
        isZuanshi = false;
    }

    string currentShopType = string.Empty;
    /// <summary>
    /// Removes all rows under itemContent.
    /// </summary>
    void Disable()
    {
        JhDataInfo.clearAllGm(itemContent);

    }


    /// <summary>
    /// Records the category and shows this panel through UM's show animation.
    /// </summary>
    public void showShop(bool isZuanshi)
    {
        if (isZuanshi)
        {
            currentShopType = "zuanshi";
        }
        else
        {
            currentShopType = "daoju";
        }
        UM.setActiveForAnim(gameObject,true);
    }

    /// <summary>
    /// orderByType is set before monsterClick(0) so the request carries the new filter.
    /// TemporaryNum 5 is what huMo_resultHandler reads for the detailed row layout. For example,
    /// type 9 sets the tag label, and crrentType keeps that label for monsterClick to restore on
    /// later pages.
    /// </summary>
    public void saiXuan(int type)
    {
        saiXuanGm.SetActive(false);
        orderByType = type;
        monsterClick(0);    //把orderByType参数带过去
        TemporaryNum = 5;
        switch (type)
        {

        case 0:
            saiXuanTagTxt.text = "我的";
            break;
        case 1:
            saiXuanTagTxt.text = "异形";
            break;
        case 2:
            saiXuanTagTxt.text = "评分↓";
            break;
        case 3:
            saiXuanTagTxt.text = "评分↑";
            break;
        case 4:
            saiXuanTagTxt.text = "价格↓";
            break;
        case 5:
            saiXuanTagTxt.text = "价格↑";
            break;
        case 6:
            saiXuanTagTxt.text = "等级↓";
            break;
        case 7:
            saiXuanTagTxt.text = "等级↑";
            break;

        case 8:
            saiXuanTagTxt.text = "全种族";
            break;
        case 9:
            saiXuanTagTxt.text = "龙族";
            break;
        case 10:
            saiXuanTagTxt.text = "娜迦";
            break;
        case 11:
            saiXuanTagTxt.text = "兽族";
            break;
        case 12:
            saiXuanTagTxt.text = "精灵";
            break;
        case 13:
            saiXuanTagTxt.text = "亡灵";
            break;
        case 14:
            saiXuanTagTxt.text = "巨岩";
            break;
        case 15:
            saiXuanTagTxt.text = "普通";
            break;
        }
        // Remembered so monsterClick can put the same label back on every page.
        crrentType = saiXuanTagTxt.text;
    }

    //第二个种族选择优惠页面
  
    public void monsterItemClick() {
        // Shows title2 and opens the monster list with filter 8.
        title2.SetActive(true);
        saiXuan(8);
    }

    /// <summary>
    /// page is zero-based, so page 0 is labelled page 1. Each call posts a fresh request with the
    /// encrypted page and orderByType.
    /// </summary>
    public void monsterClick(int page) {
        ShowDiamond.text = UM.zuanShi.text;
        pgTitleShowObj.SetActive(false);
        UM.playBtClickAudio("click");
        currentPage = page;
        saiXuanTagTxt.text = crrentType;
        ShowPageText.text = "第" + (currentPage + 1) + "页";

        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("page", JHCodeUtil.Encrypt(currentPage.ToString(), AppGlobal.MMKey));
        wf.AddField("orderByType", JHCodeUtil.Encrypt(orderByType.ToString(), AppGlobal.MMKey));
        http.resultHandler += huMo_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.getShopMonList, wf);
    }

    /// <summary>
    /// A network error or null JSON returns before anything is cleared, so the previous rows stay.
    /// Otherwise it toggles the claim button from canPaiMaiLq and replaces every row. It also sets
    /// currentShopType to "monster" so the page buttons go to nextPageMonster, and stores "nex" in
    /// canNexMonPg.
    /// </summary>
    private void huMo_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        if (jd["canPaiMaiLq"].ToString() == "1") {
            canPaiMaiLqGm.SetActive(true);
        } else {
            canPaiMaiLqGm.SetActive(false);
        }
        for (int i = 0; i < itemContent.childCount; i++) {
            Destroy (itemContent.GetChild(i).gameObject);
        }
        currentShopType = "monster";
        JsonData datas = jd["data"];
        // Hidden while filling, then shown with UM's animation after the loop.
        itemContent.gameObject.SetActive(false);
        lostMoItemCount = datas.Count;   //怪物剩下的数量
        // An empty page still clears the list and shows the empty container, but resets the page
        // to 0 and reports there are no more.
        if (lostMoItemCount == 0) {
            currentPage = 0;
            UM.messageRect.showMessage("已经没有更多了");
        }
        canNexMonPg = JHJsonUtils.optionInt(jd,"nex");
        for (int i = 0; i < datas.Count; i++) {
            JsonData monData = datas[i];
            ShopItemData it = Instantiate(shopItem) as ShopItemData;
            it.transform.SetParent(itemContent, false);
            // Detailed layout: the level badge appears only when level is above 0, and the
            // nickname takes the change-percent slot.
            if (TemporaryNum == 5) {
                if (int.Parse(monData["level"].ToString()) > 0) {
                    it.UpOrDown.transform.GetChild(0).GetComponent<Text>().text = monData["level"].ToString();
                    it.UpOrDown.gameObject.SetActive(true);
                }
                it.pingjia.gameObject.SetActive(true);
                it.pingjia.text = JhDataInfo.getMonPingJiaTxt(float.Parse(monData["pingJia"].ToString()));
                it.zhangfu.text = monData["nickName"].ToString();

                it.SellType.overrideSprite = SellTypeDiamond;
            } else {
                it.UpOrDown.gameObject.SetActive(false);
                it.zhangfu.text = "涨跌：" + monData["zhangfu"].ToString() + "%";
            }
            it.nameTxt.text = monData["name"].ToString();
            it.goumai.text = monData["price"].ToString();

            Image wuPinIcim = it.wupinIcon;
            string userMid = monData["userMid"].ToString();
            Sprite SP = JhUtils.getMonseterIcon(monData["mid"].ToString());
            wuPinIcim.overrideSprite = SP;
            if (monData["byColor"].ToString() != "0") {
                JhDataInfo.setByColor(monData["byColor"].ToString(), wuPinIcim);
            } else {
                wuPinIcim.material = null;
            }


            // Rows whose uid is "-2" overwrite that slot with a highlighted nickname.
            if (monData["uid"].ToString() == "-2") {
                it.zhangfu.text = "<size=24><color=#FFCD00FF>" + monData["nickName"] + "</color></size>";
            }


            // userMid is declared inside the loop, so each listener keeps its own row's value. It
            // stores the value for goGouMaiMonster, then asks SMI for that monster's details.
            it.bt.onClick.AddListener(() => {
                currentUserMid = userMid;
                SMI.getMonsterInfo(userMid);
            });
        }
        UM.setActiveForAnim(itemContent.gameObject,true);
    }

    /// <summary>
    /// Monster lists step back through nextPageMonster. Item pages are one-based and stop at 1.
    /// "gushu" re-slices cached data, and other types re-request through selectOk with the last
    /// type.
    /// </summary>
    public void LastPage() {
        if (currentShopType == "monster") {
            nextPageMonster(-1);
            return;
        }
        if (currentPage2 < 2) {
            return;
        } else {
            currentPage2--;
        }

        if (currentShopType == "gushu") {
            pgsSelectOk(TempLastClickType);
        } else {
            selectOk(TempLastClickType);
        }

    }

    /// <summary>
    /// Item pages stop at AllPage, which the last ShowPage call computed.
    /// </summary>
    public void NextPage() {
        if (currentShopType == "monster") {
            nextPageMonster(1);
            return;
        }
        if (currentPage2 >= AllPage) {
            return;
        } else {
            currentPage2++;
        }

        if (currentShopType == "gushu") {
            pgsSelectOk(TempLastClickType);
        } else {
            selectOk(TempLastClickType);
        }
    }

    /// <summary>
    /// Forward is refused when the server sent nex 0, and that also resets currentPage to 0.
    /// Backward clamps at 0, so -1 from page 0 becomes 0 and page 0 is requested again.
    /// </summary>
    void nextPageMonster(int p) {
        if (canNexMonPg == 0 && p > 0) {
            currentPage = 0;
            UM.messageRect.showMessage("已经没有更多了");
            return;
        }

        currentPage += p;
        if (currentPage < 0) {
            Debug.Log(currentPage + "---------------------------------");
            currentPage = 0;
        }
        monsterClick(currentPage);
    }




    /// <summary>
    /// One-based page of item categories, used by ShowPage.
    /// </summary>
    int currentPage2 = 1;
    int AllPage = 1;
    /// <summary>
    /// AllPage is the ceiling of Count/10, but 0 for an empty array. For example, 23 entries give 2
    /// + 1 = 3 pages, and page 3 starts at index 20 and copies 3 entries. The count check caps a
    /// page at ten, and a page past the end yields an empty array.
    /// </summary>
    public JsonData ShowPage(JsonData jsonDate) {
        AllPage = jsonDate.Count / 10;
        if (jsonDate.Count % 10 != 0) {
            if (jsonDate.Count != 0) {
                AllPage = AllPage+1;
            }
        }
       
        int count = 0;
        JsonData newData = new JsonData();
        // Typed as an array so the caller gets Count 0 even when nothing is added.
        newData.SetJsonType(JsonType.Array);
        for (int i = ((currentPage2 - 1) * 10); i < jsonDate.Count; i++)
        {
            if (count > 9)
                break;
            count++;
            newData.Add(jsonDate[i]);
        }
        return newData;

    }

    /// <summary>
    /// Entry point for category buttons: always starts at page 1.
    /// </summary>
    public void select(string type) {
        currentPage2 = 1;
        selectOk(type);
    }

    /// <summary>
    /// Rebuilds rows from the cached "gushu" array without a request. Only "gushu" rows get an icon
    /// here; other rows keep the prefab icon.
    /// </summary>
    void pgsSelectOk(string type)
    {
      if (lastJsonData == null)
          {
              Debug.LogError("e1");
            return;
         }

      JsonData jds = ShowPage(lastJsonData);
        for (int i = 0; i < itemContent.childCount; i++) {
            Destroy(itemContent.GetChild(i).gameObject);
        }
        ShowPageText.text = "第" + currentPage2 + "页";
        itemContent.gameObject.SetActive(false);
        for (int i = 0; i < jds.Count; i++) {
            JsonData wpData = jds[i];
            ShopItemData it = Instantiate(shopItem) as ShopItemData;
            it.transform.SetParent(itemContent, false);
            Text name = it.nameTxt;
            Text goumai = it.goumai;
            Text zhangfu = it.zhangfu;
            Image wuPinIcim = it.wupinIcon;

            string wpId = wpData["wpid"].ToString();
            string wddType = wpData["typeId"].ToString();
            string skils = wpData["skils"].ToString();
            Sprite spWuPin = JhUtils.getWuPiIcon(wpId);
            if (wddType == "gushu") {
                // skils is '|'-separated with the skill id in field 1, so it needs at least two
                // fields. "-1" means no skill and uses the 6001 item icon.
                string SkillId = skils.Split('|') [1];
                if (SkillId != "-1") {
                    wuPinIcim.overrideSprite = JhUtils.getSkillIcon(SkillId);
                } else {
                    wuPinIcim.overrideSprite = JhUtils.getWuPiIcon("6001", true);
                }
            }
            string des = wpData["description"].ToString();
            name.text = wpData["name"].ToString();
            int price = 0;
            // Diamond mode reads "zuanShi", and gold mode reads "price" and shows the change
            // percent. A string has no "C" currency format, so "3" becomes "3%".
            if (!isZuanshi) {
                price = int.Parse(wpData["price"].ToString());
                zhangfu.text = string.Format("{0:C}", wpData["zhangfu"].ToString() + "%");
            } else {
                price = int.Parse(wpData["zuanShi"].ToString());
            }
            goumai.text = price + string.Empty;
            // Resets the quantity to 1, keeps this row's price and change texts so
            // goumai_resultHandler can update them, fills the detail page and stores wpId as
            // currentId for goumai.
            it.bt.onClick.AddListener(() => {
                wpCountTxt.gameObject.SetActive(true);
                wpCountTxt.text = "1";
                currentGouMaiTxt = goumai;
                currentZhangfuTxt = zhangfu;

                itName.text = name.text;
                itPice.text = goumai.text;
                itDesc.text = des;

                if (wddType == "gushu") {
                    string SkillId = skils.Split('|') [1];
                    if (SkillId != "-1") {
                        itDesc.text += "\n【" + UserInfoJH.Skills[SkillId].race + "】<color=#00AAFFFF>" + UserInfoJH.Skills[SkillId].description + "</color>";
                    }
                }
                currentId = wpId;

                itImg.overrideSprite =spWuPin;
                infoPage.SetActive(true);
            });
        }
        UM.setActiveForAnim(itemContent.gameObject,true);
    }

    /// <summary>
    /// Stores the type for page turns and hides the claim, title, gold icon and race filter
    /// objects. "gushu" also sends gstype 7, the same id PGSaiXuan sends for its last option.
    /// </summary>
    void selectOk(string type) {
        TempLastClickType = type;
        if (type == "zuanshi") {
            TemporaryNum = 6;
        }
        UM.playBtClickAudio("click");
        canPaiMaiLqGm.SetActive(false);
        title2.SetActive(false);
        isJinBiIcon.SetActive(false);
        pgTitleShowObj.SetActive(false);

        currentShopType = type;
        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));

        if (type == "gushu")
        {
            wf.AddField("gstype", JHCodeUtil.Encrypt("7", AppGlobal.MMKey));
            pgTagTxt.text = "普通族";
        }

        http.resultHandler += hu_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.getShopList, wf);
    }

    public GameObject isJinBiIcon;
    public GameObject isZuanShiIcon;

    /// <summary>
    /// Quantity field read by goumai.
    /// </summary>
    public InputField wpCountTxt;
    /// <summary>
    /// Text objects of the last clicked row; goumai_resultHandler writes the new price and change
    /// into them.
    /// </summary>
    Text currentZhangfuTxt = null;
    Text currentGouMaiTxt = null;
    /// <summary>
    /// Shown when a purchase response's state is not "1".
    /// </summary>
    public GameObject chongZhiGm;
    /// <summary>
    /// Shared by selectOk and PGSaiXuan. It caches the full array only when currentShopType is
    /// already "gushu", and derives isZuanshi and the currency icon from currentShopType before
    /// building rows.
    /// </summary>
    private void hu_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }

        if (currentShopType == "gushu")
        {
            pgTitleShowObj.SetActive(true);

            lastJsonData = jd["data"];
        }


        isZuanShiIcon.SetActive(false);

        if (currentShopType == "zuanshi") {
            isZuanshi = true;
            isZuanShiIcon.SetActive(true);
        } else {
            isJinBiIcon.SetActive(true);
            isZuanshi = false;
        }

        for (int i = 0; i < itemContent.childCount; i++) {
            Destroy(itemContent.GetChild(i).gameObject);
        }
        ShowPageText.text = "第" + currentPage2 + "页";
        // Slices by currentPage2 and recomputes AllPage.
        JsonData jds = ShowPage(jd["data"]);
        itemContent.gameObject.SetActive(false);
        for (int i = 0; i < jds.Count; i++) {
            JsonData wpData = jds[i];
            ShopItemData it = Instantiate(shopItem) as ShopItemData;
            it.transform.SetParent(itemContent, false);
            Text name = it.nameTxt;
            Text goumai = it.goumai;
            Text zhangfu = it.zhangfu;
            Image wuPinIcim = it.wupinIcon;

            string wpId = wpData["wpid"].ToString();
            string wddType = wpData["typeId"].ToString();
            string skils = wpData["skils"].ToString();
            Sprite spWuPin = JhUtils.getWuPiIcon(wpId);
            if (wddType == "gushu") {
                string SkillId = skils.Split('|') [1];
                if (SkillId != "-1") {
                    wuPinIcim.overrideSprite = JhUtils.getSkillIcon(SkillId);
                } else {
                    wuPinIcim.overrideSprite = JhUtils.getWuPiIcon("6001", true);
                }
            } else {
                wuPinIcim.overrideSprite = spWuPin;
            }
            string des = wpData["description"].ToString();
            name.text = wpData["name"].ToString();


            // Diamond sprite only for the response requested by selectOk("zuanshi").
            if (TemporaryNum == 6) {
                it.SellType.overrideSprite = SellTypeDiamond;
            }

            int price = 0;
            if (!isZuanshi) {
                price = int.Parse(wpData["price"].ToString());
                zhangfu.text = string.Format("{0:C}", wpData["zhangfu"].ToString() + "%");
            } else {
                price = int.Parse(wpData["zuanShi"].ToString());
            }
            goumai.text = price + string.Empty;
            it.bt.onClick.AddListener(() => {
                wpCountTxt.gameObject.SetActive(true);
                wpCountTxt.text = "1";
                currentGouMaiTxt = goumai;
                currentZhangfuTxt = zhangfu;

                itName.text = name.text;
                itPice.text = goumai.text;
                itDesc.text = des;

            
                if (wddType == "gushu") {
                    string SkillId = skils.Split('|') [1];
                    if (SkillId != "-1") {
                        itDesc.text +="\n【"+UserInfoJH.Skills[SkillId].race+"】<color=#00AAFFFF>"+UserInfoJH.Skills[SkillId].description+"</color>";
                    }
                }




                // For "jiyin", the quantity field is hidden after being set to "1", so goumai buys
                // one. Every field after the first is a skill id; for example, "a|101|102" appends
                // the names of skills 101 and 102.
                if (wddType == "jiyin") {

                    wpCountTxt.gameObject.SetActive(false);
                    string[] _skils = skils.Split('|');
                    if (_skils.Length > 1)
                    {
                        string[] SkillIds = skils.Split('|');
                        itDesc.text += "\n<color=#B2B2B2FF>附带技能:</color><color=#00AAFFFF>\n";
                        for (int skillI = 1; skillI < _skils.Length; skillI++)
                        {
                            itDesc.text += "【" + UserInfoJH.Skills[SkillIds[skillI]].name + "】";
                        }
                        itDesc.text += "</color>";
                    }
                }
                currentId = wpId;

                itImg.overrideSprite = spWuPin;
                infoPage.SetActive(true);
            });
        }
        UM.setActiveForAnim(itemContent.gameObject,true);
        // Guide hooks check only the first row's typeId, require gold mode plus a player level or
        // adventure level and the flag, and clear the flag so each hook fires once per setting.
        if (jds.Count > 0 && jds[0]["typeId"].ToString() == "xibao" && !isZuanshi && AppGlobal.UM.maoxianLevel==10&&isSecendXiBao) { //新手登陆，点了第二个宝箱
            AppGlobal.UM.newPlayerGuide.ChoiceNormalXiBao();
            isSecendXiBao = false;
        }

        if (jds.Count > 0 && jds[0]["typeId"].ToString() == "gushu" && !isZuanshi && int.Parse(AppGlobal.UM.level.text) == 4 && isSecendXiBao) { //新手登陆，选了骨术
            AppGlobal.UM.newPlayerGuide.ShowPanGuPanel();
            isSecendXiBao = false;
        }


        // One-shot: the diamond sprite does not carry over to the next response.
        if (TemporaryNum == 6)
        {
            TemporaryNum = 0;
        }
    }

    /// <summary>
    /// A quantity that is not a number or is outside 1–100 shows a message and resets to "1". The
    /// endpoint depends on isZuanshi from the last loaded category, and currentId comes from the
    /// last row click.
    /// </summary>
    public void goumai() {
        int x = 1;
        try {
            x = int.Parse(wpCountTxt.text);
        }
        catch {
            UM.messageRect.showMessage("数量错误，应该在1-100");
            wpCountTxt.text = "1";
            return;
        }
        if (x > 100 || x < 1) {
            UM.messageRect.showMessage("数量错误，应该在1-100");
            wpCountTxt.text = "1";
            return;
        }

        infoPage.SetActive(false);
        

        string _url = ServerAction.gouMaiForJinBi;
        if (isZuanshi) {
            _url = ServerAction.gouMaiForZuanShi;
        }
        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("id", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));
        wf.AddField("gmCount", JHCodeUtil.Encrypt(x.ToString(), AppGlobal.MMKey));
        http.resultHandler += goumai_resultHandler;
        http.post(AppGlobal.SERVER_IP + _url, wf);

    }


    /// <summary>
    /// A state other than "1" shows the server message and the recharge panel. On success it adds
    /// the item and updates the currency. In gold mode it also writes the returned price and change
    /// into the last clicked row's texts.
    /// </summary>
    private void goumai_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        string state = jd["state"].ToString();
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (state != "1") {
            UM.setActiveForAnim(chongZhiGm, true, 0f, true, true);
            return;
        }

        JHDataTools.addUserWuPin(jd["wpInfo"]);

        UM.playAudio(UM.audioManager.b_god, false);
        if (isZuanshi) {
            UM.zuanShi.text = jd["zuanshi"].ToString();
            ShowDiamond.text = UM.zuanShi.text;
        } else {
            UM.jinBi.text = jd["jinbi"].ToString();
            ShowGold.text = UM.jinBi.text;
            string _zhang = jd["zhangfu"].ToString();

            int price = int.Parse(jd["price"].ToString());
            currentGouMaiTxt.text = price.ToString();
            currentZhangfuTxt.text = _zhang + "%";
        }
    }

    /// <summary>
    /// Opens a confirm dialog; confirming runs goGouMaiMonster.
    /// </summary>
    public void goumaiMon() {
        UM.dialogisOK.openDialog("确定执行该操作?", "购买", "取消", goGouMaiMonster);
    }
    /// <summary>
    /// Needs a monster row to have been clicked first. It sends the price currently shown in SMI as
    /// the offer.
    /// </summary>
    void goGouMaiMonster() {
        if (currentUserMid == null) {
            UM.messageRect.showMessage("操作错误");
            return;
        }
        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("userMid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        wf.AddField("newPrice", JHCodeUtil.Encrypt(SMI.currentPriceTxt.text, AppGlobal.MMKey));
        http.resultHandler += goumaiMonster_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.gouMaiMons, wf);
    }

    /// <summary>
    /// State "2" shows the message, updates diamonds and raises the offer to int(price × 1.1 + 1);
    /// for example, 200 becomes 221. State "1" adds the bought monster under its userMoId, closes
    /// the info view and reloads page 0.
    /// </summary>
    void goumaiMonster_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        string state = jd["state"].ToString();
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (state == "2") {
            UM.dialogisOK.openDialog(jd["msg"].ToString(), "确定", "取消");
            UM.zuanShi.text = (jd["zuanshi"].ToString());
            SMI.currentPriceTxt.text = ((int)(int.Parse(jd["price"].ToString()) * 1.1f + 1.0f)).ToString();
            SMI.moInfoZuanshiTxt.text = jd["price"].ToString();
        } else if (state == "1") {
            Monsters _mon = JHDataTools.getMonster(jd["mos"]);
            UserInfoJH.userMonsters.Add(_mon.userMoId, _mon);
            UM.zuanShi.text = jd["zuanshi"].ToString();
            SMI.mInfo.SetActive(false);
            monsterClick(0);
        }
    }




    public GameObject pgTitleShowObj;
    public GameObject pgSaiXuanObj;

    public Text pgTagTxt;

    /// <summary>
    /// Ids 0–7 set the race label. It resets to item page 1 and requests "gushu" with gstype id,
    /// and the response goes through hu_resultHandler.
    /// </summary>
    public void PGSaiXuan(int id)
    {
        pgSaiXuanObj.SetActive(false);
        switch (id)
        {
            case 0:
                pgTagTxt.text = "全种族";
                break;
            case 1:
                pgTagTxt.text = "娜迦";
                break;
            case 2:
                pgTagTxt.text = "精灵";
                break;
            case 3:
                pgTagTxt.text = "巨岩";
                break;
            case 4:
                pgTagTxt.text = "龙族";
                break;
            case 5:
                pgTagTxt.text = "兽族";
                break;
            case 6:
                pgTagTxt.text = "亡灵";
                break;
            case 7:
                pgTagTxt.text = "普通";
                break;
        }

        currentPage2 = 1;

        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("type", JHCodeUtil.Encrypt("gushu", AppGlobal.MMKey));
        wf.AddField("gstype", JHCodeUtil.Encrypt(id + string.Empty, AppGlobal.MMKey));

        http.resultHandler += hu_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.getShopList, wf);
    }





    //积分商城
    public void openJFShop() {

        // Loads the dialog prefab from Resources and parents it under the object found at
        // "Window/dialog".
        JiFenShop jfsr = Resources.Load<JiFenShop>("dialog/jiFenShop");
        JiFenShop _jfsr = Instantiate(jfsr) as JiFenShop;
        _jfsr.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        _jfsr.initShop();
    }



    //领取 派卖场怪物的回调
    public void lingQuPaiMaiMonsters() {
        // Posts an empty form; the server works out what can be claimed.
        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wf = new WWWForm();
        http.resultHandler += lingQuPaiMaiMonsters_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.lingQuPaiMaiMonsters, wf);
    }

    /// <summary>
    /// The claim button is hidden before state is checked, so it stays hidden even on failure;
    /// state "1" adds every monster in monsterArrs.
    /// </summary>
    void lingQuPaiMaiMonsters_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        canPaiMaiLqGm.SetActive(false);
        string state = jd["state"].ToString();
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (state == "1") {
            JsonData datas = jd["monsterArrs"];
            for (int i = 0; i < datas.Count; i++) {
                JHDataTools.addUsMonster(datas[i]);
            }
        }

    }
    /// <summary>
    /// Puts the listing dialog under this panel and gives it saiXuan as the callback for a filter
    /// type.
    /// </summary>
    public void chuShou() {
        ShopChuShouMon cs = Instantiate(Resources.Load<ShopChuShouMon>("dialog/chushouDG"));
        cs.transform.SetParent(transform, false);
        cs.init(saiXuan);
    }
}
