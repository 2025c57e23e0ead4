/*
 * Runs a timed event panel. On enable it posts to the server for status, then shows the remaining
 * challenge count, the remaining life value and a ten-row ranking. The challenge button posts a
 * fight request. On success it fills the JL reward panel, hands the reply to PC to play the
 * battle, and refreshes the status three seconds later. Enabling the panel switches the background
 * music and disabling it restores the default track.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 燃烧军团
/// </summary>
public class RanShaoJunTuan : MonoBehaviour
{

    public UIUtilManager UM;

    /// <summary>
    /// Filled in Awake with every Text under itemParent, in hierarchy order; hu_resultHandler
    /// writes indices 0–9, so at least ten Text children are needed.
    /// </summary>
    private Text[] paiItems;
    public Transform itemParent;

    public Text shengMing;
    public Text gjCount;

    public PKControl PC;

    public JiangLi JL;

    void Awake()
    {
        paiItems = itemParent.GetComponentsInChildren<Text>();
    }

    private void OnEnable()
    {
        PC.currentMaoXianLv = -1;
        // The loading overlay shown here is closed first thing in hu_resultHandler, before any
        // error check, so no reply path leaves it open.
        UM.loding.showLoding();
        init();

        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_huodong, 0.5f);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void init()
    {
        HttpUtil hu = new HttpUtil();
        WWWForm wwwF = new WWWForm();
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getRanShaoJunTuan, wwwF, false);
    }

    private void hu_resultHandler(WWW www, LitJson.JsonData jd)
    {

        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        // Only state "1" updates the texts; any other state leaves the previous values on screen
        // without a message.
        if (jd["state"].ToString() == "1")
        {

            LitJson.JsonData res = jd["resultArr"];
            gjCount.text = "挑战次数:" + res["gjCount"];
            shengMing.text = "炎魔剩余生命值:" + res["shengMing"];
            //排行榜
            LitJson.JsonData paiHang = jd["paiHangs"];
            // All ten rows are always rewritten. With 3 ranking entries, rows 1–3 show the name
            // and the sh value, and rows 4–10 show a placeholder such as "4.  -".
            for (int i = 0; i < 10; i++)
            {
                if (i < paiHang.Count)
                {
                    paiItems[i].text = "<size=32><color=#FF8E00FF>" + (i + 1) + ".</color></size>" + paiHang[i]["nickName"] + "  <color=#FB4848FF>" + paiHang[i]["sh"] + "</color>";
                }
                else
                {
                    paiItems[i].text = "<size=32><color=#FF8E00FF>" + (i + 1) + ".</color></size>  -";
                }
            }
        }
    }

    /// <summary>
    /// 挑战炎魔
    /// </summary>
    public void tzYanMo()
    {
        // Closed again at the top of huPk_resultHandler.
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wwwF = new WWWForm();
        hu.resultHandler += huPk_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.ranShaoJunTuanPk, wwwF, false);

    }

    void OnDisable()
    {
        // Hides the reward message so it does not carry over; huPk_resultHandler turns it back on
        // before setting new text.
        JL.msgTxt.gameObject.SetActive(false);

        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 0.5f);
    }

    #region 挑战完成
    private void huPk_resultHandler(WWW www, LitJson.JsonData jd)
    {

        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        // State "1" is a completed fight. State "2" shows the server message and also refreshes
        // coins and challenge count. Any other state only shows the message.
        if (jd["state"].ToString() == "1")
        {
            JL.gameObject.SetActive(true);
            JL.msgTxt.gameObject.SetActive(true);
            UM.mingWang = jd["mingWang"].ToString();
            PC.updateMonExp(jd["newMos"]);

            UM.jinBi.text = jd["usJinBi"].ToString();
            JL.expTxt.text = "经验+" + jd["exp"].ToString();
            JL.jinbiTxt.text = "金币+" + jd["jinbi"].ToString();
            JL.msgTxt.text = jd["ymMsg"].ToString();
            string[] nns = { UM.nickName.text, "燃烧军团" };
            // The callback that opens UM.baoXiang is handed to PC; when it runs is decided by
            // PKControl.
            PC.startPK(jd, nns, delegate()
            {
                UM.baoXiang.showBaoXiang();
            }
                , 3, 0, AppGlobal.UM.audioManager.bg_huodong);

            // Re-queries status after 3 seconds so the count, life value and ranking reflect this
            // fight. Unity stops the coroutine if the object is deactivated first.
            StartCoroutine(waitShowInfo());
        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());

            if (jd["state"].ToString() == "2")
            {
                UM.jinBi.text = jd["usJinBi"].ToString();
                gjCount.text = "挑战次数:" + jd["gjCount"];
            }
        }
    }

    IEnumerator waitShowInfo()
    {
        yield return new WaitForSeconds(3f);
        init();
    }
    #endregion

}
