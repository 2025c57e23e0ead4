/*
 * Runs the mini-game challenge panel. On enable it fetches the current game and ranking, then
 * shows the game's icon, the tries left and a ten-row list. risk asks the server for a try; on
 * state 1 it consumes one item and launches the current game through OtherGameManager. tjScore
 * sends an encrypted score, and on success it runs the stored callback once, refreshes the ranking
 * and shows the rewarded items. goGame switches on currentGameId, which updatePaiHang sets from
 * each reply it handles, including risk's own before launch.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using System.Collections.Generic;

public class RiskGame : MonoBehaviour {
	public Transform itemParent;
	private Text[] paiItems;
	public Sprite[]  gameIcons;    
	public Image showIconImage;
	public OtherGameManager managerBtn;
	public Text leftTxt;
	private string currentGameId="-1";
	private OtherGameManager.needCloseFun fun;
	static Dictionary<string,int> wpAdd=new Dictionary<string, int>(){
		{"5000",     500},
		{"5001",     500},
		{"5002",     500},
		{"5003",     500},
		{"5005",     500},
		{"5006",     500},
		{"5008",     1000},
		{"5009",     500},
		{"5010",     500},
		{"5012",     1000},
		{"5013",     500},
		{"5014",     500},
		{"5015",     500},
		{"5016",     500}
	};
	static Dictionary<string,int> wpRemove = new Dictionary<string, int>() { 
		{"31",3},
		{"32",5},
		{"33",8},
		{"34",10},
		{"35",15},
		{"36",25},
		{"37",30},
		{"38",50}
	};
	/// <summary>
	/// Collects every Text under itemParent in hierarchy order; updatePaiHang writes ten rows, so
	/// at least ten are needed.
	/// </summary>
	void Awake(){
		paiItems = itemParent.GetComponentsInChildren<Text>();
	}
	void OnEnable() {
		getYXInfo();
	}
	private void getYXInfo(){
		HttpUtil f = new HttpUtil ();
		WWWForm fromData = new WWWForm ();
		f.resultHandler += new HttpUtil.ResultEvent (getYXInfo_resultHandler);
		f.post (AppGlobal.SERVER_IP + ServerAction.getYXInfo, fromData, false);
		AppGlobal.UM.loding.showLoding ();
	}
	void getYXInfo_resultHandler (WWW www, JsonData jd)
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
		// Only state "1" fills the panel; any other state just shows the server message.
		if(jd["state"].ToString() != "1"){
			AppGlobal.UM.messageRect.showMessage (jd["msg"].ToString ());
			return;
		}
		updatePaiHang (jd);
	}
	void updatePaiHang (JsonData jd)
	{
		// The first entry of data1 is taken as the current game.
		currentGameId =jd["data1"][0]["id"].ToString();
		string currentGameName=jd["data1"][0]["name"].ToString();
		Debug.Log (currentGameName+"---------");
		// Icon indices do not follow id order: id 3 uses gameIcons[1] and id 2 uses gameIcons[2];
		// an unknown id keeps the previous sprite.
		switch(currentGameId){
		case "1":
			showIconImage.overrideSprite = gameIcons[0];
			break;
		case "3"://飞机
			showIconImage.overrideSprite =gameIcons[1];
			break;
		case "2":
			showIconImage.overrideSprite =gameIcons[2];
			break;
		case "4":
			showIconImage.overrideSprite = gameIcons[3];
			break;
		case "6":
			showIconImage.overrideSprite =gameIcons[4];
			break;
		case "5":
			showIconImage.overrideSprite =gameIcons[5];
			break;
		case "7":
			showIconImage.overrideSprite =gameIcons[6];
			break;
		}
		showIconImage.SetNativeSize ();
		leftTxt.text = "挑战次数:" + jd ["leftCount"].ToString ();
		JsonData data = jd ["data2"];
		// Always fills ten rows; with three entries, rows 4 to 10 read like "4.  -".
		for (int i =0; i<10 ; i++) {
			if (i < data.Count) {
				paiItems [i].text = "<size=30>" + (i + 1) + "." + data [i] ["nickName"] + "</size><color=#31C3FFFF>" + data [i] ["maxScore"]+ "</color>";
			} else {
				paiItems [i].text = "<size=30>" + (i + 1) + ".</size>  -";
			}
		}
	}
	public void risk()
	{
		AppGlobal.UM.loding.showLoding();
		HttpUtil f = new HttpUtil();
		WWWForm fromData = new WWWForm();
		f.resultHandler += new HttpUtil.ResultEvent(risk_resultHandler);
		f.post(AppGlobal.SERVER_IP+ServerAction.riskGame,fromData,false);		
	}
	void risk_resultHandler(WWW www,JsonData jd){
		AppGlobal.UM.loding.closeLoding();
		if(www.error!=null)
		{
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if(jd==null)
		{
			Debug.Log("json空的");
			return;
		}
		// The message shows for every parsed reply; state "0" stops here, and other states still
		// refresh the ranking.
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		if(jd["state"].ToString() == "0"){		     
			return;    
		}
		updatePaiHang (jd);
		// Only state "1" removes one of usWpId and launches the game.
		if (jd["state"].ToString() == "1") {
            // 删除物品
            JHDataTools.removeUserWuPin (jd["usWpId"].ToString (), 1);
			goGame ();
		}
	}
	public void openShop(){
		// Loads the prefab from Resources at "dialog/jiFenShop" and parents it under
		// Window/dialog, keeping its local layout.
		JiFenShop res= Resources.Load<JiFenShop>("dialog/jiFenShop");
		JiFenShop jifenShop = Instantiate(res);
		jifenShop.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
		jifenShop.initShop ();
	}
	/// <summary>
	/// Ids "1" to "7" each open one game; any other id, including the initial "-1", launches
	/// nothing.
	/// </summary>
	private void goGame(){
		switch(currentGameId){
		case "1":
			managerBtn.openShouHuGame1 ();
			break;
		case "2":
			managerBtn.openShiZheShengCun1 ();
			break;
		case "3":
			managerBtn.openFlyGame1 ();
			break;
		case "4":
			managerBtn.openYingXiongWuDi1 ();
			break;
		case "5":
			managerBtn.openSanXiao1 ();
			break;
		case "6":
			managerBtn.openTanChiShe1 ();
			break;
		case "7":
			managerBtn.openBom1 ();
			break;
		}
	}
	/// <summary>
	/// f is kept until the reply arrives; score and type are both encrypted with AppGlobal.MMKey.
	/// </summary>
	public void tjScore(string score,string type,OtherGameManager.needCloseFun f){
		fun = f;
		AppGlobal.UM.loding.showLoding ();
		HttpUtil h = new HttpUtil ();
		WWWForm fromData = new WWWForm ();
		fromData.AddField ("gameScore",JHCodeUtil.Encrypt (score, AppGlobal.MMKey));
		fromData.AddField ("type",JHCodeUtil.Encrypt (type, AppGlobal.MMKey));
		h.resultHandler += new HttpUtil.ResultEvent (hu_resultHandler);
		h.post (AppGlobal.SERVER_IP + ServerAction.postYXScore, fromData, false);
	}
	void  hu_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		// A network error returns silently here, without the message the other handlers show.
		if (www.error != null) {
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
		if (jd ["state"].ToString () == "1") {
			// fun is cleared after use, so a stored callback runs at most once.
			if (fun != null) {
				fun ();
				fun = null;
			}
			updatePaiHang (jd);
			AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
		}
	}
	/// <summary>
	/// Clears the main window tip and sets "xyxResult" to "0" on the getMsg object, so RiChang
	/// stops showing the mini-game red point, then destroys this panel.
	/// </summary>
	public void exit(){
		AppGlobal.UM.DestoryTipsHas (GameObject.Find("Window").transform.Find("ScenceWinowMain/itemScroll/richang/MarkBG").transform);
		GameObject.Find ("Window/dialog/getMsg").GetComponent<HttpGetMsg> ().setRedPointData ("xyxResult","0");
		AppGlobal.UM.destroyGm (gameObject);
	}
}
