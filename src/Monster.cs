/// <summary>
/// Manages a monster's six spore slots. showBaoZi fetches the slot contents for
/// MonsterSelect.currentUserMosId, getMonBaoZi_resultHandler fills the slot icons, level and name
/// labels and the RightPanel/att texts, and baoziClick sends a tap on an empty slot to the chooser
/// and a tap on a filled slot to the item panel. Implanting, upgrading and destroying each post an
/// encrypted form with userMid, baoId and baoIndex; their result handlers replace the cached
/// monster, reselect it through MS and call showBaoZi again to redraw. TemporaryNum (selected slot,
/// or -1), baoIndex (the same slot counted from 1) and currentBaoZiId (chosen item id, or -1) are
/// the shared selection state that these steps read and reset. Item ids 3000 to 3008 map to strs
/// and addition by subtracting 3000.
/// </summary>
public class BaoZi : UnityEngine.MonoBehaviour {
    public UnityEngine.UI.Image[] baoziImgArr;
    public UnityEngine.Sprite defaultPaoImg;
    /// <summary>
    /// Item id string per slot as returned by the server, or null for an empty slot; Awake sizes it
    /// to six, and getMonBaoZi_resultHandler clears and refills it on each load.
    /// </summary>
    private string[] baoIdList;
    public UnityEngine.UI.Text NeedCell;
    private int TemporaryLvNum;
    /// <summary>
    /// While true, the first load in which slot index 1 comes back empty at maoxianLevel 20 starts
    /// the new-player talk, and the flag is then cleared so it runs once.
    /// </summary>
    public bool isFirstBaoZi;
    public UnityEngine.GameObject selectBaoZiGm;
    public UnityEngine.GameObject baoziItem;
    private int baoIndex;
    public UnityEngine.UI.Text baoziTitle;
    public UnityEngine.UI.Text[] CellPropretyAdd;
    public UnityEngine.UI.Text[] CellName;
    public UnityEngine.Transform selectBaoZiParent;
    public MonsterSelect MS;

    /// <summary>
    /// Labels indexed by item id minus 3000, so item 3004 uses strs[4]; every lookup assumes ids
    /// from 3000 to 3008.
    /// </summary>
    private string[] strs = new string[] {
        "攻击",
        "防御",
        "法抗",
        "生命",
        "魔法",
        "特攻",
        "灵气",
        "速度",
        "暴击"
    };
    /// <summary>
    /// Per-level bonus in the same order as strs, with the same values keyed "3000" to "3008" in
    /// getMonBaoZi_resultHandler; selectBaoZi uses it to preview one level's bonus.
    /// </summary>
    private int[] addition = new int[] {
        30,
        50,
        60,
        125,
        4,
        35,
        30,
        9,
        1
    };
    /// <summary>
    /// Selected slot index counted from 0, or -1 when nothing is selected; the end of each reload
    /// reselects it, and closeSelectBaoZi resets it.
    /// </summary>
    private int TemporaryNum = -1;
    /// <summary>
    /// Item id picked in the chooser, or -1; selectBaoZiEnter and BaoZiEnterOK refuse to submit
    /// while it is -1.
    /// </summary>
    private int currentBaoZiId = -1;

    public BaoZi() {
    }

    public void Awake() {
        // Six entries, one per slot, matching the RightPanel/att0 to att5 labels that selectBaoZi
        // and closeSelectBaoZi loop over.
        baoIdList = new string[6];
    }

    public void showBaoZi() {
        gameObject.SetActive(true);
        // The loading overlay stays up until getMonBaoZi_resultHandler runs, and that handler
        // closes it first on every path.
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        // Every request in this class sends the monster id encrypted with AppGlobal.MMKey; the
        // answer arrives later in the handler registered on resultHandler.
        form.AddField("userMid", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
        hu.resultHandler += this.getMonBaoZi_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getMonBaoZi, form, false);
    }

