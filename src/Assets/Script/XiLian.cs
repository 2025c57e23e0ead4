/*
 * Runs the equipment refine dialog. selectZb lists the user's equipment items whose guaiWuId is
 * "0". Clicking one marks it and calls showWpInfo, which records currentWpId, ned and iconWpId.
 * enterZb copies that selection into main_userWpId and main_need and fills the main panel. xiLian
 * checks that the player holds main_need of item "1021" and otherwise opens the exchange dialog.
 * If the player has enough, it posts the encrypted main_userWpId, and hu_resultHandler swaps the
 * old item for the returned one and updates the counts.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary> 
/// 装备洗练界面
/// </summary>
public class XiLian : MonoBehaviour
{
    public WuPinGmselect wpItem;
    public Transform wuPinParent;//背包物品列表父类
    /// <summary>
    /// Set by showWpInfo and kept across selectZb calls, so reopening the list re-marks the last
    /// choice.
    /// </summary>
    private String currentWpId;//当前选择物品的UserWpId
    public Text nameTxt, desTxt, mainDesTxt, mainNameTxt, needXiLianTxt, hasCtTxt,des,pingjia;//选中装备的名称  和选中的装备的属性
    public GameObject seZbGm;//选择装备界面
    public Image add;//装备的图标  

    private List<Image> WpList = new List<Image>();//存在物品列表的gameobject
    private ParticleSystem psAnim;//兑换成功后 播放的动画
    /// <summary>
    /// The selected item's wpLevel as text, which is also the number of refine items the refine
    /// costs.
    /// </summary>
    private string ned;
    private string iconWpId;
    /// <summary>
    /// Set only in enterZb (and by a successful refine), so browsing the list does not change what
    /// xiLian sends.
    /// </summary>
    private string main_userWpId;
    private string main_need;
    void Start()
    {
        int ct = 0;
        // Reads how many of item "1021" the player holds, defaulting to 0 when there is no entry.
        WupinData xilian = JHDataTools.getWuPinData("1021", 1);
        if (xilian != null)
        {
            ct = xilian.count;
        }
        hasCtTxt.text = "拥有洗练符:" + ct;
        psAnim = transform.Find("bg/chuangZao").GetComponent<ParticleSystem>();

    }

    void Update()
    {

    }

    /// <summary>
    /// 展示可选择的  装备
    /// </summary>
    public void selectZb()
    {
        WpList.Clear();
        JhDataInfo.clearAllGm(wuPinParent);
        foreach (WupinData wd in UserInfoJH.userWupinList.Values)// 展示物品
        {
            // Only equipment items whose guaiWuId is "0" are offered.
            if (wd.type=="装备"&& wd.guaiWuId=="0")
            {
                WuPinGmselect wp = Instantiate(wpItem);
                wp.transform.SetParent(wuPinParent, false);
                wp.wpBt.image.sprite = JhUtils.getWuPiIcon(wd.wpId, false);
                wp.jYname.text = wd.name;
                wp.pingjia.text = JhDataInfo.getZhuangBeiPinJi(wd.wpLevel);
                // Copied into a local so each button's listener captures its own item.
                WupinData wdd = wd;
                wp.wpBt.onClick.AddListener(delegate
                {
                    ChangeSelect(wp.selected);
                    showWpInfo(wdd);
                });
                // Every marker is kept so ChangeSelect can hide all of them before showing the
                // clicked one.
                WpList.Add(wp.selected);
                if (currentWpId != null)
                {
                    if (wd.uWpId == currentWpId)
                    {
                        wp.selected.gameObject.SetActive(true);
                    }
                }

            }

        }
        seZbGm.SetActive(true);
    }

    /// <summary>
    /// 展示物品 的属性信息
    /// </summary>
    /// <param name="wd"></param>
    private void showWpInfo(WupinData wd)
    {

        currentWpId = wd.uWpId;
        // The level is the cost: a level-3 item shows "消耗洗练符:3" and needs 3 of item "1021".
        ned = wd.wpLevel.ToString();
        iconWpId = wd.iconId;
        nameTxt.text = wd.name;
        String shuXing = JHDataTools.getZhuangBeiShuXing(wd, true);
        desTxt.text = wd.description + "\n\n<color=#00D993FF>" + shuXing + "</color>";
        pingjia.text = JhDataInfo.getZhuangBeiPinJi(wd.wpLevel);
    }

    /// <summary>
    /// 选择装备 标签
    /// </summary>
    /// <param name="select"></param>
    public void ChangeSelect(Image select)
    {
        for (int i = 0; i < WpList.Count; i++)
        {
            WpList[i].gameObject.SetActive(false);
        }
        select.gameObject.SetActive(true);
    }

    /// <summary>
    /// 选择装备 界面 确定按钮
    /// </summary>
    public void enterZb()
    {
        if (currentWpId==null)
        {
            AppGlobal.UM.messageRect.showMessage("还未选择装备");
            return;
        }
        main_need = ned;
        main_userWpId = currentWpId;
        seZbGm.SetActive(false);
        mainNameTxt.text = nameTxt.text;
        needXiLianTxt.text = "消耗洗练符:" + ned;
        zbImg.overrideSprite = JhUtils.getWuPiIcon(iconWpId, true);
        // Reads the stored item again to fill the main panel's grade and description.
        WupinData wdd = UserInfoJH.userWupinList[currentWpId];
        pingjia.text = JhDataInfo.getZhuangBeiPinJi(wdd.wpLevel);
        des.text = wdd.description;
        mainDesTxt.text = "<color=#00D993FF>                <size=30>属性</size>\n\n" + JHDataTools.getZhuangBeiShuXing(wdd, true) + "</color>";
        add.gameObject.SetActive(false);
    }
    /// <summary>
    /// 兑换界面展示的wp
    /// </summary>
    public UnityEngine.UI.Image zbImg;
    /// <summary>
    /// 关闭 界面
    /// </summary>
    public void close()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 洗练 发送事件到服务器端
    /// </summary>
    public void xiLian()
    {
        if (currentWpId == null)
        {
            AppGlobal.UM.messageRect.showMessage("还未选择装备");
            return;
        }
        // The cost checked is main_need, the confirmed item's level, not the current highlight.
        if (!JHDataTools.checkWuPin("1021", int.Parse(main_need)))
        {
            AppGlobal.UM.messageRect.showMessage("本装备洗练需要【洗练符】*" + ned);
            AppGlobal.UM.diamondExchangeUICtrl.openDialog("1021", delegate
            {
                 // After an exchange, Start runs again to refresh the held count.
                 Start();
            }, null);
            return;

        }
        else
        {
            AppGlobal.UM.playBtClickAudio("click");
            HttpUtil hu = new HttpUtil();
            WWWForm wf = new WWWForm();
            // The item id is encrypted with AppGlobal.MMKey before it is sent.
            wf.AddField("usWuPinId", JHCodeUtil.Encrypt(main_userWpId, AppGlobal.MMKey));
            hu.resultHandler += hu_resultHandler;
            hu.post(AppGlobal.SERVER_IP + ServerAction.xiLian, wf);
            AppGlobal.UM.loding.showLoding();
        }


    }

    void hu_resultHandler(WWW www, LitJson.JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // A network error, or null JSON (which is also what HttpUtil passes on timeout), hides the
        // dialog instead of destroying it.
        if (www.error != null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        if (jd == null)
        {
            this.gameObject.SetActive(false);
            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // On success, the code removes one of the old item, then main_need of the item named
            // by rmId, and then adds the returned item.
            JHDataTools.removeUserWuPin(main_userWpId, 1);

            JHDataTools.removeUserWuPin(jd["rmId"].ToString(), int.Parse(main_need));
            JHDataTools.addUserWuPin(jd["wpData"]);
            WupinData wd = JHDataTools.getWuPinObj(jd["wpData"]);
            // Points later refines at the new item's id, since the server returns a new item.
            main_userWpId = jd["wpData"]["id"].ToString();
            string shuXing = JHDataTools.getZhuangBeiShuXing(wd, true);
            mainDesTxt.text = "<color=#00D993FF>                <size=30>属性</size>\n\n" + shuXing + "</color>";
            mainNameTxt.text = wd.name;
            int ct = 0;
            WupinData xilian = JHDataTools.getWuPinData("1021", 1);
            if (xilian != null)
            {
                ct = xilian.count;
            }
            hasCtTxt.text = "拥有洗练符:" + ct;
            // Stop before Play restarts the effect from its beginning even if it is still running.
            psAnim.Stop();
            psAnim.Play();

        }

    }
}
