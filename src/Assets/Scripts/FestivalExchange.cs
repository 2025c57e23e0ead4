/*
 * Shows a festival exchange board. Enabling fetches its data, and refreshUi rebuilds one row per
 * exchange offer. A confirmed exchange posts the offer id, deducts the spent materials locally,
 * shows the rewards and rebuilds the board from that same response. Each row compares its required
 * materials with UserInfoJH.userWupinList to decide whether its exchange button is armed. A
 * network or empty-JSON failure on the first fetch destroys the panel, while a non-1 state leaves
 * it as is.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class FestivalExchange : MonoBehaviour {
    public Text      timeText;
    public Text      fes_title;
    public Text      fes_ex;
    public GameObject fesExchangeItem;

    /// <summary>
    /// Refetches on every enable, so the board is rebuilt from server data each time it is shown.
    /// </summary>
    private void OnEnable() {
        getFestivalInfo();
    }

    private void getFestivalInfo() {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu   = new HttpUtil();
        WWWForm  form = new WWWForm();
        hu.resultHandler += fesinfo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getFestivalExchangeInfo, form, false);
    }

    private void fesinfo_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            // Close destroys the whole object, so the panel has to be created again to retry.
            Close();
            return;
        }

        if (jd == null) {
            Debug.Log("json空的");
            Close();
            return;
        }

        // A non-1 state returns without a message and leaves any old rows in place.
        if (jd["state"].ToString() != "1") return;

        refreshUi(jd);
    }

    void refreshUi(JsonData jd) {
        // Clears previous rows. Destroy takes effect at the end of the frame, so the foreach over
        // the children is not disturbed.
        Transform juanzengDataPanel = transform.Find("GameObject/content");
        foreach (Transform VARIABLE in juanzengDataPanel) {
            Destroy(VARIABLE.gameObject);
        }

        JsonData suipian = jd["fesinfo"];
        // Title and explanation come only from the first fesinfo element.
        fes_title.text = JHJsonUtils.optionString(suipian[0], "title");
        fes_ex.text    = JHJsonUtils.optionString(suipian[0], "explain");

        // Both dates come from the first timeData element and are reformatted as year-month-day,
        // each followed by 日.
        timeText.text = DateTime.Parse(jd["timeData"][0]["starttime"].ToString()).ToString("yyyy-MM-dd") +
                        "日-" + DateTime.Parse(jd["timeData"][0]["lastTime"].ToString()).ToString("yyyy-MM-dd") + "日";

        JsonData duihuanxinxi = jd["data"];


        List<string> wids  = new List<string>();
        List<string> wnums = new List<string>();

        for (int i = 0; i < duihuanxinxi.Count; i++) {
            wnums.Clear();
            wids.Clear();

            JsonData jinfoItem = duihuanxinxi[i];

            // tagWpid holds the reward as id*count; for example, "X*3" gives icon X and a count
            // label of 3.
            string[] tagWpidArray = JHJsonUtils.optionString(jinfoItem, "tagWpid").Split('*'); //对换道具信息 0：id 1：数量
            string   targetObjectId = tagWpidArray[0];
            string   id             = JHJsonUtils.optionString(jinfoItem, "id");

            GameObject item = Instantiate(fesExchangeItem);
            item.transform.SetParent(juanzengDataPanel, false);

            Image image = item.transform.Find("TargetBg/targetIcon").GetComponent<Image>();
            image.overrideSprite = JhUtils.getWuPiIcon(targetObjectId);
            image.GetComponent<Button>().onClick.AddListener(() => { AppGlobal.UM.zhuangBeiDes.openZbInfo(targetObjectId); });

            Text targetObjectNum = item.transform.Find("TargetBg/targetIcon/num").GetComponent<Text>();
            targetObjectNum.text = tagWpidArray[1];

            // Four fixed slots, matching wp1 to wp4 below, filled in order from the DemandObject
            // children.
            Button[] demandObjectGoodImages = new Button[4];
            for (int j = 0; j < item.transform.Find("DemandObject").childCount; j++) {
                demandObjectGoodImages[j] = item.transform.Find("DemandObject").GetChild(j).GetComponent<Button>();
            }

            Button dui = item.transform.Find("Button").GetComponent<Button>();

            // count is the exchange limit and allcount the uses so far, shown as used/limit, such
            // as "2/5".
            int totalCount = JHJsonUtils.optionInt(jinfoItem, "count");
            int allcount   = JHJsonUtils.optionInt(jinfoItem, "allcount");


            Text zi = item.transform.Find("jindu/Text").GetComponent<Text>();
            zi.text = allcount + "/" + totalCount;
            int canDui = 0;
            // Each wpN is id|count. Slots whose value is null or has no '|' are skipped and do not
            // count as requirements. wps is declared inside the loop body, so each click handler
            // captures its own slot's id.
            for (int j = 0; j < 4; j++) {
                string demandObjectString = JHJsonUtils.optionString(jinfoItem, "wp" + (j + 1));
                if (demandObjectString != null) {
                    string[] wps = demandObjectString.Split('|'); //条件道具信息 0：id 1：数量

                    if (wps.Length >= 2) {
                        wids.Add(wps[0]);
                        wnums.Add(wps[1]);

                        demandObjectGoodImages[j].image.overrideSprite = JhUtils.getWuPiIcon(wps[0]);

                        demandObjectGoodImages[j].GetComponent<Button>().onClick.AddListener(() => { AppGlobal.UM.zhuangBeiDes.openZbInfo(wps[0]); });

                        demandObjectGoodImages[j].gameObject.SetActive(true);
                        // Default dim grey applies when the player holds no matching item. The
                        // icon turns white if the held count meets the need, or darker if it falls
                        // short.
                        demandObjectGoodImages[j].image.color = new Color(0.6f, 0.6f, 0.6f, 1);

                        demandObjectGoodImages[j].transform.Find("num").GetComponent<Text>().text = "x" + wps[1];
                        // Only the first inventory entry with the same id and guaiWuId "0" is
                        // checked, and its count must reach the required number.
                        foreach (WupinData wupinData in UserInfoJH.userWupinList.Values) {
                            if (wupinData.wpId == wps[0] && wupinData.guaiWuId == "0") {
                                if (wupinData.count >= int.Parse(wps[1])) {
                                    demandObjectGoodImages[j].image.color = new Color(1, 1, 1, 1);

                                    canDui++;
                                }

                                else {
                                    demandObjectGoodImages[j].image.color = new Color(0.4f, 0.4f, 0.4f, 1);
                                }

                                break;
                            }
                        }
                    }
                }
            }

            // The button is armed only when every parsed requirement is met. For example, needing
            // 2 of A and 5 of B while holding 3 A and 1 B gives canDui 1 against kk 2, so the
            // button shows the not-enough label.
            int kk = wnums.Count;
            //判断是否可以兑换
            if (canDui == kk) {
                dui.onClick.AddListener(() => {
                    // The limit is checked at click time against the allcount captured when the
                    // row was built.
                    if (allcount >= totalCount) {
                        AppGlobal.UM.messageRect.showMessage("今天兑换次数已经用完!");
                        return;
                    }

                    AppGlobal.UM.dialogisOK.openDialog("是否兑换该道具，你将会失去所有兑换材料", "兑换", "不兑换", () => { ExchangeObj(id); });
                });
            }
            else {
                dui.GetComponentInChildren<Text>().text = "材料不足";
                dui.GetComponentInChildren<Image>().color = Color.gray;
            }
        }
    }

    private void ExchangeObj(string id) {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu   = new HttpUtil();
        WWWForm  form = new WWWForm();
        // The offer id is sent encrypted with AppGlobal.MMKey under the field name type.
        form.AddField("type", JHCodeUtil.Encrypt(id + "", AppGlobal.MMKey)); //道具id
        hu.resultHandler += maichu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.sureFestivalExchange, form, false);
    }

    private void maichu_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null) {
            Debug.Log("json空的");
            return;
        }

        if (jd["state"].ToString() != "1") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        // dele lists each spent material as id and ct, and each is removed from the local
        // inventory before the rewards are shown.
        JsonData wps = jd["dele"];
        for (int j = 0; j < wps.Count; j++) {
            string id = JHJsonUtils.optionString(wps[j], "id");
            int ct    = JHJsonUtils.optionInt(wps[j], "ct");
            JHDataTools.removeUserWuPin(id, ct);
        }

        AppGlobal.UM.wuPinJLDig.showWuPin(jd["wuPins"]);


        // Rebuilds from the exchange response itself, so that response must carry the fesinfo,
        // timeData and data fields that refreshUi reads.
        refreshUi(jd);
    }

    public void Close() {
        Destroy(gameObject);
    }
}
