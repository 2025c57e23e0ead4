/*
 * Drives a two-request dialog. openZfComUI stores type, roomId and the callback, then asks the
 * server for formation data and builds one cloned zfItem button per entry. Clicking an entry sends
 * a second request with the chosen id plus the stored type and roomId. A non-empty roomId switches
 * both requests to the room endpoints. Only a successful second reply reaches the callback, and
 * then the dialog destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 阵法选择对话框（dialog/zhenfaChoose）：列出可用阵法，选定后把新阵法回调给打开它的界面
/// </summary>
public class ComZfChoose : MonoBehaviour
{
    public delegate void callBack(JsonData jd);

    public Transform zfParent;
    public Button zfItem;
    public Button closeBtn;
    private string type;
    private string roomId;
    private callBack fun;

    void Awake()
    {
        closeBtn.onClick.AddListener(() =>
        {
            Destroy(gameObject);
        });
    }

    private bool isRoom()
    {
        return !string.IsNullOrEmpty(roomId);
    }

    public void openZfComUI(string type, string roomId, callBack fun)
    {
        this.type = type;
        this.roomId = roomId;
        this.fun = fun;
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        wf.AddField("roomId", JHCodeUtil.Encrypt(roomId, AppGlobal.MMKey));
        hu.resultHandler += new HttpUtil.ResultEvent(getZfInfo_resultHandler);
        // The reply arrives later in getZfInfo_resultHandler; the loading overlay stays up until
        // then.
        hu.post(AppGlobal.SERVER_IP + (isRoom() ? ServerAction.getcapZfInfo : ServerAction.getZfInfo), wf, false);
    }

    void getZfInfo_resultHandler(WWW www, JsonData jd)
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
        // Any state other than "1" shows the server message and closes the dialog, unlike a
        // network error, which leaves it open.
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            Destroy(gameObject);
            return;
        }
        JsonData zfs = jd["data"];
        for (int i = 0; i < zfs.Count; i++)
        {
            Button item = Instantiate(zfItem);
            item.transform.SetParent(zfParent, false);
            item.gameObject.SetActive(true);
            item.transform.Find("name").GetComponent<Text>().text = zfs[i]["zName"].ToString();
            string des = string.Empty;
            // Each slot from 1 to 5 is either missing, "-1" (no bonus) or "key|fraction", where
            // key looks up a name in UserInfoJH.allSkillCanshu.
            for (int p = 1; p <= 5; p++)
            {
                string pp = JHJsonUtils.optionString(zfs[i], "p" + p);
                if (pp == null || pp == "-1")
                {
                    des += p + "号位:无加成\n";
                    continue;
                }
                string[] kv = pp.Split('|');
                // The fraction becomes a whole percent by truncation: "0.15" gives +15% and "-0.1"
                // gives -10%.
                int v = (int)(float.Parse(kv[1]) * 100);
                des += p + "号位:" + UserInfoJH.allSkillCanshu[kv[0]] + (v < 0 ? "-" : "+") + Mathf.Abs(v) + "%\n";
            }
            item.transform.Find("des").GetComponent<Text>().text = des;
            // Copied into a loop-local variable so each button's listener keeps its own id.
            string zfId = zfs[i]["id"].ToString();
            item.onClick.AddListener(() =>
            {
                useZf(zfId);
            });
        }
    }

    private void useZf(string zfId)
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("zfId", JHCodeUtil.Encrypt(zfId, AppGlobal.MMKey));
        wf.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        wf.AddField("roomId", JHCodeUtil.Encrypt(roomId, AppGlobal.MMKey));
        hu.resultHandler += new HttpUtil.ResultEvent(useZf_resultHandler);
        hu.post(AppGlobal.SERVER_IP + (isRoom() ? ServerAction.capChangeZf : ServerAction.userZf), wf, false);
    }

    void useZf_resultHandler(WWW www, JsonData jd)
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
        // The message is shown whether or not the change succeeded; on failure the dialog stays
        // open for another choice.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        if (fun != null)
        {
            fun(jd);
        }
        Destroy(gameObject);
    }
}