    private void getMonBaoZi_resultHandler(UnityEngine.WWW www, LitJson.JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if(www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if(jd == null) {
            UnityEngine.Debug.Log("json空的");
            return;
        }
        // Any state other than "1" only shows the server's msg and leaves the slots unchanged.
        if(jd["state"].ToString() != "1") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        } else {
            // Cleared first so that a slot whose pN field is now missing ends up null instead of
            // keeping an old id.
            for(int i = 0; i < this.baoIdList.Length; i++) {
                this.baoIdList[i] = null;
            }
            System.Collections.Generic.Dictionary<string, int> additions = new System.Collections.Generic.Dictionary<string, int>();
            additions.Add("3000", 30);
            additions.Add("3001", 50);
            additions.Add("3002", 60);
            additions.Add("3003", 125);
            additions.Add("3004", 4);
            additions.Add("3005", 35);
            additions.Add("3006", 30);
            additions.Add("3007", 9);
            additions.Add("3008", 1);
            LitJson.JsonData data = jd["data"];
            for(int i = 0; i < this.baoziImgArr.Length; i++) {
                // Slot i reads field p(i+1), whose value has the form "id|level". For "3003|4" the
                // slot gets id "3003", a name built from strs[3], an att text of strs[3] plus
                // "+500" (125 × 4) and a per-level cell text of "+125".
                LitJson.JsonData baoshiData = data["p" + (i + 1)];
                if(baoshiData != null) {
                    string[] aryString = baoshiData.ToString().Split(new System.Char[] {
                        '|'
                    });
                    this.baoIdList[i] = aryString[0];
                    this.baoziImgArr[i].overrideSprite = JhUtils.getWuPiIcon(aryString[0], false);
                    // Child 1 of each slot image is its level label, and the first child of child
                    // 2 is its name label; reLoadNeedBaoZi and SporeOperation read these same
                    // texts back later.
                    UnityEngine.UI.Text levelText = this.baoziImgArr[i].transform.GetChild(1).GetComponent<UnityEngine.UI.Text>();
                    levelText.text = "Lv." + aryString[1];
                    levelText.gameObject.SetActive(true);
                    UnityEngine.UI.Text att = this.transform.Find("RightPanel/att" + i).GetComponent<UnityEngine.UI.Text>();
                    att.gameObject.SetActive(true);
                    UnityEngine.UI.Text nameText = this.baoziImgArr[i].transform.GetChild(2).transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();
                    nameText.text = this.strs[System.Int32.Parse(aryString[0]) - 3000] + "孢子";
                    att.text = this.strs[System.Int32.Parse(aryString[0]) - 3000] + "+" + (additions[aryString[0]] * System.Int32.Parse(aryString[1])).ToString();
                    this.CellPropretyAdd[i].text = "+" + additions[aryString[0]];
                } else {
                    this.baoziImgArr[i].overrideSprite = this.defaultPaoImg;
                    this.baoziImgArr[i].transform.GetChild(1).gameObject.SetActive(false);
                    this.transform.Find("RightPanel/att" + i).gameObject.SetActive(false);
                    UnityEngine.UI.Text nameText = this.baoziImgArr[i].transform.GetChild(2).transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();
                    nameText.text = string.Empty;
                    if(i == 1 && AppGlobal.UM.maoxianLevel == 20 && this.isFirstBaoZi) {
                        AppGlobal.UM.newPlayerGuide.TalkInFirstBaoZi();
                        this.isFirstBaoZi = false;
                    }
                }
            }
            // Reselects the slot that was active before the reload so its panel and cost text
            // refresh; if closeSelectBaoZi ran first this is -1 and nothing is selected.
            this.baoziClick(this.TemporaryNum);
        }
    }

