/*
 * Runs a trap tile that hurts the player on entry. Start encrypts the damage string and shows the
 * strongTrap child when isStrong is set. moveIn sends the first entry with an event model to
 * Maps.eventTirg and other entries to needToDo. needToDo decrypts the damage, applies it through
 * Explore.addHp with effect, shake and sound, stops the player and finishes the tile. TriggerEvent
 * separately opens a hidden flag once.
 */
using UnityEngine;
using LitJson;

public class InTrapEvent : UiImageCrl {

    private const string keyStr = "YOUR_KEY_16CHARS";

    /// <summary>
    /// Holds plain text from the inspector or decodeJson until Start replaces it with its encrypted
    /// form, which Damage decrypts.
    /// </summary>
    public string damage = "0";
    public string effectName = string.Empty;
    public bool isStrong = false;

    public string Damage {
        get {
            return JHCodeUtil.Decrypt (damage, keyStr);
        }
    }

    void Start () {
        base.Start ();
        damage = JHCodeUtil.Encrypt (damage, keyStr);
        if (isStrong) {
            Transform strongtrap = transform.Find ("strongTrap");
            if (strongtrap != null) {
                strongtrap.gameObject.SetActive(true);
            }
        }
    }
    public override void moveIn (bool isBorn){
        Debug.Log ("moveIn");
        if (Maps.instance != null && localEventModel != null && canTalk) {
            Maps.instance.eventTirg (localEventModel, this);
            canTalk = false;
        } else {
            needToDo ();
        }
    }
    public override void TriggerEvent (){
        if (flag == 0){
            return;
        }
        if (Explore.Instance == null){
            return;
        }
        if (Explore.Instance.mapInfo == null){
            return;
        }
        Explore.Instance.mapInfo.openHideFlag (flag,true);
        // Clearing flag makes later triggers return at the first check, so the hidden flag opens
        // only once.
        flag = 0;
    }
    public override void needToDo (){
        Debug.Log("needToDo");
        doHarm (Damage);
    }
    void doHarm (string dam){
        if (string.IsNullOrEmpty (dam)) {
            Debug.Log ("伤害不能为空");
            return;
        }
        // A damage string that parses to 0 ends here, with no effect, no stop and no FinishCrl
        // call.
        if (playerMzgInfo.getValueByStr (dam) == 0) {
            return;
        }
        int da = playerMzgInfo.getValueByStr (Damage);
        // The effect, map shake and red flash play only when an effect name is set; "ranshao"
        // picks the fire sound and any other name picks the hit sound.
        if (effectName != string.Empty) {
            Explore.Instance.mapInfo.ShowEffect (effectName, playerMzgMove.instance.transform);
            Explore.Instance.mapInfo.RockMap (4, 0.025f);
            Explore.Instance.RedShady ();
            switch (effectName) {
                case "ranshao":
                    AppGlobal.UM.playAudio (Explore.Instance.huoAudio, false);
                    break;
                default:
                    AppGlobal.UM.playAudio (Explore.Instance.hitAudio, false);
                    break;
            }
        }
        // The parsed value goes to addHp unchanged.
        Explore.Instance.addHp (da);
        playerMzgMove.instance.stopCurrentMove ();
        FinishCrl (null);
    }

    public override string getDesJson (){
        JsonData jData = getOriginalTileData ();
        jData["effectName"] = effectName;
        jData["isStrong"] = isStrong ? 1 : 0;
        if (isRunning ()) {
            jData["damage"] = Damage;
        } else {
            jData["damage"] = damage;
        }
        return jData.ToJson ();
    }
    public override void decodeJson (string json){
        base.decodeJson (json);
        JsonData dArr = JHJsonUtils.getJson (json);
        foreach (string item in dArr.Keys) {
            switch (item) {
                case "damage":
                    damage = JHJsonUtils.optionString (dArr, item);
                    break;
                case "effectName":
                    effectName = JHJsonUtils.optionString (dArr, item);
                    break;
                 case "isStrong":
                    isStrong = JHJsonUtils.optionInt (dArr, item) == 1 ? true : false;
                    break;
            }
        }
    }
}
