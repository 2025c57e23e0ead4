/*
 * Runs a fight screen against an opponent named by the server. On enable it fetches remaining
 * fights, points, the chosen creature and today's race. It then lets the player pick a creature
 * through a selector, start a fight or open the points shop. Each request posts to the server, and
 * its handler updates the texts and, through initP, the model. After a fight, the callback given
 * to startPK shows the new counts and calls init again.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class DanTiao : MonoBehaviour
{
	public GameObject firstLayer;

	public Text shengyuTxt;

	public Text zhongzuTxt;

	public Text shengdianText;

	private CoMonSelectUI comSelectUI;

	private string currentUserMid = "-1";

	public PaiWeiModel modelInfo;
	
	public Sprite wenhaoIcon;

	void OnEnable ()
	{
		init ();
		// Loops the model's Y scale between its current value and 1.03, taking 1.1 seconds each
		// way, with no end.
		modelInfo.model.rectTransform.DOScaleY (1.03f, 1.1f).SetEase (Ease.InOutSine).SetLoops (-1, LoopType.Yoyo);
		AppGlobal.UM.playBackMusic (AppGlobal.UM.audioManager.bg_huodong,0.5f);
	}

	void init ()
	{
		AppGlobal.UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		hu.resultHandler += getDanTiaoZhiWangInfo_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.getDanTiaoZhiWangInfo, wf, false);
	}

	void getDanTiaoZhiWangInfo_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			exit ();
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			exit ();
			return;
		}
		// Any failure closes the screen through exit, which also restores the default music.
		if (jd ["state"].ToString () != "1") {
			exit ();
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		shengyuTxt.text = "今日剩余:" + jd ["pkCt"];
		shengdianText.text = "胜点:" + jd ["shenliCt"];
	
		// The server's mid picks which of the player's creatures is shown; a mid the player does
		// not own shows the placeholder icon.
		initP(jd["mid"].ToString(),modelInfo);
		zhongzuTxt.text = "今日种族:" + jd ["zhongzu"].ToString ();
		// The race icon is loaded from Resources under zhongzu/, using the race text itself as the
		// name.
		zhongzuTxt.transform.Find ("icon").GetComponent<Image> ().overrideSprite = Resources.Load<Sprite> ("zhongzu/" + jd ["zhongzu"].ToString ());


	}
	
	public void openShop()
	{
		JiFenShop jifenshopRef = Resources.Load<JiFenShop>("dialog/jiFenShop");
		JiFenShop jifenshop = GameObject.Instantiate<JiFenShop>(jifenshopRef);
		
		// The shop is parented under the dialog root rather than this screen, so destroying this
		// screen leaves it in place.
		jifenshop.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
		jifenshop.initShop();
	}
	
	
	public void ExitDanTiao ()
	{
		// Destroys the screen directly, without the music switch that exit performs.
		GameObject.Destroy (this.gameObject);
	}

	public void modelClick ()
	{
		currentUserMid = null;
		showChoose ();
	}

	public void showChoose ()
	{
		// Resets the choice so that closing the selector without a pick leaves "-1".
		currentUserMid = "-1";
		comSelectUI = GameObject.Instantiate<CoMonSelectUI> (Resources.Load<CoMonSelectUI> ("dialog/selectMo"));
		comSelectUI.transform.SetParent (this.transform, false);
		comSelectUI.showComSelectUI (enterSelect, modelSelectClose, "选择生物","-1");
	}

	public void modelSelectClose ()
	{
		currentUserMid = "-1";
	}

	public void enterSelect (string id)
	{
		currentUserMid = id;
		// "-1" means nothing was picked, so no request is sent.
		if (currentUserMid == "-1") {
			AppGlobal.UM.messageRect.showMessage ("您还未选择出战生物！");
			return;
		}
		AppGlobal.UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		wf.AddField ("userMid", JHCodeUtil.Encrypt(currentUserMid,AppGlobal.MMKey));
		hu.resultHandler += topMonsterForDanTiao_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.topMonsterForDanTiao, wf, false);
	}

	void topMonsterForDanTiao_resultHandler (WWW www, JsonData jd)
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
		// The model is updated and the selector told noClick only after the server accepts the
		// choice.
		initP (currentUserMid, modelInfo);
		comSelectUI.noClick ();
	}

	private void initP(string mid,PaiWeiModel pai)
	{
		if (UserInfoJH.userMonsters.ContainsKey (mid)) {
			Monsters monsters = UserInfoJH.userMonsters [mid];
			pai.moName.text = monsters.name;
			pai.model.overrideSprite = JhUtils.getMonseterModel (monsters.mid);
			pai.model.SetNativeSize ();
			pai.shadow.gameObject.SetActive (true);
			// The shadow is three quarters of the model width and 35 high; a 200-wide sprite gives
			// a 150 by 35 shadow.
			pai.shadow.rectTransform.sizeDelta = new Vector3 (pai.model.rectTransform.sizeDelta.x * 0.75f, 35);
			if (monsters.isBY == "1") {
				JhDataInfo.setByColor (monsters.byColor, pai.model);
			} else {
				pai.model.material = null;
			}
			pai.lv.text="性格:"+UserInfoJH.XingGes[monsters.xingGeId]["xname"] +" 评分:"+monsters.pingJia;
		} else {
			// Without a matching creature, the name and rating texts keep their previous values;
			// only the image and shadow change.
			pai.model.overrideSprite = wenhaoIcon;
			pai.model.SetNativeSize ();
			pai.shadow.gameObject.SetActive (false);
		}
		// A level text of exactly "30" hands the model to the new-player guide step.
		if(AppGlobal.UM.level.text=="30")
		{
			AppGlobal.UM.newPlayerGuide.DantiaoClick_Click1(pai);
		}
	}

	public void Fight ()
	{
		AppGlobal.UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		hu.resultHandler += danTiaoPk_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.danTiaoPk, wf, false);
	}

	void danTiaoPk_resultHandler (WWW www, JsonData jd)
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
		
		string[] userName = new string[] {
			AppGlobal.UM.nickName.text,
			jd ["tnickName"].ToString ()
		};
		AppGlobal.UM.PC.currentMaoXianLv = -1;
		string winState = jd ["shengli"].ToString ();
		AppGlobal.UM.PC.JL.gameObject.SetActive (true);
		AppGlobal.UM.PC.JL.expTxt.text = "经验+0";
		AppGlobal.UM.PC.JL.jinbiTxt.text = "魔票+" + jd ["jf"].ToString ();
		// Only a win touches the reward slot: with no wpData the slot is hidden, otherwise the
		// item is added to the inventory and shown. A loss leaves the slot as it was.
		if (winState == "1") {
			JsonData jwp = jd ["wpData"];
			if (jwp == null) {
				AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive (false);
			} else if (jwp != null) {
				JHDataTools.addUserWuPin (jwp);
				AppGlobal.UM.PC.JL.setWp (jwp ["wupinId"].ToString (), jwp ["name"].ToString (), jwp ["wpCount"].ToString ());
			}
		} 
		// The count is read now and used in the after-fight callback to show remaining fights and
		// points before init reloads the screen.
		string ct= jd["pkct"].ToString();
		AppGlobal.UM.PC.startPK (jd, userName, () => {
			shengyuTxt.text = "今日剩余:" + ct+"(胜点:"+jd["shenliCt"]+")";
			init ();
		},-1,0,AppGlobal.UM.audioManager.bg_huodong);
	}

	public void exit ()
	{
		AppGlobal.UM.playBackMusic (AppGlobal.UM.audioManager.bg_Default,0.5f);
		AppGlobal.UM.destroyGm (this.gameObject);
	}
}
