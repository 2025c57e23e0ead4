/*
 * A feedback panel. On Start it fetches the player's advice history from the main server, regroups
 * it into resultData and shows the count of replied-but-unread rows on a red dot. The player can
 * submit new advice, page through the history ten rows at a time on pooled children of content, or
 * open a row; opening a row posts a read request whose reply replaces resultData and fills the
 * reply panel. Button listeners are added in OnEnable and removed in OnDisable. Every request
 * sends sid and uid encrypted with RegAndLoginKey.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// @description 提交意见按钮
/// </summary>
public class AdvicePanel : MonoBehaviour
{
    [Header("提交按钮")]
    [SerializeField] private Button submitBtn = null;
    [Header("关闭按钮")]
    [SerializeField] private Button closeBtn = null;
    [Header("消息面板查看按钮")]
    [SerializeField] private Button msgLooktn = null;
    [Header("红点提示")]
    [SerializeField] private Image redPointImg = null;

    [Header("意见框")]
    [SerializeField] private InputField adviceInput = null;
    [Header("QQ框")]
    [SerializeField] private InputField QQContanctInput = null;
    [Header("手机框")]
    [SerializeField] private InputField phoneContactInput = null;

    [Header("留言和回复面板父物体")]
    [SerializeField] private GameObject msgPanelParent = null;
    [Header("留言查看面板物体")]
    [SerializeField] private GameObject msgPanel = null;

    //判断是否有数据
    //数据用来显示提交了几条意见,意见是否被处理,和意见回复
    private LitJson.JsonData resultData = null;

    [Header("留言滚动父物体")]
    [SerializeField] private Transform content = null;
    [Header("上一页按钮")]
    [SerializeField] private Button lastPageBtn = null;
    [Header("下一页按钮")]
    [SerializeField] private Button nextPageBtn = null;
    [Header("关闭留言按钮")]
    [SerializeField] private Button closeMsgBtn = null;

    [Header("页数显示")]
    [SerializeField] private Text pageShowText = null;

    //分页
    private int currentPage = 1;
    /// <summary>
    /// Page size, and also the number of rows refreshContent fills, so content needs at least this
    /// many children.
    /// </summary>
    private int num = 10; //每一页显示多少条

    [Header("回复面板物体")]
    [SerializeField] private GameObject replyPanel = null;
    [Header("关闭回复按钮")]
    [SerializeField] private Button closeReplyBtn = null;
    [Header("不详细问题文本")]
    [SerializeField] private Text simpleAdText = null;
    [Header("查看详细问题按钮")]
    [SerializeField] private Button lookFABtn = null;

    [Header("详细问题面板")]
    [SerializeField] private GameObject fullAdicePanel = null;
    [Header("详细问题面板Text")]
    [SerializeField] private Text fullAdviceText = null;
    [Header("关闭详细问题面板按钮")]
    [SerializeField] private Button closeFABtn = null;
    [Header("回复text")]
    [SerializeField] private Text replyText = null;

    #region 意见面板

    /// <summary>
    /// Clears the three inputs each time the panel is enabled, then hooks the main buttons; the
    /// null checks let any of these buttons be left unassigned.
    /// </summary>
    void advicePanleEnable()
    {
        initInput();
        if (submitBtn != null)
        {
            submitBtn.onClick.AddListener(submitClick);
        }

        if (closeBtn != null)
        {
            closeBtn.onClick.AddListener(closeClick);
        }

        if (msgLooktn != null)
        {
            msgLooktn.onClick.AddListener(msgLookClick);
        }
    }

    /// <summary>
    /// Removes exactly the listeners added in advicePanleEnable, so a disable and enable cycle does
    /// not stack duplicate handlers.
    /// </summary>
    void advicePanelDisable()
    {
        if (submitBtn != null)
        {
            submitBtn.onClick.RemoveListener(submitClick);
        }

        if (closeBtn != null)
        {
            closeBtn.onClick.RemoveListener(closeClick);
        }

        if (msgLooktn != null)
        {
            msgLooktn.onClick.RemoveListener(msgLookClick);
        }
    }

    //清空输入框
    void initInput()
    {
        adviceInput.text = string.Empty;
        QQContanctInput.text = string.Empty;
        phoneContactInput.text = string.Empty;
    }

    //意见提交点击
    public void submitClick()
    {
        AppGlobal.UM.playBtClickAudio("click");
        string advice = adviceInput.text.Trim();
        // Blank contact fields are sent as "0" rather than empty; an empty QQ box with phone 123
        // sends QQ 0 and phone 123.
        string QQCnt = QQContanctInput.text.Trim() == string.Empty ? "0" : QQContanctInput.text.Trim();
        string phoneCnt = phoneContactInput.text.Trim() == string.Empty ? "0" : phoneContactInput.text.Trim();

        //判断输入
        if (advice.Length <= 0)
        {
            AppGlobal.UM.messageRect.showMessage("意见不能为空!");
            return;
        }
        // Length is counted after Trim, so accepted advice is 1 to 200 characters.
        if (advice.Length > 200)
        {
            AppGlobal.UM.messageRect.showMessage("意见请小于200个字符!");
            return;
        }

        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm wWWForm = new WWWForm();
        // Each field, including server and user id, is encrypted with the same RegAndLoginKey; the
        // loading overlay shown above is closed in submit_resultHandler.
        wWWForm.AddField("sid", JHCodeUtil.Encrypt(AppGlobal.serverId, AppGlobal.RegAndLoginKey));
        wWWForm.AddField("uid", JHCodeUtil.Encrypt(AppGlobal.USER_ID, AppGlobal.RegAndLoginKey));
        wWWForm.AddField("advice", JHCodeUtil.Encrypt(advice, AppGlobal.RegAndLoginKey));
        wWWForm.AddField("QQ", JHCodeUtil.Encrypt(QQCnt, AppGlobal.RegAndLoginKey));
        wWWForm.AddField("phone", JHCodeUtil.Encrypt(phoneCnt, AppGlobal.RegAndLoginKey));
        httpUtil.resultHandler += submit_resultHandler;
        httpUtil.post(AppGlobal.MAIN_SERVER_IP + "index.php/MainServer/submitAdvice", wWWForm, false);
    }

    //处理意见提交的返回
    void submit_resultHandler(WWW www, LitJson.JsonData tempjd)
    {
        // The overlay is closed first so every exit below leaves it hidden.
        AppGlobal.UM.loding.closeLoding();
        //连接失败
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        //返回空值
        if (tempjd == null)
        {
            Debug.Log("json空的");
            return;
        }

        // The server's msg is shown whatever the state, and only state "1" destroys the panel
        // through closeClick.
        AppGlobal.UM.messageRect.showMessage(tempjd["msg"].ToString());
        if (tempjd["state"].ToString() == "1")
        {
            closeClick();
        }
    }

    //消息查看按钮点击
    void msgLookClick()
    {
        AppGlobal.UM.playBtClickAudio("click");
        // resultData stays null until msgData_resultHandler succeeds, so a click before the
        // history loads, or with an empty history, only shows a message.
        if (resultData == null || resultData.Count == 0)
        {
            AppGlobal.UM.messageRect.showMessage("你没有提交消息或消息被清理!");
            return;
        }
        if ((!msgPanelParent.activeSelf))
        {
            msgPanelParent.SetActive(true);
        }
        if (!msgPanel.activeSelf)
        {
            msgPanel.SetActive(true);
        }
        if (replyPanel.activeSelf)
        {
            replyPanel.SetActive(false);
        }
        // The list always opens on page 1, with the reply panel hidden.
        initMsgPanel();
    }

    //关闭按钮点击
    void closeClick()
    {
        AppGlobal.UM.playBtClickAudio("hint");
        // Destroying the panel runs OnDisable and OnDestroy, which remove the listeners and clear
        // resultData.
        Destroy(gameObject);
    }

    //将结果Json数据进行排序
    void setResultData(LitJson.JsonData datas)
    {
        //清空之前的数据
        if (resultData != null)
        {
            // The previous array is cleared before it is replaced. Rows are regrouped as isDeal 1
            // with isRead 0, then isDeal 0, then isDeal 1 with isRead 1, keeping server order
            // within each group. A row that fits none of these, such as isDeal 2, is left out.
            resultData.Clear();
        }
        resultData = null;
        List<LitJson.JsonData> notDealList = new List<LitJson.JsonData>();
        List<LitJson.JsonData> dealedList = new List<LitJson.JsonData>();
        List<LitJson.JsonData> readedList = new List<LitJson.JsonData>();
        foreach (LitJson.JsonData iterSd in datas)
        {
            int deal = JHJsonUtils.optionInt(iterSd, "isDeal");
            int read = JHJsonUtils.optionInt(iterSd, "isRead");
            //已处理没有读取
            if (deal == 1 && read == 0)
            {
                notDealList.Add(iterSd);
            }
            //未处理
            else if (deal == 0)
            {
                dealedList.Add(iterSd);
            }
            //已读取
            else if (deal == 1 && read == 1)
            {
                readedList.Add(iterSd);
            }
        }

        // Setting the array type keeps Count usable even when all three lists are empty.
        resultData = new LitJson.JsonData();
        resultData.SetJsonType(LitJson.JsonType.Array);
        foreach (LitJson.JsonData item in notDealList)
        {
            resultData.Add(item);
        }
        foreach (LitJson.JsonData item in dealedList)
        {
            resultData.Add(item);
        }
        foreach (LitJson.JsonData item in readedList)
        {
            resultData.Add(item);
        }

        datas = null;
    }

    #endregion

    #region 留言面板

    void initMsgPanel()
    {
        currentPage = 1;
        updatePageShow();
        refreshContent();
    }
    
    //刷新显示
    int refreshContent()
    {
        //刷新显示,从(currentPage-1)*num开始
        int startIndex = (currentPage - 1) * num;
        // With 23 rows and num 10, page 2 draws rows 10 to 19 and page 3 draws rows 20 to 22 into
        // the first three children; the loop after this one hides the other seven.
        int endIndex = Mathf.Min(currentPage * num, resultData.Count);
        int index = 0;
        for (int i = startIndex; i < endIndex; i++)
        {
            // index counts children from 0 apart from i, so the first row of any page goes into
            // child 0.
            GameObject curItem = content.GetChild(index).gameObject;
            //显示出来
            if (!curItem.activeSelf)
            {
                curItem.SetActive(true);
            }
            //时间
            var timeText = curItem.transform.Find("t1").GetComponent<Text>();
            string time = JHJsonUtils.optionString(resultData[i], "subtime");
            timeText.text = time;
            var lookBt = curItem.transform.Find("Button").GetComponent<Button>();
            int isDeal = JHJsonUtils.optionInt(resultData[i], "isDeal");
            var btnText = curItem.transform.Find("Button").GetComponentInChildren<Text>();
            btnText.text = "未回复";
            // Old listeners are removed because the pooled button is reused for a different row on
            // each refresh.
            lookBt.onClick.RemoveAllListeners();
            if (isDeal == 1)
            {
                //刷新显示
                btnText.text = "已回复<color=#76FF88FF>(未读)</color>";
            }            
            //添加监听
            int id = JHJsonUtils.optionInt(resultData[i], "id");
            var isRead = JHJsonUtils.optionInt(resultData[i], "isRead");
            // The last match sets the label: the default is unreplied, isDeal 1 gives
            // replied-unread, and isRead 1 overrides both with replied-read.
            if (isRead == 1)
            {
                //刷新显示
                btnText.text = "<color=#D4D4D4FF>已回复(已读)</color>";
            }
            // id is a new local on each iteration, so each button's closure posts its own row's
            // id.
            lookBt.onClick.AddListener(()=> { clickMsg(id); });
            index++;
        }

        //没有渲染到的需要隐藏
        for (int i = index; i < content.childCount; i++)
        {
            GameObject curItem = content.GetChild(i).gameObject;
            //隐藏
            if (curItem.activeSelf)
            {
                curItem.SetActive(false);
            }
        }

        // Returns the number of rows drawn; 0 means currentPage starts past the end of resultData.
        return index;
    }

    //更新页数
    void updatePageShow()
    {
        // Float division rounds partial pages up: 23 rows gives 3 pages, and 0 rows gives 0, which
        // shows as 1/0.
        int pageTotal = Mathf.CeilToInt(resultData.Count * 1.0f / num);
        pageShowText.text = currentPage + "/" + pageTotal;
    }

    //查看消息按钮
    void clickMsg(int id)
    {
        AppGlobal.UM.playBtClickAudio("click");
        //获取这条意见的数据
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm wWWForm = new WWWForm();
        wWWForm.AddField("sid", JHCodeUtil.Encrypt(AppGlobal.serverId, AppGlobal.RegAndLoginKey));
        wWWForm.AddField("uid", JHCodeUtil.Encrypt(AppGlobal.USER_ID, AppGlobal.RegAndLoginKey));
        // Only the row id is added to the sid and uid pair; the reply returns the history list
        // along with this row's advice and reply text.
        wWWForm.AddField("id", JHCodeUtil.Encrypt(id.ToString(), AppGlobal.RegAndLoginKey));
        httpUtil.resultHandler += readMsg_resultHandler;
        httpUtil.post(AppGlobal.MAIN_SERVER_IP + "index.php/MainServer/readMsg", wWWForm, false);
    }

    //查看消息的返回
    void readMsg_resultHandler(WWW www, LitJson.JsonData tempjd)
    {
        AppGlobal.UM.loding.closeLoding();
        //连接失败
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        //返回空值
        if (tempjd == null)
        {
            Debug.Log("json空的");
            return;
        }

        //错误
        if (tempjd["state"].ToString() != "1")
        {
            // Unlike a connection error, a state other than "1" shows the server message and
            // destroys the whole panel.
            AppGlobal.UM.messageRect.showMessage(tempjd["msg"].ToString());
            closeClick();
            return;
        }

        //读取成功了
        setResultData(tempjd["result"]);
        // resultData is replaced from the returned result and the red dot is recounted from it
        // before the rows are redrawn.
        refreshRedShow();
        string advice = tempjd["advice"].ToString();
        string dealMsg = tempjd["dealMsg"].ToString();
        // The reply panel opens with the advice and reply text even when the returned list is
        // empty.
        initReplayPanel(advice, dealMsg);

        if (resultData.Count > 0)
        {
            int curstate = refreshContent();
            // If the current page now has no rows because the list shrank below its start, it
            // falls back to page 1; the page label is redrawn only in that case.
            if (curstate == 0)
            {
                currentPage = 1;
                refreshContent();
                updatePageShow();
            }
        }
        else {
            AppGlobal.UM.messageRect.showMessage("数据为空,服务器处理了消息");
            // An empty result hides the history list but leaves the reply panel open.
            msgPanel.SetActive(false);
        }
    }

    //上一页
    void lastPageClick() {
        AppGlobal.UM.playBtClickAudio("click");
        // pageTotal is recomputed on each click because a read can replace resultData.
        int pageTotal = Mathf.CeilToInt(resultData.Count * 1.0f / num);
        if (currentPage <= 1)
        {
            AppGlobal.UM.messageRect.showMessage("当前已经是第一页了!");
            return;
        }
        currentPage--;
        refreshContent();
        pageShowText.text = currentPage + "/" + pageTotal;
    }

    //下一页
    void nextPageClick() {
        AppGlobal.UM.playBtClickAudio("click");
        int pageTotal = Mathf.CeilToInt(resultData.Count * 1.0f / num);
        // With 23 rows pageTotal is 3, so paging stops at page 3; with 0 rows pageTotal is 0 and
        // every next click is refused.
        if (currentPage >= pageTotal)
        {
            AppGlobal.UM.messageRect.showMessage("当前已经是最大页数了!");
            return;
        }
        currentPage++;
        refreshContent();
        pageShowText.text = currentPage + "/" + pageTotal;
    }

    //关闭留言
    void closeMsg() {
        AppGlobal.UM.playBtClickAudio("hint");
        // Only the parent is deactivated; msgLookClick sets msgPanel and replyPanel again when the
        // list is reopened.
        if (msgPanelParent.activeSelf)
        {
            msgPanelParent.SetActive(false);
        }
    }

    /// <summary>
    /// Adds the paging and close-list listeners; msgPanelDisable removes the same ones.
    /// </summary>
    void msgPanelEnable()
    {
        if (lastPageBtn != null)
        {
            lastPageBtn.onClick.AddListener(lastPageClick);
        }

        if (nextPageBtn != null)
        {
            nextPageBtn.onClick.AddListener(nextPageClick);
        }

        if (closeMsgBtn != null)
        {
            closeMsgBtn.onClick.AddListener(closeMsg);
        }
    }

    void msgPanelDisable()
    {
        if (lastPageBtn != null)
        {
            lastPageBtn.onClick.RemoveListener(lastPageClick);
        }

        if (nextPageBtn != null)
        {
            nextPageBtn.onClick.RemoveListener(nextPageClick);
        }

        if (closeMsgBtn != null)
        {
            closeMsgBtn.onClick.RemoveListener(closeMsg);
        }
    }

    #endregion

    #region 回复面板

    /// <summary>
    /// The full-advice view is hidden so each opened reply starts in short form, and the same
    /// advice string fills both the short and the full text.
    /// </summary>
    void initReplayPanel(string advice,string dealmsg) {
        //设置面板激活
        if (!replyPanel.activeSelf)
        {
            replyPanel.SetActive(true);
        }

        if (fullAdicePanel.activeSelf)
        {
            fullAdicePanel.SetActive(false);
        }

        simpleAdText.text = advice;
        replyText.text = dealmsg;
        fullAdviceText.text = advice;
    }

    /// <summary>
    /// Adds the reply panel listeners; replyPanelDisable removes the same three.
    /// </summary>
    void replyPanelEnable()
    {
        if (closeReplyBtn != null)
        {
            closeReplyBtn.onClick.AddListener(closeReply);
        }

        if (lookFABtn != null)
        {
            lookFABtn.onClick.AddListener(lookFAPanel);
        }

        if (closeFABtn != null)
        {
            closeFABtn.onClick.AddListener(closeFAPanel);
        }
    }

    void replyPanelDisable()
    {
        if (closeReplyBtn != null)
        {
            closeReplyBtn.onClick.RemoveListener(closeReply);
        }

        if (lookFABtn != null)
        {
            lookFABtn.onClick.RemoveListener(lookFAPanel);
        }

        if (closeFABtn != null)
        {
            closeFABtn.onClick.RemoveListener(closeFAPanel);
        }
    }

    //关闭回复按钮点击
    void closeReply()
    {
        AppGlobal.UM.playBtClickAudio("hint");
        if (replyPanel.activeSelf)
        {
            replyPanel.SetActive(false);
        }
    }

    //查看详细问题
    void lookFAPanel()
    {
        if (!fullAdicePanel.activeSelf)
        {
            fullAdicePanel.SetActive(true);
        }
    }

    //关闭
    void closeFAPanel()
    {
        if (fullAdicePanel.activeSelf)
        {
            fullAdicePanel.SetActive(false);
        }
    }

    #endregion

    /// <summary>
    /// Listeners are added on every enable and removed on every disable, so these three calls must
    /// stay paired with those in OnDisable.
    /// </summary>
    void OnEnable()
    {
        advicePanleEnable();
        msgPanelEnable();
        replyPanelEnable();
    }

    void OnDisable()
    {
        advicePanelDisable();
        msgPanelDisable();
        replyPanelDisable();
    }

    void OnDestroy()
    {
        // Releases the history array when the panel is destroyed.
        if (resultData != null)
        {
            resultData.Clear();
        }
        resultData = null;
    }

    void Start()
    {
        // The history is requested once per panel instance, when Start runs.
        getDataFromServer();
    }

    //获取意见和回复的数据
    void getDataFromServer() {
        // The click sound and the loading overlay here belong to opening the panel.
        AppGlobal.UM.playBtClickAudio("click");
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm wWWForm = new WWWForm();
        wWWForm.AddField("sid", JHCodeUtil.Encrypt(AppGlobal.serverId, AppGlobal.RegAndLoginKey));
        wWWForm.AddField("uid", JHCodeUtil.Encrypt(AppGlobal.USER_ID, AppGlobal.RegAndLoginKey));
        httpUtil.resultHandler += msgData_resultHandler;
        httpUtil.post(AppGlobal.MAIN_SERVER_IP + "index.php/MainServer/getAdviceHistroy", wWWForm, false);
    }

    void msgData_resultHandler(WWW www, LitJson.JsonData tempjd) {
        // Each failure here, including a state other than "1", destroys the panel. On success only
        // resultData and the red dot are updated, and the list is not drawn until the look button
        // is pressed.
        AppGlobal.UM.loding.closeLoding();
        //连接失败
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            closeClick();
            return;
        }
        //返回空值
        if (tempjd == null)
        {
            Debug.Log("json空的");
            closeClick();
            return;
        }

        //错误
        if (tempjd["state"].ToString() != "1")
        {
            closeClick();
            return;
        }

        //请求成功
        //将行数据排序
        setResultData(tempjd["result"]);
        //刷新红点
        refreshRedShow();
    }

    //刷新红点图片
    void refreshRedShow() {

        //获取未读消息
        int notReadCount = getDealAndNotReadMsgCount();

        // The count is written to the red dot's child Text if it has one, and the dot is hidden
        // when the count is 0.
        if (notReadCount > 0)
        {
            redPointImg.gameObject.SetActive(true);
            Text redPointText = redPointImg.GetComponentInChildren<Text>();
            if (redPointText != null)
            {
                redPointText.text = notReadCount.ToString();
            }
        }
        else
        {
            redPointImg.gameObject.SetActive(false);
        }
    }

    //处理过并且没有读过的字段的数目
    int getDealAndNotReadMsgCount() {
        int count = 0;
        // Returns 0 while the history has not loaded.
        if (resultData == null)
        {
            return count;
        }

        for (int i = 0; i < resultData.Count; i++)
        {
            int deal = JHJsonUtils.optionInt(resultData[i], "isDeal");
            int read = JHJsonUtils.optionInt(resultData[i], "isRead");
            if (deal == 1 && read == 0)
            {
                count++;
            }
        }

        return count;
    }
}
