/*
 * Runs a warehouse screen with two stores, one for items and one for creatures, each split into
 * server-side pages. Up to five pages can be unlocked with diamonds. Opening a tab or page posts
 * the page and type to the server. The reply handler then sets currentType, restyles the page
 * buttons and rebuilds the store grid from the reply's "result" array. The item backpack grid is
 * built locally from UserInfoJH.userWupinList. Clicking a cell sets the shared currentId and opens
 * sDialog, whose confirm callback (storeThings or getThings) posts the transfer. That reply
 * rebuilds the store grid, patches the local item or creature dictionary and refreshes the
 * backpack page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;

/// <summary>
/// 仓库
/// </summary>
public class StoreHouse : MonoBehaviour {
		/// <summary>
		/// Prefab cloned for every item cell, in both the store grid and the backpack grid.
		/// </summary>
		public WuPinGmselect wupinItemGm;//物品存储单元
		/// <summary>
		/// Prefab cloned for each creature cell in the store grid.
		/// </summary>
		public CkswModel model;
		public Transform cangKuParent_sw;//仓库物品存储父物体
		public Transform cangKuParent_wp;//仓库物品存储父物体
		/// <summary>
		/// The item reply handler shows selectWP and selectBt2, and the creature handler shows
		/// selectSW and selectBt1, so each pair marks the active tab.
		/// </summary>
		public GameObject selectSW;
		public GameObject selectWP;
		public GameObject selectBt1;
		public GameObject selectBt2;

		public GameObject backpackObj;//背包按钮
		public Transform backPackParent_wp;//背包物品存储父物体

		public Sprite wupDefault;

		public Text pageText;
		public StoreDialog sDialog;
		public StoreMonsInfo monsInfo;
		/// <summary>
		/// Index 0 is the item tab and index 1 the creature tab; OnEnable caches their Image
		/// components, and the handlers enable one at a time.
		/// </summary>
		public Transform[] btnTrs;
		private Image wPBtImage;
		private Image monBtImage;

		/// <summary>
		/// initCangKuBtImage indexes entries 0 to 4, so this array needs at least five buttons.
		/// </summary>
		public Image[] cangKuBtImages;

	/// <summary>
	/// Count of backpack items whose guaiWuId is "0", recorded by initWuPinBackPack and used for
	/// the item page count.
	/// </summary>
	private int canWpCt;
		private CoMonSelectUI comSelectUI;

		/// <summary>
		/// Entry 0 is sent as the item type and entry 1 as the creature type; both are compared
		/// with currentType and with the reply's "type" field, and nextCK switches on the same
		/// literals.
		/// </summary>
		private string[] types = new string[] {"wupin", "monster"};

		/// <summary>
		/// Stays empty until the first successful store reply, so the first clickWP from OnEnable
		/// passes its guard.
		/// </summary>
		private string currentType = string.Empty;

		/// <summary>
		/// "-1" means nothing is selected; otherwise it holds a store ckid, a backpack uWpId or a
		/// creature id, whichever was clicked last, and is sent as "sid".
		/// </summary>
		private string currentId  = "-1";
		/// <summary>
		/// 1-based store page, sent with every store, take and list request.
		/// </summary>
		private int currentPage = 1; 
		/// <summary>
		/// Unlocked page count taken from the reply's "maxpage"; nextCK sends higher page numbers
		/// to the unlock flow, and 5 is treated as the cap.
		/// </summary>
		private int _maxckpage =  1;
		//背包的信息
		private int currentBackPackPage = 1;
		/// <summary>
		/// Backpack pages hold 20 entries, while the store grids show at most 16 cells.
		/// </summary>
		private int wpbackPackNum = 20;
		private int wpckNum = 16;
        private int swbackPackNum = 20;
        private int swckNum = 16;

	// Use this for initialization
	void OnEnable () {
		// The tab images are cached before clickWP because the reply handler toggles them.
		wPBtImage = btnTrs [0].GetComponent<Image>();
		monBtImage = btnTrs [1].GetComponent<Image>();
		clickWP ();
		// Both markers start hidden; the first successful reply shows the one for the loaded type.
		selectSW.SetActive (false);
		selectWP.SetActive (false);
	}

		/// <summary>
		/// 点击物品仓库
		/// </summary>
		public void clickWP () {
			// Clicking the tab already shown does nothing, so the page resets to 1 only on a real
			// switch.
			if(currentType == types[0])
				return;
			currentPage = 1;
			initWupin("1", types[0]);
		}
		
		/// <summary>
		/// 点击生物仓库
		/// </summary>
		public void clickMon () {
			if(currentType == types[1])
				return;
			currentPage = 1;
			initMon("1", types[1]);
		}

		/// <summary>
		/// Page count is a ceiling division: 45 items at 20 per page gives 45/20+1 = 3, 40 gives
		/// exactly 2, and 0 gives 0, which is raised to 1 so the label reads "(1/1)".
		/// </summary>
		private void reloadBack() {
			int num = 0;
			if(currentType == types[0]) {
				num = canWpCt % wpbackPackNum == 0 ? canWpCt / wpbackPackNum : canWpCt / wpbackPackNum + 1;
			} else {
				int count = getMonCount();
				num = count % swbackPackNum == 0 ? count / swbackPackNum : count / swbackPackNum + 1;
			}
			if(num <= 0)
				num = 1;
			pageText.text = "页码:(" + currentBackPackPage + "/" + num + ")";
		}

		/// <summary>
		/// 初始化仓库按钮图片
		/// </summary>
		/// <param name="maxBtNum">解锁的按钮数量 最大5</param>
		private void initCangKuBtImage(int maxBtNum, int currentBtNum = 1) {
			for (int i = 0; i < 5; i++) {
				if(i < maxBtNum) {
					cangKuBtImages[i].transform.Find("lock").gameObject.SetActive(false);
					if(i != currentBtNum - 1) {
						cangKuBtImages[i].rectTransform.DOScale(Vector3.one, 0.2f);//恢复原先大小
						cangKuBtImages[i].color = new Color(0.68f, 0.68f, 0.68f);
						cangKuBtImages[i].transform.Find("lock").GetComponent<Image>().color = new Color(0.68f, 0.68f, 0.68f);
					}
				} else {
					cangKuBtImages[i].transform.Find("lock").gameObject.SetActive(true);
					cangKuBtImages[i].rectTransform.DOScale(Vector3.one, 0.2f);//恢复原先大小
					cangKuBtImages[i].color = new Color(0.68f, 0.68f, 0.68f);
					cangKuBtImages[i].transform.Find("lock").GetComponent<Image>().color = new Color(0.68f, 0.68f, 0.68f);
				}
			}
			// The current button is always styled as selected after the loop, even when its index
			// is at or above maxBtNum.
			cangKuBtImages[currentBtNum - 1].transform.Find("lock").gameObject.SetActive(false);
			cangKuBtImages[currentBtNum - 1].rectTransform.DOScale(new Vector3(1.25f, 1.25f, 0), 0.2f);
			cangKuBtImages[currentBtNum - 1].color = new Color(1f, 1f, 1f);
			cangKuBtImages[currentBtNum - 1].transform.Find("lock").GetComponent<Image>().color = new Color(1f, 1f, 1f);
		}

		/// <summary>
		/// A new HttpUtil is made per request; the handler is attached before post, and each field
		/// passes through JHCodeUtil.Encrypt with AppGlobal.MMKey.
		/// </summary>
		private void initWupin(string page, string type) {
			AppGlobal.UM.loding.showLoding ();
			HttpUtil http = new HttpUtil();
			WWWForm form = new WWWForm();
			
			form.AddField("page", JHCodeUtil.Encrypt(page, AppGlobal.MMKey));
			form.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
			http.resultHandler += wupinCK_resultHandler;
			http.post(AppGlobal.SERVER_IP + ServerAction.wupinCK, form);
		}
		
		/// <summary>
		/// Loading is closed first so every exit path dismisses it; an error, null JSON or a state
		/// other than "1" returns before currentType changes, leaving the previous tab's state in
		/// place.
		/// </summary>
		private void wupinCK_resultHandler(WWW www, JsonData jd) {
			AppGlobal.UM.loding.closeLoding ();
			if (www.error != null) {
				AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
				return;
			}
			if(jd == null) {
				Debug.Log("json空的");
				return;
			}
			if(jd["state"].ToString() != "1") {
				AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
				return;
			}
			currentType = types[0];
			selectSW.SetActive (false);
			selectWP.SetActive (true);
			selectBt1.SetActive (false);
			selectBt2.SetActive (true);
			currentBackPackPage = 1;
			wPBtImage.enabled = true;
			monBtImage.enabled = false;
			// The unlocked count is re-read on each list reply, so the page buttons follow the
			// server.
			_maxckpage = JHJsonUtils.optionInt(jd, "maxpage");
			initCangKuBtImage(_maxckpage, currentPage);
			initWuPinCk (jd);
			initWuPinBackPack ();
			reloadBack();
		}
		//请求怪物列表
		private void initMon(string page, string type) {
			AppGlobal.UM.loding.showLoding ();
			HttpUtil http = new HttpUtil();
			WWWForm form = new WWWForm();
			
			form.AddField("page", JHCodeUtil.Encrypt(page, AppGlobal.MMKey));
			form.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
			http.resultHandler += monCK_resultHandler;
			http.post(AppGlobal.SERVER_IP + ServerAction.monCK, form);
		}
		
		/// <summary>
		/// Unlike the item reply, this one rebuilds no backpack grid; the page label comes from
		/// getMonCount.
		/// </summary>
		private void monCK_resultHandler(WWW www, JsonData jd) {
			AppGlobal.UM.loding.closeLoding ();
			if (www.error != null) {
				AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
				return;
			}
			if(jd == null) {
				Debug.Log("json空的");
				return;
			}
			if(jd["state"].ToString() != "1") {
				AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
				return;
			}
			currentType = types[1];
			selectSW.SetActive (true);
			selectWP.SetActive (false);
			selectBt1.SetActive (true);
			selectBt2.SetActive (false);
			currentBackPackPage = 1;
			wPBtImage.enabled = false;
			monBtImage.enabled = true;
			_maxckpage = JHJsonUtils.optionInt(jd, "maxpage");
			initCangKuBtImage(_maxckpage, currentPage);
			initMonCk (jd);
			reloadBack();
		}

		/// <summary>
		/// Both grids are emptied so a type switch leaves no stale cells; Unity's Destroy takes
		/// effect at the end of the frame, so the children still exist until then.
		/// </summary>
		private void clearCangKu() {
			foreach(Transform t in cangKuParent_sw) {
				Destroy(t.gameObject);
			}
			foreach(Transform t in cangKuParent_wp) {
				Destroy(t.gameObject);
			}
		}
		
		private void clearBackPack() {
			foreach(Transform t in backPackParent_wp) {
				Destroy(t.gameObject);
			}
		}
		
		//初始化物品仓库
		private void initWuPinCk(JsonData jd) {
			clearCangKu();
			JsonData workas = jd["result"];
			for(int i = 0; i < wpckNum; i++) {
				if(i < workas.Count) {
					WuPinGmselect gm = Instantiate(wupinItemGm) as WuPinGmselect;
					gm.usWpId = null;
					gm.transform.SetParent(cangKuParent_wp, false);
					gm.wpNum.gameObject.SetActive(false);
					JsonData workJd = workas[i];
					WupinData wpdata = JHDataTools.getWuPinObj(workJd);
					string id = workJd["ckid"].ToString();
					string wpid = workJd["wupinId"].ToString();
					string name = workJd["name"].ToString();
					// The text is the description and the attribute text joined by "|\n".
					string des = workJd["description"].ToString() + "|\n"
						+ JHDataTools.getZhuangBeiShuXing(wpdata, true);
					// For items of this type, skils is split on '|' and its second part read as a
					// skill id, e.g. "a|12" gives "12"; "-1" adds nothing, and any other id
					// appends that skill's race and description.
					if(wpdata.type == "盘古石") {
						string skillId = wpdata.skils.Split('|')[1];
						if(skillId != "-1") {
							des += "(" + UserInfoJH.Skills[skillId].race + ")\n" + UserInfoJH.Skills[skillId].description;
						}
					}
					string grade = JhDataInfo.getZhuangBeiPinJi(wpdata.wpLevel);
					string type = "类型:" + wpdata.type;
					string gold = string.Empty;
					string goumaijg = workJd["gouMaiGod"].ToString();
					// A purchase price of "0" is shown as "-".
					if(goumaijg == "0") {
						gold = "购价:-";	
					} else {
						gold = "购价:" + goumaijg;
					}
					int ct = JHJsonUtils.optionInt(workJd, "count");
					gm.usWpId = id;
					gm.transform.Find ("img").GetComponent<Image> ().overrideSprite = JhUtils.getWuPiIcon (wpid,false);
					gm.wpName.gameObject.SetActive(true);
					gm.wpName.text = name;
					// show is true for a count of 1 or more and is passed to the dialog, which
					// gets the flag only when count exceeds 1 in readyToStore.
					bool show = false;
					if(ct >= 1) {
					    gm.wpNum.gameObject.SetActive(true);
						show = true;
					}
					gm.wpNum.text = "x" + ct.ToString(); //显示物品个数
					Button gmbutton = gm.GetComponent<Button>();
					
					// id, wpid and the other texts are declared inside the loop body, so each
					// listener captures its own cell's values; the click selects the cell and
					// opens the take dialog.
					gmbutton.onClick.AddListener(() => {
						currentId = id;
						ChangeWPCKSelect(gm.selected.gameObject);
						getThingsFromCK(wpid, name, des, grade, type, gold, show,null);
					});
				}
			}
		}

		//初始化物品背包
		private void initWuPinBackPack() {
			clearBackPack();
			int indexed = 0;
			int indexMin = wpbackPackNum * (currentBackPackPage - 1);
			int indexMax = wpbackPackNum * currentBackPackPage;

			foreach(WupinData wp in UserInfoJH.userWupinList.Values) {
				if(wp.guaiWuId != "0") continue;
				if(indexed < indexMax && indexed >= indexMin) {
					WuPinGmselect gm = Instantiate(wupinItemGm) as WuPinGmselect;
					gm.usWpId = null;
					gm.transform.SetParent(backPackParent_wp, false);
					gm.wpNum.gameObject.SetActive(false);
					WuPinGmselect gmslet = gm.GetComponent<WuPinGmselect>();
					gmslet.usWpId = wp.uWpId;
					gmslet.transform.Find("img").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon (wp.wpId,false);
					gmslet.wpName.text = wp.name;
					gmslet.wpName.gameObject.SetActive(true);
					if(wp.count >= 1) {
						gmslet.wpNum.text = "x" + wp.count.ToString();
						gmslet.wpNum.gameObject.SetActive(true);
					}
					
					Button gmbutton = gmslet.GetComponent<Button>();
					
					// The click stores the item's uWpId in currentId, and readyToStore then looks
					// it up in userWupinList.
					gmbutton.onClick.AddListener(() => {
						ChangeWPBackPackSelect(gmslet.selected.gameObject);
						currentId = gmslet.usWpId;
						readyToStore();
					});
				}
				indexed++;
			}
			// After the loop, indexed equals the total number of kept entries, which the page math
			// needs.
			canWpCt = indexed;
			reloadBack();
		}
		
		//初始化怪物仓库
		private void initMonCk(JsonData jd) {
			clearCangKu();
			JsonData mons = jd["result"];
			for(int i = 0; i < swckNum; i++) {
				if(i < mons.Count) {
					CkswModel gm = Instantiate(model) as CkswModel;
					gm.transform.SetParent(cangKuParent_sw, false);
					JsonData monJd = mons[i];
					// The reply entry itself is modified before JHDataTools.getMonster reads it,
					// so mon is built with "id" set to "0".
					monJd["id"] = "0";
					Monsters mon = JHDataTools.getMonster(monJd);
					
					string id = monJd["ckid"].ToString();
					string name=monJd["name"].ToString();
					int level = JHJsonUtils.optionInt(monJd, "level");
					string mid=monJd["mid"].ToString();
					gm.moName.text=name;
					gm.lv.text= "Lv." + level;
					gm.head.sprite=JhUtils.getMonseterIcon(mid);
					gm.model.SetActive(true);
					// float.Parse throws if pingJia is not numeric and uses the current culture.
					gm.moPinZhi.text= "评分:" + float.Parse( monJd["pingJia"].ToString());
					// A creature whose isBY is "1" gets its head tinted through setByColor;
					// otherwise the material is cleared to the default.
					if(mon.isBY=="1"){
						JhDataInfo.setByColor(mon.byColor, gm.head);
					}else{
						gm.head.material=null;
					}
					
					// The click stores the ckid and opens monsInfo with getThings as the take
					// callback.
					gm.modelButtn.onClick.AddListener(() => {
						currentId = id;
						monsInfo.showMonsInfo(mon, getThings);
						ChangeSWCKSelect(gm.gameObject);
					});
				}
			}
		}

		/// <summary>
		/// 跳转到下一个仓库
		/// </summary>
		/// <param name="cangKuNum">Cang ku number.</param>
		public void nextCK(int cangKuNum) {
			if(cangKuNum > _maxckpage) {
				cangkushengji();
				return;
			}
			if(currentPage == cangKuNum)
				return;
			currentPage = cangKuNum;
			// An empty currentType matches no case and sends nothing.
			switch(currentType) {
				case "wupin":
					initWupin(currentPage.ToString(), currentType);
					break;
				case "monster":
					initMon(currentPage.ToString(), currentType);
					break;
			}
		}

		//下一页背包
		public void nextBackPack() {
			int max = 0;
			if(currentType == types[0]) {
				max = canWpCt % wpbackPackNum == 0 ? canWpCt / wpbackPackNum : canWpCt / wpbackPackNum + 1;
			} else {
				int count = getMonCount();
				max = count % swbackPackNum == 0 ? count / swbackPackNum : count / swbackPackNum + 1;
			}
			currentBackPackPage ++;
			if(currentBackPackPage > max) {
				currentBackPackPage = max;
				AppGlobal.UM.messageRect.showMessage("已经是背包最后一页了!");
				return;
			}
			pageText.text = "页码:(" + currentBackPackPage + "/" + max + ")";
			if(currentType == types[0]) {
				initWuPinBackPack();
			}
		}
		
		/// <summary>
		/// Counts creatures whose pkPostion is 0 or less; creatures with a positive position are
		/// left out of the page math.
		/// </summary>
		private int getMonCount() {
			int index = 0;
			foreach(Monsters mon in UserInfoJH.userMonsters.Values) {
					if(mon.pkPostion > 0) continue;
					index++;
			}
			return index;
		}

		//上一页背包
		public void lastBackPack() {
			//页码计算
			int max = 0;
			if(currentType == types[0]) {
				max = canWpCt % wpbackPackNum == 0 ? canWpCt / wpbackPackNum : canWpCt / wpbackPackNum + 1;
			} else {
				int count = getMonCount();
				max = count % swbackPackNum == 0 ? count / swbackPackNum : count / swbackPackNum + 1;
			}

			currentBackPackPage --;
			if(currentBackPackPage < 1) {
				currentBackPackPage = 1;
				AppGlobal.UM.messageRect.showMessage("已经是背包第一页了!");
				return;
			}
			pageText.text = "页码:(" + currentBackPackPage + "/" + max + ")";
			if(currentType == types[0]) {
				initWuPinBackPack();
			}
		}

		/// <summary>
		/// Called after a transfer with the reply's type and clamps the page into 1..max. canWpCt
		/// still holds the last rebuild's count here; initWuPinBackPack recounts it and reloadBack
		/// rewrites the label.
		/// </summary>
		public void updateBackPackWithPage(string type) {
			//页码计算
			int max = 0;
			if(type == types[0]) {
				max = canWpCt % wpbackPackNum == 0 ? canWpCt / wpbackPackNum : canWpCt / wpbackPackNum + 1;
			} else {
				int count = getMonCount();

				max = count % swbackPackNum == 0 ? count / swbackPackNum : count / swbackPackNum + 1;
			}
            if(max < 1)
                max = 1;
			if(currentBackPackPage > max)
				currentBackPackPage = max;
			if(currentBackPackPage < 1)
				currentBackPackPage = 1;

			pageText.text = "页码:(" + currentBackPackPage + "/" + max + ")";
			if(type == types[0]) {
				initWuPinBackPack();
			}
		}
		
		//退出仓库
		public void exitCK () {
			Destroy (gameObject);
		}

		//到背包打开
		public void ToBackPack () {
			AppGlobal.UM.showGmScritp.showGM (GameObject.Find ("Window/dialog/backpacks").gameObject);
			Destroy (gameObject);
		}

		/// <summary>
		/// 进行存储物品准备
		/// </summary>
		public void readyToStore() {
			if(currentId == "-1") {
				AppGlobal.UM.messageRect.showMessage("对不起,请先选择要存储的物品!");
				return;
			}
			string mid = "0";
			string name = string.Empty;
			string des = string.Empty;
			string grade = string.Empty;
			string type = string.Empty;
			string gold = string.Empty;
			bool show = false;
			Monsters mon = null;
			if(currentType == types[0]) {
				if(!UserInfoJH.userWupinList.ContainsKey(currentId)) {
					AppGlobal.UM.messageRect.showMessage("对不起,你选中的物品不存在!");
					return;
				}
				WupinData wp;
				UserInfoJH.userWupinList.TryGetValue(currentId, out wp);
				
				mid = wp.wpId;
				name = wp.name;
				des = wp.description + "|\n"
					+ JHDataTools.getZhuangBeiShuXing(wp, true);
				if(wp.type == "盘古石") {
					string skillId = wp.skils.Split('|')[1];
					if(skillId != "-1") {
						des += "(" + UserInfoJH.Skills[skillId].race + ")\n" + UserInfoJH.Skills[skillId].description;
					}
				}

				grade = JhDataInfo.getZhuangBeiPinJi(wp.wpLevel);
				type = "类型:" + wp.type;
				gold = string.Empty;
				if(wp.gouMaiGod == 0) {
					gold = "购价:-";	
				} else {
					gold = "购价:" + wp.gouMaiGod.ToString();
				}
				if(wp.count > 1)
					show = true;
			} else {
				if(!UserInfoJH.userMonsters.ContainsKey(currentId)) {
					AppGlobal.UM.messageRect.showMessage("对不起,你选中的生物不存在!");
					return;
				}
				UserInfoJH.userMonsters.TryGetValue(currentId, out mon);
				
				mid = mon.mid;
				name = mon.name;
			}
			sDialog.openDialog(mid, name, des, grade, type, gold, "存入", "取消", show, currentType, mon, storeThings, null);
		}
		
		//存储物品
		private void storeThings(string count = "1") {
			//进行数量判断
			if(int.Parse(count) <= 0) {
				AppGlobal.UM.messageRect.showMessage("存储数量必须大于0!");
				return;
			}
			if(currentType == types[0]) {
				WupinData wp = UserInfoJH.userWupinList[currentId];
				if(wp.count != 0 && int.Parse(count) > wp.count) {
					AppGlobal.UM.messageRect.showMessage("存储数量不能大于拥有数量");
					return;
				}
			}
			AppGlobal.UM.loding.showLoding ();
			HttpUtil http = new HttpUtil();
			WWWForm form = new WWWForm();
			
			// The reply's "result" rebuilds the store grid, so the current page is sent along with
			// the selection.
			form.AddField("page", JHCodeUtil.Encrypt(currentPage.ToString(), AppGlobal.MMKey));
			form.AddField("sid", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));
			form.AddField("type", JHCodeUtil.Encrypt(currentType, AppGlobal.MMKey));
			form.AddField("count", JHCodeUtil.Encrypt(count, AppGlobal.MMKey));
			http.resultHandler += storeThings_resultHandler;
			http.post(AppGlobal.SERVER_IP + ServerAction.storeThings, form);
		}
		
		/// <summary>
		/// The message is shown for every state. On "1", the reply's type picks which grid to
		/// rebuild and which dictionary to patch; on "2", the unlock prompt opens while fewer than
		/// 5 pages are unlocked.
		/// </summary>
		private void storeThings_resultHandler(WWW www, JsonData jd) {
			AppGlobal.UM.loding.closeLoding ();
			if (www.error != null) {
				AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
				return;
			}
			if(jd == null) {
				Debug.Log("json空的");
				return;
			}
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			if(jd["state"].ToString() == "1") {
				string type = jd["type"].ToString();
				if(type == types[0]) {
					initWuPinCk(jd);

				int needCount = JHJsonUtils.optionInt(jd, "needCount");
				// The entry is read by currentId, so the selection must not change between request
				// and reply. If needCount reaches the owned count (e.g. 5 of 5) the entry is
				// removed; otherwise owned 5 and needCount 2 leave 3.
				WupinData w=	UserInfoJH.userWupinList[currentId];
				if(needCount >= w.count){
					UserInfoJH.userWupinList.Remove(currentId);
				}else {
					w.count = w.count-needCount;
					UserInfoJH.userWupinList[currentId] = w;
				}
				} else {
					initMonCk(jd);                     
					UserInfoJH.userMonsters.Remove(currentId);
				}
				updateBackPackWithPage(type);
			} else if(jd["state"].ToString() == "2") {
				if(_maxckpage < 5)
				cangkushengji();                                 //仓库升级要跳转过去
			}
		}
		
		//选择物品。查看信息 并返回 回调函数
		public void getThingsFromCK(string id, string name, string des, string grade, string type, string gold, bool show,Monsters m) {
			if(currentId == "-1") {
				AppGlobal.UM.messageRect.showMessage("对不起,请先选择要取出的物品!");
				return;
			}
			sDialog.openDialog(id, name, des, grade, type, gold, "取出", "取消", show, currentType, m, getThings, null);
		}
		
		//取出物品仓库的物品
		private void getThings(string count = "1") {
			if(int.Parse(count) <= 0) {
				AppGlobal.UM.messageRect.showMessage("提取数量必须大于0!");
				return;
			}
			AppGlobal.UM.loding.showLoding ();
			HttpUtil http = new HttpUtil();
			WWWForm form = new WWWForm();
			
			form.AddField("page", JHCodeUtil.Encrypt(currentPage.ToString(), AppGlobal.MMKey));
			form.AddField("sid", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));
			form.AddField("type", JHCodeUtil.Encrypt(currentType, AppGlobal.MMKey));
			form.AddField("count", JHCodeUtil.Encrypt(count, AppGlobal.MMKey));
			http.resultHandler += getThings_resultHandler;
			http.post(AppGlobal.SERVER_IP + ServerAction.getStoreThings, form);
		}
		
		/// <summary>
		/// On success, items in "data" are merged through addUserWuPins, and a creature is added
		/// keyed by userMoId, where Dictionary.Add throws if that key already exists.
		/// </summary>
		private void getThings_resultHandler(WWW www, JsonData jd) {
			AppGlobal.UM.loding.closeLoding ();
			if (www.error != null) {
				AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
				return;
			}
			if(jd == null) {
				Debug.Log("json空的");
				return;
			}
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			if(jd["state"].ToString() == "1") {
				string type = jd["type"].ToString();
				if(type == types[0]) {
					initWuPinCk(jd);
					JsonData data = jd["data"];
					JHDataTools.addUserWuPins(data);
				} else {
					initMonCk(jd);
					JsonData monData = jd["data"];
					Monsters mon = JHDataTools.getMonster(monData);
					UserInfoJH.userMonsters.Add(mon.userMoId, mon);
				}
				updateBackPackWithPage(type);
			}
		}
		
		/// <summary>
		/// Clears the selection back to the "-1" sentinel that readyToStore and getThingsFromCK
		/// reject.
		/// </summary>
		private void closeEff() {
			currentId = "-1";
		}

		/// <summary>
		/// 解锁下一个仓库
		/// </summary>
		public void cangkushengji () {
			if(_maxckpage >= 5) {
				AppGlobal.UM.messageRect.showMessage("你已经解锁了所有仓库，无法再进行解锁");
				return;
			}
			int zuanshi =  int.Parse(AppGlobal.UM.zuanShi.text);
			int needZuanShi =  (_maxckpage - 1) * 100 + 100; //需要钻石
			if(needZuanShi > zuanshi) {
				AppGlobal.UM.messageRect.showMessage("对不起，解锁仓库需要" + needZuanShi + "钻石！");
				return;
			}
			AppGlobal.UM.dialogisOK.openDialog("是否花费" + needZuanShi + "钻石解锁下一个" + (currentType == types[0] ? "<color=yellow>物品</color>" : "<color=yellow>生物</color>") + "仓库"
			                                   , "确定", "取消", () => {
				if(currentType == types[0]) {
					wpCkSj();
				} else {
					swCkSj();
				}
			}, null);
		}

		/// <summary>
		/// Posts an empty form; the server decides which page to unlock.
		/// </summary>
		private void wpCkSj () {
			AppGlobal.UM.loding.showLoding ();
			HttpUtil http = new HttpUtil();
			WWWForm form = new WWWForm();

			http.resultHandler += wpCangKuShengJi_resultHandler;
			http.post(AppGlobal.SERVER_IP + ServerAction.wpCkSj, form);
		}
		
		/// <summary>
		/// On success, the new count redraws the buttons with the current page kept, and the
		/// diamond label takes the reply's value.
		/// </summary>
		private void wpCangKuShengJi_resultHandler(WWW www, JsonData jd) {
			AppGlobal.UM.loding.closeLoding ();
			if (www.error != null) {
				AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
				return;
			}
			if(jd == null) {
				Debug.Log("json空的");
				return;
			}
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			if(jd["state"].ToString() == "1") {
				_maxckpage = JHJsonUtils.optionInt(jd, "maxpage");
				initCangKuBtImage(_maxckpage, currentPage);
				AppGlobal.UM.zuanShi.text = JHJsonUtils.optionString(jd, "zuanshi");
			}
		}

		private void swCkSj () {
			AppGlobal.UM.loding.showLoding ();
			HttpUtil http = new HttpUtil();
			WWWForm form = new WWWForm();
			
			http.resultHandler += swCangKuShengJi_resultHandler;
			http.post(AppGlobal.SERVER_IP + ServerAction.swCkSj, form);
		}
		
		/// <summary>
		/// Same flow as the item unlock reply, applied after a creature unlock.
		/// </summary>
		private void swCangKuShengJi_resultHandler(WWW www, JsonData jd) {
			AppGlobal.UM.loding.closeLoding ();
			if (www.error != null) {
				AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
				return;
			}
			if(jd == null) {
				Debug.Log("json空的");
				return;
			}
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			if(jd["state"].ToString() == "1") {
				_maxckpage = JHJsonUtils.optionInt(jd, "maxpage");
				initCangKuBtImage(_maxckpage, currentPage);
				AppGlobal.UM.zuanShi.text = JHJsonUtils.optionString(jd, "zuanshi");
			}
		}
		
		//仓库物品选中状态
		public void ChangeWPCKSelect(GameObject obj) {
			for(int i = 0; i < cangKuParent_wp.childCount; i++) {
				cangKuParent_wp.GetChild(i).GetComponent<WuPinGmselect>().selected.gameObject.SetActive(false);
			}
			obj.SetActive(true);
		}
		
		//背包物品选中状态
		public void ChangeWPBackPackSelect(GameObject obj) {
			for(int i = 0; i < backPackParent_wp.childCount; i++) {
				backPackParent_wp.GetChild(i).GetComponent<WuPinGmselect>().selected.gameObject.SetActive(false);
			}
			obj.SetActive(true);
		}
		
		//怪物仓库选中状态
		public void ChangeSWCKSelect(GameObject obj) {
			for(int i = 0; i < cangKuParent_sw.childCount; i++) {
				cangKuParent_sw.GetChild(i).Find("select").gameObject.SetActive(false);
			}
			obj.transform.Find("select").gameObject.SetActive(true);
		}

		//选择要存入的生物
		public void showChoose() {
			comSelectUI = Instantiate (Resources.Load<CoMonSelectUI> ("dialog/selectMo")) as CoMonSelectUI;
			comSelectUI.transform.SetParent (transform, false);
			comSelectUI.showComSelectUI (ConfrimMos, null, "存入生物", "-1");
		}

		//存入生物
		public void ConfrimMos(string id) {
			currentId = id;
			storeThings("1");
			comSelectUI.noClick();
		}
    }
