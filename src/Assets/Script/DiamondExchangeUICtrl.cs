/*
 * Runs a dialog that buys an item with diamonds or gold. openDialog stores the item id and the
 * callbacks, then posts the encrypted id to fetch the price; the reply handler shows the dialog
 * and fills it in. queDing reads the quantity and, for diamonds only, checks the displayed balance
 * before posting the purchase. goumai_resultHandler then updates the shown currency, shows the
 * received item and fires sureClick. queDing uses the item id and unit price kept from the
 * openDialog path, so it relies on the price reply having arrived first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class DiamondExchangeUICtrl : MonoBehaviour
{
    public Image exchangeImg;
    public Text exchangeImgName;
    public Text exchangeImgDes;
    public Text priceTxt;
    public InputField inputTxt;
    /// <summary>
    /// Item id set by openDialog and sent again with each purchase request.
    /// </summary>
    String WpID;
    /// <summary>
    /// Diamond price per unit from the price reply; it stays zero until that reply is handled, and
    /// queDing multiplies it by the quantity.
    /// </summary>
    int needPrice;
    public delegate void DiamondExchangeUICtrlDelegate();
    /// <summary>
    /// Both events are replaced, not added to, on each openDialog. sureClick fires only after a
    /// successful purchase, and cancelClick only from quXiao.
    /// </summary>
    public event DiamondExchangeUICtrlDelegate sureClick;
    public event DiamondExchangeUICtrlDelegate cancelClick;
    public Transform jinBiInfoPt;
    public Text jinBiBtTxt;
    /// <summary>
    /// Payment type of the last purchase sent (1 for gold, 2 for diamonds); the reply handler reads
    /// it to pick which balance text to overwrite.
    /// </summary>
    int currentType;
	// Use this for initialization
	void Start ()
    {
	}

    public void openDialog(String wuPinId, DiamondExchangeUICtrlDelegate result = null, DiamondExchangeUICtrlDelegate cenClick = null)
    {
        inputTxt.text = "1";
        WpID = wuPinId;
        // Plain assignment drops handlers left from an earlier opening, so callbacks do not pile
        // up across dialogs.
        sureClick = result;
        cancelClick = cenClick;
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += ExchangeStartResult;
        wf.AddField("wpId", JHCodeUtil.Encrypt(WpID, AppGlobal.MMKey));
        hu.post(AppGlobal.SERVER_IP + ServerAction.getPriceZuanShi, wf, false);
        // Shows the icon at once from the requested id; UpdateUIByJsonData sets it again from the
        // id in the reply.
        exchangeImg.overrideSprite = JhUtils.getWuPiIcon(WpID, false);
    }

    /// <summary>
    /// Handles the price reply. The dialog is shown only when state is neither "0" nor "2"; on a
    /// network error, empty JSON or either of those states it stays hidden.
    /// </summary>
    void ExchangeStartResult(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }

            // State "2" only logs and leaves the dialog closed, without a message to the player.
            if (jd["state"].ToString() == "2")
            { 
                Debug.Log("不卖该道具？");
                return;
            }

            if (jd["state"].ToString() == "0")
            {
                //failed
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                return;
            }
            else
            {

                AppGlobal.UM.setActiveForAnim(this.gameObject, true);
                UpdateUIByJsonData(jd["data"]);

            }
        }

    }

    void UpdateUIByJsonData(JsonData jd)
    {
        priceTxt.text = jd["zuanShi"].ToString();
        // Kept as an int for the total computed in queDing.
        needPrice = int.Parse(jd["zuanShi"].ToString());
        exchangeImg.overrideSprite = JhUtils.getWuPiIcon(jd["id"].ToString(), false);
        exchangeImgName.text = jd["name"].ToString();
        exchangeImgDes.text = jd["description"].ToString();
        //金币购买
        int canJinBI = JHJsonUtils.optionInt(jd, "canJinBi");
        // Gold buying is offered only when canJinBi is exactly 1. Otherwise the gold price shows a
        // dash, and the button gets the label text that queDing checks to refuse type 1.
        if (canJinBI == 1)
        {
            jinBiInfoPt.Find("diaNumJinBi").GetComponent<Text>().text = jd["price"].ToString();
            jinBiBtTxt.text = "金币购买";
        }
        else
        {
            jinBiInfoPt.Find("diaNumJinBi").GetComponent<Text>().text = "-";
            jinBiBtTxt.text = "暂无";
        }
    }
	
	/// <summary>
	/// type 1 pays with gold and type 2 with diamonds. Example: needPrice 30 and quantity 4 give
	/// 120; with a displayed balance of 100 and type 2, this dialog closes and the recharge window
	/// opens instead.
	/// </summary>
	public void queDing(int type)
    {
        if ("暂无".Equals(jinBiBtTxt.text) && type == 1)
        { 
        
            AppGlobal.UM.messageRect.showMessage("该道具无法金币购买!");
            return;
        }

        currentType = type;
        int num = 1;
        // An empty field counts as a quantity of one.
        if (!inputTxt.text.Equals(string.Empty))
        {
            num = int.Parse(inputTxt.text);
        }

        if (num <= 0)
        {
            AppGlobal.UM.messageRect.showMessage("购买数量必须大于零!");
            // Resets the field to 1 so the next click starts from a valid quantity.
            inputTxt.text = "1";
            return;
        }

        float needZuanShi = needPrice * num;

        // The balance is read back from the on-screen text, and only diamond payments are compared
        // here.
        if (float.Parse(AppGlobal.UM.zuanShi.text) < needZuanShi && type ==2)
        {
            AppGlobal.UM.messageRect.showMessage("购买需要钻石：" + needZuanShi + ",钻石不够,是否要充值走一波？!");
            AppGlobal.UM.setActiveForAnim(this.gameObject, false);
            AppGlobal.UM.setActiveForAnim(GameObject.Find("Window/dialog").transform.Find("chongzhi").gameObject);
            return;
        }

        String gouMaiAction = ServerAction.gouMaiForZuanShi;
        if (type == 1)
        { 
            //金钱购买
            gouMaiAction = ServerAction.gouMaiForJinBi;
        }
        
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        // The id and the count are both encrypted with the same key as the price request.
        wf.AddField("id", JHCodeUtil.Encrypt(WpID, AppGlobal.MMKey));
        wf.AddField("gmCount", JHCodeUtil.Encrypt(num.ToString(), AppGlobal.MMKey));
        hu.resultHandler += goumai_resultHandler;
        hu.post(AppGlobal.SERVER_IP + gouMaiAction, wf, false);
    }

    /// <summary>
    /// Purchase reply: any state other than "1" shows the server message and leaves the dialog
    /// open.
    /// </summary>
    void goumai_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }

            if (jd["state"].ToString() != "1")
            {
                //failed
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                return;
            }
            else
            {
                AppGlobal.UM.setActiveForAnim(this.gameObject, false);
                AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_god);
                if (currentType == 2)
                {
                    // currentType picks which balance text is overwritten with the value the
                    // server returns.
                    AppGlobal.UM.zuanShi.text = jd["zuanshi"].ToString();
                }
                else
                {
                    AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();
                }
                // Wraps the single wpInfo object in a new JSON array before passing it to
                // showWuPin.
                JsonData wpjd = new JsonData();
                wpjd.Add(jd["wpInfo"]);
                AppGlobal.UM.wuPinJLDig.showWuPin(wpjd);
                if (sureClick != null)
                {
                    sureClick();
                }
            }
        }
    }

    /// <summary>
    /// The cancel callback runs before the dialog hides.
    /// </summary>
    public void quXiao()
    {
        if (cancelClick != null)
        {
            cancelClick();
        }

        AppGlobal.UM.setActiveForAnim(gameObject, false);
    }

	// Update is called once per frame
	void Update () {
	
	}
}
