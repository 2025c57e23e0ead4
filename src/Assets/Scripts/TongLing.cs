using System;
using System.Collections;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TongLing : MonoBehaviour
{
	/// <summary>
	/// Cached from AppGlobal.UM in Awake; the methods below use this field and AppGlobal.UM
	/// interchangeably for the same manager.
	/// </summary>
	private UIUtilManager UM;

	public GameObject roomGm;

	/// <summary>
	/// Parent the chat object had before entering a room, saved in Awake so the exit handler can
	/// put charsGm back after it was moved under roomGm.
	/// </summary>
	private Transform tempChatParent;

	private GameObject charsGm;

	public AudioClip tongtianAudio;

	public GameObject bgClose;

	public Button seletRoomTtem;

	public Transform seleltRoomParent;

	/// <summary>
	/// "0" means no room; set by the create and join replies, reset on a successful exit, and sent
	/// encrypted as roomId by every in-room request. Being static, it is shared by all instances
	/// and outlives this object.
	/// </summary>
	public static string currentRoomId = "0";

	/// <summary>
	/// Holds the requested room id until the join reply arrives, because that reply takes
	/// currentRoomId from here rather than from the JSON.
	/// </summary>
	private string tempFid;

	public Text roomTitle;

	/// <summary>
	/// Indexed by the server's nandu value minus one, so 1, 2, 3 map to entries 0, 1, 2; any other
	/// value throws IndexOutOfRangeException at every lookup site.
	/// </summary>
	private string[] nandus = new string[]
	{
		"普通",
		"困难",
		"噩梦"
	};

	/// <summary>
	/// 1-based slot number set by battle(p); used as child index currentP - 1 and sent as "p" by
	/// battleEnter and TRen.
	/// </summary>
	private int currentP;

	public GameObject battleOrTR;

	public GameObject tRBtn;

	/// <summary>
	/// "-1" means no creature chosen; battleEnter refuses to send while it holds that value.
	/// </summary>
	private string currentUserMid = "-1";

	/// <summary>
	/// Compared with the local nickname in battle() to decide whether tRBtn appears, and with each
	/// poll reply to announce a change.
	/// </summary>
	private string fangZhuNickName;

	private CoMonSelectUI comSelectUI;

	public Transform selectRoomParent;

	/// <summary>
	/// Polling gate: tlReLoad_resultHandler schedules the next reLoad only while this is true, and
	/// ignores the reply otherwise.
	/// </summary>
	private bool isRelod;

	private PKControl PC;

	public Sprite defaultBaoxiangIcon;

	public Image baoxiang;

	public Text readyText;

	public Text leftCountTxt;

	public Text roomOwner;

    public Text zfText;

	public void showFriends()
	{
		GameObject.Find("Window").transform.Find("firents").gameObject.SetActive(true);
	}

	private void Awake()
	{
		this.UM = AppGlobal.UM;
		this.PC = AppGlobal.UM.PC;
		// Found by scene path, so Awake throws if that object is missing; its parent is recorded
		// next before any reparenting happens.
		this.charsGm = GameObject.Find("Window/NamalTools/chatBtn/chats");
		this.tempChatParent = this.charsGm.transform.parent;
		// Blocked while this screen exists; OnDisable sets it back to true.
		UserInfoJH.canFirendPk = false;
        // Gives every slot model an endless breathing tween: the height scales to 0.98 and back,
        // and each half takes one random duration t between 0.8 and 1.1 seconds, so slots pulse
        // out of step. SetLoops(-1) repeats it forever.
        for (int i = 0; i < this.selectRoomParent.childCount; i++)
		{
			Transform model = this.selectRoomParent.GetChild(i).Find("model").transform;
            Sequence s = DOTween.Sequence();
            float t = UnityEngine.Random.Range(0.8f, 1.1f);
			Tweener t2 = model.DOScale(new Vector3(1f, 0.98f, 1f), t);
			s.Append(t2);
            t2 = model.DOScale(new Vector3(1f, 1f, 1f), t);
            s.Append(t2);
            s.SetLoops(-1);
		}
	}

	/// <summary>
	/// nandu is the 1-based difficulty; for example 2 later selects nandus[1] when the reply builds
	/// the title.
	/// </summary>
	public void createTl(int nandu)
	{
		this.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("nandu", JHCodeUtil.Encrypt(nandu.ToString(), AppGlobal.MMKey));
		httpUtil.resultHandler += new HttpUtil.ResultEvent(this.createTLRoom_resultHandler);
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.createTLRoom, wWWForm, false);
	}

	/// <summary>
	/// On state "1" this fills the owner, the reward count, the title and the slots, stores the
	/// room id, shows the room and starts polling.
	/// </summary>
	private void createTLRoom_resultHandler(WWW www, JsonData jd)
	{
		this.UM.loding.closeLoding();
		if (www.error != null)
		{
			this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null)
		{
			Debug.Log("json空的");
			return;
		}
		if (jd["state"].ToString() != "1")
		{
			this.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		this.fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
		this.roomOwner.text = "房主：" + this.fangZhuNickName;
		int jlCount = JHJsonUtils.optionInt(jd, "jlCount");
		// Negative counts are shown as 0, for example -3 becomes 0; positive counts pass through.
		if (jlCount <= 0)
		{
			jlCount = 0;
		}
		this.leftCountTxt.text = "剩余奖励次数:" + jlCount;
		// For example lv 2 and nandu 3 give the title prefix, "2", then nandus[2] in parentheses.
		this.roomTitle.text = string.Concat(new object[]
		{
			"关卡：第",
			jd["lv"],
			"关(",
			this.nandus[int.Parse(jd["nandu"].ToString()) - 1],
			")"
		});
		JsonData monArrs = jd["monArrs"];
		this.initMons(monArrs);
		TongLing.currentRoomId = jd["roomId"].ToString();
        // Hides the chest and its border so a chest from an earlier run does not show in the new
        // room.
        this.baoxiang.gameObject.SetActive(false);
        this.baoxiang.transform.Find("border").gameObject.SetActive(false);
        this.roomGm.SetActive(true);
		// The chat object moves under roomGm so it is visible with the room; the exit handler
		// restores tempChatParent.
		this.charsGm.transform.SetParent(this.roomGm.transform);
		// isRelod must be set before reLoad, or the first poll reply returns without scheduling
		// the next one.
		this.isRelod = true;
		AppGlobal.duiWuType = "通灵";
		this.reLoad();
	}

	/// <summary>
	/// Switches the music and asks for a fresh room list each time the object becomes active.
	/// </summary>
	private void OnEnable()
	{
		AppGlobal.UM.playBackMusic(this.tongtianAudio, 0.5f);
		this.selectRoom();
	}

	/// <summary>
	/// Restores friend PK and the default music, and clears the room list items.
	/// </summary>
	private void OnDisable()
	{
		UserInfoJH.canFirendPk = true;
		AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 0.5f);
		this.closeSelectRoom();
	}

	public void closeRoomClick()
	{
		// closeRoom runs only on confirm; cancel has no action.
		AppGlobal.UM.dialogisOK.openDialog("确定退出房间？", "确定", "取消", delegate
		{
			this.closeRoom();
		}, null);
	}

	public void closeRoom()
	{
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		httpUtil.resultHandler += new HttpUtil.ResultEvent(this.exitTLRoom_resultHandler);
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.exitTLRoom, wWWForm, false);
	}

	/// <summary>
	/// The server message is shown for any state, but only state "1" leaves the room locally.
	/// </summary>
	private void exitTLRoom_resultHandler(WWW www, JsonData jd)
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
		if (jd["state"].ToString() == "1")
		{
			// selectRoom clears the old list before it requests a new one.
			this.selectRoom();
			TongLing.currentRoomId = "0";
			this.roomGm.SetActive(false);
			this.charsGm.transform.SetParent(this.tempChatParent);
			this.isRelod = false;
			this.bgClose.SetActive(false);
			AppGlobal.duiWuType = string.Empty;
			this.isRelod = false;
			// Drops any queued poll so no request goes out after leaving; isRelod false also makes
			// an in-flight poll reply return early.
			base.CancelInvoke("reLoad");
			this.closeBtn();
		}
	}

	public void selectRoom()
	{
		// Clearing first keeps a repeated call from stacking two copies of the list.
		this.closeSelectRoom();
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		httpUtil.resultHandler += new HttpUtil.ResultEvent(this.selectTLRoom_resultHandler);
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.selectTLRoom, wWWForm, false);
	}

	private void selectTLRoom_resultHandler(WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null)
		{
			this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
		}
		else if (jd == null)
		{
			Debug.Log("json空的");
		}
		else if (jd["state"].ToString() == "1")
		{
			JsonData data = jd["data"];
			for (int i = 0; i < data.Count; i++)
			{
				// The flag is true for i = 1, 3, 5 and so on, so every second row.
				this.createSelectRoomItem(data[i], i > 0 && (i + 1) % 2 == 0);
			}
		}
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so childCount does not shrink during this loop
	/// and the index walk reaches every child.
	/// </summary>
	public void closeSelectRoom()
	{
		for (int i = 0; i < this.seleltRoomParent.childCount; i++)
		{
			UnityEngine.Object.Destroy(this.seleltRoomParent.GetChild(i).gameObject);
		}
	}

	public void inRooming(string fid)
	{
		this.tempFid = fid;
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		httpUtil.resultHandler += new HttpUtil.ResultEvent(this.inTLRoom_resultHandler);
		wWWForm.AddField("roomId", JHCodeUtil.Encrypt(fid, AppGlobal.MMKey));
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.inTLRoom, wWWForm, false);
	}

	/// <summary>
	/// State "2" replaces the list with the rooms in the reply and shows the message; other states
	/// except "1" only show the message.
	/// </summary>
	private void inTLRoom_resultHandler(WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null)
		{
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
		}
		else if (jd == null)
		{
			Debug.Log("json空的");
		}
		else if (jd["state"].ToString() == "2")
		{
			for (int i = 0; i < this.seleltRoomParent.childCount; i++)
			{
				UnityEngine.Object.Destroy(this.seleltRoomParent.GetChild(i).gameObject);
			}
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			JsonData data = jd["data"];
			for (int j = 0; j < data.Count; j++)
			{
				this.createSelectRoomItem(data[j], j > 0 && (j + 1) % 2 == 0);
			}
		}
		else if (jd["state"].ToString() != "1")
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		}
		else
		{
			// Same room setup as the create reply, except the id comes from tempFid and the chest
			// border is left alone.
			this.fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
			this.roomOwner.text = "房主：" + this.fangZhuNickName;
			int jlCount = JHJsonUtils.optionInt(jd, "jlCount");
			if (jlCount <= 0)
			{
				jlCount = 0;
			}
			this.leftCountTxt.text = "剩余奖励次数:" + jlCount;
			TongLing.currentRoomId = this.tempFid;
			this.roomTitle.text = string.Concat(new object[]
			{
				"关卡：第",
				jd["lv"],
				"关(",
				this.nandus[int.Parse(jd["nandu"].ToString()) - 1],
				")"
			});
			JsonData monArrs = jd["monArrs"];
			this.initMons(monArrs);
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			this.closeSelectRoom();
			this.baoxiang.gameObject.SetActive(false);
			this.roomGm.SetActive(true);
			this.charsGm.transform.SetParent(this.roomGm.transform);
			AppGlobal.duiWuType = "通灵";
			this.isRelod = true;
			this.reLoad();
		}
	}

	/// <summary>
	/// Clones the template button into the list; SetParent with false keeps the template's local
	/// layout. The count reads as ct out of 5, for example ct 3 gives "3/5".
	/// </summary>
	private void createSelectRoomItem(JsonData data, bool color2)
	{
		Button button = UnityEngine.Object.Instantiate<Button>(this.seletRoomTtem);
		button.transform.SetParent(this.seleltRoomParent, false);
		int nanduIndex = int.Parse(data["nandu"].ToString()) - 1;
		button.transform.Find("name").GetComponent<Text>().text = data["tgName"].ToString();
		button.transform.Find("nandu").GetComponent<Text>().text = this.nandus[nanduIndex];
		button.transform.Find("coutn").GetComponent<Text>().text = data["ct"].ToString() + "/5";
		// Copied into a local so each button's listener joins its own room and not the last row's.
		string id = data["id"].ToString();
		button.onClick.AddListener(delegate
		{
			this.inRooming(id);
		});
	}

	/// <summary>
	/// p is the 1-based slot tapped. Because initMons sets defaultSkIcon on empty slots, tRBtn
	/// appears only when the local nickname matches the owner and the slot is occupied; for
	/// example, the owner tapping a filled slot 3 checks child 2.
	/// </summary>
	public void battle(int p)
	{
		this.currentUserMid = "-1";
		this.currentP = p;
		this.battleOrTR.SetActive(true);
		this.tRBtn.SetActive(false);
		Transform fatherTransform = this.selectRoomParent.GetChild(this.currentP - 1);
		Image model = fatherTransform.Find("model").GetComponent<Image>();
		if (AppGlobal.UM.nickName.text == this.fangZhuNickName && model.overrideSprite != AppGlobal.UM.defaultSkIcon)
		{
			this.tRBtn.SetActive(true);
		}
	}

	public void showChoose()
	{
		this.currentUserMid = "-1";
		// The dialog prefab is loaded from Resources and parented here; battleEnter is its OK
		// callback and closeSelectMons its cancel callback.
		this.comSelectUI = (UnityEngine.Object.Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo")) as CoMonSelectUI);
		this.comSelectUI.transform.SetParent(base.transform, false);
		this.comSelectUI.showComSelectUI(new CoMonSelectUI.coMonSelcttOk(this.battleEnter), new UnityAction(this.closeSelectMons), "选择生物", "-1");
	}

	/// <summary>
	/// The id arrives from the selection dialog; "-1" shows a prompt and sends nothing.
	/// </summary>
	public void battleEnter(string id)
	{
		this.currentUserMid = id;
		if (this.currentUserMid == "-1")
		{
			this.UM.messageRect.showMessage("您还未选择出战生物！");
			return;
		}
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		httpUtil.resultHandler += new HttpUtil.ResultEvent(this.battle_resultHandler);
		wWWForm.AddField("p", JHCodeUtil.Encrypt(this.currentP.ToString(), AppGlobal.MMKey));
		wWWForm.AddField("roomId", JHCodeUtil.Encrypt(TongLing.currentRoomId, AppGlobal.MMKey));
		wWWForm.AddField("mid", JHCodeUtil.Encrypt(this.currentUserMid, AppGlobal.MMKey));
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.tlBattle, wWWForm, false);
	}

	/// <summary>
	/// comSelectUI.noClick runs on every parsed reply, so this relies on showChoose having created
	/// the dialog. Any state other than "0" repaints the slots.
	/// </summary>
	private void battle_resultHandler(WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null)
		{
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
		}
		else if (jd == null)
		{
			Debug.Log("json空的");
		}
		else
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			this.comSelectUI.noClick();
			if (!(jd["state"].ToString() == "0"))
			{
				JsonData monArrs = jd["monArrs"];
				this.initMons(monArrs);
			}
		}
	}

	/// <summary>
	/// Two passes: the first resets every slot to the empty look, the second paints only the slots
	/// listed in monArrs, so slots missing from the reply end up empty.
	/// </summary>
	private void initMons(JsonData monArrs)
	{
		for (int i = 0; i < this.selectRoomParent.childCount; i++)
		{
			this.selectRoomParent.GetChild(i).Find("name").GetComponent<Text>().text = "空缺";
			this.selectRoomParent.GetChild(i).Find("title").gameObject.SetActive(true);
			this.selectRoomParent.GetChild(i).Find("des").gameObject.SetActive(false);
			this.selectRoomParent.GetChild(i).Find("ready").gameObject.SetActive(false);
			this.selectRoomParent.GetChild(i).Find("model").GetComponent<Image>().overrideSprite = this.UM.defaultSkIcon;
		}
		for (int j = 0; j < monArrs.Count; j++)
		{
			// pkPostion is 1-based, for example 4 addresses child 3.
			int index = int.Parse(monArrs[j]["pkPostion"].ToString());
			Transform slot = this.selectRoomParent.GetChild(index - 1);
			slot.transform.Find("title").gameObject.SetActive(false);
			slot.transform.Find("des").gameObject.SetActive(true);
			Image model = slot.Find("model").GetComponent<Image>();
			model.overrideSprite = JhUtils.getMonseterModel(monArrs[j]["sourceMid"].ToString());
			// Native size is applied before the 0.7 shrink below; for example 200x300 becomes
			// 140x210. Since SetNativeSize runs on every repaint, the shrink does not compound.
			model.SetNativeSize();
			int isReady = int.Parse(monArrs[j]["isReady"].ToString());
			if (isReady != 0)
			{
				slot.Find("ready").gameObject.SetActive(true);
			}
			string uid = monArrs[j]["uid"].ToString();
			// readyText only follows the local player's entry; if the player has no entry, the
			// text keeps its previous value.
			if (uid == AppGlobal.USER_ID)
			{
				if (isReady == 1)
				{
					this.readyText.text = "已准备";
				}
				else
				{
					this.readyText.text = "请准备";
				}
			}
			model.rectTransform.sizeDelta = new Vector2(model.rectTransform.sizeDelta.x * 0.7f, model.rectTransform.sizeDelta.y * 0.7f);
			// Without the else branch, a reused Image would keep the tint material of whichever
			// creature was in the slot before.
			if (monArrs[j]["isBY"].ToString() == "1")
			{
				JhDataInfo.setByColor(monArrs[j]["byColor"].ToString(), model);
			}
			else
			{
				model.material = null;
			}
            slot.Find("name").GetComponent<Text>().text = "[" + monArrs[j]["lv"].ToString() + "]" + monArrs[j]["nickName"];
		}
	}

	public void closeSelectMons()
	{
		this.currentUserMid = "-1";
	}

	/// <summary>
	/// Sends one poll; the 4-second repeat is scheduled by its handler, not here.
	/// </summary>
	public void reLoad()
	{
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		httpUtil.resultHandler += new HttpUtil.ResultEvent(this.tlReLoad_resultHandler);
		wWWForm.AddField("roomId", JHCodeUtil.Encrypt(TongLing.currentRoomId, AppGlobal.MMKey));
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.tlReLoad, wWWForm, false);
	}

	private void tlReLoad_resultHandler(WWW www, JsonData jd)
	{
		// Any overlay is hidden on every poll reply, which is what dismisses the listener-less
		// overlay from showMsg.
		this.bgClose.gameObject.SetActive(false);
		if (this.isRelod)
		{
			// The next poll is queued before the error checks, so a failed request or an empty
			// body does not stop polling.
			base.Invoke("reLoad", 4f);
		}
		else
		{
			return;
		}
		if (www.error != null)
		{
			this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
		}
		else if (jd == null)
		{
			Debug.Log("json空的");
		}
		else
		{
			if (jd["state"].ToString() == "0")
			{
				// showBtn also stops polling, so the room stays frozen until the player taps the
				// overlay, which runs closeRoom.
				this.showBtn(jd["msg"].ToString(), new UnityAction(this.closeRoom));
			}
			else
			{
				// The comparison runs before fangZhuNickName is overwritten below; otherwise the
				// change would never be detected.
				if (this.fangZhuNickName != JHJsonUtils.optionString(jd, "nickName"))
				{
					AppGlobal.UM.messageRect.showMessage("房主变更为" + JHJsonUtils.optionString(jd, "nickName"));
				}
				// Runs for every non-"0" reply, so those replies must carry zfInfo.
				this.refreshZfUI(jd);
				if (jd["state"].ToString() == "1" || jd["state"].ToString() == "2")
				{
					this.fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
					this.roomOwner.text = "房主：" + this.fangZhuNickName;
					int jlCount = JHJsonUtils.optionInt(jd, "jlCount");
					if (jlCount <= 0)
					{
						jlCount = 0;
					}
					this.leftCountTxt.text = "剩余奖励次数:" + jlCount;
					JsonData monArrs = jd["monArrs"];
					this.initMons(monArrs);
				}
				else if (jd["state"].ToString() == "3")
				{
					this.fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
					this.roomOwner.text = "房主：" + this.fangZhuNickName;
					JsonData monArrs = jd["monArrs"];
					this.initMons(monArrs);
					base.StartCoroutine(this.gotoLoadPk(jd));
				}
			}
		}
	}

	/// <summary>
	/// showBtn stops polling for the length of the battle; the PK callback sets isRelod and calls
	/// reLoad to resume it.
	/// </summary>
	private IEnumerator gotoLoadPk(JsonData jd)
	{
		this.showBtn("开始战斗!", null);
		yield return new WaitForSeconds(1f);
		this.closeBtn();
		AppGlobal.UM.PC.currentMaoXianLv = -2;
		string sl = jd["result"]["shengli"].ToString();
		int lv = int.Parse(jd["result"]["lv"].ToString());
		string[] names = new string[]
		{
			"【通灵挑战者】",
			"通灵神殿-" + jd["result"]["showlv"]
		};
		this.PC.currentMaoXianLv = -2;
		string nandu = this.nandus[int.Parse(jd["result"]["nandu"].ToString()) - 1];
		this.PC.startPK(jd["result"], names, delegate
		{
			// Uses pkCount rather than jlCount, and clamps negatives to 0 as elsewhere.
			int pkCount = JHJsonUtils.optionInt(jd, "pkCount");
			if (pkCount <= 0)
			{
				pkCount = 0;
			}
			this.leftCountTxt.text = "剩余奖励次数:" + pkCount;
			this.isRelod = true;
			this.reLoad();
			this.waitShowInfo(lv, nandu, sl, jd["result"][AppGlobal.USER_ID]["isJiangLi"].ToString());
		}, -1, 0, null);
		// The reward panel is filled right after startPK is called, before its completion callback
		// runs; a value of "1" fills fame, gold and an item, and anything else hides the panel.
		if (sl == "1")
		{
			this.PC.JL.gameObject.SetActive(true);
			AppGlobal.UM.PC.JL.expTxt.text = "名望+" + jd["result"][AppGlobal.USER_ID]["adMw"];
			AppGlobal.UM.mingWang = jd["result"][AppGlobal.USER_ID]["mingWang"].ToString();
			AppGlobal.UM.PC.JL.jinbiTxt.text = "金币+" + jd["result"][AppGlobal.USER_ID]["jbJiangLi"];
			AppGlobal.UM.jinBi.text = jd["result"][AppGlobal.USER_ID]["usJinBi"].ToString();
			JsonData wpData = jd["result"][AppGlobal.USER_ID]["wpData"];
			// A null wpData hides the item slot's parent; otherwise the item is added to the
			// inventory and shown.
			if (wpData == null)
			{
				AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
			}
			else if (wpData != null)
			{
				JHDataTools.addUserWuPin(wpData);
				AppGlobal.UM.PC.JL.setWp(wpData["wupinId"].ToString(), wpData["name"].ToString(), wpData["wpCount"].ToString());
			}
		}
		else
		{
			AppGlobal.UM.PC.JL.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sends only the room id; on state "1" showMsg raises an overlay that stays until the next
	/// poll reply hides it.
	/// </summary>
	public void gotlPk()
	{
		this.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("roomId", JHCodeUtil.Encrypt(TongLing.currentRoomId, AppGlobal.MMKey));
		httpUtil.resultHandler += new HttpUtil.ResultEvent(this.tlPk_resultHandler);
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.tlPk, wWWForm, false);
	}

	private void tlPk_resultHandler(WWW www, JsonData jd)
	{
		this.UM.loding.closeLoding();
		if (www.error != null)
		{
			this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
		}
		else if (jd == null)
		{
			Debug.Log("json空的");
		}
		else
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			if (jd["state"].ToString() == "1")
			{
				this.showMsg(jd["msg"].ToString());
			}
		}
	}

	/// <summary>
	/// If isJiangLi is not "1", only the title and a notice change, with lv capped at 3; for
	/// example lv 4 shows 3.
	/// </summary>
	private void waitShowInfo(int lv, string nandu, string shengli, string isJiangLi)
	{
		if (isJiangLi != "1")
		{
			if (lv > 3)
			{
				lv = 3;
			}
			this.roomTitle.text = "关卡：第" + lv + "关(" + nandu + ")";
			this.UM.messageRect.showMessage("您今天奖励次数已满，无法再获得物品奖励！");
			return;
		}
		// lv above 3 shows the chest and a closing text instead of a level title.
		if (lv > 3)
		{
			this.baoxiang.gameObject.SetActive(true);
			this.roomTitle.text = "您已经通关，领取终极宝箱后会自动退出副本！";
		}
		else
		{
			this.roomTitle.text = "关卡：第" + lv + "关(" + nandu + ")";
		}
		// A value of "1" resets the chest border and icon to the default and opens the chest
		// dialog.
		if (shengli == "1")
		{
			this.baoxiang.transform.Find("border").gameObject.SetActive(false);
			this.baoxiang.transform.Find("box").GetComponent<Image>().overrideSprite = this.defaultBaoxiangIcon;
			this.UM.baoXiang.showBaoXiang();
		}
	}

	/// <summary>
	/// Plays the unlock sound and posts an empty form; the reply handles the reward.
	/// </summary>
	public void openBaoXiang()
	{
		this.UM.playAudio(this.UM.baoXiang.kaisuoAudio, false);
		this.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		httpUtil.resultHandler += new HttpUtil.ResultEvent(this.openBaoXiang_resultHandler);
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.openZhongJiBaoXiang, wWWForm, false);
	}

	private void openBaoXiang_resultHandler(WWW www, JsonData jd)
	{
		this.UM.loding.closeLoding();
		if (www.error != null)
		{
			this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
		}
		else if (jd == null)
		{
			Debug.Log("json空的");
		}
		else if (jd["state"].ToString() != "1")
		{
			this.UM.messageRect.showMessage(jd["msg"].ToString());
		}
		else
		{
			JsonData wpData = jd["wpData"];
			// showBtn stops polling and makes the next overlay tap run closeRoom. The chest then
			// shows the item's icon with its border, and the item is added to the inventory.
			this.showBtn("你已领取终极宝箱,点击任意地方,离开房间!", new UnityAction(this.closeRoom));
			this.baoxiang.transform.Find("border").gameObject.SetActive(true);
			this.baoxiang.transform.Find("box").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(wpData["wupinId"].ToString(), false);
			this.UM.messageRect.showMessage("你打开终极宝箱获得:" + wpData["name"].ToString());
			JHDataTools.addUserWuPin(wpData);
		}
	}

	/// <summary>
	/// Sends the slot remembered by the last battle(p) call, so battle must have run first.
	/// </summary>
	public void TRen()
	{
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("roomId", JHCodeUtil.Encrypt(TongLing.currentRoomId, AppGlobal.MMKey));
		wWWForm.AddField("p", JHCodeUtil.Encrypt(this.currentP.ToString(), AppGlobal.MMKey));
		httpUtil.resultHandler += new HttpUtil.ResultEvent(this.TLRoom_resultHandler);
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.tlTRRoom, wWWForm, false);
	}

	private void TLRoom_resultHandler(WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null)
		{
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
		}
		else if (jd == null)
		{
			Debug.Log("json空的");
		}
		else
		{
			// The slots are repainted from monArrs whatever the state.
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			JsonData monArrs = jd["monArrs"];
			this.initMons(monArrs);
		}
	}

	public void ready()
	{
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		httpUtil.resultHandler += new HttpUtil.ResultEvent(this.ready_resultHandler);
		wWWForm.AddField("roomId", JHCodeUtil.Encrypt(TongLing.currentRoomId, AppGlobal.MMKey));
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.tlReady, wWWForm, false);
	}

	/// <summary>
	/// States "1" and "2" both repaint the slots; other states only show the message.
	/// </summary>
	private void ready_resultHandler(WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null)
		{
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
		}
		else if (jd == null)
		{
			Debug.Log("json空的");
		}
		else
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			if (jd["state"].ToString() == "1")
			{
				JsonData monArrs = jd["monArrs"];
				this.initMons(monArrs);
			}
			else if (jd["state"].ToString() == "2")
			{
				JsonData monArrs = jd["monArrs"];
				this.initMons(monArrs);
			}
		}
	}

	/// <summary>
	/// Replaces all overlay listeners and adds ev if given, and it always stops polling. Any caller
	/// that wants polling back must set isRelod and call reLoad itself.
	/// </summary>
	private void showBtn(string msg, UnityAction ev)
	{
		this.bgClose.gameObject.SetActive(true);
		this.bgClose.transform.GetComponentInChildren<Text>().text = msg;
		Button bgCloseBtn = this.bgClose.GetComponent<Button>();
		bgCloseBtn.onClick.RemoveAllListeners();
		if (ev != null)
		{
			bgCloseBtn.onClick.AddListener(ev);
		}
		base.CancelInvoke("reLoad");
		this.isRelod = false;
	}

	/// <summary>
	/// Hides and clears the overlay but leaves polling as it is.
	/// </summary>
	private void closeBtn()
	{
		this.bgClose.gameObject.SetActive(false);
		this.bgClose.transform.GetComponentInChildren<Text>().text = string.Empty;
		Button bgCloseBtn = this.bgClose.GetComponent<Button>();
		bgCloseBtn.onClick.RemoveAllListeners();
	}

	public void closeTongLing()
	{
		AppGlobal.UM.destroyGm(base.gameObject);
	}

	/// <summary>
	/// Like showBtn but with no listener, and polling keeps running, so the next poll reply hides
	/// it.
	/// </summary>
	private void showMsg(string msg)
	{
		this.bgClose.gameObject.SetActive(true);
		this.bgClose.transform.GetComponentInChildren<Text>().text = msg;
		Button bgCloseBtn = this.bgClose.GetComponent<Button>();
		bgCloseBtn.onClick.RemoveAllListeners();
	}

    /// <summary>
    /// Opens the formation dialog for the current room; its callback repaints the slot labels
    /// through refreshZfUI.
    /// </summary>
    public void openComZfUI()
    {
        ComZfChoose comZfChoose = UnityEngine.Object.Instantiate(Resources.Load<ComZfChoose>("dialog/zhenfaChoose"));
        comZfChoose.transform.SetParent(base.transform, false);
        comZfChoose.openZfComUI("tl", TongLing.currentRoomId, new ComZfChoose.callBack(this.refreshZfUI));
    }

    /// <summary>
    /// Only the first zfInfo entry is used. With no entries, the fallback label is shown and every
    /// slot gets the no-bonus text.
    /// </summary>
    private void refreshZfUI(JsonData jd)
    {
        JsonData zfArr = jd["zfInfo"];
        this.zfText.text = "普通阵";
        if (zfArr.Count > 0)
        {
            this.zfText.text = JHJsonUtils.optionString(zfArr[0], "zName");
        }
        for (int i = 0; i < this.selectRoomParent.childCount; i++)
        {
            if (zfArr.Count > 0)
            {
                // Each slot i reads key "p" + (i + 1); the value is "-1" or "key|fraction".
                string ppArr = JHJsonUtils.optionString(zfArr[0], "p"+(i+1));
                if (ppArr.Equals("-1")) {
                    this.selectRoomParent.GetChild(i).Find("title").GetComponent<Text>().text = "<size=40>"+(i+1)+"</size>\n<size=24>(无加成)</size>";
                    this.selectRoomParent.GetChild(i).Find("des").GetComponent<Text>().text = "(无加成)";
                } else {
                    string key = ppArr.Split('|')[0];
                    // The fraction becomes a whole percent truncated toward zero; for example
                    // "0.15" gives "+15" and "-0.2" gives -20.
                    int v = (int)(float.Parse(ppArr.Split('|')[1]) * 100);
                    string vs = "+" + v;
                    // Without this branch, "+" + v would produce "+-20" for negative values.
                    if (v < 0) {
                        vs = "-" + Mathf.Abs(v);
                    }
                    // The key is looked up in UserInfoJH.allSkillCanshu for the label shown before
                    // the percent.
                    this.selectRoomParent.GetChild(i).Find("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>\n<size=24>(" + UserInfoJH.allSkillCanshu[key] + vs + "%)</size>";
                    this.selectRoomParent.GetChild(i).Find("des").GetComponent<Text>().text = "(" + UserInfoJH.allSkillCanshu[key] + vs + "%)";
                }
                
            }
            else {
                this.selectRoomParent.GetChild(i).Find("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>\n<size=24>(无加成)</size>";
                this.selectRoomParent.GetChild(i).Find("des").GetComponent<Text>().text = "(无加成)";
            }
        }

    }
}
