/*
 * Lists items bought with points, shows a detail panel for a clicked item and exchanges it.
 * initShop fetches the list, and the handler builds one row per entry. Clicking a row runs
 * clickWp, which fills the panel and rebinds the exchange button to currentItem. exchange posts
 * the encrypted id and count, and its handler shows the received item and the new point balance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;
public class JiFenShop : MonoBehaviour
{
	public GameObject infoPanel;

	public Image iconImage;
	
	public Text wuPinName;
	
	public Text wuPinDes;
	
	public Text exchangeIntegral;
	
	public Button exchangeBt;

	public GameObject shopItem;
	public InputField wpCtTxt;
	public Transform shopItemParent;
	public Text keYonJiFenTxt;

	/// <summary>
	/// exid of the item last opened in the detail panel; the exchange button sends it.
	/// </summary>
	private string currentItem;

	public void exit ()
	{
		AppGlobal.UM.destroyGm (this.gameObject);
	}
	
	public void ExitInfo ()
	{
		AppGlobal.UM.setActiveForAnim (infoPanel, false, 0, true, true);
	}
	
	public void initShop ()
	{
		AppGlobal.UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		hu.resultHandler += getDantiaoShopList_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.getDantiaoShopList, wf, false);
	}
	void getDantiaoShopList_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		// Old rows are cleared before the outcome is checked, and any failure destroys the whole
		// shop.
		clearShopItems ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			Destroy (this.gameObject);
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			Destroy (this.gameObject);
			return;
		}
		if (jd ["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			Destroy (this.gameObject);
			return;
		}
		JsonData shopDataList = jd ["data"];
		AppGlobal.UM.playBtClickAudio("click");
		for (int i = 0; i < shopDataList.Count; i++) {
			Transform objTem = GameObject.Instantiate (shopItem).transform;
			objTem.SetParent (shopItemParent,false);
			objTem.Find ("Image").GetComponent<Image> ().overrideSprite = JhUtils.getWuPiIcon (shopDataList [i] ["wpId"].ToString (), false);
			objTem.Find ("name").GetComponent<Text> ().text = shopDataList [i] ["name"].ToString ();
			objTem.Find ("info").GetComponent<Text> ().text = shopDataList [i] ["jiFen"].ToString ();
			// A copy is made on each pass because the lambda would otherwise capture the single
			// loop variable and read its final value, Count, which is out of range.
			int temp=i;
			objTem.GetComponent<Button>().onClick.AddListener (() => {
				clickWp (shopDataList[temp]);
			
			});
		}
		keYonJiFenTxt.text = jd ["jf"].ToString ();
	}

	public void clickWp (JsonData data)
	{
		// Each opening resets the amount to 1.
		wpCtTxt.text = "1";
		currentItem = data ["exid"].ToString ();
		string wpId = data ["wpId"].ToString ();
		wuPinName.text = data ["name"].ToString ();

		exchangeIntegral.text = "消耗魔票:" + data ["jiFen"].ToString ();
		string typeId = data ["typeId"].ToString ();
		string skillId = data ["skils"].ToString ();
		if (typeId == "gushu") {
			// For gushu, the skill id is the part after the first '|'; "a|42" uses skill 42 for
			// the icon.
			string realSkillId = skillId.Split ('|') [1];
			iconImage.overrideSprite =JhUtils.getSkillIcon(realSkillId);
		} else {
			iconImage.overrideSprite = JhUtils.getWuPiIcon (wpId, false);
		}

		string info = string.Empty;
		WupinData wpData = JHDataTools.getWuPinObj (data);


		// zhuangbei and jiyin items get a labelled base-attribute block; other items get the
		// attribute text without the label.
		if (typeId == "zhuangbei" || typeId == "jiyin") {
			info += wpData.description + "<color=#00D993FF>\n<size=25>(基础属性)</size>\n" + JHDataTools.getZhuangBeiShuXing (wpData,true) + "</color>\n";
		} else {
			info += wpData.description + "\n<color=#00D993FF>" + JHDataTools.getZhuangBeiShuXing (wpData,true) + "</color>\n";
		}
		wuPinDes.text = info;
					
		// A gushu item with a real skill, one other than "-1", replaces the text built above with
		// the skill's race and description.
		if (typeId == "gushu") {
			string skileId = skillId.Split ('|') [1];
			if (skileId != "-1") {
				wuPinDes.text = wpData.description + "\n【" + UserInfoJH.Skills [skileId].race + "】<color=#00AAFFFF>" + UserInfoJH.Skills [skileId].description + "</color>";

			}
							
		}

		AppGlobal.UM.setActiveForAnim (infoPanel, true, 0, true, true);
		// Old listeners are removed so that one click performs a single exchange instead of one
		// for each item opened before.
		exchangeBt.onClick.RemoveAllListeners ();
		exchangeBt.onClick.AddListener (() => {
			exchange (currentItem);
			AppGlobal.UM.setActiveForAnim (infoPanel, false, 0, true, true);
		});
	}

	private void exchange (string id)
	{
		AppGlobal.UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		wf.AddField ("id", JHCodeUtil.Encrypt(id,AppGlobal.MMKey));
		// The amount is sent exactly as typed in the input field.
		wf.AddField ("ct", JHCodeUtil.Encrypt(wpCtTxt.text,AppGlobal.MMKey));
		hu.resultHandler += exchangeDantiao_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.exchangeDantiao, wf, false);
	}

	void exchangeDantiao_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		JsonData wpdata = new JsonData ();
		// The item is wrapped in an array because showWuPin takes a list.
		wpdata.Add (jd ["wpData"]);
		AppGlobal.UM.wuPinJLDig.showWuPin (wpdata);
		// The new balance comes from the jiFen key, while the list reply uses jf.
		keYonJiFenTxt.text=jd["jiFen"].ToString();
	}
	
	private void clearShopItems ()
	{
		// Destroy is deferred, so it does not change the children being enumerated.
		foreach (Transform item in shopItemParent) {
			Destroy (item.gameObject);
		}
	}

}
