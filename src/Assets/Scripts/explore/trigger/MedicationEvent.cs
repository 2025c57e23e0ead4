/*
 * Runs a one-use pickup that restores health and mana. Start encrypts both amounts, and moveIn
 * sends the first entry with an event model to Maps.eventTirg and other entries to needToDo.
 * recovory applies the decrypted amounts, plays an effect and sound, and destroys the pickup.
 * getDesJson and decodeJson carry the amounts and the effect name.
 */
using UnityEngine;
using LitJson;

public class MedicineEvent : UiImageCrl {

    private const string keyStr = "YOUR_KEY_16CHARS";

    public string recoveryHp = "0";
    public string recoveryMp = "0";
    public string effectName = string.Empty;

    public string RecoveryHp {
        get {
            return JHCodeUtil.Decrypt (recoveryHp, keyStr);
        }
    }
    public string RecoveryMp {
        get {
            return JHCodeUtil.Decrypt (recoveryMp, keyStr);
        }
    }

    void Start () {
        base.Start ();
        recoveryHp = JHCodeUtil.Encrypt (recoveryHp, keyStr);
        recoveryMp = JHCodeUtil.Encrypt (recoveryMp, keyStr);
    }
    public override void moveIn (bool isBorn){
        if (Maps.instance != null && localEventModel != null && canTalk) {
            Maps.instance.eventTirg (localEventModel, this);
            canTalk = false;
        } else {
            needToDo ();
        }
    }
    public override void needToDo (){
        recovory (RecoveryHp, RecoveryMp);
    }
    void recovory (string hp, string mp){
        // Both amounts must be non-empty; otherwise nothing is applied and the pickup stays.
        if (string.IsNullOrEmpty (hp) || string.IsNullOrEmpty (mp)) {
            Debug.Log ("伤害不能为空");
            return;
        }
        Debug.Log ("recovory");
        // Both values are passed to addHp and addMp as parsed, even when one of them is 0.
        int da = playerMzgInfo.getValueByStr (hp);
        int ma = playerMzgInfo.getValueByStr (mp);
        Explore.Instance.addHp (da);
        Explore.Instance.addMp (ma);
        if (effectName != string.Empty) {
            Explore.Instance.mapInfo.ShowEffect (effectName, playerMzgMove.instance.transform);
        }
        // Example: hp "0" with mp "20" plays the mana sound, since any hp of 0 or below picks the
        // mana sound.
        if (da > 0) {
            AppGlobal.UM.playAudio (Explore.Instance.hpAudio, false);
        } else {
            AppGlobal.UM.playAudio (Explore.Instance.mpAudio, false);
        }
        Destroy (gameObject);
    }



    public override string getDesJson (){
        JsonData jData = getOriginalTileData ();
        jData["effectName"] = effectName;
        // While running, the fields hold encrypted text, so the decrypted amounts are written.
        if (isRunning ()) {
            jData["recoveryHp"] = RecoveryHp;
            jData["recoveryMp"] = RecoveryMp;
        } else {
            jData["recoveryHp"] = recoveryHp;
            jData["recoveryMp"] = recoveryMp;
        }
        return jData.ToJson ();
    }
    public override void decodeJson (string json){
        base.decodeJson (json);
        JsonData dArr = JHJsonUtils.getJson (json);
        // Values read here stay unencrypted until Start encrypts them.
        foreach (string item in dArr.Keys) {
            switch (item) {
                case "recoveryHp":
                    recoveryHp = JHJsonUtils.optionString (dArr, item);
                    break;
                case "recoveryMp":
                    recoveryMp = JHJsonUtils.optionString (dArr, item);
                    break;
                case "effectName":
                    effectName = JHJsonUtils.optionString (dArr, item);
                    break;
            }
        }
    }
}
