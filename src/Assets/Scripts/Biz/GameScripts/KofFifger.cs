/*
 * Runs a three-slot team-battle screen whose slots are filled from the player's owned monsters. On
 * enable it loads the saved lineup and remaining attempts from the server. A slot is filled in
 * four steps: the player taps it, picks a monster, confirms, and the server accepts it. Matching
 * then starts a reload loop that polls the server every two seconds and drives fights through a
 * countdown. The slot map `kofFighers` (slot 1..3 to monster id), the selection state
 * `currentP`/`currentUserMid` and the `isRelod` flag are shared by all these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class KofFifger : MonoBehaviour
{
	/// <summary>
	/// Caches the panels and labels used later, and gives every room model an endless vertical yoyo
	/// scale with its own random 0.6–1.2 s duration, so the models move out of step. Saves the
	/// original parent of `showUI` so `closeShowUI` can put it back after a fight has moved it.
	/// </summary>
	private void Awake()
	{
		leftPanel = this.showUI.transform.Find("LeftPanel");
		rightPanel = this.showUI.transform.Find("RightPanel");
		leftCurrent = leftPanel.Find("LeftCurrent");
		rightCurrent = rightPanel.Find("RightCurrent");
		remainingNumber = base.transform.Find("title/RemainingNumber").GetComponent<Text>();
		pingBiBtnText = pingBiBtn.transform.Find("Text").GetComponent<Text>();
		for (int i = 0; i < RoomContent.childCount; i++)
		{
			RectTransform model = RoomContent.GetChild(i).Find("model").GetComponent<RectTransform>();
			float duration = UnityEngine.Random.Range(0.6f, 1.2f);
			model.DOScaleY(0.98f, duration).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		}
		parent = showUI.transform.parent;
	}

	private void OnEnable()
	{
		getKofInfo();
		AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_huodong, 0.5f);
	}

	private void getKofInfo()
	{
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		httpUtil.resultHandler += new HttpUtil.ResultEvent(getKofInfo_resultHandler);
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getKofInfo, wWWForm, false);
	}

	/// <summary>
	/// State "0" stops here, while state "2" shows its message and still goes on to load the
	/// lineup.
	/// </summary>
	private void getKofInfo_resultHandler(WWW www, JsonData jd)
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
		if (jd["state"].ToString() == "0")
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		if (jd["state"].ToString() == "2")
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		}
		// Entry i of `playerMonids` is slot i+1; "0" marks an empty slot and is skipped. For
		// example, ["12","0","7"] fills slots 1 and 3.
		JsonData playerMonids = jd["playerMonids"];
		if (playerMonids.Count > 0)
		{
			for (int i = 0; i < playerMonids.Count; i++)
			{
				string playerMonid = playerMonids[i].ToString();
				if (!playerMonid.Equals("0"))
				{
					int pos = i + 1;
					this.kofFighers[pos] = playerMonid;
				}
			}
		}
		updateUIByPos();
		// Attempts left are 5 minus failures and `jlCount`; for example, failCount 2 and jlCount 1
		// shows 2.
		remainingNumber.text = "剩余挑战次数:" + (5 - (JHJsonUtils.optionInt(jd, "failCount") + JHJsonUtils.optionInt(jd, "jlCount")));
	}

	/// <summary>
	/// Records the tapped slot in `currentP` and clears any earlier pick before opening the
	/// selector.
	/// </summary>
	public void modelClick(int index)
	{
		currentUserMid = "-1";
		currentP = index;
		showChoose();
	}

	public void showChoose()
	{
		currentUserMid = "-1";
		comSelectUI = UnityEngine.Object.Instantiate<CoMonSelectUI>(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
		this.comSelectUI.transform.SetParent(base.transform, false);
		this.comSelectUI.showComSelectUI(new CoMonSelectUI.coMonSelcttOk(SelectMonOk), delegate()
		{
			modelSelectClose();
		}, "选择生物", "-1");
	}

	public void modelSelectClose()
	{
		currentUserMid = "-1";
	}

	public void SelectMonOk(string id)
	{
		currentUserMid = id;
		if (this.currentUserMid == "-1")
		{
			AppGlobal.UM.messageRect.showMessage("您还未选择出战生物！");
			return;
		}
		// The server is only called after the player confirms the dialog.
		AppGlobal.UM.dialogisOK.openDialog("上阵后今日内该位置不能更换生物，确定上阵该生物？", "确定", "取消", delegate()
		{
			enterSelect(id);
		}, null);
	}

	/// <summary>
	/// Requires a slot in 1..3 that is still empty, and a monster not already placed in another
	/// slot.
	/// </summary>
	public void enterSelect(string id)
	{
		if (currentP <= 0 || currentP > 3)
		{
			AppGlobal.UM.messageRect.showMessage("位置异常！");
			return;
		}
		if (this.kofFighers.ContainsKey(this.currentP))
		{
			AppGlobal.UM.messageRect.showMessage("上阵完毕后不能更换生物，每日零点重置阵容");
			return;
		}
		if (this.kofFighers.ContainsValue(this.currentUserMid))
		{
			AppGlobal.UM.messageRect.showMessage("该生物已经出战!");
			return;
		}
		Monsters monsters = UserInfoJH.userMonsters[this.currentUserMid];
		// The required player level is half the monster level, rounded up by integer division:
		// level 7 needs 4, and level 8 also needs 4.
		int needLevel = (monsters.level + 1) / 2;
		if (needLevel > int.Parse(AppGlobal.UM.level.text))
		{
			AppGlobal.UM.messageRect.showMessage("生物等级太高，你食物链无法驾驭，请先去提升自己，需要食物链等级：" + needLevel);
			return;
		}
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		httpUtil.resultHandler += new HttpUtil.ResultEvent(battle_resultHandler);
		wWWForm.AddField("p", JHCodeUtil.Encrypt(this.currentP.ToString(), AppGlobal.MMKey));
		wWWForm.AddField("mid", JHCodeUtil.Encrypt(this.currentUserMid, AppGlobal.MMKey));
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.kofBattle, wWWForm, false);
	}

	private void battle_resultHandler(WWW www, JsonData jd)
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
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		if (jd["state"].ToString() == "0")
		{
			return;
		}
		// The slot is stored only after the server accepts, so a rejected request leaves the
		// lineup unchanged.
		kofFighers[currentP] = currentUserMid;
		comSelectUI.noClick();
		updateUIByPos();
	}

	/// <summary>
	/// Resets every room child to the placeholder first, then fills slot j into child j-1 for each
	/// slot whose monster is found among the owned monsters. A slot whose id is not owned stays as
	/// the placeholder.
	/// </summary>
	private void updateUIByPos()
	{
		for (int i = 0; i < RoomContent.childCount; i++)
		{
			RoomContent.GetChild(i).Find("name").GetComponent<Text>().text = "空缺";
			RoomContent.GetChild(i).Find("model").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
			RoomContent.GetChild(i).Find("Shadow").gameObject.SetActive(false);
		}
		for (int j = 1; j <= 3; j++)
		{
			if (kofFighers.ContainsKey(j))
			{
				string userMid = string.Empty;
				kofFighers.TryGetValue(j, out userMid);
				if (UserInfoJH.userMonsters.ContainsKey(userMid))
				{
					Monsters monsters = UserInfoJH.userMonsters[userMid];
					Transform child = RoomContent.GetChild(j - 1);
					child.transform.Find("title").gameObject.SetActive(false);
					Image model = child.Find("model").GetComponent<Image>();
					model.overrideSprite = JhUtils.getMonseterModel(monsters.mid);
					model.SetNativeSize();
					model.rectTransform.sizeDelta = new Vector2(model.rectTransform.sizeDelta.x, model.rectTransform.sizeDelta.y);
					RectTransform shadow = child.Find("Shadow").GetComponent<RectTransform>();
					shadow.gameObject.SetActive(true);
					// The shadow is 70% of the model's native width at a fixed height of 35; for
					// example, a 200-wide model gets a 140×35 shadow.
					shadow.sizeDelta = new Vector2(model.rectTransform.sizeDelta.x * 0.7f, 35f);
					if (monsters.isBY == "1")
					{
						JhDataInfo.setByColor(monsters.byColor, model);
					}
					else
					{
						model.material = null;
					}
					child.transform.Find("name").GetComponent<Text>().text = string.Concat(new object[]
					{
						"<size=35>[",
						monsters.level,
						"]</size><size=32>",
						monsters.name,
						"</size>"
					});
				}
			}
		}
	}

	public void tuiChu()
	{
		AppGlobal.UM.destroyGm(base.gameObject);
		AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 0.5f);
	}

	public void ClickMatch()
	{
		startMatch();
	}

	/// <summary>
	/// Matching needs at least one filled slot. A successful reply fills the icons and then starts
	/// polling through `goReload`.
	/// </summary>
	private void startMatch()
	{
		if (kofFighers.Count < 1)
		{
			AppGlobal.UM.messageRect.showMessage("至少需要上阵1个生物才能开始匹配!");
			return;
		}
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		httpUtil.resultHandler += new HttpUtil.ResultEvent(match_resultHandler);
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.startKoftMatch, wWWForm, false);
	}

	private void match_resultHandler(WWW www, JsonData jd)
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
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		if (jd["state"].ToString() == "0")
		{
			return;
		}
		updateShowUI(jd);
		goReload();
	}

	/// <summary>
	/// Merges the server's lineup into `kofFighers` with the same i+1 slot rule, then sets the left
	/// icons from owned monster data and the right icons from the opponent data.
	/// </summary>
	private void updateShowUI(JsonData jd)
	{
		JsonData playerMonids = jd["playerMonids"];
		if (playerMonids.Count > 0)
		{
			for (int i = 0; i < playerMonids.Count; i++)
			{
				string playerMonid = playerMonids[i].ToString();
				int pos = i + 1;
				if (playerMonid != "0")
				{
					this.kofFighers[pos] = playerMonid;
				}
			}
		}
		for (int j = 1; j <= 3; j++)
		{
			if (kofFighers.ContainsKey(j))
			{
				leftImgs[j - 1].overrideSprite = JhUtils.getMonseterIcon(UserInfoJH.userMonsters[this.kofFighers[j]].mid);
			}
			else
			{
				leftImgs[j - 1].overrideSprite = AppGlobal.UM.defaultSkIcon;
			}
		}
		updateRightData(jd);
	}

	/// <summary>
	/// `monIds` gives the opponent's slot order and `imgs` maps each id to a model id. Slot i+1
	/// gets the model of the first `imgs` entry whose id matches, and "0" ids leave the slot on the
	/// default icon.
	/// </summary>
	private void updateRightData(JsonData jd)
	{
		this.fightImgDatas.Clear();
		JsonData imgs = jd["imgs"];
		JsonData monIds = jd["monIds"];
		for (int i = 0; i < monIds.Count; i++)
		{
			string monId = monIds[i].ToString();
			for (int j = 0; j < imgs.Count; j++)
			{
				string id = imgs[j]["id"].ToString();
				string mid = imgs[j]["mid"].ToString();
				if (monId.Equals(id) && monId != "0")
				{
					this.fightImgDatas[i + 1] = mid;
					break;
				}
			}
		}
		for (int k = 1; k <= 3; k++)
		{
			if (fightImgDatas.ContainsKey(k))
			{
				rightImgs[k - 1].overrideSprite = JhUtils.getMonseterIcon(this.fightImgDatas[k].ToString());
			}
			else
			{
				rightImgs[k - 1].overrideSprite = AppGlobal.UM.defaultSkIcon;
			}
		}
	}

	private void startShowUI(JsonData jd)
	{
		if (!showUI.activeSelf)
		{
			showUI.SetActive(true);
			ShowMonList();
		}
		updateRightData(jd);
		// `pos1`/`pos2` are used as how many monsters each side has lost; that many leading icons
		// are greyed and marked dead.
		int pos1 = JHJsonUtils.optionInt(jd["result"], "pos1");
		int pos2 = JHJsonUtils.optionInt(jd["result"], "pos2");
		// The current-monster marker steps 147 units per loss from 205, so `pos1` 0, 1 and 2 give
		// x of 205, 58 and -89. The right side is the mirror image.
		leftCurrent.localPosition = new Vector3((float)(205 - 147 * pos1), 0f, 0f);
		rightCurrent.localPosition = new Vector3((float)(-205 + 147 * pos2), 0f, 0f);
		for (int i = 0; i < 2; i++)
		{
			if (i < pos1)
			{
				leftImgs[i].color = new Color(0.5f, 0.5f, 0.5f, 1f);
				leftImgs[i].transform.Find("death").gameObject.SetActive(true);
			}
			else
			{
				leftImgs[i].color = new Color(1f, 1f, 1f, 1f);
				leftImgs[i].transform.Find("death").gameObject.SetActive(false);
			}
		}
		for (int j = 0; j < 2; j++)
		{
			if (j < pos2)
			{
				rightImgs[j].color = new Color(0.5f, 0.5f, 0.5f, 1f);
				rightImgs[j].transform.Find("death").gameObject.SetActive(true);
			}
			else
			{
				rightImgs[j].color = new Color(1f, 1f, 1f, 1f);
				rightImgs[j].transform.Find("death").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Moves the VS display under the fight controller so it stays visible during the fight,
	/// keeping its world position.
	/// </summary>
	private void closeVsInPk()
	{
		showUI.transform.SetParent(AppGlobal.UM.PC.transform, true);
	}

	private void closeShowUI()
	{
		CloseMonList();
		showUI.transform.SetParent(parent, true);
	}

	/// <summary>
	/// Polling starts with an immediate request, and each reply schedules the next one.
	/// </summary>
	private void goReload()
	{
		isRelod = true;
		reLoad();
		showPinBi(string.Empty);
	}

	/// <summary>
	/// Clearing `isRelod` stops later replies from rescheduling, and `CancelInvoke` drops a call
	/// that is already pending.
	/// </summary>
	private void cancelReload()
	{
		isRelod = false;
		CancelInvoke("reLoad");
		closePinBi();
	}

	public void reLoad()
	{
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		httpUtil.resultHandler += new HttpUtil.ResultEvent(tlReLoad_resultHandler);
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.kofReLoad, wWWForm, false);
	}

	private void showPinBi(string s)
	{
		if (!pingBiBtn.activeSelf)
		{
			pingBiBtn.SetActive(true);
		}
		pingBiBtnText.text = s;
		// Shows the text at 1.6× scale and shrinks it to normal over 0.5 s, giving a pop on each
		// countdown number.
		pingBiBtnText.rectTransform.localScale = new Vector3(1.6f, 1.6f, 1f);
		pingBiBtnText.rectTransform.DOScale(Vector3.one, 0.5f);
	}

	private void closePinBi()
	{
		pingBiBtn.GetComponentInChildren<Text>().text = string.Empty;
		if (pingBiBtn.activeSelf)
		{
			pingBiBtn.SetActive(false);
		}
	}

	private void tlReLoad_resultHandler(WWW www, JsonData jd)
	{
		// The next poll is scheduled before the reply is checked, so network errors and empty
		// replies keep the loop going. States "0", "4" and "5" cancel it through `cancelReload`,
		// and states "1" and "2" cancel it in `gotoPk`.
		if (isRelod)
		{
			Invoke("reLoad", 2f);
		}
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
		if (jd["state"].ToString() == "0")
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			cancelReload();
			return;
		}
		// Every reply that is not state "0" first slides the side panels out.
		CloseMonList();
		if (jd["state"].ToString() == "1")
		{
			StartCoroutine(gotoPk(jd, false));
		}
		if (jd["state"].ToString() == "2")
		{
			StartCoroutine(gotoPk(jd, true));
			remainingNumber.text = "剩余挑战次数:" + (5 - (JHJsonUtils.optionInt(jd, "failCount") + JHJsonUtils.optionInt(jd, "jlCount")));
		}
		// State "3" only shows the message and leaves polling running.
		if (jd["state"].ToString() == "3")
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		if (jd["state"].ToString() == "4")
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			closeShowUI();
			remainingNumber.text = "剩余挑战次数:" + (5 - (JHJsonUtils.optionInt(jd, "failCount") + JHJsonUtils.optionInt(jd, "jlCount")));
			cancelReload();
		}
		if (jd["state"].ToString() == "5")
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			JsonData wpData = jd["result"]["wpData"];
			if (wpData != null)
			{
				AppGlobal.UM.wuPinJLDig.showWuPin(wpData);
			}
			closeShowUI();
			remainingNumber.text = "剩余挑战次数:" + (5 - (JHJsonUtils.optionInt(jd, "failCount") + JHJsonUtils.optionInt(jd, "jlCount")));
			cancelReload();
		}
	}

	private void ShowMonList()
	{
		leftPanel.localPosition = new Vector3(-979f, 230f, 0f);
		leftPanel.DOLocalMoveX(-400f, 0.5f, false).SetEase(Ease.OutBack);
		rightPanel.localPosition = new Vector3(978f, 230f, 0f);
		rightPanel.DOLocalMoveX(400f, 0.5f, false).SetEase(Ease.OutBack);
	}

	private void CloseMonList()
	{
		leftPanel.DOLocalMoveX(-979f, 0.5f, false).SetEase(Ease.InSine);
		rightPanel.DOLocalMoveX(978f, 0.5f, false).SetEase(Ease.InSine);
	}

	/// <summary>
	/// Closes any fight already running, shows the VS screen, stops polling and counts down 3, 2,
	/// 1, 0 one second apart before starting the fight. If `last` is false, the fight's end
	/// callback restarts polling; if true, it shows the message and restores the VS screen.
	/// </summary>
	private IEnumerator gotoPk(JsonData jd, bool last)
	{
		if (AppGlobal.UM.PC.isPking)
		{
			AppGlobal.UM.PC.ClosePk(true);
			AppGlobal.UM.PC.PkResultDialog.SetActive(false);
		}
		startShowUI(jd);
		ShowMonList();
		cancelReload();
		showPinBi("3");
		yield return new WaitForSeconds(1f);
		showPinBi("2");
		yield return new WaitForSeconds(1f);
		showPinBi("1");
		yield return new WaitForSeconds(1f);
		showPinBi("0");
		closeVsInPk();
		string[] names = new string[]
		{
			AppGlobal.UM.nickName.text,
			jd["result"]["difang"].ToString()
		};
		AppGlobal.UM.PC.currentMaoXianLv = -1;
		AppGlobal.UM.PC.startPK(jd["result"], names, delegate()
		{
			if (!last)
			{
				goReload();
				return;
			}
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			closeShowUI();
		}, -1, 0, AppGlobal.UM.audioManager.bg_huodong);
		// For the final fight the reward panel shows the `jf` value and zero gold. The item row is
		// hidden when there is no `wpData`; otherwise the item is added to the player's inventory
		// and shown.
		if (last)
		{
			AppGlobal.UM.PC.JL.gameObject.SetActive(true);
			AppGlobal.UM.PC.JL.expTxt.text = "魔票+" + jd["result"]["jf"].ToString();
			AppGlobal.UM.PC.JL.jinbiTxt.text = "金币+" + 0;
			JsonData wpData = jd["result"]["wpData"];
			if (wpData == null)
			{
				AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
			}
			else if (wpData != null)
			{
				JHDataTools.addUserWuPin(wpData);
				AppGlobal.UM.PC.JL.setWp(wpData["wupinId"].ToString(), wpData["name"].ToString(), wpData["wpCount"].ToString());
			}
			closePinBi();
		}
		else
		{
			AppGlobal.UM.PC.JL.gameObject.SetActive(false);
		}
	}

	public void openShop()
	{
		JiFenShop jiFenShop = Resources.Load<JiFenShop>("dialog/jiFenShop");
		JiFenShop jiFenShopUI = UnityEngine.Object.Instantiate<JiFenShop>(jiFenShop);
		jiFenShopUI.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
		jiFenShopUI.initShop();
	}

	public GameObject pingBiBtn;

	public Dictionary<int, string> kofFighers = new Dictionary<int, string>();

	private Transform parent;

	private Transform leftPanel;

	private Transform rightPanel;

	private Transform leftCurrent;

	private Transform rightCurrent;

	private Text remainingNumber;

	private Text pingBiBtnText;

	private int currentP = -1;

	private string currentUserMid = "-1";

	private CoMonSelectUI comSelectUI;

	public Transform RoomContent;

	public GameObject showUI;

	public List<Image> leftImgs;

	public List<Image> rightImgs;

	private Dictionary<int, string> fightImgDatas = new Dictionary<int, string>();

	private bool isRelod;
}
