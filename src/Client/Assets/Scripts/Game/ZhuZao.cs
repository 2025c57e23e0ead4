/*
 * Runs a two-mode panel in which isZhuangBei picks between equipment and genes, for random
 * extraction and for combining owned items. For extraction, OnEnable fetches the free-use timers
 * and guarantee counters, Open1Extract and Open10Extract post a type string, and
 * chouQuJiYin_resultHandler adds the returned items to the inventory before starting Start1Effect
 * or Start10Effect. For combining, refreshUI lists owned items, showWpInfo and selectedWupin stage
 * picks in tempSubmitDic, enterClick commits them to submitDic, and goHeCheng sends them.
 * rongLian_resultHandler then swaps the inventory and plays CastingEffect or FuseEffect. The
 * request methods and their handlers share currentType, isZhuangBei, currentLv, currentJYId and
 * temp_Index.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;

public class ZhuZao : MonoBehaviour {

	public Transform itemGroup;
	public Transform imageGroup;
	/// <summary>
	/// Filled in Start from imageGroup's children and used as the target slot positions for the
	/// ten-item animation. It is static, so every instance shares it, and it has room for only ten
	/// children.
	/// </summary>
	static Transform[] Image10List = new Transform[10];

	public AudioClip audioOk;
	public AudioClip audioXiaJiang;
	public AudioClip audioBao;
	public AudioClip datieAudio;
		
	Button castingBt;
	Button fuseBt;
	GameObject castingListPanel;
	GameObject fuseListPanel;
	
	public Text resultTitleTxtJY;
	public Text resultTitleTxtZB;
	public Text resultShuXingTxtZB;
	public Text resultShuXingTxtJY;

	public GameObject jiYinModel;
	public GameObject zhuangBeiModel;

	public Animator MenuClickAnim;
	public Text title1;
	public Text title2;

	public Text zbCt;
	public Text jyCt;

	public GameObject tiQuPingBi;
	public GameObject duanZaoPingBi;

	public Button okJY;
	public Button okZB;

	/// <summary>
	/// Mode flag: true for equipment, false for genes. Almost every method reads it to choose which
	/// set of widgets to touch, so it must be set before reLoad runs.
	/// </summary>
	bool isZhuangBei = true;
	public GameObject TenExtractPanel;
	public GameObject TenExtractItemZB;
	public GameObject TenExtractItemJY;
	public Button TenExtractOkBtn;
	
	public Animator extractAnim;
	public Image MutualPanel ;


	public Sprite JYModel;
	
	public Image ResultTitle ;

	/// <summary>
	/// Kept from the extraction response and handed to wuPinJLDig by Close10 once the ten-item
	/// panel closes.
	/// </summary>
	LitJson.JsonData expWpData ;
	public AudioClip successAudio;

	public GameObject ZbFinishPanel;
	public GameObject JyFinishPanel;
	public Text showFinsihLVZB;
	public Text showFinsihLVJY;
	public Text showFinishNameZB;
	public Text showFinishNameJY;
	public Image[] showFinishSkill;
	public Text[] showFinishSkillName;

	/// <summary>
	/// Set to one of four type strings before each extraction request. The result handler switches
	/// on it, and Start1Effect checks it for "zhuangBei1".
	/// </summary>
	string currentType = string.Empty;



	/// <summary>
	/// Equipment is the default mode, so the equipment tab is slid into the selected position at
	/// -602 with the highlighted colour, matching what Casting does.
	/// </summary>
	void Start () {
		for (int i = 0; i < imageGroup.childCount; i++) {
			Image10List[i] = imageGroup.GetChild(i);
		}
		castingBt = transform.Find ("TipTitleBG/castingBt").GetComponent<Button> ();
		castingBt.GetComponent<RectTransform>().DOAnchorPosX(-602f, 0.1f).SetEase(Ease.OutExpo).OnComplete(()=>{
			castingBt.transform.GetComponentInChildren<Text>().text = "<color=#FFCE00FF>装 备</color>";
		});
		fuseBt = transform.Find ("TipTitleBG/fuseBt").GetComponent<Button> ();
		castingListPanel = transform.Find ("ZhuangBei").gameObject;
		fuseListPanel = transform.Find ("JiYin").gameObject;

		castingBt.onClick.AddListener (Casting);
		fuseBt.onClick.AddListener (Fuse);

	}

	/// <summary>
	/// Runs every time the panel is shown, and again from chouQuJiYin_resultHandler after a single
	/// extraction, so the timers and counters below are refetched each time.
	/// </summary>
	void OnEnable () {

		// int.Parse throws if the level text is not a plain integer.
		if(int.Parse(AppGlobal.UM.level.text) < 17)
		{
			tiQuPingBi.gameObject.SetActive(true);
			
			AppGlobal.UM.messageRect.showMessage("提取功能需要食物链达到17级才能开启，快去提高食物链等级吧！");
			
			// Deactivating here makes Unity call OnDisable, which resets the combine selection
			// through reLoad.
			this.gameObject.SetActive(false);
			
		} else {	
			tiQuPingBi.gameObject.SetActive(false);
		}
		
		// Only shows or hides a blocker over the combine part; the panel stays open below level
		// 22.
		if(AppGlobal.UM.maoxianLevel < 22) {
			duanZaoPingBi.gameObject.SetActive(true);
		} else {
			duanZaoPingBi.gameObject.SetActive(false);
		}
	

		AppGlobal.UM.playBtClickAudio ();
		AppGlobal.UM.loding.showLoding ();
		HttpUtil h = new HttpUtil ();
		WWWForm wwwf = new WWWForm ();
		h.resultHandler += getChouQuInfo_resultHandler;
		h.post (AppGlobal.SERVER_IP + ServerAction.getChouQuInfo, wwwf,false);
	}
	/// <summary>
	/// Index 0 shows the extraction blocker's message; any other index shows the combine blocker's
	/// message.
	/// </summary>
	public void PingBiCtrl(int index)
	{
		if(index == 0)
		{
			AppGlobal.UM.messageRect.showMessage("提取功能需要食物链达到17级才能开启，快去提高食物链等级吧！");
		}
		else
		{
			AppGlobal.UM.messageRect.showMessage("食物链22,开启地精工坊功能");
		}
	}
	void getChouQuInfo_resultHandler (WWW www, JsonData jd)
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
		// A state of "2" is ignored without any message.
		if (jd["state"].ToString () == "2") {
			return;
		}

		// jy and zb are hour counts compared against 24. At 24 or more the next use is free;
		// otherwise the label shows 24 minus the value, e.g. jy = 20 shows 4 hours remaining.
		int jyTime = int.Parse (jd ["data"] ["jy"].ToString ());
		if(jyTime>=24){
			title1.text="本次免费";
			AppGlobal.UM.ShowTipsHas(title1.transform,new Vector3(59.5f,56.3f,0),Vector3.one);
		}else{
			title1.text= (24-jyTime)+"小时后免费";
		}
		int zbTime = int.Parse (jd ["data"] ["zb"].ToString ());
		if(zbTime>=24){
			title2.text="本次免费";
			AppGlobal.UM.ShowTipsHas(title2.transform,new Vector3(59.5f,56.3f,0),Vector3.one);
		}else{
			title2.text= (24-zbTime)+"小时后免费";
		}

		int zbCount = int.Parse (jd ["data"] ["zbCt"].ToString ());
		int jyCount = int.Parse (jd ["data"] ["jyCt"].ToString ());
		// The server counts draws made toward the guarantee, and 11 minus that count gives the
		// draws left. For example, a count of 7 leaves 4, while a count of 10 leaves 1, which
		// switches the label to the red banner for the current draw.
		zbCount =11 - zbCount;
		jyCount = 11 - jyCount;
		if(zbCount <= 1){
			zbCt.text = "<size=30><color=red>本次提取至少获得S级装备</color></size>";
		}else{
			zbCt.text = "再提取" + zbCount + "次至少获得S级装备";
		}
		if(jyCount <= 1){
			jyCt.text = "<size=30><color=red>本次提取必得稀有基因</color></size>";
		}else{
			jyCt.text = "再提取" + jyCount + "次必得稀有基因";
		}

		// The guide step is finished once, and the flag is cleared so it won't repeat.
		if (AppGlobal.UM.newPlayerGuide.firstTiQu) {
			AppGlobal.UM.newPlayerGuide.jiyinChouQuOver();
			AppGlobal.UM.newPlayerGuide.firstTiQu = false;
		}

	}


	public void Open10Extract(bool isJiYinExtract)
	{
		AppGlobal.UM.dialogisOK.openDialog ("是否确定连续10次提取？", "提取十次", "取消", delegate {
			Open10ExtractOk(isJiYinExtract);
		});
	}
	/// <summary>
	/// Uses the same encrypted "type" field and endpoint as a single draw; only the type string
	/// differs.
	/// </summary>
	void Open10ExtractOk(bool isJiYinExtract)
	{
		if(isJiYinExtract)
		{
			currentType = "jiYin10" ;
		}
		else
		{
			currentType = "zhuangBei10" ;
		}

		AppGlobal.UM.loding.showLoding ();
		HttpUtil h = new HttpUtil ();
		WWWForm wwwf = new WWWForm ();
		h.resultHandler += chouQuJiYin_resultHandler;
		wwwf.AddField ("type", JHCodeUtil.Encrypt( currentType,AppGlobal.MMKey) );
		h.post (AppGlobal.SERVER_IP + ServerAction.chouQuJiYin, wwwf,false);
	}

	/// <summary>
	/// The trigger and MutualPanel block input for the first 1.5 s, then ten items are spawned 0.18
	/// s apart. wpData must hold at least ten entries, and item i goes to slot Image10List[i].
	/// </summary>
	IEnumerator Start10Effect(bool isJiYin,JsonData wpData)
	{
		extractAnim.SetTrigger("extractAnim");
		openMutualPanel(true);
		yield return new WaitForSeconds (1.5f);
		TenExtractPanel.gameObject.SetActive(true);
		for(int i = 0;i<10;i++)
		{
			GameObject modelGo = null;
			Text name;
			if(isJiYin)
			{
				modelGo = Instantiate(TenExtractItemJY as UnityEngine.Object) as GameObject;
				name = modelGo.transform.Find("zname").GetComponent<Text>();
				name.text = wpData[i] ["name"].ToString();
				SetModelSize(modelGo,wpData[i] ["gwIdJh"].ToString());

			}
			else
			{

				modelGo = Instantiate(TenExtractItemZB as UnityEngine.Object) as GameObject;
				name = modelGo.transform.Find("zname").GetComponent<Text>();
				name.text = wpData[i] ["name"].ToString();
				GetZhuangBei(modelGo,wpData[i] ["wupinId"].ToString());
			}
			// Each item starts at y = -140. It rises to its slot's y + 10 in 0.3 s and settles 0.2
			// s later, while x moves to the slot in 0.5 s.
			modelGo.transform.SetParent(itemGroup, false);
			modelGo.transform.localPosition = new Vector3(0,-140f,0);
			// The closure below needs a per-iteration copy, because i keeps changing after the
			// lambda is created.
			int index = i;
			modelGo.transform.DOLocalMoveY(Image10List[i].localPosition.y + 10f, 0.3f).OnComplete(()=>{
				modelGo.transform.DOLocalMoveY(Image10List[index].localPosition.y, 0.2f).SetEase(Ease.InSine);
			});
			// When the horizontal move ends, the item starts an endless 9-unit bob whose period is
			// chosen at random between 1.2 and 1.8 s so the items don't move in step, and its name
			// appears.
			modelGo.transform.DOLocalMoveX( Image10List[i].localPosition.x, 0.5f).OnComplete(()=>{
				modelGo.transform.DOLocalMoveY(modelGo.transform.localPosition.y - 9f, UnityEngine.Random.Range(1.2f,1.8f)).SetEase(Ease.InOutSine)
					.SetLoops(-1,LoopType.Yoyo);
				name.gameObject.SetActive(true);
			});
			modelGo.SetActive(true);
			yield return new WaitForSeconds (0.18f);
		}

		yield return new WaitForSeconds (0.4f);
		openMutualPanel(false);
		TenExtractOkBtn.gameObject.SetActive(true);
		// A listener is added on every run. Close10 removes all listeners, so they don't pile up
		// across runs.
		TenExtractOkBtn.onClick.AddListener(()=>{

			Close10();

		});
		AppGlobal.UM.playAudio (audioOk);
	}
	
	public void Open1Extract(bool isJiYinExtract)
	{
		
		// Clears the free-use markers that getChouQuInfo_resultHandler may have attached to the
		// titles.
		AppGlobal.UM.DestoryTipsHas(title2.transform);
		AppGlobal.UM.DestoryTipsHas(title1.transform);
		
		if(isJiYinExtract)
		{
			currentType = "jiYin1" ;
		}
		else
		{
			currentType = "zhuangBei1" ;
		}
		
		AppGlobal.UM.loding.showLoding ();
		HttpUtil h = new HttpUtil ();
		WWWForm wwwf = new WWWForm ();
		h.resultHandler += chouQuJiYin_resultHandler;
		wwwf.AddField ("type", JHCodeUtil.Encrypt( currentType,AppGlobal.MMKey) );
		h.post (AppGlobal.SERVER_IP + ServerAction.chouQuJiYin, wwwf,false);
		
		// The drop sound plays right away instead of waiting for the server's answer.
		AppGlobal.UM.playAudio (audioXiaJiang);
	}


	void openMutualPanel(bool isOpen){
		if(isOpen){
			MutualPanel.gameObject.SetActive(true);
		}else{
			MutualPanel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// resultModel is jiYinModel or zhuangBeiModel. In gene mode child 1, which holds the monster
	/// sprite set by SetModelSize, is shown fully transparent and child 0 is hidden.
	/// </summary>
	IEnumerator Start1Effect(GameObject resultModel)
	{
		extractAnim.SetTrigger("extractAnim");
		openMutualPanel(true);
		yield return new WaitForSeconds (1.5f);

		if(isZhuangBei){
			ZbFinishPanel.SetActive(true);
			ZbFinishPanel.GetComponent<Image>().DOFade(0.8f, 0.3f);
		}else{
			JyFinishPanel.SetActive(true);
			jiYinModel.GetComponent<Image>().overrideSprite = JYModel;
			JyFinishPanel.GetComponent<Image>().DOFade(0.8f, 0.3f);
			resultModel.transform.GetChild(0).gameObject.SetActive(false);
			resultModel.transform.GetChild(1).gameObject.SetActive(true);
			resultModel.transform.GetChild(1).GetComponent<Image>().color = new Color(1,1,1,0);
		}

		resultModel.GetComponent<Image>().color= new Color(1,1,1,0);

		AppGlobal.UM.playAudio (audioBao);

		// Every type except "zhuangBei1" takes the longer reveal. The model scales from 0.5 to 1.3
		// over 1 s while fading in, then settles to 1.0 in 0.5 s as child 1 grows from 0.4 to full
		// size.
		if(currentType != "zhuangBei1")
		{
			resultModel.transform.GetChild(1).GetComponent<Image>().color = new Color(1,1,1,0.2f);
			resultModel.transform.GetChild(1).localScale = Vector3.one * 0.4f;
			yield return new WaitForSeconds (0.5f);
			resultModel.transform.localScale = Vector3.one * 0.5f;
			resultModel.transform.DOScale (1.3f, 1f);
			resultModel.GetComponent<Image>().color= new Color(1,1,1,0.2f);
			resultModel.GetComponent<Image>().DOFade(0.8f, 1.0f);
			yield return new WaitForSeconds (1f);
			PlayAnimOneExtract(0.8f);
			resultModel.transform.GetChild(1).GetComponent<Image>().DOFade(0.5f, 0.5f).SetEase(Ease.OutQuad); ;
			resultModel.transform.DOScale (1.0f, 0.5f).SetEase(Ease.OutQuad); ;
			resultModel.transform.GetChild(1).GetComponent<Image>().DOFade(1.0f, 0.4f);
			resultModel.transform.GetChild(1).DOScale (1.0f, 0.6f);
		}
		else
		{
			PlayAnimOneExtract(0.8f);
			resultModel.GetComponent<Image>().DOFade(1.0f, 0.6f);
			resultModel.transform.GetChild(0).GetComponent<Image>().DOFade(1.0f, 0.6f);
			
		}
		
		// This endless bob toward y = -50 is stopped only by the DOKill calls in the OK listeners
		// below.
		resultModel.transform.DOLocalMoveY(-50,  2f).SetEase(Ease.InOutSine)
			.SetLoops(-1,LoopType.Yoyo);
		
		yield return new WaitForSeconds (0.8f);
		
		openMutualPanel(false);	
		
		// RemoveAllListeners makes each OK press close only the latest result. The gene handler
		// also restores the children's visibility and sprite so the model is ready for the next
		// draw.
		if(!isZhuangBei)
		{
			okJY.onClick.RemoveAllListeners();
			okJY.onClick.AddListener(()=>{
				resultModel.transform.GetChild(0).gameObject.SetActive(true);
				resultModel.transform.GetChild(1).GetComponent<Image>().overrideSprite = null;
				
				resultModel.transform.GetChild(1).GetComponent<Image>().color  = Color.white;
				resultModel.transform.GetChild(1).gameObject.SetActive(false);
				resultModel.transform.DOKill();
				resultModel.transform.GetChild(1).DOKill();
				CloseAnimOneExtract(0.1f);
			});
		}
		else
		{
			okZB.onClick.RemoveAllListeners();
			okZB.onClick.AddListener(()=>{
				resultModel.transform.DOKill();
				resultModel.transform.GetChild(0).DOKill();
				CloseAnimOneExtract(0.1f);

			});
		}
		AppGlobal.UM.playAudio (audioOk);
	}

	/// <summary>
	/// Moves the title and name by amounts relative to where they are now. CloseAnimOneExtract
	/// applies the opposite offsets (title -100/+100, name +250/-250), so each play must be paired
	/// with one close or the positions drift.
	/// </summary>
	void PlayAnimOneExtract(float timer){
		if(isZhuangBei){
			resultShuXingTxtZB.transform.parent.GetComponent<RectTransform>().DOAnchorPosX(-500f, timer).SetEase(Ease.OutQuad);
			ResultTitle.GetComponent<RectTransform>().DOAnchorPosY(ResultTitle.rectTransform.anchoredPosition.y-100f, 0.3f).SetEase(Ease.OutQuad);
			showFinishNameZB.GetComponent<RectTransform>().DOAnchorPosY(showFinishNameZB.rectTransform.anchoredPosition.y+250f, timer).SetEase(Ease.OutQuad);
		}else{
			resultShuXingTxtJY.transform.parent.GetComponent<RectTransform>().DOAnchorPosX(-500f, timer).SetEase(Ease.OutQuad);
			ResultTitle.GetComponent<RectTransform>().DOAnchorPosY(ResultTitle.rectTransform.anchoredPosition.y-100f, 0.3f).SetEase(Ease.OutQuad);
			showFinishNameJY.GetComponent<RectTransform>().DOAnchorPosY(showFinishNameZB.rectTransform.anchoredPosition.y+250f, timer).SetEase(Ease.OutQuad);
		}
	}

	/// <summary>
	/// Sends the attribute panel back to x = -900 in a fixed 0.2 s, whatever timer is passed.
	/// </summary>
	void CloseAnimOneExtract(float timer){
		if(isZhuangBei){
			resultShuXingTxtZB.transform.parent.GetComponent<RectTransform>().DOAnchorPosX(-900f, 0.2f).SetEase(Ease.OutQuad);
			ResultTitle.GetComponent<RectTransform>().DOAnchorPosY(ResultTitle.rectTransform.anchoredPosition.y+100f, timer).SetEase(Ease.OutQuad);
			showFinishNameZB.GetComponent<RectTransform>().DOAnchorPosY(showFinishNameZB.rectTransform.anchoredPosition.y-250f, timer).SetEase(Ease.OutQuad);
			ZbFinishPanel.GetComponent<Image>().DOFade(0, timer);
		}else{
			resultShuXingTxtJY.transform.parent.GetComponent<RectTransform>().DOAnchorPosX(-900f, 0.2f).SetEase(Ease.OutQuad);
			ResultTitle.GetComponent<RectTransform>().DOAnchorPosY(ResultTitle.rectTransform.anchoredPosition.y+100f, timer).SetEase(Ease.OutQuad);
			showFinishNameJY.GetComponent<RectTransform>().DOAnchorPosY(showFinishNameZB.rectTransform.anchoredPosition.y-250f, timer).SetEase(Ease.OutQuad);
			JyFinishPanel.GetComponent<Image>().DOFade(0, timer);
		}
	}
		
	void chouQuJiYin_resultHandler (WWW www, JsonData jd)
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
		// State "2" shows the server message and then offers to open the recharge window. State
		// "0" shows the message and, at adventure level 1, points the guide at the close button.
		if (jd["state"].ToString () == "2") {
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			AppGlobal.UM.dialogisOK.openDialog ( "钻石不足，是否前往充值？", "充值", "放弃", delegate {
				AppGlobal.UM.setActiveForAnim(GameObject.Find("Window/dialog/chongzhi"),true,0,true,true);
			});
			return;
		}  else if(jd["state"].ToString () == "0"){
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

			if(AppGlobal.UM.maoxianLevel == 1){
				AppGlobal.UM.newPlayerGuide.addEvent2(GameObject.Find("Window/dialog/zhuzao/TipTitleBG/close").GetComponent<Button>(), AppGlobal.UM.newPlayerGuide.mapClick, 0.13f);
			}

			return;
		}
		// On success the diamond count is updated, the drawn items are added to the local
		// inventory, and expWpData is kept for Close10.
		AppGlobal.UM.zuanShi.text = jd ["zuanShi"].ToString ();
		JHDataTools.addUserWuPins(jd["wps"]);
		expWpData = jd ["expWpData"];
		// Single draws fill the result texts from wps[0] and rerun OnEnable to refresh the timers
		// and counters. Ten-draws hand the whole wps array to the coroutine.
		switch(currentType)
		{
		case "jiYin1":
			SetModelSize(jiYinModel.transform.GetChild(1).gameObject,  jd["wps"][0]["gwIdJh"].ToString ());
			StartCoroutine(Start1Effect(jiYinModel));
			resultTitleTxtJY.text = jd ["wps"] [0] ["name"].ToString ();
			resultShuXingTxtJY.text = JHDataTools.getZhuangBeiShuXing (JHDataTools.getWuPinObj (jd ["wps"] [0]), false);
			showFinsihLVJY.text = JhDataInfo.getZhuangBeiPinJi (JHDataTools.getWuPinObj (jd ["wps"] [0]).wpLevel);
			ShowJYSkillImg(JHDataTools.getWuPinObj (jd ["wps"] [0]),showFinishSkill,showFinishSkillName);
			OnEnable ();
			break;
		case "zhuangBei1":
			GetZhuangBei(zhuangBeiModel,jd ["wps"] [0] ["wupinId"].ToString ());
			StartCoroutine(Start1Effect(zhuangBeiModel));
			resultShuXingTxtZB.text = JHDataTools.getZhuangBeiShuXing (JHDataTools.getWuPinObj (jd ["wps"] [0]), true);
			resultTitleTxtZB.text = jd ["wps"] [0] ["name"].ToString ();
			showFinsihLVZB.text = JhDataInfo.getZhuangBeiPinJi (int.Parse(jd ["wps"] [0] ["wpLevel"].ToString ()));
			OnEnable ();
			break;
		case "jiYin10":
			StartCoroutine(Start10Effect(true,jd["wps"]));
			break;
		case "zhuangBei10":
			StartCoroutine(Start10Effect(false,jd["wps"]));
			break;
		}

	}

	/// <summary>
	/// Only swaps the displayed sprite for the icon of the given item id.
	/// </summary>
	void GetZhuangBei(GameObject model,string modelNum){

		Image ZhuangBeiImage = model.GetComponent<Image>();
		ZhuangBeiImage.overrideSprite = JhUtils.getWuPiIcon(modelNum);

	}
	/// <summary>
	/// Shows the monster sprite at its native size shrunk to 90%, e.g. 200×300 becomes 180×270.
	/// </summary>
	void SetModelSize(GameObject model,string modelNum)
	{
		Image img = model.GetComponent<Image>();
		img.overrideSprite = JhUtils.getMonseterModel(modelNum);
		img.SetNativeSize();
		img.rectTransform.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x*0.9f,img.rectTransform.sizeDelta.y*0.9f);
	}

	/// <summary>
	/// Destroys the first ten children of itemGroup, which must be exactly the items Start10Effect
	/// added.
	/// </summary>
	void Close10()
	{
		TenExtractPanel.SetActive(false);
		TenExtractOkBtn.gameObject.SetActive(false);
		for(int i=0;i<10;i++)
		{
			Destroy(itemGroup.GetChild(i).gameObject);
		}
		TenExtractOkBtn.onClick.RemoveAllListeners();
		AppGlobal.UM.wuPinJLDig.showWuPin (expWpData);
	}

	/// <summary>
	/// isZhuangBei is set before reLoad so that reLoad resets the gene widgets and clears any picks
	/// made in equipment mode.
	/// </summary>
	void Fuse(){
		isZhuangBei = false;
		castingListPanel.SetActive (false);
		fuseListPanel.SetActive (true);
		MenuClickAnim.SetTrigger ("Pressed");
		castingBt.GetComponent<RectTransform>().DOAnchorPosX(-621f, 0.05f).SetEase(Ease.OutExpo);
		castingBt.transform.GetComponentInChildren<Text>().text = "<color=#CBEBFBFF>装 备</color>";
		fuseBt.GetComponent<RectTransform>().DOAnchorPosX(-602f, 0.1f).SetEase(Ease.OutExpo).OnComplete(()=>{
			fuseBt.transform.GetComponentInChildren<Text>().text = "<color=#FFCE00FF>基 因</color>";
		});
		reLoad();
	}





	/// <summary>
	/// Mirror of Fuse: switches to equipment mode, swaps the tab positions and colours, and clears
	/// the selection.
	/// </summary>
	void Casting(){
		isZhuangBei = true;
		MenuClickAnim.SetTrigger ("Pressed");
		fuseBt.GetComponent<RectTransform>().DOAnchorPosX(-621f, 0.05f).SetEase(Ease.OutExpo);
		fuseBt.transform.GetComponentInChildren<Text>().text = "<color=#CBEBFBFF>基 因</color>";
		castingBt.GetComponent<RectTransform>().DOAnchorPosX(-602f, 0.1f).SetEase(Ease.OutExpo).OnComplete(()=>{
			castingBt.transform.GetComponentInChildren<Text>().text = "<color=#FFCE00FF>装 备</color>";
		});
		castingListPanel.SetActive (true);
		fuseListPanel.SetActive (false);
		reLoad();
	}

	//=====================================合成装备界面===============================================
	public Dictionary<int,string> submitDic = new Dictionary<int,string> ();
	/// <summary>
	/// Holds the picks staged in the select panel, keyed by slot index with the user item id as
	/// value. submitDic holds the committed picks that enterClick copies over and goHeCheng sends.
	/// </summary>
	public Dictionary<int,string> tempSubmitDic = new Dictionary<int,string> ();
	public Transform zhuangBeiParent;
	public Transform jiYinParent;
	public Image[] addZBButtons;
	public Image[] addJYButtons;
	public Text needGoldTxtZB;
	public Text needGoldTxtJY;
	public GameObject selectZB;
	public GameObject selectJY;
	public Sprite defaultWpIcon;
	public WuPinGmselect wpItem;

	public Text ZBnameTxt;
	public Text ZBdesTxt;
	public Text JYnameTxt;
	public Text JYdesTxt;

	public Text pingJia;
	public Image[] showSkill;
	public Text[] skillText;
	
	/// <summary>
	/// currentLv limits the equipment list to one level once an item is picked, and currentJYId
	/// limits the gene list to one wpId; -1 and empty mean no filter. temp_Index is the slot key
	/// tried first for the next pick.
	/// </summary>
	int currentLv = -1;
	string currentJYId = string.Empty;
	int temp_Index ;

	/// <summary>
	/// Equipment needs at least 5 committed items and genes at least 2 before anything is sent.
	/// </summary>
	public void goHeCheng(){
		if (isZhuangBei == true) {
			if (submitDic.Count < 5) {
				AppGlobal.UM.messageRect.showMessage("请添加满5个同等级材料");
				return;
			}
			
		} else {
			if (submitDic.Count < 2) {
				AppGlobal.UM.messageRect.showMessage("请添加2相同基因");
				return;
			}
		}
		
		string sendwpinfo = string.Empty;
		// Looks up keys 0 to Count-1, so the committed keys must run on from 0 without gaps, e.g.
		// {0,1,2,3,4} gives "a|b|c|d|e|" with a trailing pipe.
		for (int i = 0; i < submitDic.Count; i++) {
			sendwpinfo += submitDic[i] + "|";
		}
		AppGlobal.UM.playAudio (datieAudio);
		AppGlobal.UM.loding.showLoding ();
		HttpUtil h = new HttpUtil ();
		WWWForm wwwf = new WWWForm ();
		// Both branches send the same encrypted field; only the endpoint differs.
		if (isZhuangBei) {
			wwwf.AddField ("wpInfo", JHCodeUtil.Encrypt( sendwpinfo,AppGlobal.MMKey));
			h.resultHandler += rongLian_resultHandler;
			h.post (AppGlobal.SERVER_IP + ServerAction.rongLian, wwwf,false);
		} else {
			wwwf.AddField ("wpInfo",  JHCodeUtil.Encrypt( sendwpinfo,AppGlobal.MMKey));
			h.resultHandler += rongLian_resultHandler;
			h.post (AppGlobal.SERVER_IP + ServerAction.rongLianJy, wwwf,false);
		}
	}

	void rongLian_resultHandler(WWW www,JsonData jd)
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
		// The removal loop must run before StartCoroutine: the effect's closeSelect runs at once,
		// before the first yield, and its reLoad clears submitDic.
		if (jd ["state"].ToString () == "1") {
			foreach (string wupin in submitDic.Values) {
				JHDataTools.removeUserWuPin (wupin);
			}
			JHDataTools.addUserWuPin (jd ["wpData"]);
			string messageStr = jd ["msg"].ToString ();

			if (isZhuangBei) {
				StartCoroutine (CastingEffect (jd ["wpData"], messageStr));
			} else {
				StartCoroutine (FuseEffect (jd ["wpData"],messageStr));
			}
			AppGlobal.UM.jinBi.text = jd ["jinbi"].ToString ();


			AppGlobal.UM.playAudio (successAudio);

		} else {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
		}
	}
	/// <summary>
	/// wuPinId is the new item's JSON. Its "id" is looked up in userWupinList, which addUserWuPin
	/// has just filled, so the order in the handler matters.
	/// </summary>
	IEnumerator CastingEffect(JsonData wuPinId,string messageStr)
	{
		openMutualPanel(true);
		closeSelect();


		extractAnim.SetTrigger("extractAnim");
		yield return new WaitForSeconds (2f);

		AppGlobal.UM.messageRect.showMessage (messageStr);

		zhuangBeiModel.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(wuPinId["wupinId"].ToString() );
		WupinData wd = UserInfoJH.userWupinList[(wuPinId["id"].ToString())];
		showFinsihLVZB.text = JhDataInfo.getZhuangBeiPinJi(wd.wpLevel);
		resultShuXingTxtZB.text = JHDataTools.getZhuangBeiShuXing(wd, true);
		showFinishNameZB.text = wd.name;
				
		ZbFinishPanel.SetActive(true);
		ZbFinishPanel.GetComponent<Image>().DOFade(0.8f, 0.3f);
		PlayAnimOneExtract(0.8f);
		yield return new WaitForSeconds (1.5f);


		// Replaces any earlier listener, so OK only runs the close animation for this result.
		okZB.onClick.RemoveAllListeners();
		okZB.onClick.AddListener(()=>{
			CloseAnimOneExtract(0.1f);
		});
		
		openMutualPanel(false);	
	}

	/// <summary>
	/// Gene version of CastingEffect, which also fills in the skill icons of the new gene.
	/// </summary>
	IEnumerator FuseEffect(JsonData wuPinId,string messageStr)
	{
		openMutualPanel(true);
		closeSelect();


		extractAnim.SetTrigger("extractAnim");
		yield return new WaitForSeconds (2f);
		AppGlobal.UM.messageRect.showMessage (messageStr);
		jiYinModel.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(wuPinId["wupinId"].ToString() );
		WupinData wd = UserInfoJH.userWupinList[(wuPinId["id"].ToString())];
		resultShuXingTxtJY.text = JHDataTools.getZhuangBeiShuXing(wd, false);
		showFinishNameJY.text = wd.name;
		showFinsihLVJY.text = JhDataInfo.getZhuangBeiPinJi(wd.wpLevel);
		ShowJYSkillImg(wd,showFinishSkill,showFinishSkillName);

		JyFinishPanel.SetActive(true);
		JyFinishPanel.GetComponent<Image>().DOFade(0.8f, 0.3f);
		PlayAnimOneExtract(0.8f);
		
		yield return new WaitForSeconds (1.5f);

		okJY.onClick.RemoveAllListeners();
		okJY.onClick.AddListener(()=>{
			CloseAnimOneExtract(0.1f);
		});
		
		openMutualPanel(false);	
	}



	public void OpenSelectPanel(){
		if (isZhuangBei) {
			selectZB.SetActive (true);
			selectJY.SetActive (false);
		} else {
			selectJY.SetActive (true);
			selectZB.SetActive (false);
		}
		initSelectZb ();
	}

	/// <summary>
	/// Empties the list of the current mode and then resets every selection through reLoad.
	/// </summary>
	public void closeSelect(){
		if (isZhuangBei) {
			selectZB.SetActive (false);
			JhDataInfo.clearAllGm (zhuangBeiParent);
		} else {
			selectJY.SetActive (false);
			JhDataInfo.clearAllGm (jiYinParent);
		}
		reLoad ();
	}

	static DialogisOK.DialogDelegate afw ;

	/// <summary>
	/// Clicking a filled slot clears it from both dictionaries and resets its icon and texts. When
	/// no committed picks remain, the level and id filters are cleared as well. If the slot is not
	/// staged afterwards, it becomes temp_Index, so the next pick goes there.
	/// </summary>
	public void addWuPin(int index){
		resultShuXingTxtZB.text = string.Empty;
		resultShuXingTxtJY.text = string.Empty;
		if (submitDic.ContainsKey (index)) {
			submitDic.Remove (index);
			tempSubmitDic.Remove (index);

			if(isZhuangBei){
				ZBdesTxt.text = "描述";
				ZBnameTxt.text = "名称";
				addZBButtons[index].overrideSprite = defaultWpIcon;
			}else{
				JYdesTxt.text = "描述";
				JYnameTxt.text = "名称";
				for (int i = 0; i < showSkill.Length; i++) {
					showSkill[i].gameObject.SetActive(false);
					skillText[i].gameObject.SetActive(false);
				}
				pingJia.gameObject.SetActive(false);
				addJYButtons[index].overrideSprite = defaultWpIcon;
			}

			if(submitDic.Count == 0){
				currentLv = -1;
				currentJYId = string.Empty;
				if(isZhuangBei){
					needGoldTxtZB.text = "需要：-金币";
				}else{
					needGoldTxtJY.text = "需要：-金币";
				}
			}
			initSelectZb ();
		}
		

		if(!tempSubmitDic.ContainsKey (index))
		{
			temp_Index = index;
		}
	}
	
	/// <summary>
	/// Closing the panel drops any partial selection.
	/// </summary>
	void OnDisable()
	{
		reLoad ();
	}
	
	/// <summary>
	/// Resets the texts of the current mode only, but clears both dictionaries, both filters and
	/// the slot icons of both modes, then rebuilds the list.
	/// </summary>
	public void reLoad(){
		if (isZhuangBei) {
			needGoldTxtZB.text = "需要：-金币";
			ZBnameTxt.text = "名称";
			ZBdesTxt.text = "描述";
		} else {
			needGoldTxtJY.text = "需要：-金币";
			JYnameTxt.text = "名称";
			JYdesTxt.text = "描述";
			pingJia.gameObject.SetActive(false);
			for (int i = 0; i < showSkill.Length; i++) {
				showSkill[i].gameObject.SetActive(false);
				skillText[i].gameObject.SetActive(false);
			}
		}
		currentLv = -1;
		currentJYId = string.Empty;
		submitDic.Clear ();
		for(int i = 0 ; i< addZBButtons.Length;i++ ){
			addZBButtons[i].overrideSprite = defaultWpIcon;
		}
		for(int i = 0 ; i< addJYButtons.Length;i++ ){
			addJYButtons[i].overrideSprite = defaultWpIcon;
		}

		resultShuXingTxtZB.text = string.Empty;
		resultShuXingTxtJY.text = string.Empty;
		

		tempSubmitDic.Clear ();
		temp_Index = 0;
		initSelectZb ();
	}
	public string currentWpId = "-1";


	/// <summary>
	/// Clears the current pick and rebuilds the list for the current filters.
	/// </summary>
	void initSelectZb(){
		currentWpId = "-1";
		refreshUI ();
	}

	/// <summary>
	/// Clicking an item that is already staged unstages it. If that empties the staging, reLoad
	/// also clears the committed picks.
	/// </summary>
	void selectedWupin(string WuPinId){
		if (tempSubmitDic.ContainsValue (WuPinId)) {
			int i = 0;
			foreach(int key in tempSubmitDic.Keys) {
				if(tempSubmitDic[key].Equals(WuPinId)) {
					i = key;
					break;
				}
			}

			tempSubmitDic.Remove(i);
			if(tempSubmitDic.Count == 0){
				reLoad();
				currentLv = -1;
				currentJYId = string.Empty;
			}
		} else {

			// Otherwise the method looks for a free slot starting at temp_Index and wrapping
			// around. For example, with five slots, staged keys {0,1} and temp_Index 0, it steps
			// to 1 and then 2 and stores the pick at 2. The 5 and 2 bounds cap the steps.
			if(isZhuangBei){
				if(tempSubmitDic.Count >= addZBButtons.Length){
					AppGlobal.UM.messageRect.showMessage("不能超过5个材料!");
					return;
				}else{
					if(tempSubmitDic.Count < addZBButtons.Length){
						for(int j = 0;tempSubmitDic.ContainsKey(temp_Index) && j < 5;j++){
							temp_Index ++;
							if(temp_Index >= addZBButtons.Length){
								temp_Index = 0;
							}
						}
					}
				}
			}else{
				if(tempSubmitDic.Count >= addJYButtons.Length){
					AppGlobal.UM.messageRect.showMessage("不能超过2个基因!");
					return;
				}else{
					if(tempSubmitDic.Count < addJYButtons.Length){
						for(int k = 0;tempSubmitDic.ContainsKey(temp_Index) && k < 2;k++){
							temp_Index ++;
							if(temp_Index >= addJYButtons.Length){
								temp_Index = 0;
							}
						}
					}
				}	
			}
			tempSubmitDic.Add(temp_Index, WuPinId);
		}
		refreshUI ();
	}
	/// <summary>
	/// Destroys and rebuilds the list. It shows inventory items of the mode's type with guaiWuId
	/// "0" that are not already committed and pass the level or id filter, and marks the staged
	/// ones as selected.
	/// </summary>
	void refreshUI () {
		if (isZhuangBei) {
			JhDataInfo.clearAllGm (zhuangBeiParent);
		} else {
			JhDataInfo.clearAllGm (jiYinParent);
		}

		if (isZhuangBei) {
			foreach (WupinData wd in UserInfoJH.userWupinList.Values) {
				if (currentLv != -1 && currentLv != wd.wpLevel) {
					continue;
				}
				if (wd.type == "装备" && wd.guaiWuId == "0" && !submitDic.ContainsValue (wd.uWpId)) {
					WuPinGmselect wpItemGo = (WuPinGmselect)Instantiate (wpItem as UnityEngine.Object);
					wpItemGo.transform.SetParent (zhuangBeiParent, false);
					wpItemGo.pingjia.text = JhDataInfo.getZhuangBeiPinJi (wd.wpLevel);
					wpItemGo.jYname.text = wd.name;
					wpItemGo.wpBt.image.sprite = JhUtils.getWuPiIcon (wd.wpId);
					if (tempSubmitDic.ContainsValue (wd.uWpId)) {
						wpItemGo.selected.gameObject.SetActive (true);
					} else {
						wpItemGo.selected.gameObject.SetActive (false);
					}
					// Each listener gets its own copy of the loop item to capture.
					WupinData wd1 = wd;

					wpItemGo.wpBt.onClick.AddListener (() => {
						showWpInfo (wd1);
					});
				}
			}
		} else {
			foreach (WupinData wd in UserInfoJH.userWupinList.Values) {
				if (currentJYId != string.Empty && currentJYId != wd.wpId) {
					continue;
				}
				if (wd.type == "基因" && wd.guaiWuId == "0" && !submitDic.ContainsValue(wd.uWpId)) {
					WuPinGmselect wpItemGo = (WuPinGmselect)Instantiate (wpItem as UnityEngine.Object);
					wpItemGo.transform.SetParent (jiYinParent, false);
					wpItemGo.jYname.gameObject.SetActive(true);
					wpItemGo.jYname.text = wd.name;
					wpItemGo.wpBt.image.sprite = JhUtils.getWuPiIcon (wd.wpId);
					if (tempSubmitDic.ContainsValue (wd.uWpId)) {
						wpItemGo.selected.gameObject.SetActive (true);
					} else {
						wpItemGo.selected.gameObject.SetActive (false);
					}
					WupinData wd1 = wd;
					wpItemGo.wpBt.onClick.AddListener (() => {
						// A gene with gouMaiGod above 0 refuses selection and shows a message.
						if(wd1.gouMaiGod > 0){
							AppGlobal.UM.messageRect.showMessage("该基因为商店购买的基因，无法参与合成操作!");
							return ;
						}
						showWpInfo (wd1);
					});
				}
			}
		}
	}

	/// <summary>
	/// Sets the current item and both filters from the clicked item, shows its details, then
	/// toggles it through selectedWupin, which rebuilds the list under the new filters.
	/// </summary>
	void showWpInfo (WupinData wdd) {
		
		currentWpId = wdd.uWpId;
		currentJYId = wdd.wpId;
		string msg = JHDataTools.getZhuangBeiShuXing (wdd, false);
		if (isZhuangBei) {
			ZBnameTxt.text = wdd.name;
			ZBdesTxt.text = "\n<color=#00D993FF>" + msg + "</color>";
		} else {
			ShowJYSkillImg(wdd,showSkill,skillText);
			pingJia.text = JhDataInfo.getZhuangBeiPinJi (wdd.wpLevel);
			JYnameTxt.text = wdd.name;
			JYdesTxt.text = "\n<color=#00D993FF>" + msg + "</color>";
		}
		currentLv = UserInfoJH.userWupinList [currentWpId].wpLevel;
		selectedWupin(currentWpId);
	}

	/// <summary>
	/// Hides every slot, then reads the pipe-separated skils string, skipping element 0 and showing
	/// nothing when element 1 is "-1". For example, "x|12|15" shows skills 12 and 15 in slots 0 and
	/// 1, so the arrays need at least Length-1 entries.
	/// </summary>
	void ShowJYSkillImg (WupinData d, Image[] skillImgArray, Text[] skillNameArray) {
		for (int i = 0; i < skillImgArray.Length; i++) {
			skillImgArray[i].gameObject.SetActive(false);
			skillNameArray[i].gameObject.SetActive(false);
		}
		if (d.skils != string.Empty) {
			string[] mosisSill = d.skils.Split ('|');
			if (mosisSill [1] != "-1") {
				for (int i = 1; i < mosisSill.Length; i++) {
					skillImgArray [i - 1].sprite = JhUtils.getSkillIcon (mosisSill [i]);
					skillImgArray [i - 1].gameObject.SetActive (true);
					skillNameArray [i - 1].text = UserInfoJH.Skills [mosisSill [i]].name;
					skillNameArray [i - 1].gameObject.SetActive (true);
				}
			}
		}
	}

	
	/// <summary>
	/// Copies only staged keys not yet committed, and gives each of their slots the item's icon.
	/// </summary>
	public void enterClick(){
		if (tempSubmitDic.Count == 0) {
			AppGlobal.UM.messageRect.showMessage("请选择要添加的装备");
			return;
		}
		foreach(KeyValuePair<int,string> kvp in tempSubmitDic)    
		{
			if(!submitDic.ContainsKey(kvp.Key))
			{
				submitDic.Add(kvp.Key,kvp.Value);
				if(isZhuangBei){
					addZBButtons[kvp.Key].overrideSprite = JhUtils.getWuPiIcon(UserInfoJH.userWupinList[kvp.Value].wpId);
				}else{
					addJYButtons[kvp.Key].overrideSprite = JhUtils.getWuPiIcon(UserInfoJH.userWupinList[kvp.Value].wpId);
				}
			}
		}	
		if (isZhuangBei) {
			// Equipment cost is read from this table at index currentLv-1, e.g. level 2 costs
			// 5000. Genes always cost 10000.
			int[] goldArr = new int[]{500,5000,50000,100000,100000,100000};
			needGoldTxtZB.text = "需要:" + goldArr[currentLv-1] + "金币";
		} else {
			needGoldTxtJY.text = "需要:" + 10000 + "金币";
		}
		refreshUI ();
	}
	
	
	/// <summary>
	/// Loads "PinZhi/&lt;digit&gt;" sprites for the characters of MosQuality. One character uses
	/// image 1, two characters use images 3 and 4, and anything longer uses its first three
	/// characters in images 0–2, so ShowImage needs at least five entries.
	/// </summary>
	private void ShowMosThreeNumber(string MosQuality,Image[] ShowImage ,string PrefabPath = "PinZhi")
	{
		foreach(Image nowImage in ShowImage ){
			nowImage.gameObject.SetActive(false);
		}
		
		if(MosQuality.Length == 1)
		{
			string firstNum = MosQuality.Substring(0,1);
			ShowImage[1].sprite = Resources.Load<Sprite>(PrefabPath +"/" + firstNum );
			ShowImage[1].gameObject.SetActive(true);
		}
		else if(MosQuality.Length == 2)
		{
			string firstNum = MosQuality.Substring(0,1);
			ShowImage[3].sprite = Resources.Load<Sprite>(PrefabPath + "/" + firstNum);
			string secondNum = MosQuality.Substring(1,1);
			ShowImage[4].sprite = Resources.Load<Sprite>(PrefabPath + "/" + secondNum);
			
			ShowImage[3].gameObject.SetActive(true);
			ShowImage[4].gameObject.SetActive(true);
		}
		else
		{
			string firstNum = MosQuality.Substring(0,1);
			ShowImage[0].sprite = Resources.Load<Sprite>(PrefabPath +"/" +firstNum );
			string secondNum = MosQuality.Substring(1,1);
			ShowImage[1].sprite = Resources.Load<Sprite>(PrefabPath +"/" +secondNum );
			string thirdNum = MosQuality.Substring(2,1);
			ShowImage[2].sprite = Resources.Load<Sprite>(PrefabPath + "/" + thirdNum);
			
			ShowImage[0].gameObject.SetActive(true);
			ShowImage[1].gameObject.SetActive(true);
			ShowImage[2].gameObject.SetActive(true);
		}
	}	
}
