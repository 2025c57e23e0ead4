/*
 * Drives a panel for the storage of AppGlobal.UM.blId. Each time it is enabled, it posts for the
 * stored items and shows their icons in a fixed set of slots. Clicking a slot fetches that item's
 * details into BlwpInfo. From there the user can destroy the item after a confirm dialog, or open
 * the member list, pick a member and confirm giving the item to them. The selected item id,
 * storage id and member uid are shared fields set by slot and row clicks, with "-1" meaning none,
 * and are reset after a successful give or destroy. Every server call encrypts its form fields and
 * follows one pattern: show the loading overlay, post through HttpUtil, then close the overlay in
 * the result handler and check the reply.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlStore : MonoBehaviour
{
    /// <summary>
    /// Each direct child under this transform is one storage slot; Awake collects their blckItem
    /// components in hierarchy order, so the number of slots is fixed by the scene.
    /// </summary>
    public Transform ckParent;
    public BlwpInfo bInfo;
    public GameObject chengYuanUI;
    public Transform itemParent;
    public GameObject item;
    /// <summary>
    /// Raw member array from the last successful member request; refreshCy reads row text from it,
    /// and sortCYByIndex does nothing while it is still null.
    /// </summary>
    JsonData chenYuanData = null;
    public List<blckItem> items = new List<blckItem>();
    /// <summary>
    /// The three ids below use "-1" to mean nothing selected; zengSong and destroy check them
    /// before posting, and resertId puts them back.
    /// </summary>
    string currentWpId = "-1";
    string currentCkId = "-1";
    string currentUid = "-1";
    /// <summary>
    /// Name of the item last shown in the detail panel, quoted in the give confirmation text.
    /// </summary>
    string currentWpName = string.Empty;
    /// <summary>
    /// One direction flag per sortable member column 0 to 5; false sorts descending, then the flag
    /// flips so the next click on the same column reverses the order.
    /// </summary>
    bool[] sortOrder = new bool[6];
    /// <summary>
    /// Sort keys plus each row's original position in chenYuanData; only this list is reordered,
    /// while the JSON array keeps the server's order.
    /// </summary>
    List<InBuLuo.ChengYuanInfo> chengYuanInfos = new List<InBuLuo.ChengYuanInfo>();
    // Use this for initialization
    void Awake()
    {
        foreach (Transform t in ckParent)
        {
            items.Add(t.GetComponent<blckItem>());
        }
    }


    void OnEnable()
    {
        // Slots are reloaded every time the panel is enabled, not just the first time.
        getData();
    }

    /// <summary>
    /// Resets every slot to the default icon and drops its click handlers, so a slot left empty by
    /// a shorter listing does not keep opening an item from the previous listing.
    /// </summary>
    void RecovoryItem()
    {
        foreach (blckItem b in items)
        {
            b.icon.overrideSprite = AppGlobal.UM.defaultSkIcon;
            b.btn.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Requests the storage listing; the reply arrives in data_resultHandler.
    /// </summary>
    void getData()
    {

        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(AppGlobal.UM.blId, AppGlobal.MMKey));
        httpUtil.resultHandler += data_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP+ServerAction.getBlCkInfo, wf, false);
    }

    /// <summary>
    /// The handlers share one order: close the loading overlay, report a network error, log an
    /// empty body, and otherwise show the server msg unless state is "1".
    /// </summary>
    void data_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
        }
        else
        {
            if (jd["state"].ToString() != "1")
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            }
            else
            {
                updateUI(jd);
            }
        }
    }

    /// <summary>
    /// 更新UI
    /// </summary>
    /// <param name="jd"></param>
    void updateUI(JsonData jd)
    {
        // Fills slots from jd["result"]; the give and destroy handlers also call this with their
        // replies, so those replies are read the same way.
        RecovoryItem();
        JsonData alldata = jd["result"];
        // Only as many entries as there are slots are shown: with 10 entries and 8 slots, entries
        // 8 and 9 get no slot, and with 5 entries slots 5 to 7 keep the default icon.
        int minCount = Mathf.Min(alldata.Count, items.Count);
        for (int i = 0; i < minCount; i++)
        {
            string wpid = JHJsonUtils.optionString(alldata[i], "wpid");
            string ckid = JHJsonUtils.optionString(alldata[i], "ckid");
            items[i].icon.overrideSprite = JhUtils.getWuPiIcon(wpid, false);
            // wpid and ckid are declared inside the loop, so each handler captures its own slot's
            // pair; a click stores them as the current selection before asking for details.
            items[i].btn.onClick.AddListener(delegate
            {
                currentWpId = wpid;
                currentCkId = ckid;
                openZbInfo(currentWpId);
            });
        }
    }



    /// <summary>
    /// Removes the whole panel object rather than just hiding it.
    /// </summary>
    public void exit()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// 打开战备信息
    /// </summary>
    /// <param name="wpId"></param>
    public void openZbInfo(string wpId)
    {
        // Only the item id is sent; the storage id stored with it is used later by give and
        // destroy.
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("wpId", JHCodeUtil.Encrypt(wpId, AppGlobal.MMKey));
        httpUtil.resultHandler += canUsInfo_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getZhuangBeiInfo, wf, false);
    }

    /// <summary>
    /// 获取可用的战备信息
    /// </summary>
    /// <param name="www"></param>
    /// <param name="jd"></param>
    void canUsInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
        }
        else
        {
            if (jd["state"].ToString() == "1")
            {
                // On success the item object is turned into WupinData and the detail text is
                // assembled before BlwpInfo.show opens the panel.
                JsonData data = jd["data"];
                WupinData wp = JHDataTools.getWuPinObj(data);
                string id = data["id"].ToString();
                string decption = string.Empty;
                string pinji = JhDataInfo.getZhuangBeiPinJi(wp.wpLevel);
                string typ = "类型:" + wp.type;
                string gold = string.Empty;
                // A purchase price of 0 is shown as a dash instead of a number.
                if (wp.gouMaiGod == 0)
                {
                    gold = "购价:-";
                }
                else
                {
                    gold = "购价:" + wp.gouMaiGod.ToString();
                }
                // Description first, then the attribute text inside a green rich-text color tag.
                decption = wp.description + "\n<color=#00D993FF>" + JHDataTools.getZhuangBeiShuXing(wp, true) + "</color>";
                if (wp.type == "盘古石")
                {
                    // For this type the second |-separated field of skils is a skill id looked up
                    // in UserInfoJH.Skills; "-1" means no skill, and nothing is appended.
                    string wuXingid = wp.skils.Split('|')[1];
                    if (wuXingid != "-1")
                    {
                        decption += "(" + UserInfoJH.Skills[wuXingid].race + ")\n" + UserInfoJH.Skills[wuXingid].description;
                    }
                }
                currentWpName = data["name"].ToString();
                bInfo.show(id, decption, currentWpName, pinji, typ, gold);
            }
            else
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            }
        }
    }

    public void showJlUI()
    {
        // The detail panel is hidden before the member list request, which opens chengYuanUI on
        // success.
        bInfo.close();
        getBuLuoChengYuan();
    }


    /// <summary>
    /// index picks the column: 0 level, 1 nickname, 2 zhiweiLv, 3 gongxian, 4 weekly gongxian, 5
    /// last time. Example: the first call with 3 sorts by gongxian from high to low and sets the
    /// flag; a second call sorts from low to high.
    /// </summary>
    public void sortCYByIndex(int index)
    {
        Debug.Log("INDEX=" + index);
        if (chenYuanData == null)
        {
            return;
        }
        switch (index)
        {
            case 0:
                if (sortOrder[index])
                {
                    chengYuanInfos.Sort((a, b) => { return a.level.CompareTo(b.level); });
                }
                else
                {
                    chengYuanInfos.Sort((a, b) => { return b.level.CompareTo(a.level); });
                }
                break;
            case 1:
                if (sortOrder[index])
                {
                    chengYuanInfos.Sort((a, b) => { return a.nickName.CompareTo(b.nickName); });
                }
                else
                {
                    chengYuanInfos.Sort((a, b) => { return b.nickName.CompareTo(a.nickName); });
                }
                break;
            case 2:
                if (sortOrder[index])
                {
                    chengYuanInfos.Sort((a, b) => { return a.zhiweiLv.CompareTo(b.zhiweiLv); });
                }
                else
                {
                    chengYuanInfos.Sort((a, b) => { return b.zhiweiLv.CompareTo(a.zhiweiLv); });
                }
                break;
            case 3:
                if (sortOrder[index])
                {
                    chengYuanInfos.Sort((a, b) => { return a.gongxian.CompareTo(b.gongxian); });
                }
                else
                {
                    chengYuanInfos.Sort((a, b) => { return b.gongxian.CompareTo(a.gongxian); });
                }
                break;
            case 4:
                if (sortOrder[index])
                {
                    chengYuanInfos.Sort((a, b) => { return a.zhouGongXian1.CompareTo(b.zhouGongXian1); });
                }
                else
                {
                    chengYuanInfos.Sort((a, b) => { return b.zhouGongXian1.CompareTo(a.zhouGongXian1); });
                }
                break;
            case 5:
                if (sortOrder[index])
                {
                    chengYuanInfos.Sort((a, b) => { return a.lastTime.CompareTo(b.lastTime); });
                }
                else
                {
                    chengYuanInfos.Sort((a, b) => { return b.lastTime.CompareTo(a.lastTime); });
                }
                break;
            // Unknown indexes leave the list, the flags and the rows unchanged.
            default:
                return;
        }
        sortOrder[index] = !sortOrder[index];
        refreshCy(chenYuanData);

    }

    /// <summary>
    /// Rebuilds member rows in chengYuanInfos order, but all text comes from data at each entry's
    /// stored index, so sorting only changes row order.
    /// </summary>
    private void refreshCy(JsonData data)
    {
        // Destroy takes effect at the end of the frame, so childCount does not shrink during the
        // loop and every old row is visited.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }
        for (int i = 0; i < chengYuanInfos.Count; i++)
        {
            InBuLuo.ChengYuanInfo c = chengYuanInfos[i];
            int index = c.index;
            GameObject g = (GameObject)Instantiate(item);
            g.transform.SetParent(itemParent, false);
            Text mingci = g.transform.Find("mingci").GetComponent<Text>();
            mingci.text = data[index]["level"].ToString();
            Text nicy = g.transform.Find("val1").GetComponent<Text>();
            string nickname = data[index]["nickName"].ToString();
            nicy.text = nickname;
            // zhiweiLv is parsed and used as an index into InBuLuo.zhiweiLevel to get the position
            // name.
            string zhiwei = InBuLuo.zhiweiLevel[int.Parse(data[index]["zhiweiLv"].ToString())];
            Text zw = g.transform.Find("val2").GetComponent<Text>();
            zw.text = zhiwei;
            Text gx = g.transform.Find("val3").GetComponent<Text>();
            gx.text = data[index]["gongxian"].ToString();
            Text weekgx = g.transform.Find("val4").GetComponent<Text>();
            weekgx.text = data[index]["zhouGongXian"].ToString();
            Text last = g.transform.Find("val5").GetComponent<Text>();
            // The last time string is parsed and shown as a date only.
            last.text = System.DateTime.Parse(data[index]["lastTime"].ToString()).ToString("yyyy-MM-dd");
            string crruruid = data[index]["uid"].ToString();
            // Clicking a row selects that member's uid and asks for confirmation; on OK the dialog
            // calls zengSong.
            g.GetComponent<Button>().onClick.AddListener(() =>
            {
                currentUid = crruruid;
                AppGlobal.UM.dialogisOK.openDialog("确定将<color=red>【" + currentWpName + "】</color>赠予<color=Yellow>" + nickname + "</color>?", "确定", "取消", zengSong, null);
            });
        }

    }

    /// <summary>
    /// Requests the member list; buLuoChengYuan_resultHandler builds the rows.
    /// </summary>
    void getBuLuoChengYuan()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(AppGlobal.UM.blId, AppGlobal.MMKey));
        httpUtil.resultHandler += buLuoChengYuan_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP+ServerAction.hGChengYuan, wf, false);
    }

    void buLuoChengYuan_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
        }
        else
        {
            if (jd["state"].ToString() != "1")
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            }
            else
            {
                // On success the member UI is shown, and old rows are cleared before the new ones
                // are added.
                AppGlobal.UM.showGmScritp.showGM(chengYuanUI);
                for (int i = 0; i < itemParent.childCount; i++)
                {
                    Destroy(itemParent.GetChild(i).gameObject);
                }
                if (jd["state"].ToString() == "1")
                {
                    JsonData datas = jd["data"];
                    chengYuanInfos.Clear();
                    // The array is kept for refreshCy, and chengYuanInfos is rebuilt in the same
                    // order with index i, so later sorts can map each entry back to its row data.
                    chenYuanData = datas;
                    for (int i = 0; i < datas.Count; i++)
                    {
                        GameObject g = (GameObject)Instantiate(item);
                        g.transform.SetParent(itemParent, false);
                        Text mingci = g.transform.Find("mingci").GetComponent<Text>();
                        mingci.text = datas[i]["level"].ToString();
                        Text nicy = g.transform.Find("val1").GetComponent<Text>();
                        string ncName = datas[i]["nickName"].ToString();
                        nicy.text = ncName;
                        string zhiwei = InBuLuo.zhiweiLevel[int.Parse(datas[i]["zhiweiLv"].ToString())];
                        Text zw = g.transform.Find("val2").GetComponent<Text>();
                        zw.text = zhiwei;
                        Text gx = g.transform.Find("val3").GetComponent<Text>();
                        gx.text = datas[i]["gongxian"].ToString();
                        Text weekgx = g.transform.Find("val4").GetComponent<Text>();
                        weekgx.text = datas[i]["zhouGongXian"].ToString();
                        Text last = g.transform.Find("val5").GetComponent<Text>();
                        last.text = System.DateTime.Parse(datas[i]["lastTime"].ToString()).ToString("yyyy-MM-dd");
                        string crruruid = datas[i]["uid"].ToString();
                        g.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            currentUid = crruruid;
                            AppGlobal.UM.dialogisOK.openDialog("确定将<color=red>【" + currentWpName + "】</color>赠予<color=Yellow>" + ncName + "</color>?", "确定", "取消", zengSong, null);

                        });
                        InBuLuo.ChengYuanInfo cy = new InBuLuo.ChengYuanInfo();
                        // Sort keys are read through the JHJsonUtils option helpers, while the row
                        // text above reads the fields directly.
                        cy.level = JHJsonUtils.optionInt(datas[i], "level");
                        cy.nickName = JHJsonUtils.optionString(datas[i], "nickName");
                        cy.zhiweiLv = JHJsonUtils.optionInt(datas[i], "zhiweiLv");
                        cy.gongxian = JHJsonUtils.optionInt(datas[i], "gongxian");
                        cy.zhouGongXian1 = JHJsonUtils.optionInt(datas[i], "zhouGongXian");
                        cy.lastTime = JHJsonUtils.optionString(datas[i], "lastTime");
                        cy.index = i;
                        chengYuanInfos.Add(cy);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Needs an item from a slot click and a member from a row click; the "-1" set by resertId
    /// parses to -1 and is rejected by the uid check.
    /// </summary>
    void zengSong()
    {
        if (currentWpId == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("请先选择要赠送的物品!");
            return;
        }
        int uid = int.Parse(currentUid);
        if (uid <= 0)
        {
            AppGlobal.UM.messageRect.showMessage("请先选择要赠送的人!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm wf = new WWWForm();
        // Sends blId, the receiving uid, the item id and the storage id, each encrypted with
        // AppGlobal.MMKey.
        wf.AddField("blId", JHCodeUtil.Encrypt(AppGlobal.UM.blId, AppGlobal.MMKey));
        wf.AddField("zuid", JHCodeUtil.Encrypt(currentUid, AppGlobal.MMKey));
        wf.AddField("zwpid", JHCodeUtil.Encrypt(currentWpId, AppGlobal.MMKey));
        wf.AddField("ckid", JHCodeUtil.Encrypt(currentCkId, AppGlobal.MMKey));
        httpUtil.resultHandler += zengSong_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP+ServerAction.zengSongTCY, wf, false);
    }

    void zengSong_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
        }
        else
        {
            // The server msg is shown on both success and failure.
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            if (jd["state"].ToString() == "1")
            {
                // On success the selection is cleared, the member list is closed and the slots are
                // refreshed from this reply.
                resertId();
                AppGlobal.UM.closeGmScritp.closeGM(chengYuanUI);
                updateUI(jd);
            }
        }
    }

    void resertId()
    {
        currentWpId = "-1";
        currentCkId = "-1";
        currentUid = "-1";
    }

    /// <summary>
    /// Only the item selection is checked here; on confirm, sureDestroy posts blId, the item id and
    /// the storage id.
    /// </summary>
    public void destroy()
    {
        if (currentWpId == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("请先选择要销毁的物品!");
            return;
        }
        AppGlobal.UM.dialogisOK.openDialog("确定要摧毁该物品吗?", "确定", "取消", sureDestroy, null);
    }

    void sureDestroy()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(AppGlobal.UM.blId, AppGlobal.MMKey));
        wf.AddField("zwpid", JHCodeUtil.Encrypt(currentWpId, AppGlobal.MMKey));
        wf.AddField("ckid", JHCodeUtil.Encrypt(currentCkId, AppGlobal.MMKey));
        httpUtil.resultHandler += destroy_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.destroyCkwp, wf, false);
    }

    void destroy_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            if (jd["state"].ToString() == "1")
            {
                // On success the detail panel is closed as well, then the selection is reset, the
                // member UI is closed and the slots are refreshed from this reply.
                bInfo.close();
                resertId();
                AppGlobal.UM.closeGmScritp.closeGM(chengYuanUI);
                updateUI(jd);
            }
        }
    }

}
