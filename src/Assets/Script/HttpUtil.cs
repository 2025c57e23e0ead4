/*
 * Sends form POST requests as coroutines run on AppGlobal.UM and passes the parsed JSON reply to
 * resultHandler subscribers. post starts two coroutines: posthandler, which adds an encrypted
 * reqId and (for logged-in users) an MD5 sign before waiting for the reply, and autoStop, which
 * stops the request after 10 seconds and calls the handler with null JSON. posthandler stops
 * autoStop when the reply arrives. Handlers must be subscribed before post, because autoStop
 * checks resultHandler only once, at its start.
 */
using System;
using System.Net;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Security.Cryptography;

public class HttpUtil
{
    /// <summary>
    /// Set false when a reply is handled here (state -1 or 999), so the caller's handler is
    /// skipped.
    /// </summary>
    private bool isResult;  //是否处理下一步的结果
    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static string md5(string s)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] data = System.Text.Encoding.UTF8.GetBytes(s);
        data = md5.ComputeHash(data);
        md5.Clear();
        string str = "";
        for (int i = 0; i < data.Length; i++)
        {
            // Each byte becomes two lowercase hex digits, e.g. 10 gives "0a".
            str += Convert.ToString(data[i], 16).PadLeft(2, '0');
        }
        return str.PadLeft(32, '0');
    }
    //声明委托事件
    public delegate void ResultEvent(WWW www, LitJson.JsonData jd);

    public event ResultEvent resultHandler; //事件

    Coroutine c, cAutoStop;

    WWW www;
    IEnumerator posthandler(WWWForm wf, string url, bool isDeCode)
    {
        Dictionary<string, string> head = new Dictionary<string, string>();

        head.Add("Content-Type", "application/x-www-form-urlencoded");
        head.Add("Cookie", AppGlobal.COOKIE);

        AppGlobal.key++;
        // The global counter appended to the timestamp makes two requests in the same second
        // differ.
        string strkey = System.DateTime.Now.ToString("yy-mm-dd-hh-mm-ss") + AppGlobal.key; 


        wf.AddField("reqId", JHCodeUtil.Encrypt(strkey + "$" + Application.version + "$" + AppGlobal.serverId + "$" + AppGlobal.USER_ID,
AppGlobal.RegAndLoginKey));

        //发送的URL
        string str = Encoding.UTF8.GetString(wf.data);
        str = WWW.UnEscapeURL(str);
        // The sign is the MD5 of the URL-unescaped form body, reqId included, followed by
        // TokenKey. It is added afterwards, so it is not part of its own input.
        string m5 = md5(str + AppGlobal.TokenKey);
        // USER_ID "0" means not logged in, and such requests go out without a sign.
        if (AppGlobal.USER_ID != "0")
        {
            wf.AddField("sign", m5);
        }
        www = new WWW(url, wf.data, head);

        //等到请求返回
        yield return www;

        // The reply has arrived, so the timeout coroutine must not fire the handler a second time.
        if (cAutoStop != null)
        {
            AppGlobal.UM.StopCoroutine(cAutoStop);
        }

        Debug.Log(www.url + ": " + www.text);
        
        string newData = www.text;
        if (isDeCode)
        {
            newData = JHCodeUtil.Decrypt(www.text);
        }
        LitJson.JsonData jd = JHJsonUtils.getJson(newData);
        // When parsing fails, jd is null, so tdictionary is null and the state checks are skipped.
        IDictionary tdictionary = jd;

        if (www.error == null && tdictionary != null)
        {
            if (tdictionary.Contains("state"))
            {
                if (jd["state"].ToString() == "-1")
                {
                    AppGlobal.ErrorInfo = "登录超时|账号在其他地方登录\n(加速器也可能会导致你道具丢失,被挤下线的情况！)";
                    SceneManager.LoadScene("loading");
                    isResult = false;
                }
                if (jd["state"].ToString() == "999")
                {
                    AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                    Application.OpenURL(jd["url"].ToString());
                    isResult = false;
                    AppGlobal.UM.loding.closeLoding();
                }

            }
            else
            {
                // Replies without a state get "0", so handlers can read jd["state"] without
                // checking for it.
                tdictionary.Add("state", "0");
            }
        }

        if (jd == null)
        {
            AppGlobal.UM.messageRect.showMessage("网络解析失败！请检查网络！或者联系客服");
        }

        if (resultHandler != null && isResult)
        {
            // Achievement data in any reply is shown globally before the caller's handler runs.
            LitJson.JsonData chengJiuJh = JHJsonUtils.optionJson(jd, "chengJiuJh");
            if (chengJiuJh != null && chengJiuJh.Count > 0)
            {
                AppGlobal.UM.ShowTipsHas(AppGlobal.UM.newChengJiuImg.transform, new Vector3(97, 11, 0), new Vector3(1, 1, 1));
                AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_Hint);
                AppGlobal.UM.chengJiuDg.addChengJiuDg(chengJiuJh);
            }
            resultHandler(www, jd);
        }

    }

    /// <summary>
    /// 通用 post封包方法
    /// </summary>
    /// <param name="url">发送的URL</param>
    /// <param name="wf"></param>
    /// <param name="isDeCode">返回内容是否已经加密</param>
    public void post(string url, WWWForm wf, bool isDeCode = false)
    {
        isResult = true;
       
        cAutoStop = AppGlobal.UM.StartCoroutine(autoStop());
        c = AppGlobal.UM.StartCoroutine(posthandler(wf, url, isDeCode));
    }





    IEnumerator autoStop()
    {
        if (resultHandler != null)
        {
            yield return new WaitForSeconds(10f);
            if (c != null)
            {
                AppGlobal.UM.StopCoroutine(c);
                AppGlobal.UM.messageRect.showMessage("网络连接超时！请重试");

                // Handlers receive null JSON on timeout, so they must check jd before reading it.
                resultHandler(www, null);
            }
        }
    }
}
