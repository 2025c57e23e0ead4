/*
 * Shows the current main-line task. The window hides itself in Awake, fetches the task, and
 * becomes visible only when initMask has data to show. initMask fills in the reward item, texts
 * and progress, and rewires the submit button either to claim the reward or to show the
 * description. A claim reply shows the rewards and re-renders with the next task it returns; a
 * null task means all tasks are done and destroys the window.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class MainTask : MonoBehaviour
{
    void Awake()
    {
        // Hidden until initMask has a task, so nothing shows while loading or when there is no
        // task.
        this.gameObject.SetActive(false);
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm fm = new WWWForm();
        hu.resultHandler += this.hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getMainTaskList, fm, false);
    }

    public void close()
    {
        Destroy(this.gameObject);
    }


    private void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            Destroy(this.gameObject);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            Destroy(this.gameObject);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }


        // At adventure levels 14 and 15, when the zhuXianYinDao flag is set, the matching
        // new-player guide step runs before the task is drawn.
        if (AppGlobal.UM.maoxianLevel == 14 && AppGlobal.UM.newPlayerGuide.zhuXianYinDao)
        {
            AppGlobal.UM.newPlayerGuide.RenWu2Nd();
        }
        if (AppGlobal.UM.maoxianLevel == 15 && AppGlobal.UM.newPlayerGuide.zhuXianYinDao)
        {
            AppGlobal.UM.newPlayerGuide.RenWu3rd();
        }

        initMask(jd["taskData"]);
    }

    //主线任务领取
    public void lqMainTask()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm fm = new WWWForm();
        hu.resultHandler += this.lqMainTaskJl_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.lqMainTaskJl, fm, false);
    }

    private void lqMainTaskJl_resultHandler(WWW www, JsonData jd)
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

        // The server message is shown on every parsed reply, but rewards and the refresh happen
        // only on state "1".
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        AppGlobal.UM.wuPinJLDig.showWuPin(jd["wpData"]);
        // The reply's "data" is the next task; if it is null, initMask destroys the window.
        initMask(jd["data"]);
    }

    private void initMask(JsonData taskData)
    {
        if (taskData != null)
        {
            this.gameObject.SetActive(true);
            // "wp" is an item id and a count joined by '*', so "A*2" shows item A with "×2".
            string[] wps = taskData["wp"].ToString().Split('*');
            this.transform.Find("bg/border/jl").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(wps[0], true); //装备图片
            this.transform.Find("bg/border/ct").GetComponent<Text>().text = "×" + wps[1];

            Button border = this.transform.Find("bg/border").GetComponent<Button>();
            // Listeners are removed before adding, because initMask runs again after each claim
            // and would otherwise stack handlers.
            border.onClick.RemoveAllListeners();
            border.onClick.AddListener(delegate () { AppGlobal.UM.zhuangBeiDes.openZbInfo(wps[0]); });
            this.transform.Find("bg/title").GetComponent<Text>().text = taskData["tName"].ToString();
            this.transform.Find("bg/cont").GetComponent<Text>().text = taskData["des"].ToString();
            this.transform.Find("bg/jindu").GetComponent<Text>().text = "进度:" + taskData["ct"] + "/" +
                                                                        taskData["needCt"];
            string canLq = taskData["canLq"].ToString();
            Button btn = this.transform.Find("bg/sumbit").GetComponent<Button>();
            // Only "1" makes the button claim. Any other value makes it show the task description,
            // captured in des for the dialog.
            if (canLq == "1")
            {
                btn.transform.GetChild(0).GetComponent<Text>().text = "可领取";
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(this.lqMainTask);
            }
            else
            {
                string des = taskData["des"].ToString();
                btn.transform.GetChild(0).GetComponent<Text>().text = "说明";
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() => { AppGlobal.UM.dialogisOK.openDialog(des,"知道了"); });
            }
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage("你暂时已经完成了全部主线任务");
            Destroy(this.gameObject);
        }

    }
}
