/// <summary>
/// Renames a monster. showGaiMing stores the monster id and the MonsterSelect and opens the panel
/// with the current name as its title. submit checks the trimmed name and posts it encrypted to
/// changeMonName, and hu_resultHandler applies the result. On state "1" it updates the name label,
/// the cached monster and the inventory and then reselects the monster; on state "3" it hides this
/// panel and its parent and opens the shop.
/// </summary>
public class MonGaiMing : UnityEngine.MonoBehaviour {
    public UnityEngine.UI.InputField newNickName;
    public UIUtilManager UM;
    private string cUserMid;
    public UnityEngine.UI.Text title;
    private MonsterSelect MS;
    public ShopManager SM;

    public MonGaiMing() {
    }

    public void showGaiMing(string cUsMid, MonsterSelect ms) {
        cUserMid = cUsMid;
        MS = ms;
        this.title.text = UserInfoJH.userMonsters[this.cUserMid].name;
        this.UM.setActiveForAnim(base.gameObject, true, 0f, true, true);
    }

    public void submit() {
        // The trimmed text is written back so that the length check and the request use the same
        // value.
        this.newNickName.text = this.newNickName.text.Trim();
        // Accepts 2 to 6 characters inclusive.
        if(this.newNickName.text.Length < 2 || this.newNickName.text.Length > 6) {
            this.UM.messageRect.showMessage("名字应该大于2个字符小于6位");
            return;
        }
        // A non-null return is the message to show, and in that case no request is sent.
        string tempStr = JhUtils.checkZString(this.newNickName.text);
        if(tempStr != null) {
            this.UM.messageRect.showMessage(tempStr);
            return;
        }

        this.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("nickName", JHCodeUtil.Encrypt(this.newNickName.text, AppGlobal.MMKey));
        form.AddField("userMid", JHCodeUtil.Encrypt(cUserMid, AppGlobal.MMKey));
        hu.resultHandler += this.hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.changeMonName, form, false);
    }

    private void hu_resultHandler(UnityEngine.WWW www, LitJson.JsonData jd) {
        this.UM.loding.closeLoding();
        if(www.error != null) {
            this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if(jd == null) {
            UnityEngine.Debug.Log("json空的");
            return;
        }
        this.UM.messageRect.showMessage(jd["msg"].ToString());
        string state = jd["state"].ToString();
        if(state == "3") {
            this.transform.parent.gameObject.SetActive(false);
            gameObject.SetActive(false);
            SM.showShop(true);
        }
        if(state == "1") {
            this.UM.setActiveForAnim(this.gameObject, false, 0f, true, true);
            this.MS.currentNameTxt.text = this.newNickName.text.Trim();
            UserInfoJH.userMonsters[this.cUserMid].name = this.newNickName.text.Trim();
            // A successful rename takes one of the removeWpId item from the inventory.
            JHDataTools.removeUserWuPin(jd["removeWpId"].ToString(), 1);
            MS.moSelect(cUserMid);
        }
    }
}
