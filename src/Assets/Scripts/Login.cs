/*
 * Runs account login in two server steps and then loads the player's session. OnEnable refills the
 * fields from PlayerPrefs, and LoginGo checks, saves and sends the trimmed input through xingLogin
 * to AppGlobal.MAIN_SERVER_IP. A reply with state "1" supplies xingId, which
 * xingLogin_resultHandler forwards to AppGlobal.SERVER_IP along with device, platform and channel.
 * login_resultHandler then decrypts the returned id, and a positive id lets sysnInit fill
 * AppGlobal, UserInfoJH and JHDataTools from the JSON. Start must run before sysnInit, since
 * sysnInit uses the shouChongGm and scenceWindow objects that Start looks up.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using LitJson;

public class Login : MonoBehaviour
{
    public InputField uname;
    public InputField pwd;
    public GameObject loginGm;
    public GameObject loginUiGm;
    private GameObject scenceWindow;
    public GameObject guanfangLoginGm;
    public GameObject quDaoGm;

    private  GameObject shouChongGm;

    // Use this for initialization
    void Awake()
    {
        // When the channel login flag is off, or the game runs in the Windows editor, the channel
        // object is hidden and the official login object is shown; otherwise both keep their scene
        // state.
        if (!JhSDKUtils.openQuDoLogin || Application.platform == RuntimePlatform.WindowsEditor)
        {
            quDaoGm.SetActive(false);
            guanfangLoginGm.SetActive(true);
        }
        // Registers this instance in JhSDKUtils.lg during Awake, before Start runs.
        JhSDKUtils.lg = this;
    }
	void Start ()
	{
	    JhSDKUtils.init();
        // The path is relative to the parent, so this object must sit beside ScenceWinowMain,
        // which needs a shouChong child; if Find returns null, reading .gameObject throws.
        shouChongGm = transform.parent.Find("ScenceWinowMain/shouChong").gameObject;
	    scenceWindow = transform.parent.Find("ScenceWinowMain").gameObject;
	}

    public void login()
    {
        JhSDKUtils.showlogin();
    }

    public void OnEnable()
    {
        // Both fields are filled only when a "pwd" key exists, and the username is then read from
        // "uName".
        if (PlayerPrefs.HasKey("pwd"))
        {
            uname.text = PlayerPrefs.GetString("uName");
            // Any exception from Decrypt leaves the password field empty while the username stays
            // filled.
            try { pwd.text = JHCodeUtil.Decrypt(PlayerPrefs.GetString("pwd"), AppGlobal.RegAndLoginKey); }
            catch (Exception) { pwd.text = string.Empty; }//旧版本存的明文
        }
    }

    public void LoginGo()
    {
        // Trimming writes back into the fields, so the saved and sent values are trimmed, and
        // whitespace-only input becomes empty and fails the check below.
        uname.text = uname.text.Trim();
        pwd.text = pwd.text.Trim();
        if (uname.text.Equals(string.Empty) || pwd.text.Equals(string.Empty))
        {
            AppGlobal.UM.messageRect.showMessage("请输入账号密码");
        }
        else
        {
            PlayerPrefs.SetString("uName", uname.text);
            // The password is saved before the server answers, so a failed login still overwrites
            // the stored credentials; it is encrypted with the same key OnEnable decrypts with.
            PlayerPrefs.SetString("pwd", JHCodeUtil.Encrypt(pwd.text, AppGlobal.RegAndLoginKey));
            // Session values are cleared here and set again only in sysnInit.
            AppGlobal.COOKIE = string.Empty;
            AppGlobal.MMKey = string.Empty;
            AppGlobal.TokenKey = string.Empty;

            xingLogin();
        }
    }

    private void xingLogin()
    {
        // The loading indicator shown here is closed at the start of xingLogin_resultHandler.
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("uname", JHCodeUtil.Encrypt(this.uname.text, AppGlobal.RegAndLoginKey));
        form.AddField("pwd", JHCodeUtil.Encrypt(this.pwd.text, AppGlobal.RegAndLoginKey));
        // Each request gets a new HttpUtil with the handler attached once.
        hu.resultHandler += xingLogin_resultHandler;
        hu.post(AppGlobal.MAIN_SERVER_IP + ServerAction.xingLogin, form, false);
    }
    void xingLogin_resultHandler(WWW www, JsonData jd)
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
        // The state is compared as text, so only the string "1" passes; any other value shows the
        // server's msg.
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        // The xingId from the first reply is sent on as sid.
        form.AddField("sid", JHCodeUtil.Encrypt(jd["xingId"].ToString(), AppGlobal.RegAndLoginKey));
        // The device identifier is prefixed with "Su|" and the whole string is encrypted.
        form.AddField("deviceUnique", JHCodeUtil.Encrypt("Su|"+SystemInfo.deviceUniqueIdentifier, AppGlobal.RegAndLoginKey));
        form.AddField("pt", JHCodeUtil.Encrypt(getPt(), AppGlobal.RegAndLoginKey));
        form.AddField("channel",JHCodeUtil.Encrypt( JhSDKUtils.channel,AppGlobal.RegAndLoginKey));
        hu.resultHandler += login_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.xingLogin2, form, false);
    }

    /// <summary>
    /// Returns the constant "android" on every platform.
    /// </summary>
    string getPt()
    {
        return "android";
    }

    public void login_resultHandler(WWW www, JsonData jd)
    {

        AppGlobal.UM.loding.closeLoding();

        if (www.error != null)
        {
            Debug.Log(www.error);
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            AppGlobal.UM.loding.closeLoding();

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


        // The id is decrypted with its own literal key rather than RegAndLoginKey and then parsed;
        // zero or a negative value takes the msg branch.
        int id = int.Parse(JHCodeUtil.Decrypt(jd["id"].ToString(), "REPLACE_WITH_KEY"));
        if (id > 0)
        {
            sysnInit(www, jd, id);

        }
        else
        {
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            }
        }

    }
    void sysnInit(WWW www, JsonData jd, int id)
    {
        AppGlobal.USER_ID = id + "";//1002个人ID
        // Keeps only the part of SET-COOKIE before the first ';', so "a=XYZ; Path=/" becomes
        // "a=XYZ".
        string cookie = www.responseHeaders["SET-COOKIE"].Split(';')[0];
        AppGlobal.COOKIE = cookie;//1003cookies
        // MMKey is the last 16 characters of the cookie; a 40-character cookie starts at index 24,
        // and a cookie shorter than 16 characters makes Substring throw.
        AppGlobal.MMKey = cookie.Substring(cookie.Length - 16, 16);//1004加密key
        // The token depends on USER_ID and MMKey, so it must come after the two assignments above.
        string tokenKey = JHCodeUtil.Encrypt(AppGlobal.USER_ID, AppGlobal.MMKey);//1005请求验证token
        AppGlobal.TokenKey = tokenKey;
        //1011元宝
        AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();
        //1012钻石
        AppGlobal.UM.zuanShi.text = jd["zuanshi"].ToString();
        //1013 头像id
        string[] headIdIdAndColor = jd["headGid"].ToString().Split('&');
        // "12&red" gives HeadId "12" and headIdColor "red"; with no '&', headIdColor keeps its
        // earlier value.
        if (headIdIdAndColor.Length > 1)
        {
            AppGlobal.UM.headIdColor = headIdIdAndColor[1];
        }
        AppGlobal.UM.HeadId = headIdIdAndColor[0];
        //1016 最大出战怪物数
        AppGlobal.UM.maxShangZhen = jd["maxShangZhen"].ToString();
        //1018 Vip等级
        AppGlobal.UM.blId = jd["blId"].ToString();
        //1019个人技能
        JHDataTools.initSkills(jd["skills"]);
        //1020个性技能
        JHDataTools.initXingGe(jd["xingGe"]);
        //1021个人物品
        JHDataTools.initUserWuPins(jd["userWupin"]);
        //1022好友

        initFirend(jd["firends"]);
        //1023属性

        UserInfoJH.ShuLianDus = jd["shuliandu"] as JsonData;

        //1027妖怪再生时间
        JHDataTools.initAllMonsters(jd["mos"]);
        //1028vip信息
        initVipInfo(jd["vipdes"]);
        //1029物品iconid

        initWpIconIds(jd["allWPiconIds"]);

        //1033账号创建时间
        AppGlobal.usCtime = jd["createTime"].ToString();

        //1053登陆信息
        AppGlobal.UM.level.text = jd["level"].ToString();
        /* 1059用户体力信息*/
        AppGlobal.UM.maoxianLevel = int.Parse(jd["maoxianlevel"].ToString());
        AppGlobal.UM.vipLevel = int.Parse(jd["vipLevel"].ToString());
        // The amount is parsed as a float and truncated, so "12.9" becomes 12.
        AppGlobal.UM.chongzhiRMB = (int)float.Parse(jd["rechargeRMB"].ToString());
        JhDataInfo.TextChangeImage(AppGlobal.UM.vipLevel, AppGlobal.UM.ShowVIPNum1, AppGlobal.UM.ShowVIPNum2);
        AppGlobal.UM.mingWang = jd["mingWang"].ToString();
        // Needs vipLevel set above: 60 plus 10 per level, so VIP 3 gives "90".
        AppGlobal.UM.maxTiLi = (60 + AppGlobal.UM.vipLevel*10).ToString();
        AppGlobal.UM.TiLi = jd["tiLi"].ToString();
        AppGlobal.loginTime = jd["loginTime"].ToString();
        int shouchongTime = JHJsonUtils.optionInt(jd, "isshouchong");
        // The object is hidden first, and each rule below may show it again: 0 always shows it, 1
        // needs level 20, 2 needs 25, 3 needs 30, -1 destroys it, and any other value leaves it
        // hidden. For example, 2 at level 24 stays hidden. level.text was set above, so the parses
        // depend on that order.
        shouChongGm.gameObject.SetActive(false);
       if (shouchongTime==0)
       {
           shouChongGm.SetActive(true);
           Debug.Log("1");
        }  if (shouchongTime == 1 && int.Parse(AppGlobal.UM.level.text)>=20)
        {
            shouChongGm.SetActive(true);
            Debug.Log("2");
        }
        if (shouchongTime == 2 && int.Parse(AppGlobal.UM.level.text) >= 25)  
        {
            shouChongGm.SetActive(true);
            Debug.Log("3");
        }
        if (shouchongTime == 3 && int.Parse(AppGlobal.UM.level.text) >= 30)
        {
            shouChongGm.SetActive(true);
            Debug.Log("4");
        }
        if (shouchongTime == -1)
        {
            Destroy(shouChongGm);
        }
        AppGlobal.shouChongLv = shouchongTime;
        loginUiGm.SetActive(false);
        // A missing nickName starts the first-time animation instead of opening the scene window.
        if (jd["nickName"] == null)
        {
            //姓名为空 第一个界面
            StartCoroutine(lodingFirstAnim());
        }
        else  //姓名不为空
        {
            AppGlobal.UM.nickName.text = jd["nickName"].ToString();
            AppGlobal.UM.setActiveForAnim(scenceWindow, true ,0,false,true);
            // The login object is destroyed two seconds later, after the scene window has started
            // to appear.
            Destroy(loginGm,2);
        }

        AppGlobal.UM.jinState = jd["jinState"].ToString();
        // Only the first entry of "data" is used, and only when the array is non-empty.
        LitJson.JsonData shenmijie = jd["data"];
        if (shenmijie.Count > 0)
        {
            AppGlobal.UM._selfChenHao = JHJsonUtils.optionString(shenmijie[0], "name");
        }
        LitJson.JsonData jdStarInfo = jd["starInfo"];
        initUserStarInfo(jdStarInfo);
        LitJson.JsonData jdmingWangInfo = jd["swlList"];
        initShiWuLianNeedMingWang(jdmingWangInfo);
        JhSDKUtils.doSetRoleData();
        JhSDKUtils.doSetData("enterServer");
        // Closes the loading indicator that the first-time animation path may also control.
        AppGlobal.UM.loding.closeLoding();
        Debug.Log("登录完成");
    }

    /// <summary>
    /// Waits 0.1 s, shows loading, waits again, and adds the dialog/firstAnim prefab under this
    /// transform. Yielding the new object only delays one frame before loading closes.
    /// </summary>
    IEnumerator lodingFirstAnim()
    {
        yield return new WaitForSeconds(0.1f);
        AppGlobal.UM.loding.showLoding();
        yield return new WaitForSeconds(0.1f);
        GameObject g = Instantiate(Resources.Load<GameObject>("dialog/firstAnim"));
        g.transform.SetParent(transform, false);
        yield return g;
        AppGlobal.UM.loding.closeLoding();
    }

    /// <summary>
    /// 1029物品iconid
    /// </summary>
    /// <param name="jd"></param>
    void initWpIconIds(JsonData jd)
    {
        // Each list is cleared before it is filled so that a repeat login does not hit
        // Dictionary.Add's duplicate-key exception; duplicate ids within one reply still throw.
        UserInfoJH.AllWuPinIconIds.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            string id = jd[i]["id"].ToString();
            string iconid = jd[i]["iconId"].ToString();
            UserInfoJH.AllWuPinIconIds.Add(id, iconid);
        }
    }



    /// <summary>
    /// 1028vip信息
    /// </summary>
    /// <param name="jd"></param>
    void initVipInfo(JsonData jd)
    {
        UserInfoJH.vipLvInfos.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            // vipLevel serves as both the dictionary key and the stored field, and all numbers go
            // through int.Parse, so non-numeric text throws.
            int id = int.Parse(jd[i]["vipLevel"].ToString());
            int needRmb = int.Parse(jd[i]["needRmb"].ToString());
            int needzs = int.Parse(jd[i]["needzs"].ToString());
            string wpjl = jd[i]["wpjl"].ToString();
            string des = jd[i]["des"].ToString();
            UserInfoJH.vipLvInfos.Add(id, new VipLvInfo()
            {
                des = des,
                needRmb = needRmb,
                vipLevel = id,
                needzs = needzs,
                wpjl = wpjl
            });
        }
    }


    /// <summary>
    /// 1022好友
    /// </summary>
    /// <param name="jd"></param>
    void initFirend(JsonData jd)
    {
        // Every entry is stored with isFriend set to true and keyed by its id.
        UserInfoJH.friends.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            string id = jd[i]["id"].ToString();
            string nickName = jd[i]["nickName"].ToString();

            string headId = jd[i]["headGid"].ToString();
            string level = jd[i]["level"].ToString();
            string vipLevel = jd[i]["vipLevel"].ToString();
            UserInfoJH.friends.Add(id, new FriendInfo()
            {
                userId = id,
                nickName = nickName,
                isFriend = true,
                headId = headId,
                level = level,
                vipLevel = vipLevel
            });
        }
    }

    void initShiWuLianNeedMingWang(JsonData mingWangInfo)
    {
        // Maps each lv to the needExp it requires.
        UserInfoJH.mingWangNeed.Clear();
        for (int i = 0; i < mingWangInfo.Count; i++)
        {
            int lv = int.Parse(mingWangInfo[i]["lv"].ToString());
            int needExp = int.Parse(mingWangInfo[i]["needExp"].ToString());
            UserInfoJH.mingWangNeed.Add(lv, needExp);
        }
    }

    /// <summary>
    /// 1065角色融合信息
    /// </summary>
    /// <param name="userSInfo"></param>
    void initUserStarInfo(JsonData userSInfo)
    {
        UserInfoJH.userStarInfo.Clear();
        for (int i = 0; i < userSInfo.Count; i++)
        {
            int star = int.Parse(userSInfo[i]["star"].ToString());

            string level = userSInfo[i]["level"].ToString();

            // The dictionary is keyed by the level string with star as the value, the reverse of
            // the order the fields are read in.
            UserInfoJH.userStarInfo.Add(level, star);

        }

    }

    /// <summary>
    /// Passes the object to AppGlobal.UM.showGmScritp.showGM.
    /// </summary>
    public void ShowPanel(GameObject gm)
    {
        AppGlobal.UM.showGmScritp.showGM(gm);
    }

    /// <summary>
    /// Passes the object to AppGlobal.UM.closeGmScritp.closeGM.
    /// </summary>
    public void ClosePanel(GameObject gm)
    {
        AppGlobal.UM.closeGmScritp.closeGM(gm);
    }
}
