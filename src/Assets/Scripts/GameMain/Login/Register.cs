/*
 * Checks a registration form, posts the encrypted fields to the main server and, on a successful
 * reply, saves the credentials and swaps the registration panel for the login panel. submit trims
 * the inputs in place and stops at the first failed check with a message; only after every check
 * passes does it show the loading indicator and send the request. hu_resultHandler closes the
 * indicator and acts on the reply's msg and state fields.
 */
using UnityEngine;
using UnityEngine.UI;

using LitJson;
using System;
using System.Text.RegularExpressions;
public class Register : MonoBehaviour
{
    public InputField uname;
    public InputField pwd1;
    public InputField pwd2;
    public InputField actCode;
    public GameObject loginGm;
    public GameObject RegGm;
    public LoginInit LI;
    public Login lg;
    public void submit()
    {
        // Trimmed values are written back to the fields, so the name saved later in
        // hu_resultHandler matches what was sent.
        uname.text = uname.text.Trim();
        pwd2.text = pwd2.text.Trim();
        pwd1.text = pwd1.text.Trim();
        string tip;
        tip = JhUtils.checkZString(uname.text);
        if(tip!=null)
        {
            AppGlobal.UM.messageRect.showMessage(tip);
            return;
        }
        tip = JhUtils.checkZString(pwd1.text);
        if (tip != null)
        {
            AppGlobal.UM.messageRect.showMessage(tip);
            return;
        }
        if (pwd1.text != pwd2.text)
        {
            AppGlobal.UM.messageRect.showMessage("2次密码输入不一致");
            return;
        }
        // Accepts 1 to 15 ASCII letters or digits; "ab_1" fails on the underscore.
        if (!Regex.IsMatch(uname.text, "^[A-Za-z0-9]{1,15}$"))
        {
            AppGlobal.UM.messageRect.showMessage("账号只能是字母和数字(2-15位)");
            return;
        }
        // \w also matches underscores and non-ASCII letters, so "ab_123" passes with six
        // characters.
        if (!Regex.IsMatch(pwd1.text, "^[\\w]{6,15}$"))
        {
            AppGlobal.UM.messageRect.showMessage("密码只能是字母或数字(6-15位)");
            return;
        }
        // The per-install code is created once as a GUID; reading it back checks that the write
        // took, and a mismatch stops registration.
        string mzgCode = PlayerPrefs.GetString("mzgcocde", "-1");
        string newCode = "-1";
        if (mzgCode == "-1")
        {
            newCode = System.Guid.NewGuid().ToString();
            PlayerPrefs.SetString("mzgcocde", newCode);
        }
        mzgCode = PlayerPrefs.GetString("mzgcocde", "-1");
        if (newCode != "-1" && mzgCode != newCode)
        {
            AppGlobal.UM.messageRect.showMessage("未知的错误，请联系客服");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        // The handler is attached before post so that the reply reaches hu_resultHandler.
        hu.resultHandler += hu_resultHandler;
        WWWForm rfrom = new WWWForm();
        rfrom.AddField("uname", JHCodeUtil.Encrypt(uname.text, AppGlobal.RegAndLoginKey));
        rfrom.AddField("pwd", JHCodeUtil.Encrypt(pwd1.text,AppGlobal.RegAndLoginKey));
        rfrom.AddField("channel", JHCodeUtil.Encrypt(JhSDKUtils.channel, AppGlobal.RegAndLoginKey));
        rfrom.AddField("deviceUnique", JHCodeUtil.Encrypt("Su|" + SystemInfo.deviceUniqueIdentifier, AppGlobal.RegAndLoginKey));
        rfrom.AddField("mzgCocde", JHCodeUtil.Encrypt(mzgCode, AppGlobal.RegAndLoginKey));
        hu.post(AppGlobal.MAIN_SERVER_IP + ServerAction.xingRegister, rfrom, false);
    }

    void hu_resultHandler(WWW www, LitJson.JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // Only state "1" counts as success; msg is shown either way.
        if (jd["state"].ToString() == "1")
        {
            
            PlayerPrefs.SetString("uName", uname.text);
            PlayerPrefs.SetString("pwd", JHCodeUtil.Encrypt(pwd1.text, AppGlobal.RegAndLoginKey));
            lg.OnEnable();
            LI.playLodingAudio(false);
            AppGlobal.UM.setActiveForAnim(RegGm, false);
            AppGlobal.UM.setActiveForAnim(loginGm, true);
        }
        
    }

    /// <summary>
    /// Opens a fixed external store page in the system browser.
    /// </summary>
    public void gouMaiCode()
    {
        Application.OpenURL("https://store.example/item.htm?id=000000000000");
    }

}
