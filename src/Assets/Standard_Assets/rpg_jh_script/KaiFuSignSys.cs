/*
 * Drives a daily sign-in reward panel fed by the server. openSign checks maoxianLevel, hides the
 * panel and requests the reward list. The list callback uses the returned state to decide whether
 * to close or to call refresh. refresh fills each signItemLists entry and wires the matching signs
 * button by comparing its index with the server's qDay. An eligible click calls sign, whose
 * callback updates the diamond text and then either closes the panel or requests the list again to
 * redraw it. isLogin is set by openSign and decides whether messages appear and whether state 2
 * closes or shows the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using LitJson;

public class KaiFuSignSys : MonoBehaviour
{
    //SignItem集合
    public List<SignItem> signItemLists;
    /// <summary>
    /// signs[i] is the claim button paired with signItemLists[i]; refresh indexes both with the
    /// same i, so there must be at least as many buttons as items.
    /// </summary>
    public Button[] signs;
    /// <summary>
    /// Sprite put on the claim button of today's unclaimed day.
    /// </summary>
    public Sprite sp;
    /// <summary>
    /// True when opened through openSign(true): no loading indicator, no server messages, and state
    /// 2 closes the panel instead of showing it.
    /// </summary>
    private bool isLogin;
    /// <summary>
    /// Highlight marker that refresh re-parents under the item of a claimable day.
    /// </summary>
    public Transform selectTf;

    /// <summary>
    /// The panel stays hidden until refresh runs, so a failed or rejected request never shows it.
    /// </summary>
    public void openSign(bool isLogin)
    {
        if (AppGlobal.UM.maoxianLevel < 18)
        {
            AppGlobal.UM.messageRect.showMessage("冒险等级达到18级后开启开服礼包！");
            // Below level 18 the object is destroyed and no request is made.
            Destroy(gameObject);
            return;
        }
        gameObject.SetActive(false);
        this.isLogin = isLogin;
        if (!isLogin)
        {
            AppGlobal.UM.loding.showLoding();
        }
        openActSign();
    }
    //打开开服签到界面
    private void openActSign()
    {
        // The list request carries no form fields.
        WWWForm form = new WWWForm();
        HttpUtil hu = new HttpUtil();
        hu.resultHandler += new HttpUtil.ResultEvent(getKaiFuQianDaoList_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getKaiFuQianDaoList, form);
    }

    //打开签到界面回调!
    private void getKaiFuQianDaoList_resultHandler(WWW www, JsonData jd)
    {
        // The loading indicator is closed here even when openSign(true) never showed it.
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            close();
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else//-服务器返回正确的结果#
        {
            if (jd == null)
            {
                close();
                Debug.Log("json空的");
            }
            else
            {
                // State 2 shows the list with its message only for a non-login open, and a login
                // open just closes. State 1 shows the list silently. Any other state closes, with
                // the message only for a non-login open.
                if (jd["state"].ToString().Equals("2"))
                {
                    if (!isLogin)
                    {
                        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                        refresh(jd);
                    }
                    else
                    {
                        close();
                    }
                }
                else
                {
                    if (jd["state"].ToString().Equals("1"))
                    {
                        refresh(jd);
                    }
                    else
                    {
                        if (!isLogin)
                        {
                            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                        }
                        close();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Slot i reads list[(i+1).ToString()] and the claim flag user["qDay"+i], so the list keys are
    /// 1-based and the flags 0-based: slot 0 uses list["1"] and qDay0. For example, with qDay 2,
    /// slots 0 and 1 are past days, slot 2 is today and later slots are locked.
    /// </summary>
    private void refresh(JsonData jd)
    {
        //今日日期
        int currentD = JHJsonUtils.optionInt(jd, "qDay");
        jd = jd["data"];
        JsonData user = jd["userData"];
        // The panel becomes visible here, and PanelMask turns pingBi on for 0.28 seconds.
        gameObject.SetActive(true);
        PanelMask();
        JsonData signLis = jd["list"];
        for (int i = 0; i < signItemLists.Count; i++)
        {
            string s = (i + 1).ToString();
            JsonData signData = signLis[s];
            int isWp = JHJsonUtils.optionInt(signData, "isWp");
            // cDay copies i so each lambda captures this iteration's index rather than the single
            // loop variable shared by all iterations.
            int cDay = i;
            signItemLists[i].signedName.text = signData["name"].ToString();
            // Listeners are cleared because refresh runs again after every successful claim;
            // without this, a click would fire once per earlier refresh.
            signItemLists[i].GetComponent<Button>().onClick.RemoveAllListeners();
            // When isWp is 1 the slot shows an item icon, its count and an info click. Otherwise
            // it shows a monster icon, turns on yiXing and always shows x1.
            if (isWp == 1)
            {
                signItemLists[i].wupin.overrideSprite = JhUtils.getWuPiIcon(signData["lqId"].ToString(), false);
                string wpId = signData["lqId"].ToString();
                signItemLists[i].GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(wpId);
                });
                signItemLists[i].signedText.text = "x" + signData["count"].ToString();
            }
            else
            {
                signItemLists[i].wupin.overrideSprite = JhUtils.getMonseterIcon(signData["lqId"].ToString());
                signItemLists[i].yiXing.SetActive(true);
                string monName = signData["name"].ToString();
                int dt = i;
                signItemLists[i].GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.messageRect.showMessage(monName + "(<color=yellow>异形</color>)是非常稀有的生物,注册第" + (dt + 1) + "天即可获取!");
                });
                signItemLists[i].signedText.text = "x1";
            }
            // getstate 0 means day i is unclaimed; int.Parse throws if the field is not numeric.
            int getstate = int.Parse(user["qDay" + i].ToString());
            signs[i].onClick.RemoveAllListeners();
            // Today: an unclaimed slot gets the claim action, the highlight and sp, while a
            // claimed one hides the highlight.
            if (i == currentD)
            {
                if (getstate == 0)
                {
                    signs[i].onClick.AddListener(() =>
                    {
                        sign(cDay);
                    });
                    // DOFade tweens the button image to full alpha over 0.1 seconds; locked days
                    // fade to 0.8 instead.
                    signs[i].GetComponent<Image>().DOFade(1, 0.1f);
                    selectTf.gameObject.SetActive(true);
                    selectTf.SetParent(signItemLists[i].transform, false);
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "可领取";
                    signs[i].GetComponent<Image>().overrideSprite = sp;
                }
                else
                {
                    signs[i].onClick.AddListener(() =>
                    {
                        AppGlobal.UM.messageRect.showMessage("你已领取今日奖励");
                    });
                    signs[i].GetComponent<Image>().DOFade(1, 0.1f);
                    selectTf.gameObject.SetActive(false);
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "已领取";
                }
            }
            else if (i < currentD)
            {
                // A past unclaimed day opens a confirmation dialog, and only its OK callback calls
                // sign, the same request used for today's claim.
                if (getstate == 0)
                {
                    signs[i].onClick.AddListener(() =>
                    {
                        AppGlobal.UM.dialogisOK.openDialog("是否花费20钻石补签!", "确定", "取消", () =>
                        {
                            sign(cDay);
                        }, null);
                    });
                    signs[i].GetComponent<Image>().DOFade(1, 0.1f);
                    selectTf.SetParent(signItemLists[i].transform, false);
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "补签";
                }
                else
                {
                    signs[i].onClick.AddListener(() =>
                    {
                        AppGlobal.UM.messageRect.showMessage("你已领第" + (cDay + 1) + "天奖励!");
                    });
                    signs[i].GetComponent<Image>().DOFade(1, 0.1f);
                    selectTf.gameObject.SetActive(false);
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "已领取";
                }
            }
            else
            {
                // Future days get only an informational click, whatever their claim flag.
                signs[i].onClick.AddListener(() =>
                {
                    AppGlobal.UM.messageRect.showMessage("签到还没有到第" + (cDay + 1) + "天!");
                });
                if (getstate == 0)
                {
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "未满足";
                }
                else
                {
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "已领取";
                }
                signs[i].GetComponent<Image>().DOFade(0.8f, 0.1f);
            }
        }
    }

    #region 打开时出现面板遮罩

    private void PanelMask()
    {
        AppGlobal.UM.pingBi.SetActive(true);
        // Invoke finds CloseMask by name, so renaming that method would silently stop the mask
        // from closing.
        Invoke("CloseMask", 0.28f);
    }

    private void CloseMask()
    {
        AppGlobal.UM.pingBi.SetActive(false);
    }

    #endregion

    /// <summary>
    /// A visible panel goes through AppGlobal.UM.destroyGm; a still-hidden one, as after a rejected
    /// list request, is destroyed directly.
    /// </summary>
    public void close()
    {
        //判断当前是否隐藏
        if (gameObject.activeSelf)
        {
            AppGlobal.UM.destroyGm(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Called by the button lambdas; cDay is the 0-based slot index.
    /// </summary>
    public void sign(int cDay)
    {
        sign2(cDay);
    }

    private void sign2(int cDay)
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        // The day index is sent encrypted with AppGlobal.MMKey, and the reply goes to
        // Dwon2_resultHandler.
        form.AddField("cDay", JHCodeUtil.Encrypt(cDay.ToString(), AppGlobal.MMKey));
        hu.resultHandler += new HttpUtil.ResultEvent(Dwon2_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getKaiFuQianDaoJiangLi, form);
    }

    private void Dwon2_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else//-服务器返回正确的结果#
        {
            if (jd == null)
            {
                Debug.Log("json空的");
            }
            else
            {
                // State 0 only shows the message and leaves the panel as it is. States 1 and 2
                // show their reward, then update the diamond text.
                if (jd["state"].ToString().Equals("0"))
                {
                    AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                }
                else
                {
                    if (jd["state"].ToString().Equals("1"))
                    {
                        AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
                    }
                    if (jd["state"].ToString().Equals("2"))
                    {
                        JsonData monJson = jd["mos"];
                        Monsters mon = JHDataTools.getMonster(monJson);
                        // Dictionary.Add throws if a monster with the same userMoId is already
                        // stored.
                        UserInfoJH.userMonsters.Add(mon.userMoId, mon);
                        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                    }
                    AppGlobal.UM.zuanShi.text = JHJsonUtils.optionString(jd, "zuanshi");
                    // needXhzs 0 closes the panel; any other value requests the list again, which
                    // runs refresh and rebinds every button.
                    if (JHJsonUtils.optionInt(jd, "needXhzs") == 0)
                        close();
                    else
                        openActSign();//进行刷新界面
                }
            }
        }
    }

    private static UnityEngine.Events.UnityAction ahh;
}
