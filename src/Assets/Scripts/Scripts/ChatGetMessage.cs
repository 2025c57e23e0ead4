/*
 * Runs a chat panel. The left channel buttons pick a message type, clear the list, and start a
 * polling coroutine on the UIUtilManager. Each poll posts the highest seen message id, the type,
 * the blId and the room id to the server. Each response is rendered into content through addMeg
 * and advances MessageId, and while isGetMsg is set it schedules the next poll after waitTime.
 * Sending validates the text, shows it locally at once and then posts it encrypted; the system
 * channel instead loads notices once through a separate request.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using DG.Tweening;

public class ChatGetMessage : MonoBehaviour
{
    public UIUtilManager UM;
    public List<Button> btns = new List<Button>();
    /// <summary>
    /// Rows in the order addMeg created them; getMsg trims the oldest from the front and btInit
    /// destroys them all.
    /// </summary>
    List<GameObject> itemList = new List<GameObject>();
    public bool isGetMsg;
    public HttpUtil huGetMsg = new HttpUtil();
    public Animator[] AllAnim;
    /// <summary>
    /// Index of the last pressed animator; -1 means none yet, so the first press sends no "Go"
    /// trigger.
    /// </summary>
    private int lastIndex = -1;
    /// <summary>
    /// Toggled by chatAnimCtrl: true means the icon strip sits at x = 242, false at x = -158.5.
    /// </summary>
    bool isOpen = true;
    public RectTransform chatRectIcon;
    public InputField contxt;
    /// <summary>
    /// Cleared by each send that passes the throttle check and set again by waitTimeSend when the
    /// Invoke delay ends.
    /// </summary>
    bool canSend = true;
    string lastMsg = string.Empty;
    /// <summary>
    /// Stays true until the first getMsg attaches the poll handler; open() refuses to show the
    /// panel before that.
    /// </summary>
    private bool isFirst = true;
    /// <summary>
    /// True while a poll request is in flight; the poll handler and btInit clear it, and a getMsg
    /// started meanwhile only logs and exits.
    /// </summary>
    private bool isRuning;
    public int waitTime = 8;
    /// <summary>
    /// Highest message id received in the current channel, sent with each poll; btInit resets it to
    /// 0.
    /// </summary>
    private int MessageId = 0;
    /// <summary>
    /// True until the first response of a channel is handled; after that the server's copies of the
    /// player's own messages are skipped, because sendMsgJh already added them locally.
    /// </summary>
    private bool first = true;
    private string currentMsgType = "全部";
    public Transform content;
    public CharItem chatItemMe;
    public CharItem chatItemOther;
    public ScrollDialog scrollDialog;
    /// <summary>
    /// Set by both result handlers and cleared by btInit; leftClick ignores clicks until the
    /// current channel load has answered.
    /// </summary>
    private bool finish = false;
    public Coroutine currentCor;
    public Sprite[] AllIcon;
    public SeeUserInfo SUI;
    public Sprite appIcon;
	public RectTransform select;
    /// <summary>
    /// -1 plays nothing, and an animator without bound playables is left alone; otherwise the new
    /// button gets "Pressed" and the previous one gets "Go".
    /// </summary>
    public void PlayBtnAnim(int index)
    {
        if (index == -1)
        {
            return;
        }
        if (!AllAnim[index].hasBoundPlayables)
        {
            return;
        }
        AllAnim[index].SetTrigger("Pressed");
        if (lastIndex != -1)
        {
            AllAnim[lastIndex].SetTrigger("Go");
        }
        lastIndex = index;
    }
    public void open()
    {
        if (isFirst)
        {
            UM.messageRect.showMessage("尚未初始化");
            return;
        }
        // The panel can only open once getMsg has run at least once, because isFirst gates it
        // above.
        AppGlobal.UM.showGmScritp.showGM(gameObject);
        PlayBtnAnim(0);
    }
	//聊天类型人物图标动画
    public void chatAnimCtrl()
    {

        if (!isOpen)
        {
            chatRectIcon.DOAnchorPosX(242f, 0.2f).SetEase(Ease.OutSine);
            isOpen = true;
        }
        else
        {
            chatRectIcon.DOAnchorPosX(-158.5f, 0.2f).SetEase(Ease.OutSine);
            isOpen = false;
        }
    }
    /// <summary>
    /// Unlike chatAnimCtrl this only opens the strip and never closes it.
    /// </summary>
    public void openChatAnim()
    {
        if (!isOpen)
        {
            chatRectIcon.DOAnchorPosX(242f, 0.2f).SetEase(Ease.OutSine);
            isOpen = true;
        }
    }
    /// <summary>
    /// Checks run in a fixed order: the system channel is refused first, then empty or
    /// over-60-character trimmed text, then the JhUtils.checkZString verdict, where a non-null
    /// result is shown and blocks the send, then the throttle.
    /// </summary>
    public void sendMessageJH()
    {
        if (currentMsgType == "系统")
        {
            UM.messageRect.showMessage("该频道是无法发言的噢！");
            return;
        }
        string contentTxt = contxt.text.Trim();
        if (contentTxt.Length < 1)
        {
            UM.messageRect.showMessage("请输入聊天内容");
            return;
        }
        if (contentTxt.Length > 60)
        {
            UM.messageRect.showMessage("最多只能输入60个字噢！");
            return;
        }
        // Typed '¤' becomes a space so that user text can never split into the four-part link form
        // that addMeg turns into a clickable entry.
        contentTxt = contentTxt.Replace('¤', ' '); 
		string zmessage = JhUtils.checkZString (contentTxt);
		if (zmessage != null) {
			UM.messageRect.showMessage (zmessage);
			return;
		}
        if (!canSend)
        {
            UM.messageRect.showMessage("你说话太快了，休息5秒吧！");
            return;
        }
        // The box is cleared before the duplicate check, so a repeated message is also wiped from
        // the input; lastMsg only changes when the send goes ahead.
        contxt.text = string.Empty;
        if (lastMsg == contentTxt)
        {
            UM.messageRect.showMessage("不要重复发送消息噢！");
            return;
        }
        lastMsg = contentTxt;
        UM.StartCoroutine(ieSend(contentTxt));
        
    }
    void waitTimeSend()
    {
        canSend = true;
    }
    IEnumerator ieSend(string msg)
    {
        sendMsgJh(msg);
        yield return 0;
    }
    public void sendMsgJh(string contentTxt)
    {
        if (!canSend)
        {
            UM.messageRect.showMessage("你说话太快了，休息5秒吧！");
            return;
        }
        // The throttle starts before the mute and level checks, so even an attempt rejected below
        // blocks further sends for the delay.
        canSend = false;
        Invoke("waitTimeSend", 5 * Time.timeScale);
        // jinState has the form "flag|text"; flag "1" shows the text and stops the send.
        if (AppGlobal.UM.jinState.Split('|')[0] == "1")
        {
            AppGlobal.UM.messageRect.showMessage(AppGlobal.UM.jinState.Split('|')[1]);
            return;
        }
        // The level label must hold a plain integer, or int.Parse throws.
        if (int.Parse(AppGlobal.UM.level.text)<11)
        {
            UM.messageRect.showMessage("食物链达到11级才可以发言噢！");
            return;
        }
        string sserverType = currentMsgType;
        // The combined channel posts into the world channel.
        if (sserverType == "全部")
        {
            sserverType = "世界";
        }
        string chenhao = string.Empty;
        if (!string.IsNullOrEmpty(AppGlobal.UM._selfChenHao))
        {
            chenhao = AppGlobal.UM._selfChenHao;
        }
        else
        {
            chenhao = string.Empty; 
        }
        // The channel tag is the first two characters of the type, so the type needs at least two
        // characters; for example "部落12" gives "部落".
        string chWitdh2 = sserverType.Substring(0, 2);
        string nickname = "<color=white>[" + chWitdh2 + "]</color>" + UM.nickName.text;
        // The message appears locally with the label "刚刚" before any server reply. The head is
        // packed as "HeadId&color" so that addMeg can split it.
        addMeg(nickname, contentTxt, AppGlobal.USER_ID, UM.level.text, UM.HeadId + "&" + UM.headIdColor, "刚刚", chenhao);
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("content", JHCodeUtil.Encrypt(contentTxt, AppGlobal.MMKey));
        wf.AddField("type", JHCodeUtil.Encrypt(sserverType, AppGlobal.MMKey));
        hu.post(AppGlobal.SERVER_IP + ServerAction.sendMessage, wf, false);
        hu.resultHandler += new HttpUtil.ResultEvent(sendHu_resultHandler);
    }

    void sendHu_resultHandler(WWW www, JsonData jd)
    {
        Debug.Log("已经发送");
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("消息发送失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // State "2" stores the returned jinState, so later sends are refused locally by the check
        // in sendMsgJh.
        if (jd["state"].ToString() == "2")
        {
            AppGlobal.UM.jinState = jd["jinState"].ToString();
            AppGlobal.UM.messageRect.showMessage(AppGlobal.UM.jinState.Split('|')[1]);
            return;
        }
    }

    /// <summary>
    /// With isGetMgT true the request goes out at once and isGetMsg is set to keep polling;
    /// otherwise the coroutine first waits waitTime * timeScale seconds. isOne true skips the
    /// request and only trims rows and attaches the handler.
    /// </summary>
    public IEnumerator getMsg(bool isGetMgT = false,bool isOne=false)
    {
		if (!isRuning) {
            if (isGetMgT)
            {
                isGetMsg = isGetMgT;
            }
            else
            {
                yield return new WaitForSeconds(waitTime * Time.timeScale);
            }
			// Above 100 rows, the oldest rows are removed until 80 remain; for example, with 105
			// rows indices 0–24 are destroyed.
			if (itemList.Count > 100) {
				List<GameObject> temp = new List<GameObject> ();
				for (int i = 0; i < itemList.Count-80; i++) {
					temp.Add (itemList [i]);
				}
				for (int i = 0; i < temp.Count; i++) {
					itemList.Remove (temp [i]);
					Destroy (temp [i]);
				}
			}
			if (isFirst) {
				// The handler is attached only once to the shared huGetMsg, so repeated polls do
				// not stack handlers.
				huGetMsg.resultHandler += new HttpUtil.ResultEvent (huGetMsg_resultHandler);
				isFirst = false;
			}
			if (!isOne) {
				isRuning = true;
				// The room id is rebuilt before each poll because the team room can change between
				// polls.
				updateRoomd ();
				WWWForm wf = new WWWForm ();
				wf.AddField ("msgId", JHCodeUtil.Encrypt (MessageId.ToString (), AppGlobal.MMKey));
				wf.AddField ("type", JHCodeUtil.Encrypt (currentMsgType, AppGlobal.MMKey));
				wf.AddField ("blId", JHCodeUtil.Encrypt (UM.blId, AppGlobal.MMKey));
				wf.AddField ("roomId", JHCodeUtil.Encrypt (room_id, AppGlobal.MMKey));
				huGetMsg.post (AppGlobal.SERVER_IP + ServerAction.getMessage, wf, false);
			}
        }
        else
        {
            Debug.Log("运行中");
        }

    }

    void huGetMsg_resultHandler(WWW www, JsonData jd)
    {
        // The in-flight flag is cleared and the next poll is scheduled before the error checks, so
        // polling continues after a failed response.
        isRuning = false;
        finish = true;
        if (isGetMsg)
        {
            currentCor = UM.StartCoroutine(getMsg(false,false));
        }
        if (www.error != null)
        {
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        JsonData jdd = jd["msgs"];
        // Entries are walked from the last to index 0, and each row is made the first sibling, so
        // jdd[0] ends up at the top of content.
        for (int i = (jdd.Count - 1); i >= 0; i--)
        {
            string content = jdd[i]["content"].ToString();
            int currentMsgId = int.Parse(jdd[i]["id"].ToString());
            string uidI = jdd[i]["uid"].ToString();
            // Blacklisted senders are skipped before MessageId is updated, so their ids are never
            // recorded.
            if (BlackPlayerList.isInBlackList(uidI)!=-1)
            {
                continue;
            }
            // Entries 0 and 1 are also pushed to the scrolling dialog, even if they are later
            // skipped as the player's own.
            if (i < 2)
            {
                scrollDialog.addMeg(jdd[i]["nickName"].ToString(), content);
            }
            if (MessageId < currentMsgId)
            {
                MessageId = currentMsgId;
            }
            if (AppGlobal.USER_ID == uidI)
            {
                if (!first)
                {
                    continue;
                }
            }
            string chenHao = JHJsonUtils.optionString(jdd[i], "name");
            if (string.IsNullOrEmpty(chenHao))
            {
                chenHao = string.Empty;
            }
            else
            {
            }
            string fullName = string.Empty;
            // Other players get the channel tag after the name; the player's own rows put it
            // before the name, matching the local format in sendMsgJh.
            if (AppGlobal.USER_ID != jdd[i]["uid"].ToString())
            {
                fullName = jdd[i]["nickName"].ToString() + "<color=white>[" + jdd[i]["type"].ToString().Substring(0, 2) + "]</color>";
            }
            else
            {
                fullName = "<color=white>[" + jdd[i]["type"].ToString().Substring(0, 2) + "]</color>" + jdd[i]["nickName"].ToString();
            }

            addMeg(fullName, content, uidI, jdd[i]["level"].ToString(),
                jdd[i]["headGid"].ToString(), jdd[i]["time"].ToString(),chenHao);
        }
        first = false;
        // The scroll view reloads once per response, after all rows are added.
        scrollDialog.reloadMsg();
    }

    public void openMonster(Transform parent)
    {
        if (currentMsgType == "系统")
        {
            UM.messageRect.showMessage("当前频道不能发送任何消息噢！");
            return;
        }
        GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>("dialog/chatSelectMos"));
        go.transform.SetParent(parent, false);
        go.GetComponent<ChatSelectMos>().isWorldChat = true;
    }
	//添加消息
    public void addMeg(string nickName, string contentTxt, string uid, string level, string headGid ,string date,string chenHao="")
    {
        CharItem itemGo = chatItemOther;
        if (uid == AppGlobal.USER_ID)
        {
            itemGo = chatItemMe;
        }
        CharItem ci = Instantiate(itemGo);
        ci.transform.SetParent(content, false);
        ci.transform.SetAsFirstSibling();
        ci.nickName.text = nickName;
        ci.timeTxt.text = date;
        ci.level.text = "食物链:" + level;
        if (headGid != "-1")
        {
            string qs = "0";
            string[] heads = headGid.Split('&');
            if (heads.Length > 1)
            {
                qs = heads[1];
            }
			ci.head.overrideSprite = JhUtils.getMonseterIcon(heads[0]);
            if(qs!="0")
            {
                JhDataInfo.setByColor(qs,ci.head);
            }
            else
            {
                ci.head.material = null;
            }
        }
        else
        {
            ci.head.overrideSprite = appIcon;
        }
        // The title row is only switched on here; a pooled or reused item would keep it, but every
        // row is freshly instantiated.
        if (chenHao != "未显示称号" && chenHao != string.Empty)
        {
            ci.chengHaoText.transform.parent.gameObject.SetActive(true);
            ci.chengHaoText.text = chenHao;
        }
        if (uid != "-1")
        {
			string suid = uid;
            ci.head.GetComponent<Button>().onClick.AddListener(()=>{
                SUI.showUsInfo(suid);
            });
        }
        string[] mid = contentTxt.Split('¤');
        if (mid.Length == 4)
        {
			ci.content.text = "<color=#272783FF><size=30>"+mid[2]+"</size></color>";
            switch (mid[3])
            {
                case "SW":
                    ci.btn.onClick.AddListener(() => {
                        UM.canMonsterInfo.getMonsterInfo(mid[1]);
                    });
                    break;
                case "WP":
                    ci.btn.onClick.AddListener(()=>{
                        AppGlobal.UM.zhuangBeiDes.openRealZbInfo(mid[1]);
                    });
                    break;
            }
        }
        else
        {
            ci.content.text = contentTxt;
        }
        itemList.Add(ci.gameObject);
    }

    /// <summary>
    /// The poll interval while visible is 5 seconds above adventure level 25, and 25 seconds
    /// otherwise.
    /// </summary>
    void OnEnable() 
    {
        if (AppGlobal.UM.maoxianLevel>25)
        {
            waitTime = 5; 
        }
        else
        {
            waitTime = 25;
        }
    }
    void OnDisable() 
    {
        // Hiding the panel switches back to the first channel button, then sets the interval to 8
        // or 30 seconds.
        leftClick(btns[0]);
        if (AppGlobal.UM.maoxianLevel>25)
        {
            waitTime = 8;
        }
        else
        {
            waitTime = 30;
        }

    }
    private void SetSelect(Transform tf)
    {
        select.SetParent(tf);
        // Moves the highlight under the chosen button at anchored position (1, 1).
        select.anchoredPosition = Vector3.one;
    }
    public void leftClick(Button btn)
    {
		// Clicks are ignored until the previous load answered and no poll is in flight.
		if (!finish||isRuning) {
			Debug.Log("获取中2！"+finish+":"+isRuning);
			return;
		}
        for (int i = 0; i < btns.Count; i++)
        {
            if (btns[i] == btn)
            {

				// Button index picks the channel: 0 combined, 1 world, 2 tribe ("部落" + blId,
				// refused when blId is "0"), 3 team room, 4 system notices loaded once. Refused
				// cases return before the button is disabled.
				switch (i) { 
				case 0:
                    currentMsgType = "全部";
                        PlayBtnAnim(0);
                    btInit();
                    currentCor = UM.StartCoroutine(getMsg(true,false));
				SetSelect(btn.transform);
					break;
				
				case 1:currentMsgType = "世界";
                        PlayBtnAnim(1);
                    btInit();
                    currentCor = UM.StartCoroutine(getMsg(true,false));
				SetSelect(btn.transform);
					break;
				case 2:
						if (UM.blId=="0") {
							PlayBtnAnim(-1);
							UM.messageRect.showMessage ("你尚未加入部落噢！快加加入组织吧！");
							return;
						} else {
							PlayBtnAnim(2);
							btInit();
							currentMsgType = "部落" + UM.blId;
							currentCor = UM.StartCoroutine (getMsg (true, false));
							SetSelect(btn.transform);
						}
					break;
					case 3:
					if (string.IsNullOrEmpty (AppGlobal.duiWuType)) {
							string type = AppGlobal.duiWuType;
							if (type == "部争")
								type = "部落之争";
							UM.messageRect.showMessage ("你尚未加入" +type + "队伍！快加邀请小伙伴攻陷副本吧！");
							PlayBtnAnim (-1);
							return;
						}
						btInit ();
					// The team channel uses the room id itself as the message type.
					currentMsgType = room_id;
                        PlayBtnAnim(3);
					currentCor = UM.StartCoroutine (getMsg (true, false));
				SetSelect(btn.transform);
					break;
				case 4: 
						currentMsgType = "系统";
                        PlayBtnAnim(4);
					btInit ();
					getNotFityMsg ();
				SetSelect(btn.transform);
					break;
				}

            }
        }
        // btInit re-enabled every button, so only the selected one ends up disabled.
        btn.interactable = false;
    }

	void getNotFityMsg()
	{
		UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		// After btInit this posts MessageId 0, so notices are fetched without an id filter from
		// this side.
		wf.AddField ("msgId", JHCodeUtil.Encrypt (MessageId.ToString (), AppGlobal.MMKey));
		wf.AddField ("type", JHCodeUtil.Encrypt(currentMsgType, AppGlobal.MMKey));
		hu.resultHandler += new HttpUtil.ResultEvent (getNotFityMessage_resultHandler);
		hu.post (AppGlobal.SERVER_IP + ServerAction.getNotFityMessage, wf, false);
	}
	void getNotFityMessage_resultHandler(WWW www, JsonData jd)
	{
			 finish = true;
			UM.loding.closeLoding ();
			if (www.error != null) {
				return;
			}
			if (jd == null) {
				Debug.Log ("json空的");
				return;
			}
			JsonData jdd = jd ["data"];
			for (int i = (jdd.Count - 1); i >= 0; i--) {

				// Notices use uid "-1" and headGid "-1", so they show appIcon and get no profile
				// click.
				addMeg ("传闻",jdd [i] ["msg"].ToString (), "-1",
					"99", "-1", jdd [i] ["createTime"].ToString (),string.Empty);
			}
	}
    /// <summary>
    /// Stops the running poll coroutine, destroys all rows and resets MessageId, first and finish
    /// for a fresh channel load; clearing isRuning lets the next getMsg start immediately.
    /// </summary>
    void btInit()
    {
			isRuning = false;
        if (currentCor != null)
        {
            UM.StopCoroutine(currentCor);
        }
			for (int i = 0; i < itemList.Count; i++) {
				Destroy (itemList [i].gameObject);
			}
			itemList.Clear ();
        MessageId = 0;//重置MessageId
        first = true;
        finish = false;
			updateRoomd ();
        for (int i = 0; i < btns.Count; i++)
        {
            btns[i].interactable = true;
        }
    }

	/// <summary>
	/// "-1" when the player is in no team; otherwise the team type followed by that mode's current
	/// room id.
	/// </summary>
	string room_id="-1";
	void updateRoomd()
	{
		room_id = "-1";
		switch (AppGlobal.duiWuType) {
		case "通灵":
			room_id = AppGlobal.duiWuType + TongLing.currentRoomId;
			break;
		case "部争":
			room_id =AppGlobal.duiWuType +FightOfFaction.currentRoomId;
			break;
		case "魔兽":
			room_id = AppGlobal.duiWuType + OldLegion.currentRoomId;
			break;
		}
	}
}