    private void upBaoZi() {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("userMid", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
        form.AddField("baoId", JHCodeUtil.Encrypt(this.currentBaoZiId.ToString(), AppGlobal.MMKey));
        form.AddField("baoIndex", JHCodeUtil.Encrypt(this.baoIndex.ToString(), AppGlobal.MMKey));
        hu.resultHandler += this.upBaoZi_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.upBaoZi, form, false);
    }

    private void upBaoZi_resultHandler(UnityEngine.WWW www, LitJson.JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if(www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if(jd == null) {
            UnityEngine.Debug.Log("json空的");
            return;
        }
        // The server message is shown whatever the state, before the state is checked.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if(jd["state"].ToString() != "1") {
            return;
        }
        // Removes the consumed items the server reports, then stores the returned monster under
        // its userMoId so that MS.moSelect and showBaoZi redraw from the updated data.
        JHDataTools.removeUserWuPin(jd["rmWpId"].ToString(), JHJsonUtils.optionInt(jd, "rmWpCount"));
        Monsters new_Mon = JHDataTools.getMonster(jd["newMons"]);
        UserInfoJH.userMonsters[new_Mon.userMoId] = new_Mon;
        this.MS.moSelect(MonsterSelect.currentUserMosId);
        this.showBaoZi();
    }

    public void updateBaoZi() {
        // Precondition: baoIndex points at a filled slot, because a null entry in baoIdList makes
        // Int32.Parse throw.
        AppGlobal.UM.dialogisOK.openDialog("是否升级" + this.strs[System.Int32.Parse(this.baoIdList[this.baoIndex - 1]) - 3000] + "孢子？", "升级", "取消", this.upBaoZi, null);
    }

    public void removeBaoZi() {
        AppGlobal.UM.dialogisOK.openDialog("是否【销毁】！！！" + this.strs[System.Int32.Parse(this.baoIdList[this.baoIndex - 1]) - 3000] + "孢子？", "销毁", "取消", this.deleteBaoZi, null);
    }

    private void deleteBaoZi() {
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("userMid", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
        form.AddField("baoId", JHCodeUtil.Encrypt(this.currentBaoZiId.ToString(), AppGlobal.MMKey));
        form.AddField("baoIndex", JHCodeUtil.Encrypt(this.baoIndex.ToString(), AppGlobal.MMKey));
        hu.resultHandler += this.deleteBaoZi_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.deleteBaoZi, form, false);
        // The slot's name label is cleared as soon as the request is sent; on success showBaoZi
        // rebuilds it.
        var nameText = this.baoziImgArr[this.TemporaryNum].transform.GetChild(2).transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();
        nameText.text = string.Empty;
    }

