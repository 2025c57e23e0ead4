/*
 * Plays back a battle that is already fully resolved, from one JSON result: startPK sets up the
 * scene, the loadResource coroutine places the monsters and loads effects, and animOver then steps
 * through the recorded actions. pkLogo holds the actions for each round, keyed by the round number
 * as a string, and gjjc is the index into the current round's list. animOver runs again each time
 * MoveControl raises animOver, or when one of this class's coroutines finishes waiting. When every
 * action in a round has run, ieHuiHeOver applies the end-of-round effects and moves to the next
 * round. After the last round, pkOver shows the result, and ClosePk either tears everything down
 * or replays the same battle from the stored lost* fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using ICSharpCode.SharpZipLib.Zip;

using LitJson;

using UnityEngine.EventSystems;

using DG.Tweening;
using DG.Tweening.Plugins;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;


public class PKControl : MonoBehaviour
{

		/// <summary>
		/// Shared UI helper used for messages, audio, the pingBi input blocker and the expedition
		/// level checks that gate features here.
		/// </summary>
		public UIUtilManager UM;
		public GameObject gongLvBt;
		public MoveControl MC;
		public GameObject pkView;
		public Transform maoxGuan;
		public Text huiheTxt;
		public GameObject PkResultDialog;
		/// <summary>
		/// Set from jd["shengli"] in loadResource; "1" means the player won, and any other value
		/// takes the defeat branch in pkOver.
		/// </summary>
		public string shengliWoWPlayer;
		public GameObject bgView;

		/// <summary>
		/// Number of stars earned, 0 to 3, taken from startPK's star argument; 0 hides the star
		/// panel in pkOver.
		/// </summary>
		int starGrade = 0;
		public delegate void PkCloseHandle ();
		public event PkCloseHandle pkClose;

		/// <summary>
		/// True once the battle is being skipped; the next animOver then jumps straight to pkOver.
		/// </summary>
		bool isTiaoGuo = false;
		public HttpGetMsg HG;
		public GameObject skipGm;
		public JiangLi JL;
		public AudioClip audioShengLi;
		public AudioClip audioShiBai;

		/// <summary>
		/// Current round, counted from 1; it is also the string key into pkLogo and huiHeOverInfo.
		/// </summary>
		private int huihe;
		/// <summary>
		/// Index of the next action within pkLogo[huihe]; reset to 0 whenever a round starts.
		/// </summary>
		private int gjjc = 0;
		/// <summary>
		/// Stage id as a string, copied from currentMaoXianLv in startPK and used as the key into
		/// UserInfoJH.userStarInfo.
		/// </summary>
		private string maoXianGuanQia = "1";
		/// <summary>
		/// Guards pkOver so it runs only once per battle; startPK clears it.
		/// </summary>
		private bool pkOvering = false;
		/// <summary>
		/// Values -1 and -2 have special meaning here: pkOver resets it to -1, -2 refuses skipping,
		/// a replay sets 0, and 25 or more shows the strategy button.
		/// </summary>
		public int currentMaoXianLv = -1;
		/// <summary>
		/// Maps each monster's index in guaiWuInfo to its recorded pkPostion, so a replay can put
		/// every monster back in the same slot.
		/// </summary>
		private Dictionary<int, string> oldPoList = new Dictionary<int, string> ();
		/// <summary>
		/// Rounds that must pass before animOver shows the skip button; startPK lowers it by one
		/// for each VIP threshold reached.
		/// </summary>
		int needHuihe = 4;

		GameObject loseObj;

		GameObject wingObj;

		public Transform[] nameTxts;
		public Image dayStateImg;
		public Text dayStateDes;
		public Sprite daySp;
		public Sprite nightSp;
		private Transform tempChatParent;
		public Transform charsGm;

		[HideInInspector]
		public Dictionary<int, JsonData> monsterLeftList;
		[HideInInspector]
		public Dictionary<int, JsonData> monsterRightList;

		public GameObject shengjiGm;
		public GameObject shibaiGm;
		public Transform starPanel;
		private JsonData pkLogo;
		private JsonData huiHeOverInfo;

		void Start ()
		{
				// Subscribed in Start, after Awake has created the lists, so that each completion
				// reported by MoveControl advances the playback.
				MC.animOver += animOver;
		}

		void Awake ()
		{ 
				monsterLeftList = new Dictionary<int, JsonData> ();
				monsterRightList = new Dictionary<int, JsonData> ();
		}

		public void init ()
		{
				MC.init ();
		}

		public void tiaoGuo ()
		{
			// A skip already in progress means the result is being settled; calling again only
			// shows a message.
			if(isTiaoGuo){
				UM.messageRect.showMessage("战斗结算中。");
				return;
			}

			if(currentMaoXianLv == -2){
				UM.messageRect.showMessage("该战斗为即时战斗，无法跳过战斗噢！");
				return;
			}
			// Skipping sets isTiaoGuo and speeds time up fivefold, so the current animation
			// finishes quickly and the next animOver ends the battle.
			skipGm.SetActive (false);
				isTiaoGuo = true;
				HG.isGetMsg = false;
				if (Time.timeScale != 5f) {
						Time.timeScale = 5f;
				}
				AppGlobal.tagTime = 5;
		}

		public void pkOver ()
		{
				// animOver can reach pkOver by several routes (skip, missing bgjData, or the final
				// round via Invoke); this flag makes the later calls no-ops.
				if (pkOvering) {
						Debug.LogError ("重复OVerPk");
						return;
				}
				pkOvering = true;
				// Undo any skip or speed-up scaling, since the result dialog and its tweens run on
				// scaled time.
				Time.timeScale = 1f;
				HG.isGetMsg = true;
				UM.pkEftList.Clear ();

				currentMaoXianLv = -1;
				// With isGoPkAnim false, any animOver that arrives late only sets pkStop instead
				// of playing more actions.
				isGoPkAnim = false;
				pkStop = false;
				UM.setActiveForAnim (PkResultDialog, true, 0f, true, true);
				// buzhuaData is captured in startPK only on the first run, so a capture dialog
				// appears for the original battle and not again for replays, which keep it null.
				if (buzhuaData != null && buzhuaData.Count > 0) {
						BuZhuo buzhaGm = (BuZhuo)Instantiate (Resources.Load<BuZhuo> ("dialog/buzhuaDG"));
						buzhaGm.transform.SetParent (pkView.transform, false);
						buzhaGm.init (buzhuaData);
				}
				buzhuaData = null;

				if (starGrade > 0) {
						starPanel.gameObject.SetActive (true);
						// Earned stars fade in from scale 5 to 1, and unearned ones appear grey
						// from scale 2; each starts 0.3 s after the previous one, at delays of
						// 0.4, 0.7 and 1.0 s.
						for (int i = 0; i < 3; i++) {
								//设置star
								if (i < starGrade) {
										Image img = starPanel.GetChild (i).GetComponent<Image> ();
										img.color = new Color (1f, 1f, 1f, 0f);
										img.rectTransform.localScale = new Vector3 (5f, 5f, 5f);
										img.DOColor (new Color (1f, 1f, 1f, 1f), 0.5f).SetDelay (0.4f + (i * 0.3f));
										img.rectTransform.DOScale (new Vector3 (1f, 1f, 1f), 0.5f).SetDelay (0.4f + (i * 0.3f)).SetEase (Ease.OutBack);
								} else {
										Image img = starPanel.GetChild (i).GetComponent<Image> ();
										img.color = new Color (0.4f, 0.4f, 0.4f, 0f);
										img.rectTransform.localScale = new Vector3 (2f, 2f, 2f);
										img.DOColor (new Color (0.4f, 0.4f, 0.4f, 1f), 0.5f).SetDelay (0.4f + (i * 0.3f));
										img.rectTransform.DOScale (new Vector3 (1f, 1f, 1f), 0.5f).SetDelay (0.4f + (i * 0.3f)).SetEase (Ease.OutBack);
								}
						}
						//更新星系
						Image[] imgs = maoxGuan.GetComponentsInChildren<Image> ();
						// Lights up as many star images on the stage marker as userStarInfo
						// records for this stage; for example, a stored value of 2 turns the first
						// two images white.
						for (int i = 0; i < UserInfoJH.userStarInfo [maoXianGuanQia]; i++) {
								imgs [i].color = new Color (1f, 1f, 1f, 1f);
						}
						GameObject.Find ("Window/Adventure").GetComponent<Adventure> ().ReshMapSumStar ();	
				} else {
						starPanel.gameObject.SetActive (false);
				}

				// Win and loss both raise the pingBi blocker for 0.3 s while the banner animates
				// in.
				if (shengliWoWPlayer == "1") {
						UM.playAudio (audioShengLi, false);
						UM.setActiveForAnim (shengjiGm, true, 0.3f, false, true);
						UM.pingBi.SetActive (true);
						Invoke ("ClosePingBi", 0.3f);
						WingAnim ();
				} else {
						UM.playAudio (audioShiBai, false);
						UM.setActiveForAnim (shibaiGm, true, 0.3f, false, true);
						UM.pingBi.SetActive (true);
						Invoke ("ClosePingBi", 0.3f);
						LoseAnim ();
						List<TalkContentModel> talkList = new List<TalkContentModel> ();
						talkList.Add (new TalkContentModel {
								nickName = "洛怡",
								content = "胜败乃常事，快去<color=yellow>提升生物等级，升级天赋，提升种族熟练度，更换强力生物、装备或者给生物挑选一个好的站位</color>，再试试！",
								headId = "145",
								isLeft = false
						});
						UM.TK.startTk (talkList);
				}
				
				// Gives the reward icon a scale pop from 5 to 1 only when its container is
				// visible.
				if (JL.wpImg.transform.parent.gameObject.activeSelf) {
						JL.wpImg.rectTransform.parent.localScale = new Vector3 (5f, 5f, 5f);
						JL.wpImg.rectTransform.parent.DOScale (1f, 1f);
				}
				
				// Puts the chat object back under the parent it had before loadResource moved it
				// into the battle view; the same level check is used in both places.
				if (UM.maoxianLevel > 9) {
						charsGm.SetParent (tempChatParent);
				}
				
		}

		void ClosePingBi ()
		{
				UM.pingBi.SetActive (false);
		}

		//失败动画
		void LoseAnim ()
		{
				// Parents the defeat effect under a fixed scene path, then fires its "over"
				// trigger after 1.167 s.
				loseObj = (GameObject)Instantiate (Resources.Load<GameObject> ("lose/lose"), GameObject.Find ("Window/PK/result/bg/shibai").transform);
				Invoke ("LoadingLoseAnim", 1.167f);
		}

		void LoadingLoseAnim ()
		{
				// loseObj may already have been destroyed by ClosePk before the delayed Invoke
				// runs, so it is checked first.
				if (loseObj != null) {
						Animator attack = loseObj.GetComponent<Animator> ();
						attack.SetTrigger ("over");
				}
		}
	
		private void CleanLoseAnim ()
		{
				
				if (loseObj != null) {
						Destroy (loseObj);
				}
		}

		//胜利动画
		void WingAnim ()
		{
				wingObj = (GameObject)Instantiate (Resources.Load<GameObject> ("wing/wing"), GameObject.Find ("Window/PK/result/bg/shengli").transform);
				Invoke ("LoadingWingAnim", 1.3f);
		}

		void LoadingWingAnim ()
		{
				if (wingObj != null) {
						Animator attack = wingObj.GetComponent<Animator> ();
						attack.SetTrigger ("over");
				}
		}

		private void CleanWinAnim ()
		{
				
				if (wingObj != null) {
						Destroy (wingObj);
				}
		}

		bool isMv = false;

		/// <summary>
		/// Tears down the battle view in every case; isClose false replays the same battle instead
		/// of finishing it.
		/// </summary>
		public void ClosePk (bool isClose)
		{
				Time.timeScale = 1f;
				UM.CGM.openChatAnim ();
				JhDataInfo.clearAllGm (monsterExpItemParent);
				skDesGm.SetActive (false);
				moInfoGm.gameObject.SetActive (false);
				
				CleanWinAnim ();
				
				CleanLoseAnim ();
				MC.pkDispose ();
				
				JL.gameObject.SetActive (false);
				JL.msgTxt.gameObject.SetActive (false);
				JL.wpTxt.transform.parent.gameObject.SetActive (false);
				
				UM.audioSource.Stop ();
				UM.playBackMusic (finishAudio, 0.6f);
				
				pkView.SetActive (false);
				// Runs after the battle view is hidden and the spawned effects are destroyed, so
				// their assets can be released.
				Resources.UnloadUnusedAssets ();
				GC.Collect ();
				
				isPking = false;
				// Replay path: isMv makes startPK keep the stored jd and capture data and makes
				// loadResource restore the positions from oldPoList; setting currentMaoXianLv to 0
				// means startPK always shows the skip button.
				if (!isClose) {
						isMv = true;
						currentMaoXianLv = 0;
						// Replays reuse only the stored data, names, callback and background; star
						// and music fall back to startPK's defaults.
						startPK (lostJd, lostPkName, lostPl, lostBgIndex);
						return;
				}
				
				// Final close clears the replay state, then hands control back through pkClose;
				// isMv stays true until this point, across any number of replays.
				lostJd = null;
				lostPkName = null;
				lostPl = null;
				huiHeOverInfo = null;
				pkLogo = null;
				lostBgIndex = -1;
				
				PkResultDialog.SetActive (false);
				if (pkClose != null) {
						pkClose ();
				}
				isMv = false;
				oldPoList.Clear ();
		}

		/// <summary>
		/// 加速.
		/// </summary>
		public Text jiaSuTxt;

		/// <summary>
		/// Cycles the saved time scale 1.5 to 2.0 to 2.5 to 1.0 and back; the label shows ft*2-1,
		/// so ×2, ×3, ×4 and ×1 in turn.
		/// </summary>
		public void jiaSu ()
		{

				// Below expedition level 9 the speed cannot be changed; loadResource also forces
				// 1.5 for these players.
				if (AppGlobal.UM.maoxianLevel < 9) {
						UM.messageRect.showMessage ("通过冒险9开启更高加速功能");
						return;
				}

				float ft = PlayerPrefs.GetFloat ("jiasdu", 1.5f);
				float setName = 1f;
				if (ft < 2.5) {
						ft += 0.5f;
						setName = ft;
				} else {
						ft = 1f;
						setName = 1f;
				}
				PlayerPrefs.SetFloat ("jiasdu", ft);
				Time.timeScale = ft;
				jiaSuTxt.text = "×" + (setName * 2f - 1f);
				AppGlobal.tagTime = 3f;
		}

		/// <summary>
		/// index is a zero-based slot from the UI: after the increment, 1 to 9 are left slots and
		/// 10 to 18 are right slots shifted down by 9, so a 0-based 11 becomes right slot 3.
		/// </summary>
		public void canMonInfoClick (int index)
		{
				index++;
				moInfoGm.gameObject.SetActive (true);
				JsonData gmInfo = null;
				if (index > 9) {
						index -= 9;
						gmInfo = monsterRightList [index];
				} else {
						gmInfo = monsterLeftList [index];
				}
				moInfoGm.setData (gmInfo);
		}

		/// <summary>
		/// If the playback was parked with pkStop while this panel was open, closing it resumes the
		/// playback by calling animOver.
		/// </summary>
		public void closeMosInfoGm ()
		{
				skDesGm.SetActive (false);
				UM.setActiveForAnim (moInfoGm.gameObject, false, 0f, true, true);
				if (pkStop) {
						pkStop = false;
						Debug.Log ("closeMonFinfo");
						animOver ();
				}
		}

		public PKMonsterDescript moInfoGm;
		public GameObject skDesGm;
		public MonsterExtItemModel monsterExpItem;
		public Transform monsterExpItemParent;
	
		void OnEnable ()
		{
		}

		public Animator pkLoad;
	
		/// <summary>
		/// true shows the loading animator and fires "close"; false fires "open", and loadResource
		/// hides the object later.
		/// </summary>
		public void setPkLoad (bool b)
		{
				if (b) {
						pkLoad.gameObject.SetActive (true);
						pkLoad.SetTrigger ("close");
				} else {
						pkLoad.SetTrigger ("open");
				}
		}

		public JsonData buzhuaData;


		/// <summary>
		/// For each monster in the server update, adds an experience row only when experience or
		/// level went up, then always replaces the locally stored monster.
		/// </summary>
		public void updateMonExp (JsonData jd)
		{

				JhDataInfo.clearAllGm (monsterExpItemParent);
				//更新本地数据
				for (int i = 0; i < jd.Count; i++) {
			
						// Each id in jd must already be in UserInfoJH.userMonsters; the indexer
						// read throws otherwise.
						Monsters oldM = UserInfoJH.userMonsters [jd [i] ["id"].ToString ()];
						Monsters newMonm = JHDataTools.getMonster (jd [i]);
						if (newMonm.exp > oldM.exp || newMonm.level > oldM.level) {
								MonsterExtItemModel em = Instantiate (monsterExpItem);
								em.transform.SetParent (monsterExpItemParent, false);
								em.head.overrideSprite = JhUtils.getMonseterIcon (newMonm.mid);
								em.expSlider.maxValue = newMonm.needExp;
								em.expSlider.value = newMonm.exp;
								// The level-up marker stays visible only when the level actually
								// increased; rows that only gained experience hide it.
								if (newMonm.level <= oldM.level) {
										em.upLevelGm.SetActive (false);
								}
								em.lv.text = newMonm.level.ToString ();
								em.mName.text = newMonm.name;
						}
						UserInfoJH.userMonsters [jd [i] ["id"].ToString ()] = newMonm;
				}
		}

		/// <summary>
		/// Stored inputs of the first run, reused by ClosePk(false) to replay the battle.
		/// </summary>
		JsonData lostJd;
		string[] lostPkName;
		PkCloseHandle lostPl;
		int lostBgIndex;

		[HideInInspector]
		public bool isPking;

		AudioClip finishAudio;
	
		/// <summary>
		/// A second call while a battle is running is refused, and isPking stays set until ClosePk.
		/// </summary>
		public void startPK (JsonData jd, string[] PkNames, PkCloseHandle pl, int bgIndex = -1, int star = 0, AudioClip ac = null)
		{
				if (isPking) {
						UM.messageRect.showMessage ("战斗中，请勿多次操作");
						return;
				}
				isPking = true;
				if (ac == null) {
						finishAudio = UM.audioManager.bg_Default;
				} else {
						finishAudio = ac;
				}
				maoXianGuanQia = currentMaoXianLv + "";
				pkOvering = false;
				isTiaoGuo = false;
				// Below expedition level 21, or with no stage (-1), the skip button is hidden
				// except on a replay (0); from level 21 on it is always shown.
				if (UM.maoxianLevel < 21 || currentMaoXianLv == -1) {
						skipGm.SetActive (false);
						if (currentMaoXianLv == 0) {
								skipGm.SetActive (true);
						}
				} else {
						skipGm.SetActive (true);
				}
		
				// jd must contain "notMos"; the value "1" aborts before any scene change and frees
				// isPking again.
				string notMos = jd ["notMos"].ToString ();
				if (notMos == "1") {
						UM.messageRect.showMessage ("数据异常，战斗失败！");
						isPking = false;
						return;
			
				}
				// Out-of-range indexes are replaced by Random.Range(2, 6), which gives 2 to 5, so
				// the loaded prefab is cj1 to cj4; a given index n loads cj(n-1).
				if (bgIndex == -1 || bgIndex > 6) {
						bgIndex = UnityEngine.Random.Range (2, 6);
				}
				JhDataInfo.clearAllGm (bgView.transform);
				GameObject bgobj = (GameObject)GameObject.Instantiate (Resources.Load ("pkSences/cj" + (bgIndex - 1)));
				bgobj.transform.SetParent (bgView.transform, false);
				// Starts at 4 and drops by one at VIP 4, 8, 12 and 15; at VIP 12, for example, the
				// skip button appears after round 1.
				needHuihe = 4;
				if (AppGlobal.UM.vipLevel >= 4) {
						needHuihe--;
				}
				if (AppGlobal.UM.vipLevel >= 8) {
						needHuihe--;
				}
				if (AppGlobal.UM.vipLevel >= 12) {
						needHuihe--;
				}
				if (AppGlobal.UM.vipLevel >= 15) {
						needHuihe--;
				}
				lostPkName = PkNames;
				lostPl = pl;
				lostBgIndex = bgIndex;
		
				//处理时间状态的战斗
		
				int dayState = JHJsonUtils.optionInt (jd, "dayState");
				if (dayState == 1) {
						//晚上战斗
						dayStateImg.overrideSprite = nightSp;
						dayStateDes.text = "当前战斗时间: <color=#ED47FFFF>晚上(伤害-20%)</color>\n说明：\n1.整点是单数的时候为晚上，双数为白天\n2.所有生物在晚上都会减低20%伤害结果";
				} else {
						dayStateImg.overrideSprite = daySp;
						dayStateDes.text = "当前战斗时间: <color=yellow>白天</color>\n说明：\n1.整点是单数的时候为晚上，双数为白天\n2.所有生物在晚上都会减低20%伤害结果";
				}
		
				starGrade = star;
				UM.playBackMusic (UM.audioManager.bg_pk, 0.5f);
		
				// Only the given callback is kept; any earlier subscribers to pkClose are dropped.
				pkClose = null;
				pkClose = pl;
				Time.timeScale = 1f;
		
				isGoPkAnim = true;
				pkStop = false;
		
				nameTxts [0].Find ("left").GetComponent<Text> ().text = PkNames [0];
				nameTxts [0].Find ("left2").GetComponent<Text> ().text = jd ["zhenFa1"].ToString ();
				nameTxts [1].Find ("left").GetComponent<Text> ().text = PkNames [1];
				nameTxts [1].Find ("left2").GetComponent<Text> ().text = jd ["zhenFa2"].ToString ();

				huihe = 1;
				huiheTxt.text = "第 " + huihe + " 回合";
				UM.pingBi.SetActive(true);
				setPkLoad (true);
				// On a replay the stored jd is already the one passed in, and the capture data
				// stays null after the first pkOver.
				if (!isMv) {
						buzhuaData = JHJsonUtils.optionJson (jd, "buzhuo");
						lostJd = jd;
				}
				StartCoroutine (loadResource (jd));
				if(currentMaoXianLv >= 25){
					gongLvBt.SetActive(true);
				}else{
					gongLvBt.SetActive(false);
				}
		}

		/// <summary>
		/// Coroutine started by startPK: it waits for the loading animation, then builds the scene
		/// and starts the playback. Its waits use scaled time, and startPK has just set the scale
		/// to 1.
		/// </summary>
		public IEnumerator loadResource (JsonData jd)
		{
				
				yield return new WaitForSeconds (1.165f);
				pkView.SetActive (true);
				init ();
		
		
		
				// The first run records each monster's pkPostion by its index; a replay writes the
				// recorded value back into jd before placing the monster.
				JsonData guaiWuInfo = jd ["guaiWuInfo"];
				for (int i = 0; i < guaiWuInfo.Count; i++) {
						//记录位置
						if (!isMv) {
								oldPoList [i] = guaiWuInfo [i] ["pkPostion"].ToString ();
						} else {
								guaiWuInfo [i] ["pkPostion"] = oldPoList [i];
						}		
						addMonsToSence (guaiWuInfo [i]);
				}
				shengliWoWPlayer = jd ["shengli"].ToString ();
				pkLogo = jd ["pkLogo"];
				huiHeOverInfo = jd ["huiHeOverInfo"];
				

		
				//初始化一些特效与BUFFER的资源
				MC.tempEffectRes.Add ("jh", Resources.Load<PkEffect> ("share/jh"));
				MC.tempEffectRes.Add ("namalAttick", Resources.Load<PkEffect> ("share/namalAttick"));
				MC.tempEffectRes.Add ("guiJi", Resources.Load<PkEffect> ("share/guiJi"));
				MC.tempEffectRes.Add ("beiDong", Resources.Load<PkEffect> ("share/beiDong"));
				
				MC.tempEffectRes.Add ("qiTiao", Resources.Load<PkEffect> ("share/qiTiao"));
				MC.tempEffectRes.Add ("reXue", Resources.Load<PkEffect> ("share/reXue"));
				MC.tempEffectRes.Add ("lengJing", Resources.Load<PkEffect> ("share/lengJing"));
				MC.tempEffectRes.Add ("XuLiEffect", Resources.Load<PkEffect> ("share/XuLiEffect"));
				MC.tempEffectRes.Add ("weiYi", Resources.Load<PkEffect> ("share/weiYi"));
				MC.tempEffectRes.Add ("weiYi2", Resources.Load<PkEffect> ("share/weiYi2"));

				JsonData effResArrs = jd ["effResArrs"];
				for (int i = 0; i < effResArrs.Count; i++) {
						// Skill effects come from jd["effResArrs"]; names already loaded are
						// skipped, and missing prefabs are logged and left out.
						if (!MC.tempEffectRes.ContainsKey (effResArrs [i].ToString ())) {
								PkEffect pkeff = Resources.Load<PkEffect> ("Skills/" + effResArrs [i].ToString ());
								if (pkeff != null) {
										MC.tempEffectRes.Add (effResArrs [i].ToString (), pkeff);
								} else {
										Debug.LogError ("特效不存在：" + effResArrs [i].ToString ());
								}
						}
				}
		
				yield return new WaitForSeconds (0.01f);
		
				JsonData tempBuffRes = jd ["buffResArrs"];
				for (int i = 0; i < tempBuffRes.Count; i++) {
						if (!MC.tempBuffRes.ContainsKey (tempBuffRes [i].ToString ())) {
								MC.tempBuffRes.Add (tempBuffRes [i].ToString (), Resources.Load<GameObject> ("buff/" + tempBuffRes [i].ToString ()));
						}
				}
		
				// Every non-null buff prefab is instantiated once at (1000, 1000, 1000) and
				// destroyed after 1 s; null entries are only logged.
				foreach (GameObject o in MC.tempBuffRes.Values) {
						if (o == null) {
								Debug.LogWarning ("bufferror");
				
						} else {
								GameObject temObj = (GameObject)Instantiate (o);
								temObj.transform.transform.localPosition = new Vector3 (1000f, 1000f, 1000f);
								Destroy (temObj, 1f);
				
						}
				}

				yield return  new WaitForSeconds (0.01f);

				setPkLoad (false);

				yield return new WaitForSeconds (1f);

				// A battle that contains "jianglin" entries plays them first, and goJianglin
				// starts round 1 afterwards; otherwise round 1 starts from action 0 after 0.8 s.
				if (((IDictionary)jd).Contains ("jianglin")) {
						yield return new WaitForSeconds (0.8f);
						jianglinData = jd ["jianglin"];
						goJianglin ();
				} else {
						gjjc = 0;
						StartCoroutine (waitGoPkForT (0.8f));
				}

				yield return new WaitForSeconds (0.8f);

				pkLoad.gameObject.SetActive (false);
				UM.pingBi.SetActive (false);

				// Applies the saved speed only after loading is done; the label uses the same
				// ft*2-1 mapping as jiaSu, so 1.5 shows ×2.
				float jiaSu = PlayerPrefs.GetFloat ("jiasdu", 1.5f);
				if (AppGlobal.UM.maoxianLevel < 9) {
						jiaSu = 1.5f;
				}
				Time.timeScale = jiaSu;
				jiaSuTxt.text = "×" + (jiaSu * 2f - 1f);

				yield return new WaitForSeconds (0.2f);

				// Moves the chat object into the battle view for players above level 9; pkOver
				// restores it with the same condition.
				if (UM.maoxianLevel > 9) {
						tempChatParent = charsGm.parent;
						charsGm.SetParent (pkView.transform);
				}

		}
	
		/// <summary>
		/// Fills one slot from one monster entry: p "2" means the right side and anything else the
		/// left; pkPostion is 1-based and indexes the MoveControl arrays at pkPostion-1.
		/// </summary>
		public void addMonsToSence (JsonData guaiWuInfo)
		{
				string mid = guaiWuInfo ["mid"].ToString ();
				string wuQi;
				// Entries without a "wuQi" field get the default weapon key "zhuang".
				if (JHJsonUtils.optionJson (guaiWuInfo, "wuQi") == null) {
						wuQi = "zhuang";
				} else {
						wuQi = guaiWuInfo ["wuQi"].ToString ();
				}
				string zhongzu = guaiWuInfo ["zhongzu"].ToString ();
				int pkPostion = int.Parse (guaiWuInfo ["pkPostion"].ToString ());
				string p = guaiWuInfo ["p"].ToString ();
						
				Image spPker = null;
				Slider sld2 = null;
				Slider sld3 = null;
				RectTransform shadow = null;
				Sequence leftAdle;
				if (p != "2") {
						MC.LeftsWuQi [pkPostion - 1] = wuQi;
						spPker = MC.lefts [pkPostion - 1];
						sld2 = MC.leftXueTiaos [pkPostion - 1];
						sld3 = MC.leftMoTiaos [pkPostion - 1];
						monsterLeftList [pkPostion] = guaiWuInfo;
						leftAdle = MC.leftAdleList [pkPostion - 1];
						shadow = (RectTransform)MC.leftParent.GetChild(pkPostion - 1).Find("Shadow");
				} else {
						MC.RightsWuQi [pkPostion - 1] = wuQi;
						monsterRightList [pkPostion] = guaiWuInfo;
						spPker = MC.rights [pkPostion - 1];
						sld2 = MC.rightXueTiaos [pkPostion - 1];
						sld3 = MC.rightMoTiaos [pkPostion - 1];
						leftAdle = MC.rightAdleList [pkPostion - 1];
						shadow = (RectTransform)MC.rightParent.GetChild(pkPostion - 1).Find("Shadow");
				}

				leftAdle.Play ();
				
						
				spPker.gameObject.SetActive (true);
		
				Sprite sp = JhUtils.getMonseterModel (mid);
				MC.lostModles [spPker] = mid;
				spPker.overrideSprite = sp;
				spPker.SetNativeSize ();
				// The model is drawn at 90% of the sprite's native size; the shadow below is 70%
				// of that width, 23 high, and flipped vertically.
				spPker.rectTransform.sizeDelta = new Vector2 (spPker.rectTransform.sizeDelta.x * 0.9f, spPker.rectTransform.sizeDelta.y * 0.9f);
				
				//clear Buffer
				BuffModel bfm = spPker.GetComponent<BuffModel> ();
				// Buffs left in this slot from an earlier battle or replay are released before the
				// slot is reused.
				foreach (BuffData bd in bfm.buffs.Values) {
						bd.deleteRes ();
				}
				bfm.buffs.Clear ();

				shadow.gameObject.SetActive (true);
				shadow.sizeDelta = new Vector2 (spPker.rectTransform.sizeDelta.x * .7f, 23f);
				shadow.localScale = new Vector3 (1f, -1f, 1f);
				shadow.GetComponent<Image> ().color = new Color (0f, 0f, 0f, 0.7058824f);

				if (guaiWuInfo ["isBY"].ToString () == "1") {
						JhDataInfo.setByColor (guaiWuInfo ["byColor"].ToString (), spPker);
				} else {
						spPker.material = null;
				}
		

				sld2.gameObject.SetActive (true);
				sld3.gameObject.SetActive (true);
				shadow.gameObject.SetActive (true);
				spPker.transform.Find ("LineBg").gameObject.SetActive (true);

				// The health bar runs from 0 to CSshengming and shows shengming; the mana bar does
				// the same with CSmofa and mofa.
				sld2.maxValue = int.Parse (guaiWuInfo ["CSshengming"].ToString ());
				sld2.value = int.Parse (guaiWuInfo ["shengming"].ToString ());
				sld2.transform.Find ("jh").GetChild (0).GetComponent<Text> ().text = guaiWuInfo ["jh"].ToString ();
						
				sld3.maxValue = int.Parse (guaiWuInfo ["CSmofa"].ToString ());
				sld3.value = int.Parse (guaiWuInfo ["mofa"].ToString ());
				PKNameIcon icon = sld3.transform.parent.Find ("info").GetComponent<PKNameIcon> ();
				icon.icon.overrideSprite = Resources.Load<Sprite> ("zhongzu/" + JhDataInfo.getZhongzu (zhongzu));
				icon.nameTxt.text = guaiWuInfo ["name"].ToString ();
		}

		/// <summary>
		/// Shows one arriving monster's skills in order, 0.8 s apart.
		/// </summary>
		IEnumerator goJianglin (JsonData skData, int pkPostion, bool isLeft)
		{
				for (int i = 0; i < skData.Count; i++) {
						MC.showJiangLin (pkPostion, skData [i], isLeft);
						yield return new WaitForSeconds (0.8f);
				}
		}

		JsonData jianglinData;
	
		//降临
		public void goJianglin ()
		{
				// Starts one coroutine per arrival entry, all running at once, and ends after the
				// longest skill list; lists of 2 and 3 skills, for example, give 3 × 0.8 = 2.4 s.
				int ms = 0;
				for (int i = 0; i < jianglinData.Count; i++) {
						int pkPostion = int.Parse (jianglinData [i] ["pkPostion"].ToString ());
						bool isLeft = true;
						if (jianglinData [i] ["p"].ToString () == "2") {
								isLeft = false;
						}
						StartCoroutine (goJianglin (jianglinData [i] ["sk"], pkPostion, isLeft));
						if (ms < jianglinData [i] ["sk"].Count) {
								ms = jianglinData [i] ["sk"].Count;
						}
			
				}
				StartCoroutine (jianglinOverForTime (ms * 0.8f));
		}

		public bool pkStop = false;
	
		/// <summary>
		/// After the arrivals, round 1 starts from its first action.
		/// </summary>
		IEnumerator jianglinOverForTime (float t)
		{
				yield return new WaitForSeconds (t);
				//允许走流程
				huihe = 1;
				gjjc = 0;
				animOver ();
		}

		public bool isGoPkAnim = true;

		public void goPking (float huiheTime, JsonData bgjData, bool isPlayer2, JsonData gjData, int gjP)
		{
				MC.startAttack (huiheTime, gjP, gjData, bgjData, isPlayer2);
		}

		//回合中的
		IEnumerator onHuiHeStartSk (JsonData gjData, JsonData huiheSkArrs, bool isPlayer2, int gongji)
		{
				// Resolves the acting monster's model and bars on the side given by isPlayer2;
				// gongji is a 1-based slot.
				RectTransform img = null;
				Slider gjLan;
				Slider gjXue;
		
				if (!isPlayer2) {//玩家·1
						img = MC.lefts [gongji - 1].rectTransform;
						gjLan = MC.leftMoTiaos [gongji - 1];
						gjXue = MC.leftXueTiaos [gongji - 1];
				} else {//玩家·2
						gjLan = MC.rightMoTiaos [gongji - 1];
						img = MC.rights [gongji - 1].rectTransform;
						gjXue = MC.rightXueTiaos [gongji - 1];
				}
		
				MC.BeiDongEffect (img);
				// Waits one frame after starting the passive effect before showing the skill
				// names.
				yield return 0;

				for (int i = 0; i < huiheSkArrs.Count; i++) {
						// Skill names are staggered 0.8 s apart, which matches the huiheTime that
						// animOver waits before moving on.
						StartCoroutine (MC.showSkNameTool (i * 0.8f, img.position, huiheSkArrs [i] ["name"].ToString (), huiheSkArrs [i] ["id"].ToString ()));
						
						if (huiheSkArrs [i] ["action"].ToString () == "jinghua") {
								//净化
								JsonData cldrArr = JHJsonUtils.optionJson (huiheSkArrs [i], "clrearBuffName");
								if (cldrArr == null) {
										continue;
								}
								BuffModel bfm = img.GetComponent<BuffModel> ();
								for (int j = 0; j < cldrArr.Count; j++) {
										//净化
										if (!bfm.buffs.ContainsKey (cldrArr [j].ToString ())) {
												UnityEngine.Debug.LogError (cldrArr [j].ToString ());
												AppGlobal.UM.messageRect.showMessage ("游戏错误请截图联系客服:" + cldrArr [j].ToString ());
										} else {
												BuffData data = bfm.buffs [cldrArr [j].ToString ()];
												bfm.buffs.Remove (cldrArr [j].ToString ());
												data.deleteRes ();
										}
								}
						}
			
						if (huiheSkArrs [i] ["action"].ToString () == "zengyi") {
								//增益
								if (huiheSkArrs [i] ["shziduan"].ToString () == "mofa") {
										int zye = JHJsonUtils.optionInt (huiheSkArrs [i], "zengyiVal");
										gjLan.value += zye;
								}
				
								if (huiheSkArrs [i] ["shziduan"].ToString () == "shengming") {
										int sheng = JHJsonUtils.optionInt (huiheSkArrs [i], "zengyiVal");
										// A health gain goes through showShanghai with the target
										// value, the current bar value plus the gain.
										MC.showShanghai (isPlayer2, sheng.ToString (), img, gjXue, (int)gjXue.value + sheng, false, false, i, true);
								}
						}

				}

		}

		/// <summary>
		/// Steps the playback forward by one action. It is called from MoveControl's event, from
		/// waitGoPkForT, from jianglinOverForTime, from ieHuiHeOver, and from closeMosInfoGm when
		/// resuming.
		/// </summary>
		public void animOver ()
		{
				if (isTiaoGuo) {
						pkOver ();
						return;
				}
				if (!isGoPkAnim) {
					pkStop = true;
						return;
				}
				// pkLogo holds one entry per round, so with 3 rounds the battle ends when huihe
				// reaches 4, through a 1 s Invoke.
				if (huihe >= (pkLogo.Count + 1)) {
						Invoke ("pkOver", 1.0f);
						return;
				}
				if (huihe > needHuihe) {
						skipGm.SetActive (true);
				}
				// Actions of the current round remain; once gjjc reaches the round's count, the
				// end of the round runs.
				if (gjjc < pkLogo [huihe + ""].Count) {
						JsonData dataObj = pkLogo [huihe + ""] [gjjc];
						string canAttact = dataObj ["canAttact"].ToString ();
						bool isPlayer2 = false;
						//玩家2打玩家1
						if (dataObj ["p"].ToString () == "2") {
								isPlayer2 = true;
						}
						int gongji = int.Parse (dataObj ["gjP"].ToString ());
						//是否回合开始时释放技能
						JsonData huiheSkArrs = dataObj ["huiHeSills"];
						
						// Start-of-round skills take 0.8 s each; this delay is passed on so the
						// action waits for them.
						float huiheTime = (huiheSkArrs.Count) * 0.8f;
				
						if (huiheSkArrs.Count > 0) {
								StartCoroutine (onHuiHeStartSk (dataObj, huiheSkArrs, isPlayer2, gongji));
						}
		
						//此时间段内不可攻击，直接继续浏览下一个
						if (canAttact != "1") {
								gjjc++;
								StartCoroutine (waitGoPkForT (huiheTime));
								return;
						}
		
						//可攻击
						string action = dataObj ["action"].ToString ();
						int isChangeGuai = JHJsonUtils.optionInt (dataObj, "isjh");
						// The index advances before the animation starts; the animation's
						// completion event then calls animOver for the next action.
						gjjc++;
						if (action == "zhaohuan") {
								//如果是换怪
								if (isChangeGuai != 0) {
										StartCoroutine (MC.changeGw (huiheTime, gongji, isChangeGuai, null, isPlayer2, dataObj, true));
								} else {
										StartCoroutine (MC.zhaohuanSkilss (huiheTime, gongji, isPlayer2, dataObj));
								}
						} else {
								JsonData bgjData = JHJsonUtils.optionJson (dataObj, "bgjData");


								// An attack with no bgjData ends the battle immediately.
								if (bgjData == null) {
										pkOver ();
										return;
								}
								if (isChangeGuai != 0) {
										StartCoroutine (MC.changeGw (huiheTime, gongji, isChangeGuai, bgjData, isPlayer2, dataObj, false));
								} else {
										goPking (huiheTime, bgjData, isPlayer2, dataObj, gongji);
								}
						}
				} else {
						//wanChengHuiHe
						StartCoroutine (ieHuiHeOver ());
				}
		}

		IEnumerator noSyinShowSkills (JsonData skills,Vector3 ver3)
		{
						for (int i = 0; i < skills.Count; i++) {
								Debug.Log (skills.ToJson ());
								MC.showSkilName (skills [i] ["skName"].ToString (), skills [i] ["skId"].ToString (), ver3);
								yield return new WaitForSeconds (0.8f);	
						}
		}

		/// <summary>
		/// Applies the end of round huihe and then starts the next round. The data for this round
		/// is optional; without it, only the buff expiry runs.
		/// </summary>
		IEnumerator ieHuiHeOver ()
		{ 
				
				JsonData huiHeData = JHJsonUtils.optionJson (huiHeOverInfo, huihe + "");
				
				if (huiHeData != null) {
						JsonData huiHeSkillInfo = huiHeData ["huiHeSkillInfo"];
		//完成回刨
						int maxCt = 0;
						for (int i = 0; i < huiHeSkillInfo.Count; i++) {
								if (huiHeSkillInfo [i] ["sk"].Count > maxCt) {
										maxCt = huiHeSkillInfo [i] ["sk"].Count;
								}

								if (huiHeSkillInfo [i] ["p"].ToString () == "1") {
									StartCoroutine (noSyinShowSkills (huiHeSkillInfo [i] ["sk"],MC.lefts [int.Parse (huiHeSkillInfo [i] ["pkPostion"].ToString ()) - 1].transform.position));
								} else {
									StartCoroutine (noSyinShowSkills (huiHeSkillInfo [i] ["sk"],MC.rights [int.Parse (huiHeSkillInfo [i] ["pkPostion"].ToString ()) - 1].transform.position));
								}
								
						}

						// Waits for the longest list of end-of-round skill names, at 0.8 s each,
						// before changing buffs.
						yield return new WaitForSeconds (0.8f * maxCt);
						JsonData needDeleteBf = huiHeOverInfo [huihe + ""] ["needDeleteBf"];
			
						for (int i = 0; i < needDeleteBf.Count; i++) {
								int pkP = int.Parse (needDeleteBf [i] ["pkPostion"].ToString ()) - 1;
								Debug.Log (MC.lefts.Count + "");

								//举例界限
								if (pkP >= MC.lefts.Count || pkP >= MC.rights.Count) {
										AppGlobal.UM.messageRect.showMessage ("BUFF错误...2:" + pkP);
										UnityEngine.Debug.LogError ("BUFF错误...2:" + pkP);
								} else {
										Dictionary<string,BuffData> buffList;
										
										if (needDeleteBf [i] ["p"].ToString () == "1") {
												buffList = MC.lefts [pkP].GetComponent<BuffModel> ().buffs;
										} else {
												buffList = MC.rights [pkP].GetComponent<BuffModel> ().buffs;
										}
										string bfName = needDeleteBf [i] ["bfName"].ToString ();
										if (!buffList.ContainsKey (bfName)) {
												AppGlobal.UM.messageRect.showMessage ("BUFF错误..3：" + bfName);
												
												UnityEngine.Debug.LogError ("BUFF错误..3:" + bfName);
										} else {
												// Buffs listed for deletion have their counter set
												// to 1 instead of being removed at once.
												buffList [bfName].bfCcount = 1;
										}
								}
						}
			
						JsonData duArr = huiHeOverInfo [huihe + ""] ["duArr"];
						for (int i = 0; i < duArr.Count; i++) {
								zhongdu (duArr [i]);
						}
			
				}

				//去掉END
				for (int i = 0; i < 9; i++) {
						
						Dictionary<string,BuffData> bfms = MC.lefts [i].GetComponent<BuffModel> ().buffs;
						List<string> removeL = new List<string> ();
						List<string> removeL2 = new List<string> ();
						foreach (BuffData bd in bfms.Values) {
								if (bd.checkBuff ()) {
										removeL.Add (bd.buffName);
								}
						}
						for (int j = 0; j < removeL.Count; j++) {
								bfms.Remove (removeL [j]);
						}
			
						bfms = MC.rights [i].GetComponent<BuffModel> ().buffs;
						foreach (BuffData bd in bfms.Values) {
								if (bd.checkBuff ()) {
										removeL2.Add (bd.buffName);
								}
						}
						for (int j = 0; j < removeL2.Count; j++) {
								bfms.Remove (removeL2 [j]);
						}
				}
			
				// Opens the next round: resets the action index, pops the round label from scale
				// 3, and after 1 s calls animOver, which ends the battle if no rounds remain.
				huihe++;
				gjjc = 0;
				huiheTxt.text = "第 " + huihe + " 回合";
				huiheTxt.transform.DOScale (3f, 1f).From ();
				yield return new WaitForSeconds (1.0f);
				animOver ();

		
		}

		/// <summary>
		/// Waits the given scaled time, then advances the playback by one step.
		/// </summary>
		public IEnumerator waitGoPkForT (float waitT = 0.6f)
		{
				yield return new WaitForSeconds (waitT);
				animOver ();
		}
	
		/// <summary>
		/// Applies a list of end-of-round health and mana changes; p 1 means the left side and
		/// anything else the right.
		/// </summary>
		public void zhongdu (JsonData huiHeOver)
		{
				if (huiHeOver != null && huiHeOver.Count > 0) {
						for (int k = 0; k < huiHeOver.Count; k++) {
								JsonData d = huiHeOver [k];
								int pkPostion = int.Parse (d ["pkPostion"].ToString ());
								int p = int.Parse (d ["p"].ToString ());
				
								int shengming = int.Parse (d ["shengming"].ToString ());
								int mofa = int.Parse (d ["mofa"].ToString ());
				
								string shanghai = d ["sh"].ToString ();
				
								int isZhaoHuan = JHJsonUtils.optionInt (d, "isZhaoHuan");

								Image gmImg;
								Slider slixtao;
								Slider slimofa;
								bool isRight = false;
								if (p == 1) {
										slixtao = MC.leftXueTiaos [pkPostion - 1];
										slimofa = MC.leftMoTiaos [pkPostion - 1];
										gmImg = MC.lefts [pkPostion - 1];
								} else {
										isRight = true;
										slixtao = MC.rightXueTiaos [pkPostion - 1];
										slimofa = MC.rightMoTiaos [pkPostion - 1];
										gmImg = MC.rights [pkPostion - 1];
								}
								// Mana is set directly; health changes are shown through
								// showShanghai with staggered delays of k × 0.2 s.
								slimofa.value = mofa;
								if (d ["act"].ToString () == "zhongdu") {
										//中毒
										MC.showShanghai (isRight, shanghai, gmImg.rectTransform, slixtao, shengming, false, true, k * 0.2f, false, false, 0f, true);
										// Only poison entries can kill here: health below 1 starts
										// the death handling for that slot.
										if (shengming < 1) {
												MC.setDeath (slixtao, slimofa, gmImg, isZhaoHuan, 0.5f, pkPostion, isRight);
										}
				
								} else {
										MC.showShanghai (isRight, shanghai, gmImg.rectTransform, slixtao, shengming, false, false, k * 0.2f, false);
								}
				
						}
			
				}
			
		}


		
		/// <summary>
		/// Opens the strategy dialog for the current stage inside the battle view.
		/// </summary>
		public void openGongLv(){
			MaoXianGongLv mxgl = Resources.Load<MaoXianGongLv>("dialog/maoXianGongLv");

			MaoXianGongLv obj = (MaoXianGongLv)GameObject.Instantiate(mxgl);
			obj.transform.SetParent(pkView.transform,false);
			obj.openGl(currentMaoXianLv + "");
		}
}
