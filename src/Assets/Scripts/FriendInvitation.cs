/*
 * Drives an invitation-reward panel. Each time it is enabled it posts to the invite-info endpoint,
 * and the handler fills in the player's own code, the invite count, a tier derived from that count
 * and six claimed flags, then repaints the boxes. Boxes 1–5 are wired from boxParent's children,
 * and box 6 is the reward for entering someone else's code. Tapping a box previews its prizes from
 * boxDataList; claiming goes through GetBoxReward, which checks the tier and the flags locally
 * before posting. Both the claim response and the code-submit response rebuild the same shared
 * state (usLvNum, maxInviteLv, haveInputCode) and end with RefreshBoxImage.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using UnityEngine.Events;
using System;

public class FriendInvitation : MonoBehaviour
{
	/// <summary>
	/// Tier from 0 to 5, computed by MathMaxInviteLv; box k (1–5) can be claimed only when k is at
	/// most this value.
	/// </summary>
	private int maxInviteLv;

	public Sprite Bt_Bg;
	public Sprite Bt_Nor;

	/// <summary>
	/// Each response handler refills this with exactly six entries, index k-1 for box k; index 5
	/// belongs to the entered-code box.
	/// </summary>
	private List<int> usLvNum = new List<int>();//玩家是否领取了宝箱奖励，领取了这个就是1，没有领取为0

	/// <summary>
	/// Holds the "box" child of each boxParent child; RefreshBoxImage walks all five slots, so all
	/// five must be filled in Awake.
	/// </summary>
	private Transform[] rewardList = new Transform[5];

	private InputField invitationCodeText;
	private Text haveInviteNumText;
	private Button OkBt;
	private Text okBtText;
	private Button EnterCodeRewardBt;
	public GameObject Effect;

	private Button getRewardBt;
	private GameObject rewardShow;
	private Text rewardTextTips;
	private Transform rewardParent;
	public Button wpItem;

	public Transform boxParent;
	/// <summary>
	/// Indexed by box index 0–5; index 5 is used only for the entered-code box.
	/// </summary>
	public Sprite[] opendedImgs;
	public Sprite[] notOpendedImgs;
	/// <summary>
	/// Prize definitions from the invite-info response, read by openBox at index num-1; only
	/// hu_resultHandler sets this.
	/// </summary>
	private JsonData boxDataList;
	private InputField inputCode;
	/// <summary>
	/// Becomes true only when the server reports writecode "1"; it gates the box 6 claim and stops
	/// a second code entry in InputCode.
	/// </summary>
	private bool haveInputCode;
	private Button enterCodeRewardIcon;

	void Awake()
	{
		haveInviteNumText = transform.Find("UpBlack/inviteNum").GetComponent<Text>();
		invitationCodeText = transform.Find("UpBlack/InvitationNum/InvitationNumText").GetComponent<InputField>();
		OkBt = transform.Find("DownBlack/OK").GetComponent<Button>();
		okBtText = OkBt.transform.Find("Text").GetComponent<Text>();
		EnterCodeRewardBt = transform.Find("DownBlack/getRewardBt/bt").GetComponent<Button>();
		enterCodeRewardIcon = transform.Find("DownBlack/getRewardBt/box").GetChild(0).GetComponent<Button>();
		inputCode = transform.Find("DownBlack/EnterNum").GetComponent<InputField>();

		rewardShow = transform.Find("RewardShow").gameObject;
		getRewardBt = rewardShow.transform.Find("bg/close").GetComponent<Button>();
		rewardTextTips = rewardShow.transform.Find("bg/Tip").GetComponent<Text>();
		rewardParent = rewardShow.transform.Find("bg/content");

		// k is a fresh copy on each pass, so each listener gets its own 1-based box number; a
		// delegate that captured i would see the single shared loop variable after the loop ends.
		for (int i = 0; i < boxParent.childCount; i++)
		{         
			rewardList[i] = boxParent.GetChild(i).Find("box");
			int k = i + 1;
			Debug.Log("boxParent.childCount=" + boxParent.childCount);
			boxParent.GetChild(i).Find("box").GetChild(0).GetComponent<Button>().onClick.AddListener(delegate {
				openBox(k);
			});
			boxParent.GetChild(i).Find("bt").GetComponent<Button>().onClick.AddListener(delegate {
				GetBoxReward(k);
			});
		}
		// The entered-code box sits outside boxParent, so it is wired separately with the fixed
		// number 6.
		enterCodeRewardIcon.onClick.AddListener(delegate {
			openBox(6);
		});
		EnterCodeRewardBt.onClick.AddListener(delegate {
			GetBoxReward(6);
		});
		OkBt.onClick.AddListener(delegate {
			InputCode();
		});
	}

	/// <summary>
	/// Because the fetch runs in OnEnable, the data is reloaded every time the panel is shown.
	/// </summary>
	void OnEnable()
	{
		Init();
	}

	void Init()
	{
		AppGlobal.UM.loding.showLoding();
		HttpUtil hu = new HttpUtil();
		WWWForm wf = new WWWForm();
		hu.resultHandler += new HttpUtil.ResultEvent(hu_resultHandler);
		hu.post(AppGlobal.SERVER_IP + ServerAction.getInviteInfo, wf);
	}

	/// <summary>
	/// A network error or null JSON only deactivates the panel, while a state other than "1"
	/// destroys it through ClosePanel.
	/// </summary>
	void hu_resultHandler(WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null)
		{
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			gameObject.SetActive(false);
			return;
		}
		if (jd == null)
		{
			Debug.Log("json空的");
			gameObject.SetActive(false);
			return;
		}
		if (jd["state"].ToString() != "1")
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			ClosePanel();
			return;
		}
		string code = jd["code"].ToString();
		invitationCodeText.text = code;
		// The placeholder gets the code as well, so the code stays visible even if the field is
		// cleared.
		invitationCodeText.transform.Find("Placeholder").GetComponent<Text>().text = jd["code"].ToString();

		boxDataList = jd["jlDatas"];

		JsonData datas = jd["datas"];
		// The list is cleared before it is refilled so it always holds six entries, never twelve.
		usLvNum.Clear();
		// With no data row, all six flags are 0 and the tier is 0, so RefreshBoxImage marks every
		// box as not yet met.
		if (datas.Count == 0)
		{
			haveInviteNumText.text = "0";
			maxInviteLv = 0;
			for (int i = 0; i < 6; i++)
			{
				usLvNum.Add(0);
			}
			okBtText.text = "填写邀请码";
		}
		else
		{
			string haveInviteNum = JHJsonUtils.optionString(datas[0], "yqct");
			haveInviteNumText.text = haveInviteNum;
			maxInviteLv = MathMaxInviteLv(int.Parse(haveInviteNum));
			for (int i = 0; i < 6; i++)
			{
				// The keys b1 to b6 map in order to boxes 1–6.
				usLvNum.Add(JHJsonUtils.optionInt(datas[0], "b" + (i + 1)));
			}
			if (datas[0]["writecode"].ToString() == "1")
			{
				okBtText.text = "填写完成";
				haveInputCode = true;
				// Box 6 has no tier requirement, so its button depends only on its own flag.
				if (JHJsonUtils.optionInt(datas[0], "b6") == 0)
				{
					EnterCodeRewardBt.image.overrideSprite = Bt_Nor;
					EnterCodeRewardBt.GetComponentInChildren<Text>().text = "<color=yellow>受邀奖励</color>";
				}
				else
				{
					EnterCodeRewardBt.transform.parent.Find("box").GetComponent<Image>().overrideSprite = opendedImgs[5];
					EnterCodeRewardBt.GetComponentInChildren<Text>().text = "已领取";
					EnterCodeRewardBt.GetComponent<Image>().sprite = Bt_Bg;
					EnterCodeRewardBt.transform.parent.Find("box/show").gameObject.SetActive(false);
				}
			}
			else
			{
				OkBt.image.color = Color.white;
				haveInputCode = false;
				okBtText.text = "填写邀请码";
			}
		}
		RefreshBoxImage();
	}

	/// <summary>
	/// Repaints boxes 1–5 only; each handler paints box 6 itself. For example, with maxInviteLv 3
	/// and no claims, boxes 1–3 get the highlighted claimable button and boxes 4–5 get the not-met
	/// label, while any box whose flag is 1 shows its opened sprite whatever the tier.
	/// </summary>
	void RefreshBoxImage()
	{
		for (int i = 0; i < rewardList.Length; i++)
		{
			if (usLvNum[i] == 0)  //0为未领取
			{
				rewardList[i].GetComponent<Image>().overrideSprite = notOpendedImgs[i];
				if (i + 1 <= maxInviteLv)
				{
					rewardList[i].parent.Find("bt").GetComponent<Image>().sprite = Bt_Nor;
					rewardList[i].parent.Find("bt/Text").GetComponent<Text>().text = "<color=yellow>可领取</color>";
				}
				else
				{
					rewardList[i].parent.Find("bt").GetComponent<Image>().sprite = Bt_Bg;
					rewardList[i].parent.Find("bt/Text").GetComponent<Text>().text = "未满足";
				}
			}
			else //领取了显示为已打开的宝箱
			{
				rewardList[i].GetComponent<Image>().overrideSprite = opendedImgs[i];
				rewardList[i].parent.Find("bt").GetComponent<Image>().sprite = Bt_Bg;
				rewardList[i].parent.Find("bt/Text").GetComponent<Text>().text = "已领取";
				rewardList[i].parent.Find("box/show").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Maps an invite count to a tier: 1–2 gives 1, 3–4 gives 2, 5–9 gives 3, 10–29 gives 4, 30 or
	/// more gives 5, and anything below 1 gives 0. For example, 7 invites give tier 3, which
	/// unlocks boxes 1–3.
	/// </summary>
	int MathMaxInviteLv(int perNum)
	{
		if (perNum >= 1 && perNum < 3)
		{
			return 1;
		}
		else if (perNum >= 3 && perNum < 5)
		{
			return 2;
		}
		else if (perNum >= 5 && perNum <10)
		{
			return 3;
		}
		else if (perNum >= 10 && perNum < 30)
		{
			return 4;
		}
		else if (perNum >= 30)
		{
			return 5;
		}
		else
		{
			return 0;
		}
	}

	// 打开宝箱
	public void openBox(int num)
	{
		// The overlay is shown before the data check, so with an empty boxDataList it opens with
		// no items.
		rewardShow.SetActive(true);
		if (boxDataList.Count > 0)
		{
			rewardTextTips.text = "奖励预览";
			JsonData boxInfo = boxDataList[num - 1];
			string prizeString = boxInfo["prize"].ToString();
			// The prize string has the form "id*count|id*count"; for example "a*2|b*5" creates two
			// items showing counts 2 and 5.
			string[] prize = prizeString.Split('|');
			for (int i = 0; i < prize.Length; i++)
			{
				string[] wupin = prize[i].Split('*');
				string wpId = wupin[0];
				string wpSL = wupin[1];
				Button go_temp = Instantiate(wpItem);
				go_temp.transform.SetParent(rewardParent, false);
				go_temp.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(wpId);
				go_temp.transform.Find("Num").GetComponent<Text>().text = wpSL;
				// Tapping a previewed item opens the item-info view for its id.
				go_temp.onClick.AddListener(delegate {
					AppGlobal.UM.zhuangBeiDes.openZbInfo(wpId);
				});
			}
			//点击领取
			getRewardBt.onClick.RemoveAllListeners();
			// Old listeners are removed first so the close button claims only the box that was
			// last previewed, and does so once.
			getRewardBt.onClick.AddListener(delegate {
				GetBoxReward(num);
			});
		}
	}

	//首先判断是否能领取，然后调用接口领取
	void GetBoxReward(int BoxNum)
	{	
		// Box 6 checks only whether a code has been entered and then its flag; the invite tier
		// does not apply to it.
		if (BoxNum == 6)
		{
			if (!haveInputCode)
			{
				AppGlobal.UM.messageRect.showMessage("请完成填写邀请码后领取宝箱奖励");
				CloseBox();
				return;
			}
			else if (!CanReceive(BoxNum))
			{
				AppGlobal.UM.messageRect.showMessage("对不起，你已领取该宝箱物品，不能重复领取");
				CloseBox();
				return;
			}
			else
			{
				getTuiJianJl(BoxNum);
				CloseBox();
				return;
			}
		}
		// Boxes 1–5 check the tier first, then the claimed flag. For example, with maxInviteLv 2,
		// box 3 gets the not-enough-invites message. Every branch closes the preview through
		// CloseBox.
		if (BoxNum > maxInviteLv)
		{
			AppGlobal.UM.messageRect.showMessage("对不起，你的邀请人数不足，赶紧去邀请好友吧！");
			CloseBox();
			return;
		} 
		else if (BoxNum <= maxInviteLv && CanReceive(BoxNum))
		{
			getTuiJianJl(BoxNum);
			CloseBox();
			return;
		}
		else if (BoxNum <= maxInviteLv && !CanReceive(BoxNum))
		{
			AppGlobal.UM.messageRect.showMessage("对不起，你已领取该宝箱物品，不能重复领取");
			CloseBox();
			return;
		} 
	}

	//判断能不能领取宝箱奖励
	bool CanReceive(int boxNum)
	{
		// Box numbers 1–6 map to indices 0–5.
		if (usLvNum[boxNum - 1] == 0)
		{
			return true;
		} 
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Destroys the prize items that openBox instantiated, so the next preview starts empty; Unity
	/// defers Destroy to the end of the frame, so childCount stays stable while this loop runs.
	/// </summary>
	public void CloseBox()
	{
		for (int i = 0; i < rewardParent.childCount; i++)
		{
			Destroy(rewardParent.GetChild(i).gameObject);
		}
		rewardShow.SetActive(false);
	}

	public void getTuiJianJl(int boxNum)
	{
		AppGlobal.UM.loding.showLoding();
		HttpUtil hu = new HttpUtil();
		WWWForm wf = new WWWForm();
		// The box number is encrypted with MMKey and sent as lqid.
		wf.AddField("lqid", JHCodeUtil.Encrypt(boxNum.ToString(), AppGlobal.MMKey));
		hu.resultHandler += new HttpUtil.ResultEvent(getTuiJianBaoXiang_resultHandler);
		hu.post(AppGlobal.SERVER_IP + ServerAction.lqInvitePrize, wf);
	}

	/// <summary>
	/// Unlike the initial load, failures here only show a message and leave the panel open. On
	/// success it shows the won items and then rebuilds the state from datas the same way the
	/// initial load does.
	/// </summary>
	void getTuiJianBaoXiang_resultHandler(WWW www, JsonData jd)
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
		if (jd["state"].ToString() != "1")
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
		JsonData datas = jd["datas"];
		usLvNum.Clear();
		if (datas.Count == 0)
		{
			haveInviteNumText.text = "0";
			maxInviteLv = 0;
			for (int i = 0; i < 6; i++)
			{
				usLvNum.Add(0);
			}
		}
		else
		{
			string haveInviteNum = JHJsonUtils.optionString(datas[0], "yqct");
			haveInviteNumText.text = haveInviteNum;
			maxInviteLv = MathMaxInviteLv(int.Parse(haveInviteNum));
			for (int i = 0; i < 6; i++)
			{
				usLvNum.Add(JHJsonUtils.optionInt(datas[0], "b" + (i + 1)));
			}
			if (datas[0]["writecode"].ToString() == "1")
			{
				okBtText.text = "填写完成";
				haveInputCode = true;
				if (JHJsonUtils.optionInt(datas[0], "b6") == 0)
				{
					EnterCodeRewardBt.image.overrideSprite = Bt_Nor;
					EnterCodeRewardBt.GetComponentInChildren<Text>().text = "<color=yellow>受邀奖励</color>";
				}
				else
				{
					EnterCodeRewardBt.transform.parent.Find("box").GetComponent<Image>().overrideSprite = opendedImgs[5];
					EnterCodeRewardBt.GetComponentInChildren<Text>().text = "已领取";
					EnterCodeRewardBt.image.overrideSprite = Bt_Bg;
					EnterCodeRewardBt.transform.parent.Find("box/show").gameObject.SetActive(false);
				}
			}
			else
			{
				OkBt.image.color = Color.white;
				haveInputCode = false;
				okBtText.text = "填写邀请码";
			}
		}
		RefreshBoxImage();
	}

	//填写邀请码
	void InputCode()
	{
		// The trimmed text is written back so that setMessInput encrypts the code without
		// surrounding whitespace.
		inputCode.text = inputCode.text.Trim();
		if (inputCode.text == string.Empty)
		{
			AppGlobal.UM.messageRect.showMessage("邀请码不能为空");
			return;
		}
		// The local checks run in order: the code must not be empty, the level read from
		// UM.level's text must be at least 25, and no code may have been entered yet. Only then
		// does the confirm dialog open, and its confirm action calls setMessInput.
		if (int.Parse(AppGlobal.UM.level.text) < 25)
		{
			AppGlobal.UM.messageRect.showMessage("你未达到食物链25级，不能填写邀请码");
			return;
		}
		if (haveInputCode)
		{
			AppGlobal.UM.messageRect.showMessage("你已填写完成邀请码");
			return;
		}

		AppGlobal.UM.dialogisOK.openDialog("邀请码每人只能填写一次，确定填写？", "确定填写", "取消", setMessInput);
	}

	void setMessInput()
	{
		AppGlobal.UM.loding.showLoding();
		HttpUtil hu = new HttpUtil();
		WWWForm wf = new WWWForm();
		wf.AddField("code", JHCodeUtil.Encrypt(inputCode.text, AppGlobal.MMKey));
		hu.resultHandler += SetInviteCode_resultHandler;
		hu.post(AppGlobal.SERVER_IP + ServerAction.writeCode, wf);
	}

	void SetInviteCode_resultHandler(WWW www, JsonData jd)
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
		// The server message is shown on success too, before the state check.
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		if (jd["state"].ToString() != "1")
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		JsonData datas = jd["datas"];
		usLvNum.Clear();
		if (datas.Count == 0)
		{
			haveInviteNumText.text = "0";
			maxInviteLv = 0;
			for (int i = 0; i < 6; i++)
			{
				usLvNum.Add(0);
			}
		}
		else
		{
			string haveInviteNum = JHJsonUtils.optionString(datas[0], "yqct");
			haveInviteNumText.text = haveInviteNum;
			maxInviteLv = MathMaxInviteLv(int.Parse(haveInviteNum));
			for (int i = 0; i < 6; i++)
			{
				usLvNum.Add(JHJsonUtils.optionInt(datas[0], "b" + (i + 1)));
			}
			if (datas[0]["writecode"].ToString() == "1")
			{
				okBtText.text = "填写完成";
				haveInputCode = true;
				if (JHJsonUtils.optionInt(datas[0], "b6") == 0)
				{
					EnterCodeRewardBt.image.overrideSprite = Bt_Nor;
					EnterCodeRewardBt.GetComponentInChildren<Text>().text = "<color=yellow>受邀奖励</color>";
				}
				else
				{
					EnterCodeRewardBt.transform.parent.Find("box").GetComponent<Image>().overrideSprite = opendedImgs[5];
					EnterCodeRewardBt.GetComponentInChildren<Text>().text = "已领取";
					EnterCodeRewardBt.image.overrideSprite = Bt_Bg;
					EnterCodeRewardBt.transform.parent.Find("box/show").gameObject.SetActive(false);
				}
			}
			else
			{
				OkBt.image.color = Color.white;
				haveInputCode = false;
				okBtText.text = "填写邀请码";
			}
		}
		RefreshBoxImage();
	}

	/// <summary>
	/// Destroys the whole panel object, whereas the network and null-JSON paths in hu_resultHandler
	/// only deactivate it.
	/// </summary>
	public void ClosePanel()
	{
		Destroy(this.gameObject);
	}


}
