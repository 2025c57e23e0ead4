/*
 * Shows the player's tribe boss panel: the tribe's zhongzu icon, the boss model and remaining HP,
 * the player's remaining challenges, a tribe ranking, and personal contribution and tribe
 * resources. Each enable fetches tribe info once and starts a boss-info poll that schedules itself
 * again every 5 seconds through Invoke while canGet is true. tzBoss challenges the boss; on
 * success, polling stops, a reward panel is filled and a fight starts, and the fight's callback
 * restarts polling. close stops polling, clears a red-point flag and destroys the panel.
 */
using DG.Tweening;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TribalPeriphery : MonoBehaviour
{
    public Transform itemParent;
    public Text shengMing;
    public Text coldText;
    public Image modelImg;
    public GameObject promp;
    public Text gongxianText;
    public Text ziYuanText;
    public RectTransform shadow;

    /// <summary>
    /// Collected once in Awake from itemParent's children; ranking rows are then written by index.
    /// </summary>
    private Text[] paiItems;
    /// <summary>
    /// Decides whether each poll result schedules the next poll; cleared by cancelGetInfo.
    /// </summary>
    private bool canGet;
    private UIUtilManager UM;
    public Image zhongZuIcon;

    /// <summary>
    /// Lets only the very first poll show the loading overlay, so the 5-second refreshes don't
    /// flash it.
    /// </summary>
    private bool first=true;
    void Awake()
    {
        UM = AppGlobal.UM;
        paiItems = itemParent.GetComponentsInChildren<Text>();

        first = true;
        this.canGet = true;

        // Each instance gets its own period between 0.6 and 1.2 s, and the model bobs between y
        // scale 1 and 0.98 forever.
        float random = UnityEngine.Random.Range(0.6f, 1.2f);

        modelImg.transform.DOScale(new Vector3(1, 0.98f, 1), random).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }
    void OnEnable()
    {

        goGetInfo();
        getBuLuoInFo();
    }

    void getBuLuoInFo()
    {
        UM.loding.showLoding();
        HttpUtil huPk = new HttpUtil();
        WWWForm huPkForm = new WWWForm();
        huPkForm.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        huPk.resultHandler += buLuoInfo_resultHandler;
        huPk.post(AppGlobal.SERVER_IP + ServerAction.buLuoInfo, huPkForm, false);
    }

    void buLuoInfo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null){
            Debug.Log("json空的");
            return;
        }
        if(jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        JsonData jiachengJd = jd["jiachengArr"];
        jd = jd["data"];

        string ztStr = JhDataInfo.getZhongzu(jd["zhongzu"].ToString());
        // The sprite path is "zhongzu/" plus the name that getZhongzu returns.
        zhongZuIcon.overrideSprite = Resources.Load<Sprite>("zhongzu/" + ztStr);
    }


    void getBossInfo()
    {
        if (first)
        {
            AppGlobal.UM.loding.showLoding();
            first = false;
        }
        HttpUtil huPk = new HttpUtil();
        WWWForm huPkForm = new WWWForm();
        huPk.resultHandler += getBossInfo_result;
        huPk.post(AppGlobal.SERVER_IP + ServerAction.getBuLuoBossInfo, huPkForm, false);
    }

    void getBossInfo_result(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (this.canGet)
        {
            // The next poll is scheduled before the error checks, so polling continues every 5 s
            // even after a failed request or a state of "0", until canGet is cleared.
            Invoke("getBossInfo", 5.0f);
        }

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null){
            Debug.Log("json空的");
            return;
        }
        // Only "0" counts as failure here; any other state goes on to updateUI.
        if(jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        updateUI(jd);
    }

    void updateUI(JsonData jd)
    {
        // Starts from the no-boss view and switches to the boss only when the first bossData entry
        // has leftHp above 0; leftHp 0 keeps the prompt and the default icon.
        this.promp.SetActive(true);
        this.modelImg.overrideSprite = AppGlobal.UM.defaultSkIcon;
        this.shadow.gameObject.SetActive(false);
        shengMing.text = "当前生命值:0";
        shengMing.gameObject.SetActive(false);
        JsonData bossData = jd["bossData"];
        if (bossData.Count > 0)
        {
            int leftHp = JHJsonUtils.optionInt(bossData[0], "leftHp");
            int mid = JHJsonUtils.optionInt(bossData[0], "mid");
            if (leftHp > 0)
            {

                this.promp.SetActive(false);
                this.modelImg.overrideSprite = JhUtils.getMonseterModel(mid.ToString());
                this.modelImg.SetNativeSize();
                this.shadow.gameObject.SetActive(true);
                // The shadow is 80% of the model's native width with a fixed height of 35; a
                // 250-wide model gives a 200×35 shadow.
                this.shadow.sizeDelta = new Vector2(modelImg.rectTransform.sizeDelta.x*0.8f, 35);
                shengMing.text = "当前生命值:" + leftHp;
                shengMing.gameObject.SetActive(true);
            }
        }


        JsonData userData = jd["userData"];
        int pkCount = 0;
        if (userData.Count > 0)
        {
            pkCount = JHJsonUtils.optionInt(userData[0], "pkCount");
        }
        // pkCount 0 shows 1 and pkCount 1 shows 0; with no userData row, pkCount stays 0.
        this.coldText.text = "可挑战次数：" + (1 - pkCount);

        JsonData pMData = jd["buluoData"];

        // Slots past the returned list show a dash; with 5 slots and 3 tribes, slots 4 and 5 read
        // "4.  -" and "5.  -".
        for (int i = 0; i < paiItems.Length; i++)
        {
            if (i < pMData.Count)
            {
                paiItems[i].text = (i + 1) + ". " + pMData[i]["blName"] + "<size=25><color=#FB4848FF> " + pMData[i]["sh"]+"</color></size>";
            }
            else
            {
                paiItems[i].text = (i + 1) + ".  -";
            }
        }
        this.gongxianText.text = "个人贡献：" + JHJsonUtils.optionInt(jd["zyAndGx"][0], "canGongXian").ToString();
        this.ziYuanText.text = "部落资源：" + JHJsonUtils.optionInt(jd["zyAndGx"][0], "ziyuan").ToString();
    }

    void goGetInfo()
    {
        this.canGet = true;
        getBossInfo();
    }
    void cancelGetInfo()
    {
        this.canGet = false;
        // CancelInvoke drops an already scheduled poll, and clearing canGet stops a request still
        // in flight from scheduling another.
        CancelInvoke("getBossInfo");
    }

    public void tzBoss()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil pkInfoForHu = new HttpUtil();
        WWWForm pkInfoForHuForm = new WWWForm();
        pkInfoForHu.resultHandler += huPk_resultHandler;
        pkInfoForHu.post(AppGlobal.SERVER_IP + ServerAction.pkBlBoss, pkInfoForHuForm, false);
    }

    void huPk_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null){
            Debug.Log("json空的");
            return;
        }
        if(jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }





        // Polling stays off during the fight; the startPK callback calls goGetInfo to turn it back
        // on.
        cancelGetInfo();

        AppGlobal.UM.PC.JL.gameObject.SetActive(true);
        AppGlobal.UM.PC.JL.msgTxt.gameObject.SetActive(true);
        AppGlobal.UM.PC.JL.expTxt.text = "资源+" + jd["ziyuan"].ToString();
        AppGlobal.UM.PC.JL.jinbiTxt.text = "贡献+" + jd["gongxiang"].ToString();
        AppGlobal.UM.PC.JL.msgTxt.text = jd["msg"].ToString();
        string bossName = jd["BOSSName"].ToString();
        string[] bossArr = { AppGlobal.UM.nickName.text, bossName };
        // "=- 1" assigns -1.
        AppGlobal.UM.PC.currentMaoXianLv =- 1;
        AppGlobal.UM.PC.startPK(jd, bossArr, delegate
        {
            goGetInfo();
        }, 2);
    }

    public void close()
    {
        this.cancelGetInfo();
        // Polling is stopped first; then the "blzzResult" red point is set to "0" and the tips on
        // the sibling blBoss/Image are cleared before the panel is destroyed.
        GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().setRedPointData("blzzResult", "0");
        AppGlobal.UM.DestoryTipsHas(this.transform.parent.Find("blBoss/Image"));

        Destroy(this.gameObject);
    }
}
