/*
 * Drives the friends panel: one shared content area shows either the system message list or a
 * private chat with one friend, and currentFid records which ("-1" for system messages, "0" for
 * nothing selected, otherwise the friend's uid). Enabling the panel shows the system messages and
 * builds a row per cached friend. Clicking a row calls selectFirend, which merges the locally
 * stored history with the unread messages held by HG and saves the result. Sending, claiming
 * attachments and challenging each post encrypted form fields through HttpUtil and act only when
 * the reply's state is "1". Chat history lives in one JSON-array file per friend, under a folder
 * per server and per account.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 好友面板：好友列表、系统消息、与好友私聊（聊天记录按好友存于本地文件）、挑战好友
/// </summary>
public class FirendsControls : MonoBehaviour
{
    /// <summary>
    /// When true, the next startYinDao call that passes its checks selects a friend and starts the
    /// guide step. The flag is cleared before that, so the guide runs at most once per true
    /// setting.
    /// </summary>
    public bool haveYinDao;
    public GameObject noftyButGm;
    public GameObject sysTishi;
    /// <summary>
    /// OnDisable resets this to "0". openMonster and sendMsgByMOS refuse both "0" and "-1".
    /// </summary>
    public string currentFid = "0";
    /// <summary>
    /// The opponent's name in friendPk_resultHandler comes from this field as it stands when the
    /// reply arrives.
    /// </summary>
    public string currentNickName = string.Empty;
    /// <summary>
    /// Maps a uid to the unread marker ("tishi") of its row, not to the row itself; addFirendView
    /// reaches the row through the marker's parent. Nothing in this class removes entries, so
    /// re-enabling the panel reuses existing rows instead of duplicating them.
    /// </summary>
    public Dictionary<string, GameObject> hasMsgListGms = new Dictionary<string, GameObject>();

    public HttpGetMsg HG;
    public Transform firendParent;
    public Button firendItem;
    public Button sysBtn;
    public GameObject item;
    public Transform content;
    public CharItem chatItemMe;
    public CharItem chatItemOther;
    public Button sysItem;
    public InputField contxt;
    public Button sendBtn;
    public Button mosBtn;
    public Sprite appIcon;

    /// <summary>
    /// Holds the last text handed to sendMsgByMOS. sendInput rejects an identical next message even
    /// when the previous send failed on the server.
    /// </summary>
    private string lastMsg = string.Empty;

    void Awake()
    {
        sysBtn.onClick.AddListener(showSys);
        sendBtn.onClick.AddListener(sendInput);
        mosBtn.onClick.AddListener(openMonster);
        // The challenge button sits inside the chat pane and always challenges currentFid.
        item.transform.Find("content/pk").GetComponent<Button>().onClick.AddListener(pkFirend);
    }

    void OnEnable()
    {
        noftyButGm.SetActive(false);
        // Runs before the friend rows are built, so currentFid is "-1" unless the guide then
        // selects a friend.
        showSys();
        foreach (FriendInfo fri in UserInfoJH.friends.Values)
        {
            addFirendView(fri.userId, fri.nickName, fri.headId, fri.level, fri.vipLevel, true);
        }
        // Each newly added friend row already calls startYinDao, but rows that existed before
        // return early without that call. This call covers that case and does nothing if the guide
        // already ran.
        startYinDao();
    }

    void OnDisable()
    {
        currentFid = "0";
        currentNickName = string.Empty;
        item.SetActive(false);
    }

    private void startYinDao()
    {
        // Needs the flag, at least one friend and an active panel; on any failed check the flag
        // stays set for a later call.
        if (!haveYinDao || UserInfoJH.friends.Count == 0 || !gameObject.activeInHierarchy)
        {
            return;
        }
        haveYinDao = false;
        // Selects whichever friend the dictionary enumerates first, then stops.
        foreach (FriendInfo fri in UserInfoJH.friends.Values)
        {
            selectFirend(fri.userId, fri.nickName);
            break;
        }
        AppGlobal.UM.newPlayerGuide.goTochallengeClick(this);
    }

    //好友列表添加一项
    public void addFirendView(string uid, string nickName, string headGid, string level, string vipLevel, bool isFriend)
    {
        if (hasMsgListGms.ContainsKey(uid))
        {
            // For a known uid only the name is refreshed, and only for a friend, which drops the
            // grey stranger suffix once a stranger becomes a friend. Level, VIP and head stay as
            // first drawn.
            if (isFriend)
            {
                hasMsgListGms[uid].transform.parent.Find("name").GetComponent<Text>().text = nickName;
            }
            return;
        }
        Button row = Instantiate(firendItem);
        row.transform.SetParent(firendParent, false);
        row.gameObject.SetActive(true);
        row.transform.Find("name").GetComponent<Text>().text = isFriend ? nickName : nickName + "<color=#A0A0A0>(陌生人)</color>";
        row.transform.Find("level").GetComponent<Text>().text = "食物链:" + level;
        row.transform.Find("vip").GetComponent<Text>().text = "VIP" + vipLevel;
        setHead(row.transform.Find("head").GetComponent<Image>(), headGid);
        GameObject tishi = row.transform.Find("tishi").gameObject;
        tishi.SetActive(false);
        hasMsgListGms.Add(uid, tishi);
        string fid = uid;
        string fname = nickName;
        row.onClick.AddListener(() =>
        {
            selectFirend(fid, fname);
        });
        if (isFriend)
        {
            startYinDao();
        }
    }

    private void setHead(Image head, string headGid)
    {
        // Heads are "-1" for the app icon or "icon&color". For example, "12&3" shows icon 12 with
        // color 3, while "12" or "12&0" shows icon 12 and sets the material to null.
        if (headGid == "-1")
        {
            head.overrideSprite = appIcon;
            return;
        }
        string[] heads = headGid.Split('&');
        head.overrideSprite = JhUtils.getMonseterIcon(heads[0]);
        if (heads.Length > 1 && heads[1] != "0")
        {
            JhDataInfo.setByColor(heads[1], head);
        }
        else
        {
            head.material = null;
        }
    }

    private void clearContent()
    {
        // Unity's Destroy takes effect at the end of the frame, so the old children still exist
        // while new items are added after them.
        foreach (Transform t in content)
        {
            Destroy(t.gameObject);
        }
    }

    //系统消息
    private void showSys()
    {
        currentFid = "-1";
        currentNickName = string.Empty;
        item.SetActive(false);
        sysTishi.SetActive(false);
        clearContent();
        // Each entry is {text, time, attachment info, message id}.
        for (int i = 0; i < HG.sysMessages.Count; i++)
        {
            string[] s = HG.sysMessages[i];
            addSysMesg(i, s[0], s[1], s[2], s[3]);
        }
    }

    public void addSysMesg(int index, string msg, string createTime, string wpInfo, string id)
    {
        Button si = Instantiate(sysItem);
        si.transform.SetParent(content, false);
        si.gameObject.SetActive(true);
        si.transform.Find("msg").GetComponent<Text>().text = msg;
        si.transform.Find("time").GetComponent<Text>().text = createTime;
        GameObject lq = si.transform.Find("lq").gameObject;
        lq.SetActive(wpInfo != "0" && wpInfo != string.Empty);
        lq.GetComponent<Button>().onClick.AddListener(() =>
        {
            getMsgWp(id, lq);
        });
    }

    //领取系统消息附带的物品
    private void getMsgWp(string id, GameObject lq)
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("msgId", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        hu.resultHandler += (www, jd) =>
        {
            // The loading overlay is closed before any check, so no failure path leaves it up.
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
            // Every entry with this id gets its attachment set to "0", so a later showSys draws it
            // without a claim button.
            for (int i = 0; i < HG.sysMessages.Count; i++)
            {
                if (HG.sysMessages[i][3] == id)
                {
                    HG.sysMessages[i][2] = "0";
                }
            }
            // clearContent may have destroyed lq while the request was out; Unity's overloaded
            // null check covers that.
            if (lq != null)
            {
                lq.SetActive(false);
            }
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
        };
        hu.post(AppGlobal.SERVER_IP + ServerAction.getMsgWp, wf, false);
    }

    //打开与某位好友的私聊
    private void selectFirend(string uid, string nickName)
    {
        currentFid = uid;
        currentNickName = nickName;
        if (hasMsgListGms.ContainsKey(uid))
        {
            hasMsgListGms[uid].SetActive(false);
        }
        item.SetActive(true);
        item.transform.Find("content/name").GetComponent<Text>().text = nickName;
        // Strangers can be chatted with, but the challenge button shows only for uids in the
        // friend cache.
        item.transform.Find("content/pk").gameObject.SetActive(UserInfoJH.friends.ContainsKey(uid));
        clearContent();
        List<JsonData> msgs = readContentWithUid(uid);
        List<JsonData> news;
        // HG's unread messages are appended after the stored history, removed from HG and written
        // back. They are therefore shown once from HG and afterwards from the file.
        if (HG.msgNewList.TryGetValue(uid, out news))
        {
            msgs.AddRange(news);
            HG.msgNewList.Remove(uid);
            HG.clearNewMsgByKey(uid);
            saveContentWithUid(uid, msgs);
        }
        foreach (JsonData m in msgs)
        {
            string muid = m["uid"].ToString();
            string head = JHJsonUtils.optionString(m, "headGid");
            // Records without headGid fall back to "-1", the app icon.
            if (head == null)
            {
                head = "-1";
            }
            // Own messages use the player's current nickname; all others get the selected friend's
            // name.
            addMeg(muid, muid == AppGlobal.USER_ID ? AppGlobal.UM.nickName.text : nickName, m["content"].ToString(), head, m["createTime"].ToString());
        }
    }

    //添加一条私聊消息
    public void addMeg(string uid, string nickName, string contentTxt, string headGid, string createTime)
    {
        CharItem ci = Instantiate(uid == AppGlobal.USER_ID ? chatItemMe : chatItemOther);
        ci.transform.SetParent(content, false);
        ci.gameObject.SetActive(true);
        ci.nickName.text = nickName;
        ci.timeTxt.text = createTime;
        setHead(ci.head, headGid);
        string suid = uid;
        ci.head.GetComponent<Button>().onClick.AddListener(() =>
        {
            AppGlobal.UM.SUI.showUsInfo(suid);
        });
        // Four '¤'-separated parts mark a link message: part 2 is shown, part 3 picks the kind and
        // part 1 is its key. For example, "a¤77¤Wolf¤SW" shows Wolf, and a click opens monster
        // info for "77"; other kinds show the text with no click action. sendInput turns typed '¤'
        // into spaces, so typed text never takes this path.
        string[] mid = contentTxt.Split('¤');
        if (mid.Length == 4)
        {
            ci.content.text = "<color=#272783FF><size=30>" + mid[2] + "</size></color>";
            switch (mid[3])
            {
                case "SW":
                    ci.btn.onClick.AddListener(() =>
                    {
                        AppGlobal.UM.canMonsterInfo.getMonsterInfo(mid[1]);
                    });
                    break;
                case "WP":
                    ci.btn.onClick.AddListener(() =>
                    {
                        AppGlobal.UM.zhuangBeiDes.openRealZbInfo(mid[1]);
                    });
                    break;
            }
        }
        else
        {
            ci.content.text = contentTxt;
        }
    }

    private string getChatPath()
    {
        // History is kept apart per server and per logged-in account, and each friend's file is
        // named by uid.
        return VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/firendMsg";
    }

    //读取与某人的聊天记录
    public List<JsonData> readContentWithUid(string uid)
    {
        List<JsonData> list = new List<JsonData>();
        string fileName = getChatPath() + "/" + uid;
        // A missing file, empty text or text JHJsonUtils cannot parse all give an empty list. A
        // fresh list is returned each time, so callers may add to it.
        if (!File.Exists(fileName))
        {
            return list;
        }
        string fileString = File.ReadAllText(fileName, Encoding.UTF8);
        if (string.IsNullOrEmpty(fileString))
        {
            return list;
        }
        JsonData jd = JHJsonUtils.getJson(fileString);
        if (jd == null)
        {
            return list;
        }
        // The file is read as a JSON array, the form saveContentWithUid writes.
        for (int i = 0; i < jd.Count; i++)
        {
            list.Add(jd[i]);
        }
        return list;
    }

    //保存与某人的聊天记录
    public void saveContentWithUid(string uid, List<JsonData> msgs)
    {
        string path = getChatPath();
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        // Records are joined by hand into one JSON array, and an empty list writes "[]". The file
        // is overwritten each time, so callers must pass the full history.
        StringBuilder saveStr = new StringBuilder("[");
        for (int i = 0; i < msgs.Count; i++)
        {
            if (i > 0)
            {
                saveStr.Append(",");
            }
            saveStr.Append(msgs[i].ToJson());
        }
        saveStr.Append("]");
        StreamWriter sw = new StreamWriter(path + "/" + uid, false);
        sw.Write(saveStr.ToString());
        sw.Flush();
        sw.Close();
    }

    private void sendInput()
    {
        string contentTxt = contxt.text.Trim();
        if (contentTxt.Length < 1)
        {
            AppGlobal.UM.messageRect.showMessage("请输入聊天内容");
            return;
        }
        // Length counts UTF-16 units, so 60 Chinese characters pass and 61 do not.
        if (contentTxt.Length > 60)
        {
            AppGlobal.UM.messageRect.showMessage("最多只能输入60个字噢！");
            return;
        }
        // '¤' separates link-message fields in addMeg, so it is removed from typed text.
        contentTxt = contentTxt.Replace('¤', ' ');
        // A non-null result is shown as the reason and blocks the send.
        string zmessage = JhUtils.checkZString(contentTxt);
        if (zmessage != null)
        {
            AppGlobal.UM.messageRect.showMessage(zmessage);
            return;
        }
        if (lastMsg == contentTxt)
        {
            AppGlobal.UM.messageRect.showMessage("不要重复发送消息噢！");
            return;
        }
        // The input is cleared and lastMsg set before the server answers.
        contxt.text = string.Empty;
        lastMsg = contentTxt;
        sendMsgByMOS(contentTxt);
    }

    private void openMonster()
    {
        if (currentFid == "-1" || currentFid == "0")
        {
            AppGlobal.UM.messageRect.showMessage("请先选择聊天的好友");
            return;
        }
        GameObject go = Instantiate(Resources.Load<GameObject>("dialog/chatSelectMos"));
        go.transform.SetParent(transform, false);
        go.GetComponent<ChatSelectMos>().isWorldChat = false;
    }

    //给当前好友发送私聊
    public void sendMsgByMOS(string contentTxt)
    {
        if (currentFid == "-1" || currentFid == "0")
        {
            AppGlobal.UM.messageRect.showMessage("请先选择聊天的好友");
            return;
        }
        // jinState has the form "flag|reason"; a flag of "1" blocks sending and shows the reason.
        if (AppGlobal.UM.jinState.Split('|')[0] == "1")
        {
            AppGlobal.UM.messageRect.showMessage(AppGlobal.UM.jinState.Split('|')[1]);
            return;
        }
        // The recipient is fixed at this point. A reply that arrives after the user switched chats
        // is still saved to the right file, and is drawn only if that friend is still open.
        string fid = currentFid;
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("fid", JHCodeUtil.Encrypt(fid, AppGlobal.MMKey));
        wf.AddField("content", JHCodeUtil.Encrypt(contentTxt, AppGlobal.MMKey));
        hu.resultHandler += (www, jd) =>
        {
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
            if (jd["state"].ToString() != "1")
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                return;
            }
            JsonData m = new JsonData();
            m["uid"] = AppGlobal.USER_ID;
            m["content"] = contentTxt;
            // Uses the same "icon&color" form that setHead parses.
            m["headGid"] = AppGlobal.UM.HeadId + "&" + AppGlobal.UM.headIdColor;
            m["createTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The file is re-read rather than the shown list, so the record is appended to the
            // full stored history.
            List<JsonData> msgs = readContentWithUid(fid);
            msgs.Add(m);
            saveContentWithUid(fid, msgs);
            if (currentFid == fid)
            {
                addMeg(AppGlobal.USER_ID, AppGlobal.UM.nickName.text, contentTxt, m["headGid"].ToString(), m["createTime"].ToString());
            }
        };
        hu.post(AppGlobal.SERVER_IP + ServerAction.sendFirendMsg, wf, false);
    }

    //挑战好友
    private void pkFirend()
    {
        // Both checks run before any request: there is no challenge while canFirendPk is false or
        // while a fight is already running.
        if (!UserInfoJH.canFirendPk)
        {
            AppGlobal.UM.messageRect.showMessage("组队中无法挑战好友噢！");
            return;
        }
        if (AppGlobal.UM.PC.isPking)
        {
            AppGlobal.UM.messageRect.showMessage("战斗中，请勿多次操作");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("fid", JHCodeUtil.Encrypt(currentFid, AppGlobal.MMKey));
        hu.resultHandler += friendPk_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.friendPk, wf, false);
    }

    void friendPk_resultHandler(WWW www, JsonData jd)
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
        string[] myPkInfo = new string[] { AppGlobal.UM.nickName.text, currentNickName };
        AppGlobal.UM.PC.currentMaoXianLv = -1;
        AppGlobal.UM.PC.startPK(jd, myPkInfo, null, -1, 0, null);
    }
}