    private void deleteBaoZi_resultHandler(UnityEngine.WWW www, LitJson.JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if(www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if(jd == null) {
            UnityEngine.Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if(jd["state"].ToString() != "1") {
            return;
        }
        Monsters new_Mon = JHDataTools.getMonster(jd["newMons"]);
        UserInfoJH.userMonsters[new_Mon.userMoId] = new_Mon;
        this.MS.moSelect(MonsterSelect.currentUserMosId);
        // closeSelectBaoZi sets TemporaryNum to -1 before showBaoZi runs, so the reload ends with
        // no slot selected.
        this.closeSelectBaoZi();
        this.showBaoZi();
    }

    /// <summary>
    /// Takes a slot index counted from 0, or -1 to only clear the selection; baoIndex becomes index
    /// + 1, which is the slot number the requests send.
    /// </summary>
    public void baoziClick(int index) {
        this.TemporaryNum = index;
        if(this.TemporaryNum == -1) {
            return;
        }
        this.baoIndex = index + 1;
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        AppGlobal.UM.selectTf.position = this.baoziImgArr[this.TemporaryNum].transform.position;
        // An empty slot opens the chooser with a fresh pick; a filled slot shows the upgrade cost,
        // its per-level bonus text and the item panel.
        if(this.baoIdList[index] == null) {
            this.currentBaoZiId = -1;
            this.initSelectBaoZi();
            AppGlobal.UM.setActiveForAnim(this.selectBaoZiGm, true, 0f, true, true);
        } else {
            this.reLoadNeedBaoZi();
            this.CellPropretyAdd[index].gameObject.SetActive(true);
            this.SporeOperation();
            this.currentBaoZiId = -1;
        }
    }

    /// <summary>
    /// Builds the upgrade cost text from the selected slot's level and name labels, and only when
    /// both are non-empty.
    /// </summary>
    private void reLoadNeedBaoZi() {
        if(this.TemporaryNum == -1) {
            return;
        }
        UnityEngine.Debug.Log("reload");
        for(int i = 0; i < this.CellPropretyAdd.Length; i++) {
            this.CellPropretyAdd[i].gameObject.SetActive(false);
            UnityEngine.UI.Text nameText = this.baoziImgArr[this.TemporaryNum].transform.GetChild(2).transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();
            UnityEngine.UI.Text level = this.baoziImgArr[this.TemporaryNum].transform.GetChild(1).GetComponent<UnityEngine.UI.Text>();
            string s_Level = level.text;
            string s_Name = nameText.text;
            if((!string.IsNullOrEmpty(s_Level)) && (!string.IsNullOrEmpty(s_Name))) {
                // Drops the first three characters of the level text, so "Lv.4" gives 4 and the
                // text asks for the spore name times 8.
                s_Level = s_Level.Substring(3);
                this.NeedCell.text = "升级所需" + nameText.text + "x" + System.Int32.Parse(s_Level) * 2;
            }
        }
    }

    /// <summary>
    /// For a filled selected slot, shows the item panel with its title and level copied from the
    /// slot's labels; for an empty one, falls back to the chooser as baoziClick does.
    /// </summary>
    public void SporeOperation() {
        if(this.TemporaryNum == -1) {
            return;
        }
        int currentLvIndex = this.TemporaryNum;
        this.baoIndex = currentLvIndex + 1;
        if(this.baoIdList[currentLvIndex] != null) {
            this.baoziItem.transform.Find("item/Headline_BG/lv").GetComponent<UnityEngine.UI.Text>().text = this.baoziImgArr[this.TemporaryNum].transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text;
            AppGlobal.UM.setActiveForAnim(this.baoziItem, true, 0f, true, true);
            this.baoziTitle.text = this.strs[System.Int32.Parse(this.baoIdList[this.baoIndex - 1]) - 3000] + "孢子" + this.baoziImgArr[this.TemporaryNum].transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text;
        } else {
            this.currentBaoZiId = -1;
            this.initSelectBaoZi();
            AppGlobal.UM.setActiveForAnim(this.selectBaoZiGm, true, 0f, true, true);
        }
    }

    /// <summary>
    /// Resets each chooser entry i to strs[i] with count 0 and icon id "300" + i (entry 4 gives
    /// "3004"), then overwrites the counts for items 3000 to 3008 found in the inventory, labelled
    /// with the first two characters of the item name.
    /// </summary>
    private void initSelectBaoZi() {
        for(int i = 0; i < this.selectBaoZiParent.childCount; i++) {
            this.selectBaoZiParent.GetChild(i).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = this.strs[i] + "×0";
            this.selectBaoZiParent.GetChild(i).GetComponent<UnityEngine.UI.Image>().overrideSprite = JhUtils.getWuPiIcon("300" + i, false);
        }
        foreach(WupinData item in UserInfoJH.userWupinList.Values) {
            int wpId = System.Int32.Parse(item.wpId);
            if(wpId >= 3000 && wpId < 3009) {
                this.selectBaoZiParent.GetChild(wpId - 3000).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = item.name.Substring(0, 2) + "×" + item.count;
            }
        }
    }

    /// <summary>
    /// Takes an item id from 3000 to 3008. It previews that item's one-level bonus in highlight
    /// color on the selected slot's att text, records the id as currentBaoZiId and moves the marker
    /// onto its chooser entry.
    /// </summary>
    public void selectBaoZi(int index) {
        if(this.TemporaryNum != -1) {
            for(int i = 0; i < 6; i++) {
                UnityEngine.UI.Text att = this.transform.Find("RightPanel/att" + i).GetComponent<UnityEngine.UI.Text>();
                if(this.TemporaryNum == i) {
                    att.text = "<color=#FFCE00FF>" + this.strs[index - 3000] + "+" + this.addition[index - 3000] + "</color>";
                    att.gameObject.SetActive(true);
                }
            }
        }
        this.currentBaoZiId = index;
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        AppGlobal.UM.selectTf.position = this.selectBaoZiParent.GetChild(index - 3000).transform.position;
    }

    public void BaoZiEnterOK() {
        if(this.currentBaoZiId == -1) {
            AppGlobal.UM.messageRect.showMessage("请选择需要移植的孢子！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("userMid", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
        form.AddField("baoId", JHCodeUtil.Encrypt(this.currentBaoZiId.ToString(), AppGlobal.MMKey));
        form.AddField("baoIndex", JHCodeUtil.Encrypt(this.baoIndex.ToString(), AppGlobal.MMKey));
        hu.resultHandler += this.addBaoZi_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.addBaoZi, form, false);
        // The chooser closes as soon as the request is sent, which also resets TemporaryNum to -1.
        this.closeSelectBaoZi();
    }

    /// <summary>
    /// Confirmation step before BaoZiEnterOK; both methods check currentBaoZiId, so the dialog only
    /// opens after a pick.
    /// </summary>
    public void selectBaoZiEnter() {
        if(this.currentBaoZiId == -1) {
            AppGlobal.UM.messageRect.showMessage("请选择需要移植的孢子！");
            return;
        }
        AppGlobal.UM.dialogisOK.openDialog("孢子植入后无法取下，是否植入？", "植入", "取消", this.BaoZiEnterOK, null);
    }

    private void addBaoZi_resultHandler(UnityEngine.WWW www, LitJson.JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if(www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if(jd == null) {
            UnityEngine.Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // State "2" shows the message and closes the chooser; any other state except "1" only
        // shows the message.
        if(jd["state"].ToString() == "2") {
            this.closeSelectBaoZi();
            return;
        }
        if(jd["state"].ToString() != "1") {
            return;
        }
        // A successful implant removes exactly one of the rmWpId item before the monster and panel
        // refresh.
        JHDataTools.removeUserWuPin(jd["rmWpId"].ToString(), 1);
        Monsters new_Mon = JHDataTools.getMonster(jd["newMons"]);
        UserInfoJH.userMonsters[new_Mon.userMoId] = new_Mon;
        this.MS.moSelect(MonsterSelect.currentUserMosId);
        this.showBaoZi();
    }

    /// <summary>
    /// Clears the selected slot's att text and the cost text and hides the first six per-level cell
    /// texts, then drops the selection and hides the chooser and the marker.
    /// </summary>
    public void closeSelectBaoZi() {
        if(this.TemporaryNum != -1) {
            for(int i = 0; i < 6; i++) {
                UnityEngine.UI.Text att = this.transform.Find("RightPanel/att" + this.TemporaryNum).GetComponent<UnityEngine.UI.Text>();
                if(this.TemporaryNum == i) {
                    this.NeedCell.text = string.Empty;
                    att.text = string.Empty;
                }
                this.CellPropretyAdd[i].gameObject.SetActive(false);
            }
        }
        this.TemporaryNum = -1;
        AppGlobal.UM.setActiveForAnim(this.selectBaoZiGm, false, 0f, true, true);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
    }

    /// <summary>
    /// selectTf is shared through AppGlobal.UM, so the marker is hidden whenever this panel is
    /// disabled.
    /// </summary>
    private void OnDisable() {
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
    }
}
