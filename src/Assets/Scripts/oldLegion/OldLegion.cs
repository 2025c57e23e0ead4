/*
 * On Start it asks the server to reload the current room, sending currentRoomId encrypted with
 * AppGlobal.MMKey while the loading overlay is shown. A successful reply replaces the static room
 * id and stores the owner id that isFangZhu checks. When the reply carries data, it also shows and
 * fills the jtMap child.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 魔兽军团房间：当前队伍房间、房主判断、首领地图与遮罩提示
/// </summary>
public class OldLegion : MonoBehaviour
{
    /// <summary>
    /// Static, so the room id outlives this component between instances; "0" is sent until a reply
    /// replaces it.
    /// </summary>
    public static string currentRoomId = "0";
    public GameObject zheZhaoGm;
    private string fangZhuId = "-1";

    void Start()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        hu.resultHandler += new HttpUtil.ResultEvent(jtReLoad_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.jtReLoad, wf, false);
    }

    void jtReLoad_resultHandler(WWW www, JsonData jd)
    {
        // The loading overlay closes first, so it is hidden after every early return below.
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
        // Any state other than "1" shows the server's msg and leaves the room and owner ids
        // unchanged.
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        currentRoomId = jd["roomId"].ToString();
        fangZhuId = jd["fzUid"].ToString();
        AppGlobal.duiWuType = "魔兽";
        if (JHJsonUtils.optionJson(jd, "data") != null)
        {
            JtMonMap jtMap = transform.Find("bg/jtMap").GetComponent<JtMonMap>();
            jtMap.gameObject.SetActive(true);
            jtMap.updateUI(jd);
        }
    }

    public bool isFangZhu()
    {
        // Compares against the fzUid of the last successful reply; before one arrives, fangZhuId
        // still holds "-1".
        return fangZhuId == AppGlobal.USER_ID;
    }

    public string getCurrentRoomId()
    {
        return currentRoomId;
    }

    public void zheZhao(string msg)
    {
        // The overlay is activated before the lookup because GetComponentInChildren skips inactive
        // objects by default.
        zheZhaoGm.SetActive(true);
        zheZhaoGm.GetComponentInChildren<Text>().text = msg;
    }
}
