/*
 * Runs a map altar that can be struck once. Start encrypts the stored id, sets the lit or unlit
 * look from isActive, and parses AltarJstr into altarModel. The first strike marks the altar
 * active and adds to the shared altar task count for the model's id in Explore. Once that count
 * reaches the model's target, it calls Maps.TriggerAltar. getDesJson and decodeJson carry the
 * state to and from JSON.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;

public class AltarEvent : UiImageCrl {

    private const string keyStr = "YOUR_KEY_16CHARS";

    /// <summary>
    /// Holds the id encrypted with keyStr while running; before Start it holds the plain value set
    /// in the inspector or by decodeJson.
    /// </summary>
    public string _alterId = string.Empty;

    public string AlterId {
        get {
            return JHCodeUtil.Decrypt (_alterId, keyStr);
        }
        set {
            _alterId = JHCodeUtil.Encrypt (value, keyStr);
        }
    }

    //是否击打过
    public bool isActive;

    public Image gen;
    public Image genClose;

    public ParticleSystem effect;

    public AltarModel altarModel;
    //祭坛的Json
    public string AltarJstr;

    public override void moveIn (bool isBorn){
    }

    void Start () {
        base.Start ();
        // Passes the plain field through the setter, which replaces it with its encrypted form, so
        // AlterId reads correctly only after this line.
        AlterId = _alterId;
        if (isActive) {
            gen.color = Color.white;
            genClose.color = new Color (1f, 1f, 1f, 0);
            gen.rectTransform.DOLocalMoveY (60f, 1f).SetEase (Ease.InOutSine).SetLoops (-1, LoopType.Yoyo);
        } else {
            gen.color = new Color (1f, 1f, 1f, 0);
            genClose.color = Color.white;
        }
        // Runs last so altarModel is ready before any strike reaches needToDo.
        praseAltarEvent ();
    }
    public override void TriggerEvent (){
        // The first trigger with an event model goes to Maps.eventTirg and clears canTalk, so
        // later triggers go straight to needToDo.
        if (Maps.instance != null && localEventModel != null && canTalk) {
            Maps.instance.eventTirg (localEventModel, this);
            canTalk = false;
        } else {
            needToDo ();
        }
    }
    public override void needToDo () {        
        if (!isActive) {
            // Set before the checks below, so a strike with no Explore map or no altarModel still
            // counts as used and cannot happen again.
            isActive = true;

            if (Explore.Instance != null && Explore.Instance.mapInfo != null) {
                if (altarModel == null) {
                    Debug.Log ("祭坛没有事件");
                    return;
                }
                Explore.Instance.addAltarTask (altarModel.id.ToString (),1);
                int count = Explore.Instance.getCurrentAltarTaskCount (altarModel.id.ToString ());
                Debug.Log ("COUNT=" + count);
                // Example: with altarModel.count = 3, the strike that brings the stored count for
                // this id to 3 or more calls TriggerAltar; the fade and bob below run either way.
                if (count >= altarModel.count) {
                     Debug.Log ("颤抖吧！！！！！！");
                    Maps.instance.TriggerAltar(altarModel,this);
                }
                AppGlobal.UM.playAudio (Explore.Instance.jitanAudio, false);
                genClose.DOFade (0f, 0.5f);
                gen.DOFade (1f, 0.5f).OnComplete (() => {
                    gen.rectTransform.DOLocalMoveY (60f, 1f).SetEase (Ease.InOutSine).SetLoops (-1, LoopType.Yoyo);
                    effect.Play ();
                });
            }
        }
    }

    public override bool isAltar (){
        return true;
    }
    public override string getDesJson (){
        JsonData jData = getOriginalTileData ();
        jData["isActive"] = isActive ? 1 : 0;
        jData["AltarJstr"] = AltarJstr;
        // While running, the field is encrypted, so the decrypted id is written; otherwise the
        // plain field is written as is.
        if (isRunning ()) {
            jData["_alterId"] = AlterId;
        } else {
            jData["_alterId"] = _alterId;
        }
        return jData.ToJson ();
    }
    public override void decodeJson (string json){
        base.decodeJson (json);
        JsonData dArr = JHJsonUtils.getJson (json);
        foreach (string item in dArr.Keys) {
            switch (item) {
                case "isActive":
                    isActive = JHJsonUtils.optionInt (dArr, item) == 1 ? true : false;
                    break;
                case "_alterId":
                    _alterId = JHJsonUtils.optionString (dArr, item);
                    break;
                case "AltarJstr":
                    AltarJstr = JHJsonUtils.optionString (dArr, item);
                    break;
            }
        }
    }
    /// <summary>
    /// Leaves altarModel null for an empty or unparsable AltarJstr, which needToDo treats as an
    /// altar with no event; the object key is read as "Obj" with a capital letter.
    /// </summary>
    public void praseAltarEvent () {
        if (string.IsNullOrEmpty (AltarJstr)) {
            altarModel = null;
            return;
        }
        JsonData jsonTask = null;
        try {
            jsonTask = JHJsonUtils.getJson (AltarJstr);
        } catch (System.Exception ex) {
            Debug.Log ("解析字符串异常!" + ex.ToString ());
            altarModel = null;
            return;
        }
        AltarModel model = new AltarModel ();
        model.id = JHJsonUtils.optionInt (jsonTask, "id");
        model.type = JHJsonUtils.optionInt (jsonTask, "type");
        model.content = JHJsonUtils.optionInt (jsonTask, "content");
        model.count = JHJsonUtils.optionInt (jsonTask, "count");
        model.place = JHJsonUtils.optionInt (jsonTask, "place");
        model.obj = JHJsonUtils.optionString (jsonTask, "Obj");
        model.hide = JHJsonUtils.optionInt (jsonTask, "hide");
        altarModel = model;
    }
}
