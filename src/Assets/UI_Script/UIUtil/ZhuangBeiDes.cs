/*
 * Both open methods check a local record first and return early when one is found. Otherwise they
 * show the loading indicator, post the encrypted id, and leave zbInfo_resultHandler to hide it and
 * call show. show fills every field from a single WupinData and only then opens the panel.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

// 物品详情弹窗：显示物品图标、名称、品级、类型、购价、说明和属性；背包里有的直接显示，没有的向服务器查询
public class ZhuangBeiDes : MonoBehaviour
{
    public Image wpImg;
    public Text wpName;
    public Text pingjiaTxt;
    public Text wpType;
    public Text wpGold;
    public Text wpDes;

    /// <summary>
    /// 按物品Id打开详情
    /// </summary>
    public void openZbInfo(string wpId)
    {
        // A null here means the item is not known locally, so it is fetched from the server.
        WupinData wd = JHDataTools.getWuPinData(wpId);
        if (wd != null)
        {
            show(wd);
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("wpId", JHCodeUtil.Encrypt(wpId, AppGlobal.MMKey));
        hu.resultHandler += zbInfo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getZhuangBeiInfo, wf, false);
    }

    /// <summary>
    /// 按玩家物品Id打开详情(聊天里展示的可能是别人的物品)
    /// </summary>
    public void openRealZbInfo(string usWpId)
    {
        // Keyed by the player's item id, not the item type id.
        if (UserInfoJH.userWupinList.ContainsKey(usWpId))
        {
            show(UserInfoJH.userWupinList[usWpId]);
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("uwpId", JHCodeUtil.Encrypt(usWpId, AppGlobal.MMKey));
        hu.resultHandler += zbInfo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getRealZhuangBeiInfo, wf, false);
    }

    void zbInfo_resultHandler(WWW www, JsonData jd)
    {
        // Closed first so the loading indicator disappears on every outcome, including errors.
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        JsonData data = jd["data"];
        WupinData wd = JHDataTools.getWuPinObj(data);
        // The purchase price is read separately from data and set on the built item.
        wd.gouMaiGod = JHJsonUtils.optionInt(data, "gouMaiGod");
        show(wd);
    }

    void show(WupinData wd)
    {
        wpImg.overrideSprite = JhUtils.getWuPiIcon(wd.wpId, false);
        wpName.text = wd.name;
        pingjiaTxt.text = JhDataInfo.getZhuangBeiPinJi(wd.wpLevel);
        wpType.text = "类型:" + wd.type;
        // A price of 0 displays as "-".
        wpGold.text = wd.gouMaiGod == 0 ? "购价:-" : "购价:" + wd.gouMaiGod;
        string des = wd.description + "\n<color=#00D993FF>" + JHDataTools.getZhuangBeiShuXing(wd, true) + "</color>";
        if (wd.type == "盘古石")
        {
            // For this type, skils must hold at least two '|'-separated parts, and the second is
            // the skill id: "x|12" gives "12". A value of "-1" or an unknown id adds no skill
            // text.
            string skId = wd.skils.Split('|')[1];
            if (skId != "-1" && UserInfoJH.Skills.ContainsKey(skId))
            {
                des += "(" + UserInfoJH.Skills[skId].race + ")\n" + UserInfoJH.Skills[skId].description;
            }
        }
        wpDes.text = des;
        AppGlobal.UM.showGmScritp.showGM(gameObject);
    }

    public void close()
    {
        AppGlobal.UM.closeGmScritp.closeGM(gameObject);
    }
}
