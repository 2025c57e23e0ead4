/*
 * Shows the annual-card rewards panel: each time it is enabled it asks the server for the card
 * state and the reward list, then rebuilds the UI from the reply. `refreshUi` reads `datas` to
 * decide membership, the days left and the state of the top button. It then recreates one item per
 * `info` entry and picks each item's button state from membership, the entry's `uid` and the
 * player's level. Clicking a claimable item posts `LQJiJin`, whose reply adds diamonds to the
 * displayed total and rebuilds the list. `lingQuYueKa` is a separate claim whose reply replaces
 * the diamond total.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class JiJinPanel : MonoBehaviour {
    public Text DesText;
    public Text btnText;   // 年卡奖励
    /// <summary>
    /// Button sprites by role: 0 for any greyed-out button, 1 for a claimable list item, 2 for the
    /// claimable top reward button.
    /// </summary>
    public Sprite[] sp;
    /// <summary>
    /// Parent of the reward items; all of its children are destroyed on every refresh.
    /// </summary>
    public Transform content;
    public GameObject item_pre;

    /// <summary>
    /// Refetches on every enable, so reopening the panel always shows the server's current state.
    /// </summary>
    void OnEnable() {
        getJiJinPanelInfo ();
    }

    void getJiJinPanelInfo(){
        AppGlobal.UM.loding.showLoding ();
        HttpUtil hu = new HttpUtil ();
        WWWForm f = new WWWForm ();
        hu.resultHandler += jiyin_resultHandler;
        hu.post (AppGlobal.SERVER_IP + ServerAction.getJiJinInfo, f, false);
    }

    void jiyin_resultHandler(WWW www,JsonData jd){
        AppGlobal.UM.loding.closeLoding ();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log ("json空的");
            return;
        }
        // The state is compared as the string "1"; any other value shows the server message and
        // leaves the current UI as it is.
        if (jd ["state"].ToString () != "1") {
            AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString());
            return;
        }
        refreshUi(jd);
    }

    void refreshUi(JsonData jd){
        JsonData datas = JHJsonUtils.optionJson (jd, "datas"); 
        // An empty `datas` array means the player is not a card member; every list item below then
        // falls into the greyed "not met" branch.
        if (datas.Count == 0) {
            DesText.text = "你不是年卡会员";
            btnText.text = "<color=#AEAEAEFF>年卡奖励</color>";
            btnText.transform.parent.GetComponent<Image> ().overrideSprite = sp [0];
            btnText.transform.parent.GetComponent<Image> ().color = new Vector4 (0.68f, 0.68f, 0.68f, 1);
        } else {
            DesText.text = "尊贵的年卡用户,请领取你的钻石,年卡剩余时间：<color=red>" + datas [0] ["day"].ToString() + "天</color>";
            int isLQ = JHJsonUtils.optionInt(datas[0],"isLq");
            // An `isLq` of 0 means the top reward is still unclaimed, so the button is enabled;
            // any other value greys it out.
            if (isLQ == 0) {
                btnText.text = "<color=white>年卡奖励</color>";
                btnText.transform.parent.GetComponent<Image> ().overrideSprite = sp [2];
                btnText.transform.parent.GetComponent<Image> ().color = Vector4.one;
            } else {
                btnText.text = "<color=#AEAEAEFF>年卡奖励</color>";
                btnText.transform.parent.GetComponent<Image> ().overrideSprite = sp [0];
                btnText.transform.parent.GetComponent<Image> ().color = new Vector4 (0.68f, 0.68f, 0.68f, 1);
            }
        }

        JsonData cs = JHJsonUtils.optionJson (jd ,"info");
        // Destroy is deferred to the end of the frame, so the old items still sit in `content`
        // while the new ones are appended after them.
        foreach (Transform t in content) {
            Destroy (t.gameObject);
        }

        // Parsed from the level label's text; a non-numeric label makes `int.Parse` throw before
        // any item is built.
        int level = int.Parse (AppGlobal.UM.level.text);

        List<GameObject> lqs = new List<GameObject> ();

        // For a member, a nonzero `uid` means already claimed; a `uid` of 0 is claimable only when
        // the player's level reaches the entry's level. For example, level 30 against an entry
        // level of 40 gives "not met".
        for (int i = 0; i < cs.Count; i++) {
            JsonData info = cs [i];
            int jjId = JHJsonUtils.optionInt (info, "id");
            int tmpLev = JHJsonUtils.optionInt (info, "level");
            int zuanshi = JHJsonUtils.optionInt (info,"zuanshi");
            int uid = JHJsonUtils.optionInt(info,"uid");
            GameObject go = Instantiate (item_pre,content,false);
            Image[] nums = go.transform.Find ("Num").GetComponentsInChildren<Image>();
            JhDataInfo.ShowChongZhi (tmpLev, nums);
            Text tTxt = go.transform.Find ("targetIcon/num").GetComponent<Text>();
            tTxt.text = zuanshi.ToString ();
            Button btn = go.transform.Find ("Button").GetComponent<Button> ();
            Text btnT = btn.transform.Find ("Text").GetComponent<Text> ();
            // Declared inside the loop, so each item's delegate captures its own `jjId` and
            // `tmpLev`.
            UnityEngine.Events.UnityAction itemEv = null;
            if (datas.Count > 0) {
                if(uid == 0){
                    if(level < tmpLev){
                        btnT.text = "<color=#AEAEAEFF>未满足</color>";
                        btn.GetComponent<Image> ().overrideSprite = sp [0];
                        btn.GetComponent<Image> ().color = new Vector4 (0.68f, 0.68f, 0.68f, 1);
                        itemEv = delegate {
                            AppGlobal.UM.messageRect.showMessage("食物链未达到" + tmpLev);
                        };
                    }else{
                        btnT.text = "<color=yellow>可领取</color>";
                        btn.GetComponent<Image> ().overrideSprite = sp [1];
                        btn.GetComponent<Image> ().color = Vector4.one;
                        itemEv = delegate {
                            LQJiJin (jjId);
                        };
                    }
                }else{
                    btnT.text = "<color=#AEAEAEFF>已领取</color>";
                    itemEv = delegate {
                        AppGlobal.UM.messageRect.showMessage ("已领取");
                    };
                    btn.GetComponent<Image> ().overrideSprite = sp [0];
                    btn.GetComponent<Image> ().color = new Vector4 (0.68f, 0.68f, 0.68f, 1);
                    // Claimed items are collected here and moved to the bottom after the loop.
                    lqs.Add (go);
                }
            } else {
                btnT.text = "<color=#AEAEAEFF>未满足</color>";
                  itemEv = delegate {
                      AppGlobal.UM.messageRect.showMessage ("你不是年卡会员或者已经到期!");
                };
                btn.GetComponent<Image> ().overrideSprite = sp [0];
                btn.GetComponent<Image> ().color = new Vector4 (0.68f, 0.68f, 0.68f, 1);
            }
            btn.onClick.AddListener (itemEv);
        }
        // SetAsLastSibling in list order keeps the claimed items in their original relative order
        // at the end.
        foreach(GameObject go in lqs){
            go.transform.SetAsLastSibling ();
        }
    }

    public void LQJiJin(int jjid){
        AppGlobal.UM.loding.showLoding ();
        HttpUtil hu = new HttpUtil ();
        WWWForm f = new WWWForm ();
        // The reward id is sent encrypted with `AppGlobal.MMKey`.
        f.AddField ("jjid", JHCodeUtil.Encrypt (jjid.ToString (), AppGlobal.MMKey));
        hu.resultHandler += jijin_resultHandler;
        hu.post (AppGlobal.SERVER_IP + ServerAction.LQJiJin, f, false);
    }

    void jijin_resultHandler(WWW www,JsonData jd){
        AppGlobal.UM.loding.closeLoding ();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log ("json空的");
            return;
        }
        // The server message is shown whether the claim succeeded or not.
        AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString());
        if (jd ["state"].ToString () != "1") {
            return;
        }
        int zjZs = JHJsonUtils.optionInt (jd, "jlzs");
        // Adds the reward to the displayed diamonds, e.g. "100" plus a `jlzs` of 20 gives "120".
        // `refreshUi` then reads `datas` and `info` from this same claim reply.
        AppGlobal.UM.zuanShi.text = (int.Parse(AppGlobal.UM.zuanShi.text) + zjZs).ToString ();
        refreshUi (jd);
    }

    /// <summary>
    /// Destroys the whole panel object; reopening it means instantiating it again.
    /// </summary>
    public void Close(){
        Destroy (this.gameObject);
    }

    /// <summary>
    /// Posts an empty form; the reply handler shows the server message and, on success, plays the
    /// reward sound.
    /// </summary>
    public void lingQuYueKa(){
        AppGlobal.UM.loding.showLoding ();
        HttpUtil hu = new HttpUtil ();
        WWWForm f = new WWWForm ();
        hu.resultHandler += lingQuYueKa_resultHandler;
        hu.post (AppGlobal.SERVER_IP + ServerAction.lingQuYueKa, f, false);
    }

    void lingQuYueKa_resultHandler(WWW www,JsonData jd){
        AppGlobal.UM.loding.closeLoding ();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage ("年卡信息获取失败,请重新进入该界面");
            return;
        }
        if (jd == null) {
            Debug.Log ("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString());
        if(jd["state"].ToString() == "1"){
            //播放音效
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi,false);
            // Replaces the diamond text with the server's `zuan` value instead of adding to it.
            AppGlobal.UM.zuanShi.text = jd ["zuan"].ToString ();
        }
    }
}
