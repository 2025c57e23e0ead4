/*
 * Loads one tribe's resource-fight room when the panel starts: it shows the loading mask and posts
 * the tribe id, encrypted with AppGlobal.MMKey, to blReLoad. The reply handler closes the mask.
 * Only a reply whose state is "1" sets the room and owner ids and marks the team type, and it
 * opens the map with the whole reply when mapInfo is present.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 部落之争（资源占领，dialog/banpaiFight）：当前队伍房间、房主判断、占领地图与提示遮罩
/// </summary>
public class FightOfFaction : MonoBehaviour
{
    /// <summary>
    /// Static, so the last room id outlives this panel and is shared by every instance.
    /// </summary>
    public static string currentRoomId = "0";
    public string buluoId;
    public string buluoName;
    public Text titleTxt;
    public factionMap map;
    public GameObject bgClose;
    private string fangZhuId = "-1";

    void Start()
    {
        titleTxt.text = buluoName;
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(buluoId, AppGlobal.MMKey));
        hu.resultHandler += new HttpUtil.ResultEvent(blReLoad_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.blReLoad, wf, false);
    }

    void blReLoad_resultHandler(WWW www, JsonData jd)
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
        currentRoomId = jd["roomId"].ToString();
        fangZhuId = jd["fzUid"].ToString();
        AppGlobal.duiWuType = "部争";
        if (JHJsonUtils.optionJson(jd, "mapInfo") != null)
        {
            map.gameObject.SetActive(true);
            map.updateUI(jd);
        }
    }

    public bool isFangZhu()
    {
        // Until a successful reply arrives, the owner id is still "-1".
        return fangZhuId == AppGlobal.USER_ID;
    }

    public string getCurrentRoomId()
    {
        return currentRoomId;
    }

    public void showBtnMsg(string msg)
    {
        bgClose.SetActive(true);
        bgClose.GetComponentInChildren<Text>().text = msg;
    }
}
