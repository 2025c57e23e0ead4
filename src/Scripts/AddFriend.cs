/*
 * Validates a nickname locally, rejecting empty input, the player's own name and existing friends,
 * before posting it encrypted to the server. On success, the returned friend record is cached in
 * UserInfoJH.friends and a view is added through FC. When haveYinDao is set, the window hides
 * itself after the first success.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 添加好友窗口（好友面板 bg/selectFirendWindow）：按昵称添加好友
/// </summary>
public class AddFriend : MonoBehaviour
{
    public bool haveYinDao;
    public FirendsControls FC;
    public InputField nickNameInput;
    public Button addBtn;

    void Awake()
    {
        addBtn.onClick.AddListener(() =>
        {
            addFriendForNcikName(nickNameInput.text);
        });
    }

    public void addFriendForNcikName(string nickName)
    {
        // Trimmed before every check, so whitespace-only input counts as empty and padded names
        // still match.
        nickName = nickName.Trim();
        if (nickName.Length < 1)
        {
            AppGlobal.UM.messageRect.showMessage("请输入好友的昵称");
            return;
        }
        // Compared with the nickname currently displayed for the player.
        if (nickName == AppGlobal.UM.nickName.text)
        {
            AppGlobal.UM.messageRect.showMessage("不能添加自己为好友噢！");
            return;
        }
        // Linear scan of cached friends by nickname.
        foreach (FriendInfo fri in UserInfoJH.friends.Values)
        {
            if (fri.nickName == nickName)
            {
                AppGlobal.UM.messageRect.showMessage("对方已经是你的好友了");
                return;
            }
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("nickName", JHCodeUtil.Encrypt(nickName, AppGlobal.MMKey));
        hu.resultHandler += new HttpUtil.ResultEvent(addFirend_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.addFirend, wf, false);
    }

    void addFirend_resultHandler(WWW www, JsonData jd)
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
        // The server's message is shown on both success and failure.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        JsonData fd = jd["data"];
        string id = fd["id"].ToString();
        // An existing entry is kept as is, and the view is built from the cached entry either way.
        if (!UserInfoJH.friends.ContainsKey(id))
        {
            UserInfoJH.friends.Add(id, new FriendInfo()
            {
                userId = id,
                nickName = fd["nickName"].ToString(),
                isFriend = true,
                headId = fd["headGid"].ToString(),
                level = fd["level"].ToString(),
                vipLevel = fd["vipLevel"].ToString()
            });
        }
        FriendInfo fInfo = UserInfoJH.friends[id];
        FC.addFirendView(id, fInfo.nickName, fInfo.headId, fInfo.level, fInfo.vipLevel, true);
        // The input is cleared only after a successful add.
        nickNameInput.text = string.Empty;
        if (haveYinDao)
        {
            haveYinDao = false;
            gameObject.SetActive(false);
        }
    }
}
