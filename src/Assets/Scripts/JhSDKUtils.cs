/*
 * Routes sign-in and reporting through ChannelSDK. With the SDK, showlogin shows what the SDK's
 * login returns; without it, it hides lg's channel panel and shows the game's own login. Reports
 * are '|'-joined strings with the event type first, then the server id and the user id.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 渠道SDK工具：渠道号、渠道登录、角色数据上报、退出与注销
/// </summary>
public static class JhSDKUtils
{
    public static string channel = "guanfang";
    /// <summary>
    /// Read once when the class is first used, not on each access.
    /// </summary>
    public static bool openQuDoLogin = ChannelSDK.isAvailable;
    public static Login lg;

    public static void init()
    {
        Debug.Log("JhSDKUtils.init channel=" + channel + " quDao=" + openQuDoLogin);
    }

    public static void showlogin()
    {
        if (ChannelSDK.isAvailable)
        {
            AppGlobal.UM.messageRect.showMessage(ChannelSDK.login());
        }
        else
        {
            lg.quDaoGm.SetActive(false);
            lg.guanfangLoginGm.SetActive(true);
        }
    }

    public static void doSetRoleData()
    {
        ChannelSDK.report("role|" + AppGlobal.serverId + "|" + AppGlobal.USER_ID + "|" + AppGlobal.UM.nickName.text + "|" + AppGlobal.UM.level.text);
    }

    public static void doSetData(string type)
    {
        ChannelSDK.report(type + "|" + AppGlobal.serverId + "|" + AppGlobal.USER_ID);
    }

    public static void exit()
    {
        Application.Quit();
    }

    public static void loginOut()
    {
        SceneManager.LoadScene("loading");
    }
}
