/*
 * Drives the arena screen. Awake maps five opponent slots from `tiaoZhanParent` and starts a
 * looping "breathing" tween on each head; OnEnable and OnDisable resume and pause those tweens.
 * `jingJiClick` checks the adventure level, then `loadPaiMing` fetches the rankings.
 * `hu_resultHandler` fills the slots and wires each head to `goPK`, and can also run a one-time
 * guide. `goPK_resultHandler` handles a stale ranking by reloading, or on success lowers the
 * challenge count and starts the battle through `PC`, whose end callback reloads the rankings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class JinJiChang : MonoBehaviour {
    /// <summary>
    /// Five slots; index 0 is the last child of `tiaoZhanParent`, so slot order is reversed against
    /// the hierarchy.
    /// </summary>
    private JinjiModel[] Direns;
    public Transform tiaoZhanParent;//挑战对手的父节点
    public AudioClip audioJingjiChang;//竞技场播放的音乐
    public UIUtilManager UM;          //主面板
    public PKControl PC;              //战斗
    public GameObject isFirstGM;      //第一名的标记
    public Text nickName;             //角色名字
    /// <summary>
    /// Taken from the server's `pkCount`, then decremented locally after each successful challenge.
    /// </summary>
    private int TzCount;              //挑战次数
    public bool haveYinDao;           //是否有新手引导
    public Text pkCount;              //还有几次pk的机会：
    public Text paiMingTxt;           //排名：
    /// <summary>
    /// One looping sequence per slot, paused in OnDisable and resumed in OnEnable.
    /// </summary>
    private List<Sequence> seqss = new List<Sequence> ();
    /// <summary>
    /// Set when a head is clicked and read in `goPK_resultHandler` to label the opponent in the
    /// battle.
    /// </summary>
    private string direnNickName = string.Empty;
    void Awake(){
        Direns = new JinjiModel[5];
        for (int i = 0; i < 5; i++) {
            // Child 0 goes to `Direns[4]` and child 4 to `Direns[0]`; `tiaoZhanParent` needs at
            // least five children, each with a `JinjiModel`.
            Direns[4-i] = tiaoZhanParent.GetChild (i).GetComponent<JinjiModel> ();
            Direns[4-i].gameObject.SetActive (false);
            animAdle ((Direns [4- i].headBt.image).rectTransform);
        }
    }

    public void openShop(){
        JiFenShop F = Resources.Load<JiFenShop>("dialog/jiFenShop");
        // Each call loads and instantiates a new shop; it is parented with worldPositionStays
        // false, so it keeps its own local layout.
        JiFenShop ff = Instantiate (F);
        ff.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
        ff.initShop ();
    }

    public void animAdle(RectTransform img){
        Sequence seq = DOTween.Sequence ();
        // A random duration between 0.3 and 0.8 s per slot puts the heads out of step; with dt 0.5
        // one squash-and-return cycle lasts 1 s.
        float dt = Random.Range (0.3f,0.8f);
        Tweener t = img.DOScale(new Vector3(1,0.98f,1),dt);
        seq.Append (t);

        t = img.DOScale(new Vector3(1,1,1),dt);
        seq.Append (t);

        // -1 loops the sequence forever; it is only paused, never killed, here.
        seq.SetLoops(-1);
        seq.Insert (1, null);
        seqss.Add (seq);
    }

    void OnDisable(){
        // Restores the default background music when the arena is hidden, undoing the arena music
        // started in `jingJiClick`.
        UM.playBackMusic (UM.audioManager.bg_Default,0.5f);
        for (int i = 0; i < seqss.Count; i++) {
            seqss [i].Pause ();
        }
    }

    public void jingJiClick(GameObject jingJiObj){
        // The arena opens once `maoxianLevel` reaches 25, so 24 is rejected and 25 passes.
        if (UM.maoxianLevel < 25) {
            UM.messageRect.showMessage ("冒险通过25关后开启竞技场！");
            return;
        }
        UM.showGmScritp.showGM (jingJiObj);
        nickName.text = UM.nickName.text;
        UM.playBackMusic (audioJingjiChang,0.5f);
        UM.loding.showLoding ();
        loadPaiMing ();
    }

    //竞技场，跨服战，蘑菇战
    public void moGuAndJingJiClick(int typeIndex){
        // Index 0 opens the mushroom battle at food-chain level 26 or more; any other index opens
        // cross-server battle at 45 or more, under the arena node. Both levels are parsed from the
        // level label's text.
        if (typeIndex == 0) {
            if (int.Parse (AppGlobal.UM.level.text) < 26) {
                UM.messageRect.showMessage ("食物链到达26后开启蘑菇公平战！");
            } else {
                UM.setParent(GameObject.Find("Window/dialog").transform);
                UM.instenceGm ("dialog/moguzhan");
            }
        } else {
            if (int.Parse (AppGlobal.UM.level.text) < 45) {
                UM.messageRect.showMessage ("食物链到达45后开启跨服战！");
            } else {
                UM.setParent(GameObject.Find("Window/dialog/jingjichang").transform);
                UM.instenceGm ("dialog/kuaFuZhan");
            }
        }
    }

    void OnEnable(){
        for (int i = 0; i < seqss.Count; i++) {
            seqss [i].Play ();
        }
        UM.showGmScritp.showGM (this.gameObject);
    }

    private void loadPaiMing(){
        UM.loding.showLoding ();
        HttpUtil hu = new HttpUtil ();
        WWWForm f = new WWWForm ();
        hu.resultHandler += hu_resultHandler;
        hu.post (AppGlobal.SERVER_IP + ServerAction.getJinJiChangInfo, f, false);
    }

    void hu_resultHandler(WWW www,JsonData jd){
        UM.loding.closeLoding ();
        if (www.error != null) {
            UM.messageRect.showMessage ("服务器连接失败,请检查网络");
            // On a network error or an empty reply, the arena panel itself is hidden through the
            // animated deactivation.
            UM.setActiveForAnim (this.gameObject,false, 0, true, true);
            return;
        }
        if (jd == null) {
            Debug.Log ("json空的");
            UM.setActiveForAnim (this.gameObject, false, 0, true, true);
            return;
        }
        JsonData ds = jd ["data"];
        for (int i = 0; i < Direns.Length; i++) {
            // All slots are hidden first, so only opponents present in this reply become visible.
            Direns [i].gameObject.SetActive (false);
        }
        TzCount = int.Parse(jd ["pkCount"].ToString());
        pkCount.text = "本日剩余挑战次数：" + TzCount;
        paiMingTxt.text = jd["paiMin"].ToString ();

        // Rank is compared as the string "1" to show the first-place marker.
        if (jd ["paiMin"].ToString () == "1") {
            isFirstGM.SetActive (true);
        } else {
            isFirstGM.SetActive (false);
        }
        if (ds == null) {
            return;
        }
        for (int i = 0; i < ds.Count; i++) {
            // Old listeners are removed so repeated loads do not stack several `goPK` calls on one
            // click.
            Direns [i].headBt.onClick.RemoveAllListeners ();
            string bid = ds [i] ["uid"].ToString ();
            string gid = "0";
            // `headGid` is split on '&'. The first part picks the head sprite and the second a
            // color; with no second part, or a second part of "0", the material is cleared.
            string[] gs = ds [i] ["headGid"].ToString ().Split ('&');
            if (gs.Length > 1) {
                gid = gs [1];
            }
            Direns [i].headBt.image.overrideSprite = JhUtils.getMonseterModel (gs[0]);
            if (gid != "0") {
                JhDataInfo.setByColor (gid, Direns [i].headBt.image);
            } else {
                Direns [i].headBt.image.material = null;
            }
            Direns [i].headBt.image.SetNativeSize ();
            string tempNickName = ds [i] ["nickName"].ToString ();
            Direns [i].nameTxt.text = tempNickName;
            Direns [i].shiWuLian.text = ds [i] ["level"].ToString ();
            string pm = ds [i] ["paiMin"].ToString ();
            Direns [i].paiMing.text = "<size=30>排名:</size>" + pm;
            // The fifth slot is always labelled as a challenge above the player's rank.
            if (i == 4) {
                Direns[i].paiMing.text += "(越级)";
            }
            Direns [i].gameObject.SetActive (true);
            // `bid`, `pm` and `tempNickName` are locals of this iteration, so each button sends
            // its own opponent.
            Direns[i].headBt.onClick.AddListener (delegate {
                direnNickName = tempNickName;
                goPK(bid,pm);
            });
        }
        // Runs only when opponents exist, `maoxianLevel` is exactly 40 and `haveYinDao` is set;
        // the flag is cleared first so the guide runs once per instance.
        if (ds.Count > 0 && UM.maoxianLevel == 40 && haveYinDao) {
            haveYinDao = false;
            List<TalkContentModel> tc = new List<TalkContentModel> ();
            tc.Add (new TalkContentModel { nickName = "洛怡", content = "在竞技场你可以挑战其他玩家的阵容，挑战胜利会有大量经验和魔票奖励，失败也有部分经验和金币", headId = "145", isLeft = false });
            tc.Add (new TalkContentModel { nickName = "洛怡", content = "每日<color=yellow>21点</color>结算排名，发放奖励。排名越前奖励越丰厚", headId = "145", isLeft = false });
            tc.Add (new TalkContentModel { nickName = "洛怡", content = "接下来我们挑战一下其他支配者", headId = "145", isLeft = false });
            AppGlobal.UM.TK.startTk (tc, delegate {
                UnityEngine.Events.UnityAction evs = null;
                // `evs` refers to itself so the guide can remove this handler once the first
                // opponent's head is clicked.
                evs = delegate {
                    AppGlobal.UM.newPlayerGuide.clearClick (evs, false);
                };
                AppGlobal.UM.newPlayerGuide.addEvent2 (Direns [0].headBt, evs, 0.13f);
            });
        }
    }

    private void goPK(string bid,string pm){
        PC.currentMaoXianLv = -1;
        UM.loding.showLoding ();
        HttpUtil hu = new HttpUtil ();
        WWWForm f = new WWWForm ();
        // The opponent id and the rank shown when clicking are both sent encrypted with
        // `AppGlobal.MMKey`.
        f.AddField ("bid", JHCodeUtil.Encrypt (bid,AppGlobal.MMKey));
        f.AddField ("oldPm", JHCodeUtil.Encrypt (pm, AppGlobal.MMKey));
        hu.resultHandler += goPK_resultHandler;
        hu.post (AppGlobal.SERVER_IP + ServerAction.jinJiChangPk, f, false);
    }

    void goPK_resultHandler(WWW www,JsonData jd){
        UM.loding.closeLoding ();
        if (www.error != null) {
            UM.messageRect.showMessage ("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log ("json空的");
            return;
        }

        // State "2" is checked before the generic failure case; it reloads the rankings so the
        // slots are rebuilt from fresh data.
        if (jd ["state"].ToString () == "2") {
            loadPaiMing ();
            UM.messageRect.showMessage (jd ["msg"].ToString ());
            return;
        }

        //挑战失败
        if (jd ["state"].ToString () != "1") {
            UM.messageRect.showMessage (jd ["msg"].ToString ());
            return;
        }

        // `pingBi` stays active for one second, then `IeShowPaiMing` turns it off.
        UM.pingBi.SetActive (true);

        // 挑战次数
        TzCount--;
        // The count never shows a negative value, even when it was already 0.
        if (TzCount < 0) {
            TzCount = 0;
        }
        pkCount.text = "本日剩余挑战次数：" + TzCount;
        // Index 0 is the player and index 1 the opponent, in the order passed to `startPK`.
        string[] nickNames = new string[2];
        nickNames [0] = UM.nickName.text;
        nickNames [1] = direnNickName;

        PC.JL.gameObject.SetActive (true);
        PC.updateMonExp (jd ["newMos"]);
        // The gold label is replaced with the server's `usJinBi` total rather than adjusted.
        UM.jinBi.text = jd ["usJinBi"].ToString ();
        PC.JL.expTxt.text = "经验+" + jd ["exp"].ToString ();
        PC.JL.jinbiTxt.text = "魔票+" + jd ["jf"].ToString ();
        // The delegate reloads the rankings when the battle reports completion; the arena
        // background clip is passed for the fight.
        PC.startPK (jd, nickNames, delegate {
            loadPaiMing();
        },-1,0,UM.audioManager.bg_jingJiChang);

        StartCoroutine (IeShowPaiMing());
    }

    IEnumerator IeShowPaiMing(){
        yield return new WaitForSeconds (1);
        UM.pingBi.SetActive (false);
    }

    public void showDefendUI(Transform t){
        AppGlobal.UM.setParent(t);
        AppGlobal.UM.instenceGm ("dialog/defendUI");
        UM.playBtClickAudio ("click");
    }
}
/// <summary>
/// Holds the UI references of one opponent slot; `JinJiChang` fills these from each ranking reply.
/// </summary>
public class JinjiModel:MonoBehaviour{		
	public Button headBt;
	public Text paiMing;
	public Text nameTxt;
	public Text shiWuLian;
}
