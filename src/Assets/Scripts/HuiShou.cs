/*
 * Shows a monster-submission offer fetched from the server and lets the player refresh the offer
 * or submit one of their own monsters. Start and the confirmed refresh both post and share
 * MonsterHuiShouResult. Submitting opens a monster picker and posts the chosen id encrypted; that
 * handler then removes the monster from UserInfoJH.userMonsters. Every success path ends in
 * initHuiShouData, which redraws the head image, remaining count, reward, skills and requirement
 * text from the response's data object and updates the global diamond and mingWang values.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HuiShou : MonoBehaviour
{

    public Transform huiShouUI;
    public Text Numbers;
    public Image MpOrZs;
    public Sprite[] sp;

    public void Start()
    {
        WWWForm wf = new WWWForm();
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        hu.resultHandler += MonsterHuiShouResult;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getMonsterHuiShou, wf);
    }
    /// <summary>
    /// 刷新  
    /// </summary>
    public void reXiTongHuiShou()
    {
        // Only opens a confirm dialog; the refresh request is sent by reXiTongHuiShou2 when the
        // player confirms.
        AppGlobal.UM.dialogisOK.openDialog("刷新需要10钻石!", "刷新", "取消", reXiTongHuiShou2);
    }

    void reXiTongHuiShou2()
    {
        WWWForm wf = new WWWForm();
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        hu.resultHandler += new HttpUtil.ResultEvent(MonsterHuiShouResult);
        hu.post(AppGlobal.SERVER_IP + ServerAction.reMonsterHuiShou, wf);
    }
    /**回收兽**/
    public void lqHuiShou()
    {


        // The picker is loaded from Resources on every call and parented under Window/dialog; its
        // callback closes the picker before posting the chosen id.
        CoMonSelectUI comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        comSelectUI.showComSelectUI((string usMid) =>
        {
            comSelectUI.close();
            WWWForm wf = new WWWForm();
            AppGlobal.UM.loding.showLoding();
            HttpUtil hu = new HttpUtil();
            wf.AddField("usMid", JHCodeUtil.Encrypt(usMid, AppGlobal.MMKey));
            hu.resultHandler += new HttpUtil.ResultEvent(receiveMonsterHuiShou_resultHandler);
            hu.post(AppGlobal.SERVER_IP + ServerAction.receiveMonsterHuiShou, wf);
        }, null, "选择提交的生物", "-1");



    }

    void receiveMonsterHuiShou_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding);

        // The submitted monster is removed from the local collection using the rmMid returned by
        // the server.
        UserInfoJH.userMonsters.Remove(jd["rmMid"].ToString());
        initHuiShouData(jd);
    }

    void MonsterHuiShouResult(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            UnityEngine.Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        initHuiShouData(jd);
    }

    void initHuiShouData(JsonData jd)
    {
        // Every skill slot is hidden first so that slots left over from an earlier offer don't
        // stay visible.
        Transform SkillContent = transform.Find("bg3/SkillContent");
        for (int i = 0; i < SkillContent.childCount; i++)
        {
            SkillContent.GetChild(i).gameObject.SetActive(false);
        }

        JsonData ds = jd["data"];
        if (jd["type"].ToString() == "2")//返回元素是否替换  not错误   2钻石替换
        {
            AppGlobal.UM.zuanShi.text = jd["zuanshi"].ToString();
        }

        // mingWang is kept as a string, so it is parsed, increased by adMingWang and turned back
        // into a string; for example "120" plus 15 becomes "135".
        AppGlobal.UM.mingWang = (int.Parse(AppGlobal.UM.mingWang) + JHJsonUtils.optionInt(jd, "adMingWang")) + "";
        Image headImage = huiShouUI.Find("bg3/headBj/headImage").GetComponent<Image>();
        headImage.overrideSprite = JhUtils.getMonseterModel(ds["mid"].ToString());
        headImage.SetNativeSize();

        // The remaining-count image is a sprite loaded by name from VIPNumber using syCt.
        huiShouUI.Find("bg3/shengyu/count").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("VIPNumber/" + ds["syCt"]);


        // jl has the form "kind&amount": kind "z" selects sp[1] and any other kind selects sp[0],
        // and the amount goes into Numbers. For example, "z&50" shows sp[1] with the text 50.
        if (ds["jl"].ToString().Split('&')[0] == "z")
        {
            MpOrZs.overrideSprite = sp[1];
        }
        else
        {
            MpOrZs.overrideSprite = sp[0];
        }
        Numbers.text = ds["jl"].ToString().Split('&')[1];

        // The loop starts at 1, so the first '|' segment is skipped and segment i fills slot i-1;
        // for example, "|s1|s2" fills slots 0 and 1. Each id is looked up in UserInfoJH.Skills for
        // its icon and name.
        string[] skStr = ds["skills"].ToString().Split('|');
        for (int i = 1; i < skStr.Length; i++)
        {
            SkillContent.GetChild(i - 1).gameObject.SetActive(true);
            SkillContent.GetChild(i - 1).Find("icon").GetComponent<Image>().overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[skStr[i]].id);
            SkillContent.GetChild(i - 1).Find("skillName").GetComponent<Text>().text = UserInfoJH.Skills[skStr[i]].name;
        }
        string by = "否";
        huiShouUI.Find("bg3/headBj/by").gameObject.SetActive(false);
        // When isby is "1", the marker is shown and the requirement text shows a red yes instead
        // of the plain no.
        if (ds["isby"].ToString() == "1")
        {
            by = "<color=red>是</color>";
            huiShouUI.Find("bg3/headBj/by").gameObject.SetActive(true);
        }

        huiShouUI.Find("bg3/needBg/need").GetComponent<Text>().text = "类    型 ： <color=yellow>" + ds["mName"] + "</color>" + "\n是否异形 ： " + by + "\n等级大于 ： " + ds["lv"];
    }

    public void close()
    {
        Destroy(this.gameObject);
    }


}
