/*
 * Plays the reveal sequence for a newly created or fused creature, then shows its result panel.
 * PlayCreate (three gene icons) or PlayRongHe (two parent creature images) stores the creature's
 * user id, picks which animation group is visible and starts the CreateAnimation coroutine. That
 * coroutine runs the chosen tween path, reveals the creature, fills in the rating, stats, skill
 * icons and a rarity summary, and finally shows the OK button. Init, called from Awake, must run
 * first, because it looks up the gene objects, the rotation parent, the effect and the fusion
 * panel that later steps use. OK resets the panel through closing; the sacrifice button confirms,
 * posts the id to the server and, on success, removes the creature locally and refreshes the
 * fusion panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class CreatResult : MonoBehaviour
{

	/// <summary>
	/// Shared UI manager from AppGlobal, used here for audio, messages, the loading indicator and
	/// the new-player guide.
	/// </summary>
	private UIUtilManager UM = AppGlobal.UM;

	/// <summary>
	/// Found in Init under Window/dialog; its init() is called after a successful sacrifice.
	/// </summary>
	private FanZhi FZ;//融合


	private AudioClip createAudio;
	public Image resultMons;//创建结果生物

	public GameObject info;
	public Image pjTxt;//评级
	public Text resultTop;//数值1
	public Text resultTitle;//标题
	public Text resultSuxin;//数值2
	public Text mingWangText;//名望目录选中word文字
	public Transform skItem; //技能模版
	public Text resultDesTxt;//生物描述，显示是第几个生物，是否出现潜力，稀有，异形等等
	public Transform skParent;//技能父物体
	public GameObject ok; //确定按钮

	public Button okBtn;
	public Button xianJiBtn;


	public AudioClip audioXiBaoMove;
	//融合动画
	public AudioClip audioMonShow;


	private GameObject effect; //创建粒子效果
	//融合动画，基因移动组
	public Transform xiBaoPlace;

	//创建位置
	public Transform rongHePlace;

	//融合位置
	private Transform[] xiBaoGroup = new Transform[3];
	// 基因组


	//创建的三个基因球
	public RectTransform leftImageRect;//左边生物
	public RectTransform rightImageRect;//右边生物




	private Transform rotateParent;
	//生物旋转位置

	public Image monShadow;
	//阴影
	public bool isNewPlayer10;//是新手引导第10步？

	/// <summary>
	/// Stops whatever the shared audio source is playing, so reveal sounds do not continue after
	/// the panel goes away.
	/// </summary>
	private void OnDisable()
	{
		UM.audioSource.Stop ();
	}
	/// <summary>
	/// Set by PlayCreate or PlayRongHe; goXianJi sends it to the server and refuses to send when it
	/// is null.
	/// </summary>
	public string currentUserMosId;
		//当前创建的生物id;

	void Awake ()
	{
		Init();
	}


	public void Init()
	{
		//创建的背景音乐
		UM.playAudio(createAudio);

		createAudio = new AudioClip ();

		for (int i = 0; i < 3; i++) {

			// Children must be named XiBao1 to XiBao3. Slot i gets icon XiBaoIndexs[i], its own
			// tween target and its own reset position in closing.
			xiBaoGroup[i] = xiBaoPlace.Find("XiBao"+(i+1));

		}

		rotateParent = xiBaoPlace.Find("xuanZhuan");



		// Sibling named chuangZao of info's parent; PlayBg later turns on its child "g".
		effect = info.transform.parent.Find("chuangZao").gameObject;
		FZ = GameObject.Find("Window/dialog").transform.Find("createMoester/rongHe").GetComponent<FanZhi>();

		CloseGameObject closeGB = GameObject.Find ("shareEvent").GetComponent<CloseGameObject> ();
		// The listeners run in registration order: closing resets the panel, the shared close
		// handler closes this object, then it is destroyed.
		okBtn.onClick.AddListener (() => closing());

		okBtn.onClick.AddListener (() => closeGB.closeGM (this.gameObject));
		okBtn.onClick.AddListener (() => Destroy (this.gameObject));
		xianJiBtn.onClick.AddListener (() => xianjiMos());
	}



	/// <summary>
	/// 开始创建
	/// </summary>
	/// <param name="moInfo">Mo info.生物实体类</param>
	/// <param name="XiBaoIndexs">Xi bao indexs.基因组合ID</param>
	/// <param name="mgs">Mgs.留名消息</param>
	public void PlayCreate(Monsters moInfo,int[] XiBaoIndexs,string mgs ="")
	{


		currentUserMosId = moInfo.userMoId;

		// XiBaoIndexs needs at least three entries; each index is converted to a string to fetch
		// that gene's icon.
		xiBaoGroup [0].GetComponent<Image> ().overrideSprite = JhUtils.getWuPiIcon ((XiBaoIndexs [0]).ToString (),false);
		xiBaoGroup [1].GetComponent<Image> ().overrideSprite = JhUtils.getWuPiIcon ((XiBaoIndexs [1]).ToString (),false);
		xiBaoGroup [2].GetComponent<Image> ().overrideSprite = JhUtils.getWuPiIcon ((XiBaoIndexs [2]).ToString (),false);


		xiBaoPlace.gameObject.SetActive(true);
		rongHePlace.gameObject.SetActive(false);

		StartCoroutine (CreateAnimation (moInfo,mgs));
	
	}

	/// <summary>
	/// 开始融合
	/// </summary>
	/// <param name="ms">Ms.生物实体类</param>
	/// <param name="XiBaoIndexs">Xi bao indexs.融合的两个生物id</param>
	public void PlayRongHe(Monsters ms,int[] XiBaoIndexs)
	{
		currentUserMosId = ms.userMoId;

		// SetNativeSize makes each image match its new sprite's size before the fusion tweens move
		// it.
		leftImageRect.GetComponent<Image> ().overrideSprite = JhUtils.getMonseterModel ((XiBaoIndexs [0]).ToString ());
		leftImageRect.GetComponent<Image> ().SetNativeSize ();

		rightImageRect.GetComponent<Image> ().overrideSprite = JhUtils.getMonseterModel ((XiBaoIndexs [1]).ToString ());
		rightImageRect.GetComponent<Image> ().SetNativeSize ();

		xiBaoPlace.gameObject.SetActive(false);
		rongHePlace.gameObject.SetActive(true);

		// Passing false selects the fusion branch; with an empty message the name-word text shows
		// nothing.
		StartCoroutine (CreateAnimation(ms,string.Empty,false));
	}




	/// <summary>
	/// 创建动画
	/// </summary>
	/// <returns>The animation.</returns>
	/// <param name="ms">Ms.生物实体类</param>
	/// <param name="adMsg">Ad message.名望词</param>
	/// <param name="isCreate">Is create. 是否为创建动画 false ：为融合动画</param>
	IEnumerator CreateAnimation(Monsters ms,string adMsg,bool isCreate = true)
	{

		// The creature starts at half scale and as a nearly transparent grey, so the reveal tween
		// can grow it to full size and fade it to white.
		pjTxt.overrideSprite = JhDataInfo.getMosPjImg(ms.pingJia);
		resultMons.overrideSprite = JhUtils.getMonseterModel(ms.mid);
		resultMons.SetNativeSize ();
		//设置大小为0.5
		resultMons.rectTransform.localScale = new Vector3(0.5f,0.5f,1);
		//设置颜色为淡灰色
		resultMons.color = new Color (0.5f, 0.5f, 0.5f, 0.1f);
		//阴影
		monShadow.rectTransform.sizeDelta = new Vector2 (resultMons.rectTransform.sizeDelta.x * 0.9f, 50);

		//创建动画
		UM.playAudio (audioXiBaoMove);

		if (isCreate) {
			//设置创建动画为可用状态
			xiBaoGroup[0].gameObject.SetActive(true);
			xiBaoGroup[1].gameObject.SetActive(true);
			xiBaoGroup[2].gameObject.SetActive(true);

			//开始移动基因，创建动画
			xiBaoGroup[0].DOLocalMoveY(90,1.5f).SetEase(Ease.OutBack);
			xiBaoGroup[1].DOLocalMoveY(-138,1.5f).SetEase(Ease.OutBack);
			xiBaoGroup[2].DOLocalMoveY(101,1.5f).SetEase(Ease.OutBack);

			yield return new WaitForSeconds(2);

			// Each of the first three children of rotateParent must carry a ParticleSystem.
			for (int i = 0; i < 3; i++) {
				rotateParent.GetChild(i).GetComponent<ParticleSystem>().Play();

			}
			yield return new WaitForSeconds(0.45f);
			xiBaoGroup[0].gameObject.SetActive(false);
			xiBaoGroup[1].gameObject.SetActive(false);
			xiBaoGroup[2].gameObject.SetActive(false);
			// Spins 300 degrees about z while shrinking to zero over 2 s; closing restores its
			// angles to (60,0,0) and its scale to one.
			rotateParent.DORotate(new Vector3(0,0,300),2,RotateMode.LocalAxisAdd).SetEase(Ease.InSine);
			rotateParent.DOScale(Vector3.zero,2).SetEase(Ease.InSine);

			yield return new WaitForSeconds(2);
			for (int i = 0; i < 3; i++) {
				rotateParent.GetChild(i).GetComponent<ParticleSystem>().Stop();
				
			}
		} else {
			// Both images are set to opaque white before they move, since they fade to alpha 0
			// later in this branch.
			rightImageRect.GetComponent<Image>().color = Color.white;
			leftImageRect.GetComponent<Image>().color = Color.white;
			//开始移动基因，融合动画
			rightImageRect.DOAnchorPosX(-240,1);
			leftImageRect.DOAnchorPosX(240,1);

			yield return new WaitForSeconds (1);
			rightImageRect.GetComponentInChildren<ParticleSystem> ().Play ();
			leftImageRect.GetComponentInChildren<ParticleSystem> ().Play ();
			rightImageRect.GetComponent<Image>().DOFade (0, 0.3f);
			leftImageRect.GetComponent<Image>().DOFade (0, 0.3f);

			yield return new WaitForSeconds (0.8f);
			rightImageRect.DOAnchorPosX(-750,0.8f);
			leftImageRect.DOAnchorPosX(750,0.8f);
			yield return new WaitForSeconds (0.8f);

			// Three yoyo loops of 0.3 s take 0.9 s, which matches the concurrent Y move to 250 and
			// the following 0.9 s wait.
			rightImageRect.DOAnchorPosX(-610,0.3f)
				.SetLoops(3,LoopType.Yoyo)
				.SetEase(Ease.Flash);
			leftImageRect.DOAnchorPosX(610,0.3f)
				.SetLoops(3,LoopType.Yoyo)
				.SetEase(Ease.Flash);
			rightImageRect.DOAnchorPosY(250,0.9f);
			leftImageRect.DOAnchorPosY(250,0.9f);

			yield return new WaitForSeconds (0.9f);
			rightImageRect.DOAnchorPosX(-683,0.1f);
			leftImageRect.DOAnchorPosX(683,0.1f);
			rightImageRect.DOAnchorPosY(-100,0.3f).SetEase(Ease.InSine);
			leftImageRect.DOAnchorPosY(-100,0.3f).SetEase(Ease.InSine);
			rightImageRect.GetComponentInChildren<ParticleSystem> ().Stop ();
			leftImageRect.GetComponentInChildren<ParticleSystem> ().Stop ();
			yield return new WaitForSeconds (0.3f);
		}

		//创建动画显示生物
		monShadow.gameObject.SetActive(true);
		resultMons.gameObject.SetActive(true);
		UM.playAudio (audioMonShow);
		effect.SetActive (true);

		// Fades to white and grows to full scale in 0.4 s, then loops the Y scale between 1 and
		// 1.025 every 1.3 s without end; closing kills these tweens.
		resultMons.DOColor (Color.white,0.3f);
		resultMons.rectTransform.DOScale (Vector3.one, 0.4f)
			.SetEase (Ease.InSine)
			.OnComplete (delegate {
			//重复播放创建动画，像生物待机动画
			resultMons.rectTransform.DOScaleY (1.025f, 1.3f)
					.SetLoops (-1, LoopType.Yoyo)
					.SetEase (Ease.InOutSine);
			});


		// Runs as a separate coroutine, so "g" appears one second later without holding up the
		// rest of the panel.
		StartCoroutine (PlayBg());	
		info.SetActive (true);

		// When isBY is "1", byColor is applied to the image and the "yixing" marker is shown;
		// otherwise the material is cleared and the marker hidden.
		if (ms.isBY == "1") {
			resultTop.text = "恭喜创造出";
			resultTitle.text = ms.name;

			JhDataInfo.setByColor(ms.byColor,resultMons);
			resultMons.transform.parent.Find ("yixing").gameObject.SetActive (true);
		} else {
			resultTop.text = "恭喜创造出";
			resultTitle.text = ms.name;
			resultMons.material = null;
			resultMons.transform.parent.Find ("yixing").gameObject.SetActive (false);
		}
			
		mingWangText.gameObject.SetActive (true);

		mingWangText.text = adMsg;


		// Three lines of "base(+add)", with each add value wrapped in a rich-text colour chosen by
		// getMonsterAttColor.
		resultSuxin.text = "力量:" + ms.liliang + "(<color=#" + JhDataInfo.getMonsterAttColor (ms.liliangAdd) + ">+" + ms.liliangAdd + "</color>)" + " \n" +
			"敏捷:" + ms.minjie + "(<color=#" + JhDataInfo.getMonsterAttColor (ms.minjieAdd) + ">+" + ms.minjieAdd + "</color>)" + " \n" +
			"魔力:" + ms.moli + "(<color=#" + JhDataInfo.getMonsterAttColor (ms.moliAdd) + ">+" + ms.moliAdd + "</color>)";

		//清空技能头像以前的所有显示
		for (int i = 0; i < skParent.childCount; i++) {
			Destroy(skParent.GetChild(i).gameObject);
		}


		// Climbs three parents from skParent to reach the skillDescription panel, then wires its
		// parts into the template before any clone is made.
		Transform skillTf =  skParent.transform.parent.parent.parent;


		skItem.GetComponent<PKCanMoInfoDown> ().descriptionGm = skillTf.Find("skillDescription/Text").GetComponent<Text>();
		skItem.GetComponent<PKCanMoInfoDown> ().zhongzuImg = skillTf.Find("skillDescription/zhongzu").GetComponent<Image>();
		skItem.GetComponent<PKCanMoInfoDown> ().skill = skillTf.Find("skillDescription/skill").GetComponent<Image>();
		skItem.GetComponent<PKCanMoInfoDown> ().Name = skillTf.Find("skillDescription/Name/Text").GetComponent<Text>();
		skItem.GetComponent<PKCanMoInfoDown> ().Des = skillTf.Find("skillDescription/des").GetComponent<Text>();

		//创建技能头像
		string[] sks = ms.Skills.Split ('|');
		// sks[0] is skipped, and at most ten icons are made (entries 1 to 10); "x|a|b" gives icons
		// a and b, and a string with no '|' gives none.
		if(sks.Length > 1){
			for (int i = 1; i < sks.Length; i++) {
				if (i < 11) {
					Transform temp = Instantiate (skItem);
					temp.transform.SetParent (skParent, false);
					temp.GetComponent<PKCanMoInfoDown>().skid = sks[i];
					temp.GetChild (0).GetComponent<Image> ().overrideSprite = JhUtils.getSkillIcon (sks [i]);
				}
			}

		}
		// PlayAnim slides the panel edges in; the OK button appears 0.9 s later.
		PlayAnim ();
		yield return new WaitForSeconds(0.9f);
		ok.gameObject.SetActive(true);



		// Guide hooks: maxShangZhen "1" ends the first-creation step; at adventure level 10 with
		// the flag set, the second step ends once and the flag is cleared.
		if (UM.maxShangZhen == "1") {
			
			AppGlobal.UM.newPlayerGuide.OverFirstChuangZhao ();
		}



		if (UM.maoxianLevel == 10&&isNewPlayer10) {
			
			AppGlobal.UM.newPlayerGuide.OverSecendChuangZhao ();
			isNewPlayer10 =false;
		}

		// The skill count is the split length minus one. The 4-skill line replaces the 3-skill
		// line instead of adding to it. Example: "x|a|b|c|d" with adds 4, 4, 2 gives the 4-skill
		// line plus "single 4" and "total 10".
		string tempTxt = string.Empty;//生成最后生物评价描述

		if(ms.Skills.Split ('|').Length >3){
			tempTxt = "技能达到3(潜力)";
		}

		if(ms.Skills.Split ('|').Length >4){
			tempTxt = "技能达到4(稀有)";
		}
		if(ms.minjieAdd>=4 ||ms.liliangAdd >=4 ||ms.moliAdd >=4){
			tempTxt +=  "\n单属性达到4(强力)" ;
		}
		if(ms.minjieAdd>=5 ||ms.liliangAdd >=5 ||ms.moliAdd >=5){
			tempTxt +=  "\n单属性达到5(稀有)" ;
		}
		if(ms.minjieAdd+ms.liliangAdd+ms.moliAdd >=10){
			tempTxt +=  "\n总属性达到10(稀有)" ;
		}
		if(ms.minjieAdd>=6 ||ms.liliangAdd >=6 ||ms.moliAdd >=6){
			tempTxt +=  "\n单属性达到6(极品)" ;
		}
		if(ms.minjieAdd+ms.liliangAdd+ms.moliAdd >=12){
			tempTxt +=  "\n总属性达到12(完美)" ;
		}
		if(ms.Skills.Split ('|').Length >5){
			tempTxt += "\n技能达到5(极品)";
		}
		if(ms.Skills.Split ('|').Length >6){
			tempTxt += "\n技能达到6(史诗)";
		}
		if(ms.minjieAdd+ms.liliangAdd+ms.moliAdd >=15){
			tempTxt +=  "\n总属性达到15(天下无双)" ;
		}
		if(ms.isBY == "1"){
			tempTxt +=  "\n异形！！！(超级极品)" ;
		}


		resultDesTxt.text = tempTxt;
		// From() starts the text at scale 3 and shrinks it to its current scale over 1 s.
		resultDesTxt.transform.DOScale(3,1f).From();
	}


	//背景升级动画
	public IEnumerator PlayBg()
	{
		yield return new WaitForSeconds (1f);
		effect.transform.Find("g").gameObject.SetActive(true);
	}

	/// <summary>
	/// 播放动画
	/// </summary>
	public void PlayAnim()
	{
		// info needs children named top, down and left and right. Each is pushed out (top +100 y,
		// down -300 y, left -400 x, right +400 x) and then tweened back to its own position over 1
		// s.
		Transform top = info.transform.Find ("top");
		Transform down = info.transform.Find ("down");
		Transform left = info.transform.Find ("left");
		Transform right = info.transform.Find ("right");

		Vector3 toppos = top.localPosition;
		Vector3 downpos = down.localPosition;
		Vector3 leftpos = left.localPosition;
		Vector3 rightpos = right.localPosition;

		top.localPosition = toppos+new Vector3(0,100,0);
		top.DOLocalMove (toppos, 1).SetEase (Ease.OutBack);
		down.localPosition = downpos+new Vector3(0,-300,0);
		down.DOLocalMove (downpos, 1).SetEase (Ease.OutBack);
		left.localPosition = leftpos +new Vector3(-400,0,0);
		left.DOLocalMove (leftpos,1).SetEase (Ease.OutBack);
		right.localPosition = rightpos +new Vector3(400,0,0);
		right.DOLocalMove (rightpos,1).SetEase (Ease.OutBack);

	}

	/// <summary>
	/// 点击ok 结束创造动画，更新界面
	/// </summary>
	public void closing()
	{
		// Returns the gene positions, the rotation parent and all visibility to their starting
		// values, then destroys the object.
		resultDesTxt.text = string.Empty;
		info.SetActive(false);
		ok.gameObject.SetActive(false);
		resultMons.transform.parent.Find ("yixing").gameObject.SetActive (false);
		effect.SetActive (false);
		resultMons.rectTransform.DOKill (false);

		mingWangText.gameObject.SetActive (false);
		xiBaoGroup[0].localPosition = new Vector3(286,502,0);
		xiBaoGroup[1].localPosition = new Vector3(-1,457,0);
		xiBaoGroup[2].localPosition = new Vector3(-249,504,0);
		rotateParent.localEulerAngles = new Vector3(60,0,0);
		rotateParent.localScale = Vector3.one;

		resultMons.gameObject.SetActive(false);
		monShadow.gameObject.SetActive (false);
		Destroy (this.gameObject);

	}

	/// <summary>
	/// 献祭生物相应的
	/// </summary>
	public void xianjiMos()
	{
		// goXianJi runs only if the player confirms the dialog.
		AppGlobal.UM.dialogisOK.openDialog ("确定献祭生物？", "献祭", "取消", goXianJi);
	}
	/// <summary>
	/// 献祭生物
	/// </summary>
	private void goXianJi()
	{
		// With no id, an error is shown and no request is sent.
		if (currentUserMosId== null) {
			UM.messageRect.showMessage ("错误");
			return;
		}
		UM.loding.showLoding ();
		HttpUtil xinjiHttp = new HttpUtil ();
		WWWForm form = new WWWForm ();
		// The id is encrypted with AppGlobal.MMKey before posting; the reply arrives later in
		// xinjiHttp_resultHandler.
		form.AddField ("userMid", JHCodeUtil.Encrypt(currentUserMosId,AppGlobal.MMKey));
		xinjiHttp.resultHandler += new HttpUtil.ResultEvent (xinjiHttp_resultHandler);
		xinjiHttp.post (AppGlobal.SERVER_IP + ServerAction.xianjiMos, form);
	}

	/// <summary>
	/// 献祭生物
	/// </summary>
	private void xinjiHttp_resultHandler (WWW www, JsonData jd)
	{
		// The loading indicator is closed first, so it closes on every return path.
		UM.loding.closeLoding ();

		if (www.error != null) {
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		// The server's msg is shown whatever the state. On state "1", ShuLianDus is replaced by
		// shulianArr, the returned userMid is removed, and the panel is reset, refreshed and
		// destroyed.
		UM.messageRect.showMessage (jd ["msg"].ToString ());

		if (jd["state"].ToString () == "1") {
			
			UM.playAudio (UM.audioManager.b_jiangLi);
			UserInfoJH.ShuLianDus = jd ["shulianArr"];
			UserInfoJH.userMonsters.Remove (jd ["userMid"].ToString ());

			closing ();
			FZ.init ();
			Destroy (this.gameObject);
		}
	}

}
