/*
 * Shows one category of achievements from the server, lets the player claim item rewards, and
 * keeps red-dot tips on the category buttons in step. init clears old rows and tips and posts the
 * encrypted category. hu_resultHandler builds the rows, tips every category with unclaimed rewards
 * and counts claimable rows in hdCt. A claim click stores its button in currentBt and calls
 * lingQi, whose handler hides that button, moves the row last and drops the category tip once hdCt
 * falls below 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using System;

public class ChengJiu : MonoBehaviour
{
	public Transform item;

	public Transform itemParent;

	public Animator liCheng;

	/// <summary>
	/// Index of the current category's button under BtnGroup, set by init: liCheng 0, shengWu 1,
	/// huoDong 2, smGame 3; any other type keeps 0.
	/// </summary>
	private int redPIndex = 0;

	public Transform parentLv;

	/// <summary>
	/// Claimable rows left in the shown list; set when the list loads and lowered by one per
	/// successful claim.
	/// </summary>
	private int hdCt = 0;

	public Image[] showCJnum;

	private Transform currentBt;

	private string currentType = "liCheng";

	void OnEnable()
	{
		// Reloads whatever category was shown last, since currentType keeps its value while the
		// panel is disabled.
		init(currentType);
		liCheng.SetTrigger("Pressed");
	}

	public void init(string type)
	{
		currentType = type;
		redPIndex = 0;
		if (type == "shengWu") {
			redPIndex = 1;
		}
		if (type == "huoDong") {
			redPIndex = 2;
		}
		if (type == "smGame") {
			redPIndex = 3;
		}

		for (int i = 0; i < parentLv.childCount; i++) {
			AppGlobal.UM.DestoryTipsHas (parentLv.Find ("BtnGroup").GetChild (i));
		}
	
		for (int i = 0; i < itemParent.childCount; i++) {
			// Destroy is deferred to the end of the frame, so childCount stays fixed while the old
			// rows are walked by index.
			Destroy (itemParent.GetChild (i).gameObject);
		}
		AppGlobal.UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		wf.AddField ("type", JHCodeUtil.Encrypt(type,AppGlobal.MMKey));
		hu.resultHandler += hu_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.getChengJiuInfo, wf, false);

	}

	void OnDisable()
	{
		for (int i = 0; i < itemParent.childCount; i++) {
			Destroy (itemParent.GetChild (i).gameObject);
		}
	}

	void hu_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			gameObject.SetActive (false);
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			this.gameObject.SetActive (false);
			return;
		}
		// A state other than "1" shows the server message but leaves the panel open, unlike the
		// transport and empty-JSON cases, which hide it.
		if (jd ["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		JhDataInfo.ShowChongZhi (int.Parse(jd["cval"].ToString()), showCJnum);
		List<Transform> list1 = new List<Transform> ();
		List<Transform> list2 = new List<Transform> ();
		JsonData jsNoGet = jd ["notGetData"];
		if (jsNoGet != null) {
			for (int i = 0; i < jsNoGet.Count; i++) {
				// Each entry's type names a BtnGroup child, so a category with unclaimed rewards
				// gets a tip even when it is not the one shown.
				AppGlobal.UM.ShowTipsHas (parentLv.Find ("BtnGroup/"+jsNoGet[i]["type"].ToString()),new Vector3(57.4f,13,0),Vector3.one);
			}
		}
	
		JsonData js = jd ["data"];
		hdCt = 0;
		for (int j = 0; j < js.Count; j++) {
			Transform obj = GameObject.Instantiate (item);
			obj.SetParent (itemParent, false);
			obj.Find ("name").GetComponent<Text> ().text = js [j] ["name"].ToString ();
			obj.Find ("des").GetComponent<Text> ().text = js [j] ["des"].ToString ();
			obj.Find ("addCj/addCj").GetComponent<Text> ().text = js [j] ["addCj"].ToString ();
			TextChangeImageCJ(int.Parse(js [j] ["addCj"].ToString()),obj.Find ("addCj/Show1").GetComponent<Image>(),
				obj.Find ("addCj/Show2").GetComponent<Image>(),obj.Find ("addCj/Middle").GetComponent<Image>());
			Text dc = obj.Find ("dc").GetComponent<Text> ();
			if (js [j] ["cTime"] != null) {
				dc.text = "达成时间\n" + js [j] ["cTime"].ToString ();
				dc.fontSize = 20;
			}
			Button wp = obj.Find ("wp").GetComponent<Button> ();
			if (js [j] ["wpId"] != null) {
				//物品ID 与 数量 wpId|wpCt
				string[] wps = js [j] ["wpId"].ToString ().Split ('|');
				// wps[0] is the item id, used for the icon and the info popup, and wps[1] is the
				// count; for example "501|3" shows ×3.
				wp.image.overrideSprite = JhUtils.getWuPiIcon (wps [0], false);
				wp.GetComponentInChildren<Text> ().text = "×" + wps [1];
				wp.onClick.AddListener (delegate() {
					AppGlobal.UM.zhuangBeiDes.openZbInfo (wps [0]);

				});
			} else {
				wp.gameObject.SetActive (false);
			}
			Transform bt = obj.Find ("bt");
			// The claim button is hidden when isLwu is missing, isLwu is "1", or there is no
			// reward; only isLwu "1" rows go into list2, and rows with another isLwu value and a
			// reward are claimable.
			if (js [j] ["isLwu"] == null || js [j] ["isLwu"].ToString () == "1" || js [j] ["wpId"] == null) {
				bt.gameObject.SetActive (false);
				if (js [j] ["isLwu"] != null && js [j] ["isLwu"].ToString () == "1") {
					list2.Add (obj);
				}
			} else {
				list1.Add (obj);
				hdCt ++;
				string cjId = js [j] ["id"].ToString ();
				bt.GetComponent<Button> ().onClick.AddListener (delegate() {
					bt.gameObject.SetActive (false);
					this.currentBt=bt;
					lingQi (cjId);
				});
			}
			// These reorders run after each row. After the last row, list2 rows sit at the end in
			// list order and list1 rows at the front in reverse order: claimable A then B ends as
			// B, A, with the other rows in between.
			foreach (Transform item in list2) {
				item.SetAsLastSibling ();
			}
			foreach (Transform item in list1) {
				item.SetAsFirstSibling ();
			}
		}
	}
	
	public void TextChangeImageCJ (int cj,Image im1,Image im2,Image im3)
	{
		// For two or more digits, the first digit goes to im1 and the rest of the number to im2.
		// For example, 25 loads "VIPNumber/2" and "VIPNumber/5", while 125 loads "1" and "25".
		if (cj >= 10) {
			im1.gameObject.SetActive (true);
			im2.gameObject.SetActive (true);
	
			string middle= cj.ToString ().Substring (0, 1);
			string mr= cj.ToString ().Substring (1);
			im1.sprite = Resources.Load<Sprite> ("VIPNumber/" + middle);
			im2.sprite = Resources.Load<Sprite> ("VIPNumber/" + mr);
			im3.gameObject.SetActive (false);
		} else {
			im3.sprite = Resources.Load<Sprite> ("VIPNumber/" + cj.ToString ());
			im3.gameObject.SetActive (true);
			im1.gameObject.SetActive (false);
			im2.gameObject.SetActive (false);
		}
		
	}


	void lingQi (string cjid)
	{
		AppGlobal.UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		wf.AddField ("id", JHCodeUtil.Encrypt(cjid,AppGlobal.MMKey));
		hu.resultHandler += lingQuChengJiu_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.lingQuChengJiu, wf, false);
	}


	void lingQuChengJiu_resultHandler (WWW www, JsonData jd)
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
		// The server message is shown for both success and failure once a JSON reply exists.
		AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
		if (jd ["state"].ToString () != "1") {
			return;
		}
		AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_ding, false);
		JsonData js = new JsonData ();
		js.Add (jd ["wupin"]);
	
		AppGlobal.UM.wuPinJLDig.showWuPin (js);
		currentBt.gameObject.SetActive (false);
		currentBt.transform.parent.SetAsLastSibling ();
		hdCt--;
		// When no claimable rows remain, the tip on the current category button, found through
		// redPIndex, is removed.
		if (hdCt < 1) {
			AppGlobal.UM.DestoryTipsHas(parentLv.Find ("BtnGroup").GetChild (redPIndex));
		}
	}

	public void CloseChengJiu ()
	{
		AppGlobal.UM.closeGmScritp.closeGM (gameObject);
		AppGlobal.UM.DestoryTipsHas(GameObject.Find ("Window/ScenceWinowMain/LeftPanel/chengJiu").transform);
		GameObject.Find ("Window/dialog/getMsg").GetComponent<HttpGetMsg> ().setRedPointData ("cJResult", "0");
	}
}
