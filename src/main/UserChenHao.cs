/*
 * Shows the player's titles: on enable it finds the UserScript under Window/dialog/userInfo and
 * requests the title list. updateUI rebuilds one toggle per title, greys out titles not yet earned
 * and marks the one in use. It copies the in-use title to this panel, to the user info label and
 * to AppGlobal.UM._selfChenHao. Picking a toggle stores its id in currentId and shows its details.
 * useCh and cancelCh send that id encrypted and rebuild the list from the reply. OnDisable
 * destroys the items and resets usingChId, but currentId carries over to the next opening.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

/// <summary>
/// 玩家称号
/// </summary>
public class UserChenHao : MonoBehaviour
{
    /// <summary>
    /// 左侧称号容器
    /// </summary>
    public Transform leftChItemParent;
    /// <summary>
    /// 称号预设
    /// </summary>
    public Toggle chItem;
    /// <summary>
    /// 称号说明
    /// </summary>
    public Text explaintext;
    /// <summary>
    /// 称号来源
    /// </summary>
    public Text sourcetext;
    /// <summary>
    /// 当前使用称号
    /// </summary>
    public Text currentChtext;
    /// <summary>
    /// 没有可用称号时的图片
    /// </summary>
    public GameObject chState;

    /// <summary>
    /// Looked up by path on each enable. Its chenHaoTxt mirrors the title label in this panel.
    /// </summary>
    private UserScript uScript;
    /// <summary>
    /// 当前选择的称号ID -1为默认选择第一个称号
    /// </summary>
    private string currentId = "-1";
    /// <summary>
    /// 当前正在使用的称号id
    /// </summary>
    private string usingChId = "-1";
    /// <summary>
    /// 时间文本
    /// </summary>
    public Text timeText;

    /// <summary>
    /// Only usingChId is reset. currentId is kept, so reopening reselects the last chosen title.
    /// </summary>
    private void resetData()
    {
        this.usingChId = "-1";
    }
    private void OnEnable()
    {
        uScript = GameObject.Find("Window/dialog").transform.Find("userInfo").GetComponent<UserScript>();
        this.getCHInfo();
    }
    private void OnDisable()
    {
        clearItems();
        resetData();
    }
    private void clearItems()
    {
        // Destroy takes effect at the end of the frame, so old items stay children until then.
        // This still holds while updateUI adds the new ones.
        foreach (Transform ta in this.leftChItemParent)
        {
            Destroy(ta.gameObject);
        }
    }
    /// <summary>
    /// 获得可用称号和来源称号
    /// </summary>
    private void getCHInfo()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil _http = new HttpUtil();
        WWWForm wf = new WWWForm();

        _http.resultHandler += getCHInfo_resultHandler;
        _http.post(AppGlobal.SERVER_IP + ServerAction.getChInfo, wf);
    }
    private void getCHInfo_resultHandler(WWW www, JsonData jd)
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
            AppGlobal.UM.messageRect.showMessage("" + jd["msg"].ToString());
            return;
        }
        updateUI(jd);
    }

    /// <summary>
    /// Starts from the "no title" label on both displays. An entry with isUse 1 overwrites it
    /// below.
    /// </summary>
    private void updateUI(JsonData jd)
    {
        clearItems();
        resetData();
        JsonData data = jd["data"];
        currentChtext.text = "未使用称号";
        uScript.chenHaoTxt.text = "<color=#FFCC47FF>" + currentChtext.text + "</color>";
        //默认不显示图片
        if (this.chState.activeSelf)
        {
            this.chState.gameObject.SetActive(false);
        }

        #region 显示称号列表
        // An empty list shows the placeholder image and leaves both labels at the default.
        if (data.Count == 0)
        {
            //显示"暂无称号图片"
            this.chState.gameObject.SetActive(true);
            return;
        }

        for (int i = 0; i < data.Count; i++)
        {
            Toggle go = Instantiate<Toggle>(chItem);
            // Sharing the parent's ToggleGroup keeps only one title selected.
            go.group = this.leftChItemParent.GetComponent<ToggleGroup>();
            Transform itemTs = go.transform;
            itemTs.SetParent(this.leftChItemParent, false);

            string id = data[i]["id"].ToString();
            string name = data[i]["name"].ToString();

            string des = data[i]["des"].ToString();
            string source = data[i]["source"].ToString();

            //是否获得
            int uid = JHJsonUtils.optionInt(data[i], "uid");

            //是否正在使用称号
            int isUse = JHJsonUtils.optionInt(data[i], "isUse");
            string currentText = name;

            #region 称号有效期
            // When present, the expiry is shortened to yyyy-MM-dd and wrapped in the "valid until"
            // text. Otherwise it stays null, and selecting the title sets timeText to null.
            string outTime = JHJsonUtils.optionString(data[i], "outTime");
            if (outTime != null)
            {
                outTime = DateTime.Parse(outTime).ToString("yyyy-MM-dd");
                outTime = "(有效日期至" + outTime + ")";
            }
            #endregion

            // Three label forms: owned and in use (tagged, and recorded as usingChId), owned, or
            // greyed with the "not obtained" tag.
            if (uid > 0)
            {
                if (isUse == 1)//正在使用称号
                {
                    //左侧可用称号文本修改
                    name += "<color=yellow>(使用中)</color>";
                    //右侧称号文字修改
                    currentChtext.text = currentText;
                    uScript.chenHaoTxt.text = "<color=#FFCC47FF>" + currentChtext.text + "</color>";
                    // The global title is only set here, so it changes only when the reply marks
                    // an entry in use.
                    AppGlobal.UM._selfChenHao = currentChtext.text;
                    //保存正在正在使用的称号id
                    usingChId = id;
                    itemTs.Find("select").GetComponent<Text>().text = name;
                }
                else
                {
                    itemTs.Find("select").GetComponent<Text>().text = name;
                }

            }
            else
            {
                itemTs.Find("select").GetComponent<Text>().text = "<color=#BFBFBFFF>" + name + "(未获得)</color>";
            }

            //监听称号被选中事件
            go.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool myname)
            {
                if (myname)
                {
                    currentId = id;
                    explaintext.text = des;
                    timeText.text = outTime;
                    sourcetext.text = source;
                    itemTs.Find("huo").gameObject.SetActive(true);
                }
                else
                {
                    itemTs.Find("huo").gameObject.SetActive(false);
                }

            });
            // The first entry is picked when nothing was chosen; otherwise the stored id is
            // picked. The listener is already attached, so setting isOn fills the detail texts.
            if (i == 0 && currentId == "-1")//第一次进入显示第一个称号
            {
                go.isOn = true;
                itemTs.Find("huo").gameObject.SetActive(true);
            }
            else if (currentId == id)
            {
                go.isOn = true;
                itemTs.Find("huo").gameObject.SetActive(true);
            }
        }
        #endregion
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void exit()
    {
        // Destroying the object runs OnDisable first, which clears the items.
        Destroy(this.gameObject);
    }
    #region 使用称号
    public void useCh()
    {
        // "-1" means no selection yet. Re-sending the title already in use is also refused
        // locally.
        if (currentId == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("请先选择要使用的称号!");
            return;
        }
        if (this.currentId == this.usingChId)
        {
            AppGlobal.UM.messageRect.showMessage("你正在使用该称号!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil _http = new HttpUtil();
        WWWForm wf = new WWWForm();
        // The id is encrypted with JHCodeUtil.Encrypt and AppGlobal.MMKey before posting.
        wf.AddField("currentId", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));

        _http.resultHandler += useCh_resultHandler;
        _http.post(AppGlobal.SERVER_IP + ServerAction.useCh, wf);
    }
    private void useCh_resultHandler(WWW www, JsonData jd)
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
        // The server message is shown for both success and failure. Only state "1" rebuilds the
        // list.
        AppGlobal.UM.messageRect.showMessage("" + jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        updateUI(jd);
    }
    #endregion  
    #region 取消称号
    public void cancelCh()
    {
        // Sends the selected id. No local check runs before the request.
        AppGlobal.UM.loding.showLoding();
        HttpUtil _http = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("currentId", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));

        _http.resultHandler += cancelCh_resultHandler;
        _http.post(AppGlobal.SERVER_IP + ServerAction.cancelCh, wf);
    }
    private void cancelCh_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage("" + jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // The global title is cleared after updateUI, so it ends empty even if updateUI set it
        // from the reply.
        updateUI(jd);
        //刷新角色称号
        AppGlobal.UM._selfChenHao = string.Empty;
    }
    #endregion
}
