/*
 * Runs a capture screen for one monster: init shows its sprite and the count of item "2000" left,
 * and buzhuo asks whether to spend one of those items before posting the choice to the server. The
 * reply handler removes a spent item, adds the new monster on state 2 and starts the DouDong
 * shake. After the shake, either a success effect and dialog or GetAwake's escape animation and
 * failure dialog plays. isGetMonster and resultMessage carry the reply into that coroutine.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class BuZhuo : MonoBehaviour {
	public Image moModel;
	public Image moModelShadow;
	public GameObject okBtGo;
	public GameObject closeBtGo;
	public GameObject buyBtGo;
	public ParticleSystem effect;
	public Animator buZhuaAnim;
	public Material linghun;
	public Text suoLianTxt;
	bool isGetMonster = false;
	string resultMessage="恭喜你捕抓成功";
	public Animator initAnim;
	public AudioClip audioSusseed;
	public AudioClip audioFail;
	/// <summary>
	/// Plays initAnim at twice its normal speed each time the panel is enabled.
	/// </summary>
	void OnEnable() {
		initAnim.speed = 2;
	}
	/// <summary>
	/// Refreshes the chain count first, then loads the sprite by moInfo["id"]; a null or empty
	/// moInfo destroys the panel instead.
	/// </summary>
	public void init (JsonData moInfo) {
		reCt ();
		if (moInfo != null && moInfo.Count > 0) {
			moModel.DOColor (Color.white, 1.5f);
			moModelShadow.color = new Color (1, 1, 1, 150f / 255);
			moModel.overrideSprite = JhUtils.getMonseterModel (moInfo ["id"].ToString ());
			moModel.SetNativeSize ();
			RectTransform rrr = moModelShadow.GetComponent<RectTransform> ();
			// Shadow is 85% of the sprite width and 30 high, so a 200-wide sprite gets a 170-wide
			// shadow.
			rrr.sizeDelta = new Vector2 (moModel.rectTransform.sizeDelta.x*0.85f, 30);
			// Loops forever, stretching the sprite between scale 1 and 1.03 over 1.2 seconds each
			// way.
			moModel.rectTransform.DOScaleY (1.03f, 1.2f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
		} else {
			Destroy (gameObject);
		}
	}
	/// <summary>
	/// The callback re-counts the chains after an exchange for item "2000".
	/// </summary>
	public void gouMai2000 () {
		AppGlobal.UM.diamondExchangeUICtrl.openDialog ("2000", ()=>{reCt ();}, null);
	}
	/// <summary>
	/// Takes the count of the first entry with wpId "2000", or shows 0 when there is none.
	/// </summary>
	void reCt () {
		int count = 0;
		foreach (WupinData wp in UserInfoJH.userWupinList.Values) {
			if (wp.wpId == "2000") {
				count = wp.count;
				break;
			}
		}
		suoLianTxt.text = "剩余锁链：" + count;
	}
	/// <summary>
	/// The chain is offered only when an entry with wpId "2000" exists; either answer still
	/// attempts the capture, with "1" or "0".
	/// </summary>
	public void buzhuo(){

        foreach (WupinData wp in UserInfoJH.userWupinList.Values)
        {
			if(wp.wpId == "2000"){
				AppGlobal.UM.dialogisOK.openDialog ("是否使用一个灵魂锁链(提升捕捉成功率)","使用","不使用",()=>{buzhua("1");},()=>{buzhua("0");});
				return;
			}
        }
		buzhua ("0");
	}
	private void buzhua(string isdj){
		AppGlobal.UM.loding.showLoding();
		HttpUtil f = new HttpUtil();
		WWWForm fromData = new WWWForm();
		// isdj is sent encrypted with AppGlobal.MMKey; the server decides the outcome.
		fromData.AddField("isdj",  JHCodeUtil.Encrypt(isdj,AppGlobal.MMKey));
		f.resultHandler += new HttpUtil.ResultEvent(maichu_resultHandler);
		f.post(AppGlobal.SERVER_IP+ServerAction.buZhuaMons,fromData,false);
	}
	void maichu_resultHandler(WWW www,JsonData jd){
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
		// Starting the shake before isGetMonster is set works because DouDong waits at least two
		// seconds before it reads the flag.
		BeginAnimation ();
		int state= JHJsonUtils.optionInt(jd, "state");
		resultMessage = jd ["msg"].ToString ();
		// Any positive state means an item was consumed, so one of rmusWpId is removed locally.
		if (state > 0) {
            // 删除物品
            JHDataTools.removeUserWuPin (jd ["rmusWpId"].ToString (),1);
        }
        // Only state 2 is a capture; any other state leaves isGetMonster false and leads to the
        // escape animation.
        if (state == 2) {
            Monsters mos = JHDataTools.getMonster(jd ["newMos"]);
			UserInfoJH.userMonsters.Add (mos.userMoId, mos);
			isGetMonster = true;
		}else{
			isGetMonster = false;
		}
	}
	private void BeginAnimation () {
		okBtGo.SetActive (false);
		closeBtGo.SetActive (false);
		buyBtGo.SetActive (false);
		buZhuaAnim.gameObject.SetActive (true);
		StartCoroutine (DouDong ());
	}
	/// <summary>
	/// Three rounds, each a 0.5 s pause and then moves to +7, -7, +7 and 0, take about 2 s in all;
	/// a further 1 s passes before the outcome shows.
	/// </summary>
	IEnumerator DouDong () {
		for (int i = 0; i <= 2; i ++) {
			yield return new WaitForSeconds (0.5f);
			moModel.transform.DOLocalMoveX (7, 0.03f);
			moModelShadow.transform.DOLocalMoveX (7, 0.03f);
			yield return new WaitForSeconds (0.03f);
			moModel.transform.DOLocalMoveX (-7, 0.07f);
			moModelShadow.transform.DOLocalMoveX (-7, 0.07f);
			yield return new WaitForSeconds (0.07f);
			moModel.transform.DOLocalMoveX (7, 0.07f);
			moModelShadow.transform.DOLocalMoveX (7, 0.07f);
			yield return new WaitForSeconds (0.07f);
			moModel.transform.DOLocalMoveX (0, 0.07f);
			moModelShadow.transform.DOLocalMoveX (0, 0.07f);
		}
		yield return new WaitForSeconds (1f);
		if (!isGetMonster) {
			StartCoroutine (GetAwake ());
		}else{
			// Success needs a child named "chenggong" with a ParticleSystem under the sprite.
			moModel.transform.Find("chenggong").GetComponent<ParticleSystem>().Play ();
			moModel.DOFade (0, 0.5f);
			moModelShadow.DOFade (0, 0.5f);
			yield return new WaitForSeconds (1.5f);
			AppGlobal.UM.messageRect.showMessage(resultMessage);
			AppGlobal.UM.dialogisOK.openDialog("恭喜你捕抓成功","确定","取消",close,close);
			AppGlobal.UM.playAudio(audioSusseed, false);
		}
	}
	/// <summary>
	/// Failure hides the capture animation and slides sprite and shadow to x 800 before the result
	/// dialog.
	/// </summary>
	IEnumerator GetAwake(){
		buZhuaAnim.SetTrigger("defeated");
		yield return new WaitForSeconds (0.5f);
		effect.Play ();
		yield return new WaitForSeconds (0.2f);
		buZhuaAnim.gameObject.SetActive (false);
		moModel.transform.DOLocalMoveX (800, 0.5f);
		moModelShadow.transform.DOLocalMoveX (800, 0.5f);
		yield return new WaitForSeconds (0.5f);
		AppGlobal.UM.dialogisOK.openDialog(resultMessage,"确定","取消",close,close);
		AppGlobal.UM.playAudio(audioFail, false);
	}
	void Disdable() {
		initAnim.speed = 1;
	}
	public void close () {
		AppGlobal.UM.destroyGm (gameObject);
	}
	/// <summary>
	/// Only the confirm button closes; "继续捕捉" leaves the screen open.
	/// </summary>
	public void closeClick(){
		AppGlobal.UM.dialogisOK.openDialog ("确定要放弃这么可爱的生物？", "确定", "继续捕捉", close, null);
	}
}
