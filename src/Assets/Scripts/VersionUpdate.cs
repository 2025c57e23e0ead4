/*
 * Runs one coroutine when the scene starts: it shows and then clears any stored error for two
 * seconds, and requests the server list from the main server. On success it stores servers and
 * notices in LoginInit statics and loads the main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using LitJson;

/// <summary>
/// loading场景：显示上次的错误信息，获取服务器列表和公告，然后进入主场景
/// </summary>
public class VersionUpdate : MonoBehaviour
{
    /// <summary>
    /// 本地存档文件夹
    /// </summary>
    public static string DataPath
    {
        get { return Application.persistentDataPath + "/"; }
    }

    public Text msgTxt;

    void Start()
    {
        StartCoroutine(getServers());
    }

    IEnumerator getServers()
    {
        if (AppGlobal.ErrorInfo != null)
        {
            msgTxt.text = AppGlobal.ErrorInfo;
            Debug.Log(AppGlobal.ErrorInfo);
            // Cleared after being shown, so the same error appears only once.
            AppGlobal.ErrorInfo = null;
            yield return new WaitForSeconds(2f);
        }
        msgTxt.text = "正在获取服务器列表...";
        WWW www = new WWW(AppGlobal.MAIN_SERVER_IP + ServerAction.getServers, new WWWForm());
        yield return www;
        JsonData jd = JHJsonUtils.getJson(www.text);
        if (www.error != null || jd == null)
        {
            msgTxt.text = "服务器连接失败,请检查网络";
            Debug.Log(msgTxt.text);
            // On failure the coroutine stops with the message on screen, and the scene stays
            // loaded.
            yield break;
        }
        LoginInit.serversJd = jd["servers"];
        LoginInit.notices = jd["notices"];
        SceneManager.LoadScene("main");
    }
}
