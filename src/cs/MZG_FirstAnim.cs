/*
 * Plays a click-paced intro cutscene and then hands over to the monster-selection window. Start
 * caches scene objects, then runs a chain of coroutine "shots"; each shot animates with DOTween,
 * shows a caption through ChangeTalk, and ends by passing the next shot to SetClick, so the story
 * only moves on when the dialog button is pressed. A full-screen overlay image is shared by all
 * shots: fading it to opaque hides the swap of the AnimPart groups, and fading it back reveals the
 * new one. The final shot, or the skip button at any time, calls SkipStartAni, which stops voice,
 * opens the selection window and destroys this object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
 
using System;
using System.Collections.Generic;
using UnityEngine.Events;

using System.Collections;




using Encode;
using LitJson;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;





public class MZG_FirstAnim : MonoBehaviour {






	private GameObject  selectRoleGm;

	public GameObject pkReLoadClickGm;
	public Button skipBtn;

	public GameObject openEffect;
	private Image openEffectImage;
	/// <summary>
	/// Children of xiBaoBg, by index: 0–6 are born with a particle child in Lv3, 7 and up drift
	/// from LV2 on, and 5 and 6 remain for the merge in Part2Talk3 and Lv5.
	/// </summary>
	private Image[] xiBaos;
	private Image xiBaoBg;

	private Image faZhen;

	private Transform monPlace;
	private Image monShadow;

	public GameObject diaLog;
	private Image talkBg;
	private Text talkText;
	public Button diaLogBt;
	public GameObject clickEffect;
	private GameObject shaEffect;
	private GameObject heChengEffect;
	private GameObject leafEffect;

	private GameObject xiBaoEffect;

	private Image zhuaHeng;

	public AudioClip bigThunderAudio;
	public AudioClip fishAudio;
	public AudioClip giantAudio;
	public AudioClip rapidAudio;
	public AudioClip ghostAudio;
	public AudioClip longAudio;
	public AudioClip rainAudio;
	public AudioClip surfAudio;
	public AudioClip part2MusicAudio;

	public AudioClip xibaoBornLightAudio;
	public AudioClip xibaoUpAudio;
	public AudioClip part3Music;
	public AudioClip part4Music;

	public AudioClip pkBlomAudio;
	public AudioClip pkBlomAudio2;
	public AudioClip xiBaoZhuanMonAudio;
	public AudioClip endZhuaAudio;
	public AudioClip showHandAudio;
	public AudioClip windAudio;
	public AudioClip manHandAudio;
	public AudioClip lightAudio1;
	public AudioClip longLightAudio;
	public AudioClip treeAudio;

	public AudioClip dahuo;

	/// <summary>
	/// Caption waiting for ShowNewTalk; each ChangeTalk with text overwrites it, so two calls
	/// within 0.5s both show the later text.
	/// </summary>
	private string newTalks;




	// Use this for initialization
	void Start () {
		
		// Must run first, since every shot reads the fields cached here.
		InitObject();
		StartFirstAn ();

	}

	void InitObject(){


		// Found by absolute path at startup; if that object is missing or inactive, Find returns
		// null and this line throws.
		selectRoleGm = GameObject.Find ("Window/login").transform.Find ("selectMonsterNew").gameObject;

		skipBtn.onClick.AddListener (SkipStartAni);

		xiBaoBg = transform.Find ("AnimPart1/xiBaoBg").GetComponent<Image>();
		xiBaos = new Image[xiBaoBg.transform.childCount];
		// Caches every child image. Later shots index into this array directly, so the hierarchy
		// needs at least 8 children.
		for(int i = 0;i < xiBaoBg.transform.childCount;i++){
			xiBaos [i] = xiBaoBg.transform.GetChild (i).GetComponent<Image>();
		}

		faZhen = transform.Find ("AnimPart1/faZhen").GetComponent<Image> ();
		talkBg = diaLog.transform.Find ("whiteBg").GetComponent<Image>();
		talkText = diaLog.transform.Find ("Walk").GetComponent<Text>();
		monPlace = transform.Find ("AnimPart2/MonPlace");
		monShadow = monPlace.Find ("Shadow").GetComponent<Image>();
		openEffectImage = openEffect.GetComponent<Image>();
		heChengEffect = openEffect.transform.Find ("HeCheng").gameObject;
	}	

	void StartFirstAn(){
		StartCoroutine (Lv1());

	}

	/// <summary>
	/// Opening shot: it reveals picture 1 by fading the overlay out, then waits for a click.
	/// </summary>
	IEnumerator Lv1(){
		
		openEffect.SetActive (true);
		transform.Find ("AnimPart1").gameObject.SetActive (true);
		transform.Find ("AnimPart1/1").gameObject.SetActive (true);

		AppGlobal.UM.playBackMusic (part2MusicAudio,0.7f);
		yield return new WaitForSeconds (0.05f);
		openEffectImage.DOFade (0,0.5f);
		yield return new WaitForSeconds (1f);
		ChangeTalk ("在古老的澄海遗迹,有一片神秘群岛....","vo_pb01_1");
		yield return new WaitForSeconds (3f);
		SetClick (Lv1Take2(),true);
	}

	IEnumerator Lv1Take2(){
		// Overlay fades to opaque over 2s and the wait below matches it, so the picture swap
		// happens while the screen is covered.
		openEffectImage.DOFade (1,2);
		yield return new WaitForSeconds (2f);
		transform.Find ("AnimPart1/1").gameObject.SetActive (false);
		transform.Find ("AnimPart1/2").gameObject.SetActive (true);
		openEffectImage.DOFade (0,1.5f);
		yield return new WaitForSeconds (0.5f);
		ChangeTalk ("岛屿中生存着各种不可思议的生物。","vo_pb01_2");
		yield return new WaitForSeconds (3f);
		SetClick (LV2(),true);
	}

	IEnumerator LV2(){//岛屿的说明
		openEffectImage.DOFade (1,2);
		yield return new WaitForSeconds (2f);
		AppGlobal.UM.audioSource.volume = 1f;
		AppGlobal.UM.playAudio (windAudio,true);
		transform.Find ("AnimPart1/2").gameObject.SetActive (false);
		transform.Find ("AnimPart1/3").gameObject.SetActive (true);
		openEffectImage.DOFade (0,1.5f);
		yield return new WaitForSeconds (1f);
		xiBaoBg.gameObject.SetActive (true);
		xiBaoBg.color = new Color (1, 1, 1, 0);
		ChangeTalk ("这片岛屿在26亿年前便已存在这里，在此之前，没有任何生物的踪迹。","vo_pb01_3");
		yield return new WaitForSeconds (1.5f);

		// Only the ambient cells from index 7 on appear here. Int Random.Range(-10,10) yields
		// -10..9, so each cell yoyos between its spot and an offset of up to 10 units on each
		// axis, forever, until Part2Talk3 kills the tweens.
		for(int i = 7;i < xiBaoBg.transform.childCount;i++){
			xiBaos [i].gameObject.SetActive (true);
			xiBaos [i].DOFade (0.8f, 0.7f).SetDelay(UnityEngine.Random.Range(0f,1f));
			xiBaos [i].rectTransform.DOLocalMove (new Vector3(xiBaos [i].rectTransform.localPosition.x + UnityEngine.Random.Range(-10,10),xiBaos [i].rectTransform.localPosition.y + UnityEngine.Random.Range(-10,10),0), UnityEngine.Random.Range(0.9f,1.5f),false).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
		}

		yield return new WaitForSeconds (3f);
		SetClick (Lv3(),true);
	}

	IEnumerator Lv3(){//细胞诞生
		yield return new WaitForSeconds (0.1f);
		ChangeTalk ("那时候只存在一种生命，那便是——— <size=45>细胞</size>。","vo_pb02");

		AppGlobal.UM.playAudio (xibaoBornLightAudio,false);

		for (int j = 0; j < 7;j++) {

			// Per-iteration copy for the OnComplete lambda below. A C# for-loop variable is shared
			// by all iterations, so capturing j would make every callback use j's final value of
			// 7.
			var z = j;
			// Random jitter plus a 0.2s stagger per cell; for j = 3 the delay falls between 0.6
			// and 1.0s. The particle startDelay gets the same value, so each burst starts with its
			// cell's fade and scale-in.
			float delayTime = UnityEngine.Random.Range (0, 0.4f) + j * 0.2f;

			xiBaos [z].gameObject.SetActive (true);
			xiBaos [z].DOFade (1f, 0.7f).SetDelay (delayTime);

			xiBaos [z].rectTransform.localScale = Vector3.zero;
			var x = xiBaos[z].rectTransform.GetChild(0).GetComponent<ParticleSystem>().main;
			x.startDelay = delayTime;
			xiBaos[z].rectTransform.GetChild(0).GetComponent<ParticleSystem>().Play();
			// Cells start at scale zero and grow to 1. Only after that do they begin their idle ±5
			// bob, so the bob never fights the scale-in.
			xiBaos [z].rectTransform.DOScale (1, 0.7f).SetEase(Ease.InOutCubic).SetDelay (delayTime).OnComplete(()=> {
				
				xiBaos [z].rectTransform.DOLocalMove (new Vector3(xiBaos [z].rectTransform.localPosition.x + UnityEngine.Random.Range(-5f,5f),xiBaos [z].rectTransform.localPosition.y + UnityEngine.Random.Range(-5f,5f),xiBaos[z].rectTransform.localPosition.z), UnityEngine.Random.Range(1.2f,1.5f),false).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
				//这里也要播放粒子效果（因为粒子是低Gpu消耗做的，会出现停止的情况
				xiBaos[z].rectTransform.GetChild(0).GetComponent<ParticleSystem>().Play();
			});
		}

		yield return new WaitForSeconds (3f);
		SetClick (Lv4(),true);
	}

	IEnumerator Lv4(){
		yield return new WaitForSeconds (0.1f);
		ChangeTalk ("在漫长的时间演变中，岛屿中的细胞发生了进化，甚至变异。","vo_pb03");
		yield return new WaitForSeconds (2.5f);
		SetClick (Part2Talk3(),true);
	}

	IEnumerator Part2Talk3(){//细胞诞生
		yield return new WaitForSeconds (0.1f);
		ChangeTalk ("这些神秘的细胞会通过不同的组合，进行 <size=45>繁殖</size>、<size=45>合成</size>。","vo_pb04_1");
		// DOKill stops the endless yoyo bobs on every cell first, including 5 and 6, which get new
		// tweens below.
		for (int j = 0; j < xiBaos.Length; j++) {
			xiBaos[j].rectTransform.DOKill ();
			if (j == 5  || j == 6) {
				continue;
			}
			var z = j;
			xiBaos [z].DOFade (0f, 0.5f);
			// Only cells 0–6 had their particle child played in Lv3, so only those are stopped.
			if(z < 7) {
				xiBaos [z].rectTransform.GetChild (0).GetComponent<ParticleSystem> ().Stop ();
			}
			// Deactivation waits for the shrink to finish, so cells disappear only once they are
			// invisible.
			xiBaos [z].rectTransform.DOScale (0, 0.7f).SetEase(Ease.InCubic).OnComplete(()=> {
				xiBaos[z].gameObject.SetActive(false);
			});
		}

		xiBaoBg.DOFade (0f, 0.5f).SetDelay (0.5f);

		// Cells 5 and 6 split to x = -400 and 400 and straighten. The 0.8 scale on cell 6 makes
		// the pair differ in size. When 6 arrives, both start a vertical yoyo to a random y of up
		// to ±6.
		xiBaos [5].rectTransform.DOLocalMove (new Vector3(-400, 0,0), 1f, false);
		xiBaos [6].rectTransform.DOLocalMove (new Vector3(400, 0,0), 1f, false).OnComplete(()=> {
			xiBaos [5].rectTransform.DOLocalMoveY (UnityEngine.Random.Range(-6f,6f),UnityEngine.Random.Range(0.9f,1.4f),false).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
			xiBaos [6].rectTransform.DOLocalMoveY (UnityEngine.Random.Range(-6f,6f),UnityEngine.Random.Range(0.9f,1.4f),false).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
		});

		xiBaos [5].rectTransform.DORotate (Vector3.zero, 1f);
		xiBaos [6].rectTransform.DORotate (Vector3.zero, 1f);
		xiBaos [6].rectTransform.DOScale(0.8f, 1f);

		AppGlobal.UM.playAudio (xibaoUpAudio,false);
		yield return new WaitForSeconds (0.4f);
		faZhen.gameObject.SetActive (true);
		yield return new WaitForSeconds (2f);
		SetClick (Lv5(),true);
	}

	IEnumerator Lv5(){//细胞诞生
		yield return new WaitForSeconds (0.1f);
		ChangeTalk ("从而产生更为神奇的生物，并且不同的生物，会有着各自不同的特殊 <size=45>能力</size> 。","vo_pb04_2");

		// Both cells meet at x = 0 in 0.8s, and the wait below matches it. Then they are hidden
		// and swapped for the "long" object and the merge effect.
		xiBaos [5].rectTransform.DOLocalMoveX (0, 0.8f, false);
		xiBaos [6].rectTransform.DOLocalMoveX (0, 0.8f, false);
		yield return new WaitForSeconds (0.8f);

		AppGlobal.UM.playAudio (xiBaoZhuanMonAudio,false);

		xiBaos [5].gameObject.SetActive (false);
		xiBaos [6].gameObject.SetActive (false);
		transform.Find ("AnimPart1/long").gameObject.SetActive (true);
		faZhen.transform.GetChild (0).GetComponent<ParticleSystem> ().Stop ();
		heChengEffect.SetActive (true);

		yield return new WaitForSeconds (2f);
		SetClick (Lv6(),true);
	}

	IEnumerator Lv6(){
		// Merge effect is switched off at once, while the overlay is still fading in.
		openEffectImage.DOFade (1,2);
		heChengEffect.SetActive (false);
		yield return new WaitForSeconds (2f);
		transform.Find ("AnimPart1").gameObject.SetActive (false);
		transform.Find ("AnimPart2").gameObject.SetActive (true);
		openEffectImage.DOFade (0,1f);
		yield return new WaitForSeconds (0.3f);
		AppGlobal.UM.playAudio (treeAudio,false);
		ChangeTalk ("几万年来，这些生物就一直生活在岛上的山谷密林深处。","vo_pb04_3");
		yield return new WaitForSeconds (1f);

		// Each creature group in monPlace is a CanvasGroup. Its alpha is zeroed before the
		// fade-in, so it does not flash at full opacity for a frame.
		monPlace.gameObject.SetActive (true);
		monShadow.DOFade (0.7f, 0.5f);

		Transform yszl = monPlace.Find ("yszl");
		CanvasGroup CG = yszl.GetComponent<CanvasGroup>();
		CG.alpha = 0;
		CG.DOFade (1,0.5f);
		yield return new WaitForSeconds (3f);
		SetClick (Lv7(),true);
	}

	IEnumerator Lv7(){
		yield return new WaitForSeconds (0.2f);
		ChangeTalk ("他们不会生病，不会衰老。生存和死亡，对于他们来说都只是一个轮回。","vo_pb05_1");

		Transform yszl = monPlace.Find ("yszl");
		CanvasGroup CG = yszl.GetComponent<CanvasGroup>();
		CG.DOFade (0,0.5f);

		yield return new WaitForSeconds (0.5f);
		Transform xm = monPlace.Find ("xm");
		CanvasGroup CG1 = xm.GetComponent<CanvasGroup>();
		CG1.alpha = 0;
		CG1.DOFade (1,0.5f);
		yield return new WaitForSeconds (3f);

		// Each fade-out is given its full 0.5s before the group is deactivated and the next one
		// fades in. Cutting the wait would pop the old group off mid-fade.
		CG1.DOFade (0,0.5f);
		yield return new WaitForSeconds (0.5f);

		monPlace.Find ("xm").gameObject.SetActive (false);
		Transform btys = monPlace.Find ("btsys");
		CanvasGroup CG2 = btys.GetComponent<CanvasGroup>();
		CG2.alpha = 0;
		CG2.DOFade (1,0.5f);
		yield return new WaitForSeconds (3f);
		CG2.DOFade (0,0.5f);
		yield return new WaitForSeconds (0.5f);

		monPlace.Find ("btsys").gameObject.SetActive (false);
		Transform ym = monPlace.Find ("ym");
		CanvasGroup CG3 = ym.GetComponent<CanvasGroup>();
		CG3.alpha = 0;
		CG3.DOFade (1,0.5f);
		yield return new WaitForSeconds (3f);
		SetClick (Lv8(),true);
	}

	IEnumerator Lv8(){
		openEffectImage.DOFade (1,2);
		yield return new WaitForSeconds (2f);
		transform.Find ("AnimPart1").gameObject.SetActive (false);
		transform.Find ("AnimPart2").gameObject.SetActive (false);
		transform.Find ("AnimPart3").gameObject.SetActive (true);
		transform.Find ("AnimPart3/yan").gameObject.SetActive (true);
		transform.Find ("AnimPart3/p").gameObject.SetActive (true);
		transform.Find ("AnimPart3/1").gameObject.SetActive (true);

		openEffectImage.DOFade (0,1.5f);

		AppGlobal.UM.playBackMusic (part3Music,0.6f);
		yield return new WaitForSeconds (0.5f);
		ChangeTalk ("经过数百万年的演化，这些生物逐渐有了战斗意识。","vo_pb05_2");
		yield return new WaitForSeconds (2f);
		SetClick (LV9(),true);
	}

	IEnumerator LV9(){

		openEffectImage.DOFade (1,2);

		yield return new WaitForSeconds (2f);

		transform.Find ("AnimPart3/yan").gameObject.SetActive (false);
		transform.Find ("AnimPart3/1").gameObject.SetActive (false);
		transform.Find ("AnimPart3/p").gameObject.SetActive (false);
		transform.Find ("AnimPart3/cj1").gameObject.SetActive (true);
		transform.Find ("AnimPart3/js").gameObject.SetActive (true);

		openEffectImage.DOFade (0,1.5f);
		// Skip button is switched on from this shot on; its listener was already attached in
		// InitObject.
		skipBtn.gameObject.SetActive (true);
		yield return new WaitForSeconds (0.5f);
		ChangeTalk ("它们对这片岛屿的秘密，开始有着强烈的追求","vo_pb06");
		yield return new WaitForSeconds (2f);
		SetClick (Part4Talk2(),true);
	}

	IEnumerator Part4Talk2(){
		ChangeTalk ("他们终生遵循这个岛屿弱肉强食的<size=45>【食物链】</size>法则。","vo_pb07");

		yield return new WaitForSeconds (2f);
		SetClick (Lv10(),true);
	}

	IEnumerator Lv10(){

		openEffectImage.DOFade (1,2);

		yield return new WaitForSeconds (2f);
		transform.Find ("AnimPart3").gameObject.SetActive (false);
		transform.Find ("AnimPart4").gameObject.SetActive (true);
		openEffectImage.DOFade (0,1.5f);

		AppGlobal.UM.playBackMusic (part4Music,0.8f);

		yield return new WaitForSeconds (0.5f);
		AppGlobal.UM.playBackMusic (dahuo,0.5f);
		ChangeTalk ("在无穷无尽的战斗中不断进化，踏在敌人的尸体上攀登食物链。","vo_pb08_1");
		yield return new WaitForSeconds (2f);
		yield return new WaitForSeconds (1.5f);
		SetClick (Lv11(),true);
	}

	IEnumerator Lv11(){
		// Two captions play back to back with no click between them; the second replaces the first
		// after the 8s wait.
		ChangeTalk ("只有真正达到食物链顶端的生物，才能获得岛屿的秘密，成为拥有无上智慧的生物。","vo_pb08_2");
		yield return new WaitForSeconds (8f);

		ChangeTalk ("这里就是<size=45>【魔之谷】</size>！！","vo_pb08_3");
		yield return new WaitForSeconds (1.3f);

		SetClick (StartOver(),true);
	}

	/// <summary>
	/// Last shot: it covers the screen for 2s, then runs the same exit as the skip button.
	/// </summary>
	public IEnumerator StartOver(){
		openEffectImage.DOFade (1,2);
		yield return new WaitForSeconds (2f);
		SkipStartAni ();
	}
		
	/// <summary>
	/// Can be called mid-shot from the skip button. Destroying the GameObject ends its running
	/// coroutines and pending Invoke calls, so no later shot or caption runs after the 0.1s delay.
	/// </summary>
	public void SkipStartAni(){
		AppGlobal.UM.playAudio (null,true);
		AppGlobal.UM.setActiveForAnim (selectRoleGm, true, 0f, true, true);
		AppGlobal.UM.playAudio (null,true);

		AppGlobal.UM.playBackMusic (null,0.5f);
		VoiceManager.Instance.StopVoice();


		Destroy (gameObject,0.1f);
	}

	/// <summary>
	/// Creating the IEnumerator does not start it. The shot's body first runs in ChangeNext's
	/// StartCoroutine, so no part of the next shot plays before the click.
	/// </summary>
	void SetClick(IEnumerator id,bool isNullTalk){
		diaLogBt.onClick.AddListener (()=>{ChangeNext(id,isNullTalk);});
		clickEffect.SetActive (true);
	}

	/// <summary>
	/// Removing all listeners makes one click start exactly one shot; a second click before the
	/// next SetClick does nothing. A listener left in place would restart the same IEnumerator,
	/// which is already advanced.
	/// </summary>
	void ChangeNext(IEnumerator ie,bool isNullTalk){//关闭当前分镜，打开下一分镜
		if (isNullTalk) {
			// Empty caption fades the old text out while the next shot begins.
			ChangeTalk ("");
		}
		diaLogBt.onClick.RemoveAllListeners ();
		clickEffect.SetActive (false);
		StartCoroutine (ie);


	}

	/// <summary>
	/// Current voice is stopped before the new one starts. Empty text hides the caption at once;
	/// other text is shown 0.5s later, giving the previous fade time to finish.
	/// </summary>
	void ChangeTalk(string tk,string audioName=null){
		//隐藏声音
		VoiceManager.Instance.StopVoice();
		//显示声音
		VoiceManager.Instance.ShowVoice(audioName);
		if (tk == string.Empty) {
			FadeTalk (true,true);
			return;
		}
		newTalks = tk;
		// Invoke looks the method up by name string, so renaming ShowNewTalk silently stops
		// captions from appearing.
		Invoke ("ShowNewTalk", 0.5f);
	}
	void ShowNewTalk(){
		talkText.text = newTalks;
		FadeTalk (false,false);
	}
	/// <summary>
	/// isNull fades box and text to zero and clears the text once that fade ends. Otherwise isFade
	/// dims both to 0.2 alpha, and false restores full opacity.
	/// </summary>
	void FadeTalk(bool isFade,bool isNull){//isNull表示空白过渡
		if (isNull) {
			talkBg.DOFade (0f, 0.3f);
			// Text is cleared only on completion, so the old caption stays readable during its
			// 0.3s fade.
			talkText.DOFade (0f, 0.3f).OnComplete(()=> {
				talkText.text = string.Empty;
			});
		} else {
			if (isFade) {
				talkBg.DOColor (new Color (1, 1, 1, 0.2f), 0.5f);
				talkText.DOFade (0.2f, 0.5f);

			} else {
				talkBg.DOColor (Color.white, 0.5f);
				talkText.DOFade (1f, 0.5f);
			}
		}

	}
}
