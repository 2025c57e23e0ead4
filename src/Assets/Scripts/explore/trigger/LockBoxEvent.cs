/*
 * Runs a chest or breakable can that holds items, plus a record type for such chests. The item
 * list wpid and the key cost keyCount are stored encrypted once Start has run. needToDo asks for
 * confirmation when keys are needed, getPropFromBox checks the key stock, and sureOpen spends the
 * keys and hands out the items. A chest is then recorded with the map and destroyed, while a can
 * stays in place in its broken look.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class LockBoxEvent : UiImageCrl {

    private const string keyStr = "YOUR_KEY_16CHARS";

    public string _wpid;
    public string wpid {
        get {
            return JHCodeUtil.Decrypt (_wpid, keyStr);
        }
        set {
            _wpid = JHCodeUtil.Encrypt (value, keyStr);
        }
    }

    public string _keyCount;
    public string keyCount {
        get {
            return JHCodeUtil.Decrypt (_keyCount, keyStr);
        }
        set {
            _keyCount = JHCodeUtil.Encrypt (value, keyStr);
        }
    }

    public bool isCans = false;
    public bool isRealReward = true;

    /// <summary>
    /// Writes the backing field as given, with no encryption; only the property setters encrypt.
    /// </summary>
    public void setWpid (string wpidd) {
        this._wpid = wpidd;
    }
    public void setKeyCount (string keyCountt) {
        this._keyCount = keyCountt;
    }

    public override void moveIn (bool isBorn){
    }
    public override void TriggerEvent (){
        if (Maps.instance != null && localEventModel != null && canTalk) {
            Maps.instance.eventTirg (localEventModel, this);
            canTalk = false;
        } else {
            needToDo ();
        }
    }
    void Start () {
        base.Start ();
        wpid = _wpid;
        // A can saved as no longer an obstacle starts in the broken look that sureOpen leaves
        // behind.
        if (isCans && !isObstacle) {
            transform.Find ("Image").GetComponent<Image> ().enabled = false;
            transform.Find ("Image/debris").gameObject.SetActive (true);
            transform.Find ("Image/effect").gameObject.SetActive (false);
        }
        keyCount = _keyCount;
    }
    public override void needToDo (){
        // keyCount must parse as an integer, since int.Parse throws otherwise; a positive count
        // opens a yes/no dialog whose confirm runs getPropFromBox, with no cancel action.
        if (int.Parse (keyCount) > 0) {
            Explore.getExdialogLayer (Explore.Instance.getUILayer ()).showDialogYesOrNo ("是否使用" + keyCount + "个钥匙开启宝箱？", getPropFromBox, null, "确认", "取消", "0");
        } else {
            getPropFromBox ();
        }
    }
    private void getPropFromBox (){
        //根据keyCount判断是否需要钥匙方式打开宝箱
        if (keyCount == "0") {
            AppGlobal.UM.playAudio (Explore.Instance.lockBoxAudio, false);
            sureOpen ();
            return;
        }
        //寻找钥匙
        PropItem keyItem = Explore.Instance.containWpid ("5");
        if (keyItem == null) {
            AppGlobal.UM.messageRect.showMessage ("你没有钥匙,无法开启宝箱!");
            return;
        }
        //比较钥匙数量
        int needCount = playerMzgInfo.getValueByStr (keyCount);
        int ownCount = playerMzgInfo.getValueByStr (keyItem.count);
        // Example: keyCount "2" with a key stack of count 1 shows the missing-key message and
        // leaves the box closed.
        if (ownCount < needCount) {
            AppGlobal.UM.messageRect.showMessage ("缺少钥匙,开启本次宝箱需要" + needCount + "个钥匙!");
            return;
        }
        AppGlobal.UM.playAudio (Explore.Instance.lockBoxAudio, false);
        sureOpen ();
    }
    private void sureOpen () {
        // The key stack is looked up again, and keyCount keys are spent through ExternalUse before
        // any item is given.
        if (keyCount != "0") {
            //寻找钥匙
            PropItem keyItem = Explore.Instance.containWpid ("5");
            if (keyItem == null) {
                AppGlobal.UM.messageRect.showMessage ("你没有钥匙,无法开启宝箱!");
                return;
            }
            keyItem.ExternalUse (playerMzgInfo.getValueByStr (keyCount));
        }

        Debug.Log ("所有物品" + wpid);
        // Entries are split on '&'. For "12*3&40*1", a real reward shows only the parts before '*'
        // ("12", "40") and then calls pickBox. The other branch passes each whole entry to gainWps
        // and shows it only when an item comes back.
        string[] props = wpid.Split ('&');
        //展示物品
        if (isRealReward) {
            for (int i = 0; i < props.Length; i++) {
                Explore.Instance.mapInfo.ShowGetProp (true, props[i].Split ('*')[0], transform.parent);
                Debug.Log ("真实物品" + props[i]);
            }
            Explore.Instance.pickBox (index);
        } else {
            for (int i = 0; i < props.Length; i++) {
                PropItem item = Explore.Instance.gainWps (props[i], 1);
                if (item != null) {
                    Explore.Instance.mapInfo.ShowGetProp (false, props[i], transform.parent);
                }
                Debug.Log ("道具物品" + props[i]);
            }
        }
        // A can stays on the map in its broken look and stops being an obstacle or stay trigger; a
        // chest is recorded as used at its index and then removed.
        if (isCans) {
            playerMzgMove.instance.NormalAttack (index);
            transform.Find ("Image").GetComponent<Image> ().enabled = false;
            transform.Find ("Image/debris").gameObject.SetActive (true);
            transform.Find ("Image/effect").gameObject.SetActive (false);
            AppGlobal.UM.playAudio (Explore.Instance.cansBrokenAudio, false);
            isObstacle = false;
            stayTrigger = false;
        } else {
            //存储转化物品
            ShowOpenBox ();
            Destroy (gameObject);
        }
    }
    void ShowOpenBox () {
        Explore.Instance.mapInfo.addUnuserBoxAtIndex (index, flag, isHide, this.gameObject.name);
    }

    public override string getDesJson (){
        JsonData jData = getOriginalTileData ();
        jData["isRealReward"] = isRealReward ? 1 : 0;
        jData["isCans"] = isCans ? 1 : 0;
        // While running, the fields are encrypted, so decrypted values are written; otherwise the
        // plain fields are written as is.
        if (isRunning ()) {
            jData["_wpid"] = wpid;
            jData["_keyCount"] = keyCount;
        } else {
            jData["_wpid"] = _wpid;
            jData["_keyCount"] = _keyCount;
        }
        return jData.ToJson ();
    }
    public override void decodeJson (string json){
        base.decodeJson (json);
        JsonData dArr = JHJsonUtils.getJson (json);
        foreach (string item in dArr.Keys) {
            switch (item) {
                case "_wpid":
                    _wpid = JHJsonUtils.optionString (dArr, item);
                    break;
                case "_keyCount":
                    _keyCount = JHJsonUtils.optionString (dArr, item);
                    break;
                case "isRealReward":
                    isRealReward = JHJsonUtils.optionInt (dArr, item) == 1 ? true : false;
                    break;
                case "isCans":
                    isCans = JHJsonUtils.optionInt (dArr, item) == 1 ? true : false;
                    break;
            }
        }
    }

    public override bool isBox (){
        return true;
    }
}
/// <summary>
/// Holds one chest's item list and key cost with its layer and tile index; only id is kept
/// encrypted, through its property.
/// </summary>
public class LockBoxInfo {
    private const string keyStr = "YOUR_KEY_16CHARS";

    public LockBoxInfo (string id, int layerIndex, int index, string wpid, string keyCount) {
        this.id = id;
        this.layerIndex = layerIndex;
        this.index = index;
        this.wpid = wpid;
        this.keyCount = keyCount;
    }
    private string _id;
    public string id {
        get {
            return JHCodeUtil.Decrypt (_id, keyStr);
        }
        set {
            _id = JHCodeUtil.Encrypt (value, keyStr);
        }
    }
    public int layerIndex;
    public int index;
    public string wpid;
    public string keyCount;
}
