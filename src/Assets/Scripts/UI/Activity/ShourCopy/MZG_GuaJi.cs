/*
 * Panel for offline (idle) rewards. Every time it is enabled it posts to getGuaJiData, and on
 * state "1" it shows the gold, reputation and experience earned and how long the player was away.
 * GetReward checks the diamond balance and the remaining time, then sends the chosen tier,
 * encrypted, to getGuaJiJl. On success it adds the rewards to the totals shown in AppGlobal.UM,
 * clears the red tip on the parent HuoYue and records when the claim happened. It then calls Init
 * again to reload. OffLineTime and useZuanShi carry state from the load and the claim request over
 * to their handlers.
 */
using LitJson;
using System;
using UnityEngine.UI;
using UnityEngine;

public class MZG_GuaJi : MonoBehaviour {

    Text timeTips,rewardTips;
    private HuoYue HY;
    private int OffLineTime;
    private bool useZuanShi;

    /// <summary>
    /// On first activation OnEnable runs before Start, so Init is called before these lookups fill
    /// HY, timeTips and rewardTips.
    /// </summary>
    void Start () {
        HY = transform.parent.GetComponent<HuoYue>();
        timeTips = transform.Find("bg/TimeTips").GetComponent<Text>();
        rewardTips = transform.Find("bg/SpecificIncome").GetComponent<Text>();
    }
    /// <summary>
    /// Re-enabling the panel always fetches fresh offline data.
    /// </summary>
    private void OnEnable()
    {
        Init();
    }

    public void openXinMW()
    {
        AppGlobal.UM.diamondExchangeUICtrl.openDialog("1020");
    }

    private void Init()//获取离线数据
    {
        AppGlobal.UM.loding.showLoding();

        HttpUtil http = new HttpUtil();
        WWWForm wfo = new WWWForm();
        http.resultHandler += hu_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.getGuaJiData, wfo,false);
    }
    private void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // If the load fails or the reply is empty, the panel destroys itself instead of showing
        // stale numbers.
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            Destroy(gameObject);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            Destroy(gameObject);
            return;
        }        
        if (jd["state"].ToString() == "1")
        {
            int jb = JHJsonUtils.optionInt(jd, "jb");
            int mw = JHJsonUtils.optionInt(jd, "mw");
            int exp = JHJsonUtils.optionInt(jd, "exp");
            string rewardS = "金币*" + jb + "\n名望*" + mw + "\n经验*" + exp;
            rewardTips.text = rewardS;
            // "m" is a count of minutes. For example 125 gives "2小时5分钟", 120 gives "2小时" and 45
            // gives "45分钟".
            int getTime = int.Parse(jd["m"].ToString());
            // GetReward reads this value to decide whether anything is left to claim.
            OffLineTime = getTime;
            string timeS;
            if (getTime >= 60)
            {
                if (getTime % 60 != 0)
                {
                    timeS = getTime / 60 + "小时" + getTime % 60 + "分钟";
                }
                else
                {
                    timeS = getTime / 60 + "小时";
                }
            }
            else
            {
                timeS= getTime + "分钟";
            }
            timeTips.text = "距离上次挂机你一共累计"+ timeS + "收益：";

        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    public void GetReward(int level)
    {
        // Level 1 is the paid tier costing 20 diamonds, checked against the number parsed from the
        // diamond label's text.
        if (level == 1 && int.Parse(AppGlobal.UM.zuanShi.text) < 20)
        {
            AppGlobal.UM.messageRect.showMessage("对不起，你的钻石不足，不能领取高级奖励");
            return;
        }
        if (OffLineTime <= 0)
        {
            AppGlobal.UM.messageRect.showMessage("你已领取本次挂机奖励");
            return;
        }
        GetRewardApply(level.ToString());
    }

    private void GetRewardApply(string GetRewardNum)//获取奖励
    {
        if (GetRewardNum == "1")
        {
            // This is kept so the reward handler takes the 20 diamonds off the display only for
            // the paid tier.
            useZuanShi = true;
        }
        else
        {
            useZuanShi = false;
        }

        AppGlobal.UM.loding.showLoding();

        HttpUtil http = new HttpUtil();
        WWWForm wfo = new WWWForm();
        wfo.AddField("type", JHCodeUtil.Encrypt(GetRewardNum, AppGlobal.MMKey));
        http.resultHandler += hu_RewardresultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.getGuaJiJl, wfo, false);
    }
    private void hu_RewardresultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // Unlike the load handler, a failed claim leaves the panel open so the player can try
        // again.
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
        if (jd["state"].ToString() == "1")
        {
            //更新数据
            JHDataTools.updateMonExp(jd["newMos"]);
            string a = "你获得了挂机奖励：金币 "+ jd["jb"]+" 名望 "+ jd["mw"]+ "上阵怪物经验+" + jd["exp"];
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding, false);
            AppGlobal.UM.messageRect.showMessage(a);
            // Totals are updated on the client by adding the server's amounts to the values shown,
            // e.g. 1000 gold shown plus jb 250 gives 1250.
            AppGlobal.UM.jinBi.text = (int.Parse(AppGlobal.UM.jinBi.text) + int.Parse(jd["jb"].ToString())).ToString();
            if (useZuanShi)
            {
                AppGlobal.UM.zuanShi.text = (int.Parse(AppGlobal.UM.zuanShi.text) - 20).ToString();
            }
            int newMW = int.Parse(AppGlobal.UM.mingWang) + int.Parse(jd["mw"].ToString());
            AppGlobal.UM.mingWang = newMW.ToString();
            UpdateRedTip();
            // Init is called again so the panel and OffLineTime show the server's state after the
            // claim.
            Init();//更新数据
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    /// <summary>
    /// Hides the parent's idle-reward red dot and stores the claim time as the local hour in slot 0
    /// and the minute in slot 1 of HY.oldGetGuaJiRewardTime.
    /// </summary>
    void UpdateRedTip()
    {
        HY.guaJiTipImage.SetActive(false);
        HY.GuaJiRedOn = false;
        //更新红点时间//并记录
        var h = DateTime.Now.Hour;
        var m = DateTime.Now.Minute;
        Debug.Log(h + "时" + m + "分" + " 领取了挂机奖励");
        HY.oldGetGuaJiRewardTime[0] = h;
        HY.oldGetGuaJiRewardTime[1] = m;
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
