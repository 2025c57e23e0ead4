/*
 * Shows queued broadcast messages one at a time in a banner for 4 seconds each, with an optional
 * hongBao button. addMes waits, queues the message, and starts goMes unless isGo shows a loop is
 * already running. goMes shows and removes the head of the queue, then starts itself again until
 * the queue is empty, when it hides the banner and clears isGo. Clicking the button sends the id
 * to the server, and getHongBao_resultHandler shows the reward dialog.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class JHnotify : MonoBehaviour
{
    public Text notIfyTxt;

    /// <summary>
    /// True while a goMes chain is running; it stops addMes from starting a second loop.
    /// </summary>
    private bool isGo;

    public UIUtilManager UM;

    public Button hongBaoBt;

    private class NotifyInfo
    {
        public string msgNf
        {
            get;
            set;
        }

        public string hongBaoIdNf
        {
            get;
            set;
        }
    }

    private List<NotifyInfo> mess = new List<NotifyInfo>();

    public IEnumerator addMes(string msg, string wait, string hongbaoId)
    {
        // The delay arrives as text in seconds; int.Parse throws if it is not an integer.
        int num = int.Parse(wait);
        yield return new WaitForSeconds((float)num * Time.timeScale);
        base.gameObject.SetActive(true);
        NotifyInfo item = new NotifyInfo
        {
            msgNf = msg,
            hongBaoIdNf = hongbaoId
        };
        // Messages with an id other than "0" jump to the front of the queue.
        if (hongbaoId != "0")
        {
            Debug.Log("插队");
            mess.Insert(0, item);
        }
        else
        {
            mess.Add(item);
        }
        if (!isGo)
        {
            // Hosted on UM rather than this object, so the chain keeps running when
            // setActiveForAnim deactivates the banner.
            AppGlobal.UM.StartCoroutine(goMes());
        }
    }

    public IEnumerator goMes()
    {
        isGo = true;
        if (mess.Count > 0)
        {
            UM.setActiveForAnim(base.gameObject, true, 0f, false, false);
            notIfyTxt.text = mess[0].msgNf;
            hongBaoBt.onClick.RemoveAllListeners();
            // Copied to a local because the queue item is removed below, before the button is
            // clicked.
            string hbId = mess[0].hongBaoIdNf;
            // The button appears only for a real id and a level above 8.
            if (mess[0].hongBaoIdNf != "0" && int.Parse(AppGlobal.UM.level.text) > 8)
            {
                hongBaoBt.gameObject.SetActive(true);
                hongBaoBt.onClick.AddListener(delegate
                {
                    hongBaoBt.gameObject.SetActive(false);
                    // Hiding the button first allows only one claim per message.
                    regHongBaoClick(hbId);
                });
            }
            else
            {
                hongBaoBt.gameObject.SetActive(false);
            }
            mess.RemoveAt(0);
            yield return new WaitForSeconds(4f * Time.timeScale);
            // Each pass starts the next as a new coroutine after 4 s, until the queue is empty.
            AppGlobal.UM.StartCoroutine(goMes());
        }
        else
        {
            UM.setActiveForAnim(base.gameObject, false, 0f, false, true);
            isGo = false;
            hongBaoBt.onClick.RemoveAllListeners();
        }
    }

    private void regHongBaoClick(string hbId)
    {
        UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm wWWForm = new WWWForm();
        wWWForm.AddField("hbId", JHCodeUtil.Encrypt(hbId, AppGlobal.MMKey));
        httpUtil.resultHandler += getHongBao_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getHongBao, wWWForm, false);
    }

    private void getHongBao_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
        }
        else if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
        else
        {
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi, false);
            HongBaoJh hongBaoJh = Object.Instantiate(Resources.Load<HongBaoJh>("dialog/hongBao"));
            hongBaoJh.transform.SetParent(GameObject.Find("Window").transform, false);
            hongBaoJh.textHb.text = jd["msg"].ToString();
            hongBaoJh.zuanShiTxt.text = "×" + jd["adZuanShi"].ToString();
        }
    }
}
