/*
 * Shows the territory occupation screen. Each time it is enabled it plays the activity music and
 * reloads the slot list from the server, filling occupant names, levels and head images into the
 * children of parentTf. Occupying a slot posts its index and, on success, fills the shared reward
 * panel and starts a battle whose end callback updates gold and reloads the list. Claiming the
 * reward asks for confirmation, then posts and reloads. Disabling clears this screen's red point
 * and restores the default music.
 */
using System;
using LitJson;
using UnityEngine.UI;
using UnityEngine;

public class LingDi : MonoBehaviour
{

    public Text occupyNum;//占领次数
    public Transform parentTf;//占领头像显示地方
    public Text infoTxt;//占领时长
    

    //占领领地
    public void occupyLingDi(int index)
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm fm = new WWWForm();
        fm.AddField("index", JHCodeUtil.Encrypt(index.ToString(), AppGlobal.MMKey));
        hu.resultHandler += this.hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.occupyLingDi, fm, false);
    }

    private void hu_resultHandler(WWW www, JsonData jd)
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
            // A refused occupation reloads the list before the server message is shown.
            init();
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        AppGlobal.UM.PC.currentMaoXianLv = -1;
        // Nickname pair, in order: own name, then the opponent name from "ppnickName"; it is
        // passed to startPK.
        string[] ppNickname = new string[] { AppGlobal.UM.nickName.text, jd["ppnickName"].ToString() };
        AppGlobal.UM.PC.JL.gameObject.SetActive(true);//显示奖励
        // The experience line is always +0 here, while the gold amount comes from the reply.
        AppGlobal.UM.PC.JL.expTxt.text = "经验+0";
        AppGlobal.UM.PC.JL.jinbiTxt.text = "金币+" + jd["jinbi"];
        // The new gold total is read now but only written to the UI in the battle's end callback.
        string usJinBi = jd["usJinBi"].ToString();
        JsonData wpd = jd["wpData"];
        // With no "wpData", the reward panel's item slot is hidden; otherwise the item is added to
        // the inventory and shown.
        if (wpd == null)
        {
            AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
        }
        else if (wpd != null)
        {
            JHDataTools.addUserWuPin(wpd);
            AppGlobal.UM.PC.JL.setWp(wpd["wupinId"].ToString(), wpd["name"].ToString(), wpd["wpCount"].ToString());
        }
        //开启战斗
        AppGlobal.UM.PC.startPK(jd, ppNickname, delegate()
        {
            // Runs when the battle ends: shows the stored gold total and refreshes the slots.
            AppGlobal.UM.jinBi.text = usJinBi;
            init();
        }, -1, 0, AppGlobal.UM.audioManager.bg_huodong);
    }

    private void OnEnable()
    {
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_huodong, 0.5f);
        init();
    }

    void OnDisable()
    {
        // Clears the tip marker under the daily-activities entry and resets the "zlldResult"
        // red-point flag to "0".
        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.Find("ScenceWinowMain/itemScroll/richang/MarkBG").transform);
        GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().setRedPointData("zlldResult", "0");
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 0.5f);
    }

    private void init()
    {

        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm fm = new WWWForm();
        hu.resultHandler += this.getLingDiList_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getLingDiList, fm, false);
    }

    private void getLingDiList_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");

            this.gameObject.SetActive(false);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");

            this.gameObject.SetActive(false);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            this.gameObject.SetActive(false);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        // All slots are cleared first, so any slot missing from "data" stays empty.
        for (int i = 0; i < parentTf.childCount; i++)
        {
            parentTf.GetChild(i).Find("head").gameObject.SetActive(false);
            parentTf.GetChild(i).Find("shiwulian").gameObject.SetActive(false);
        }

        JsonData lindis = jd["data"];
        for (int i = 0; i < lindis.Count; i++)
        {
            JsonData one = lindis[i];
            // Server indices are 1-based, so index 1 maps to child 0.
            int index = int.Parse(one["index"].ToString()) - 1;
            //显示昵称
            parentTf.GetChild(index).Find("shiwulian").GetChild(2).GetComponent<Text>().text = one["nickName"].ToString();
            //显示等级
            parentTf.GetChild(index).Find("shiwulian").GetComponentInChildren<Text>().text = one["level"].ToString();
            parentTf.GetChild(index).Find("shiwulian").gameObject.SetActive(true);

            //显示头像
            Image headImg = parentTf.GetChild(index).Find("head").GetComponent<Image>();
            headImg.gameObject.SetActive(true);
            string texiao = "0";
            // "headGid" is a model id, optionally followed by '&' and an effect id; "12&3" gives
            // model "12" and effect "3". With no '&', the effect stays "0" and the material is
            // cleared.
            String[] arr = one["headGid"].ToString().Split('&');
            if (arr.Length > 1)
            {
                texiao = arr[1];
            }
            headImg.overrideSprite = JhUtils.getMonseterModel(arr[0]);
            if (texiao != "0")
            {

                    JhDataInfo.setByColor(texiao,headImg);
            }
            else
            {
                headImg.material = null;
            }
        // A negative x mirrors the head horizontally at half scale; SetNativeSize then sizes the
        // rect to the new sprite.
        headImg.transform.localScale = new Vector3(-0.5f, 0.5f, 0.5f);
            headImg.SetNativeSize();
        }
        string infostr = string.Empty;
        // A "t" of "-1" means the player holds no slot; any other value is shown as the minutes
        // held.
        if (jd["t"].ToString() != "-1")
        {
            infostr = "\n已经占领:" + jd["t"] + "分钟";
        }
        else
        {
            infostr = "\n你还未占领领地";
        }
        infoTxt.text = "区域:" + jd["zcLv"] + "区" + infostr;
        occupyNum.text = "今日剩余占领次数：" + jd["lindiCount"];
    }

    //点击奖励按扭，弹出是否领取确认
    public void getRewardClick()
    {
        // getReward runs only if the player confirms.
        AppGlobal.UM.dialogisOK.openDialog("确定领取奖励，结束本次占领？", "确定", "取消", this.getReward);
    }

    //领取
    private void getReward()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm fm = new WWWForm();
        hu.resultHandler += this.getLingDiReword_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getLingDiReword, fm, false);
    }

    private void getLingDiReword_resultHandler(WWW www, JsonData jd)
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
        // Any parsed reply reloads the list and shows the server message, whatever its state. Only
        // success plays the sound, adds any item and sets gold.
        init();
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
          
            return;
        }
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_god, false);
        if (jd["wpData"] != null)
        {
            JHDataTools.addUserWuPin(jd["wpData"]);
        }
        AppGlobal.UM.jinBi.text = jd["jinBi"].ToString();
    }

}
