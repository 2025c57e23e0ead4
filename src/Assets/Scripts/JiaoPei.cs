/*
 * Drives a panel that lists other players' monsters page by page, lets the player post one of
 * their own monsters, and start training with a listed player or with the system. It also lets the
 * player preview, speed up, redo, claim or take back the result. Every server action follows one
 * path: show the loading indicator, post a WWWForm (fields encrypted with AppGlobal.MMKey when any
 * are sent), then a result handler closes the indicator, drops network errors and null JSON, and
 * branches on the string "state". Most successful replies go through updateUI, which rebuilds the
 * list and resets the shared flags haveHangUp, IsJiaoPei and currentShowMonId that the button
 * methods check. The countdown in cold is set from replies and ticked down by the updateTime
 * coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class JiaoPei : MonoBehaviour
{
    /// <summary>
    /// Id of the monster picked in the selection dialog; "-1" means nothing is picked, and
    /// hangUpJpCW refuses to post in that case.
    /// </summary>
    private string currentUserMid = "-1";
    /// <summary>
    /// Own monster shown by clickShowSelfMon; updateUI sets it only when the posted monster is
    /// still waiting, otherwise it stays "-1".
    /// </summary>
    private string currentShowMonId = "-1";
    /// <summary>
    /// True when the last reply's playerData had an entry, i.e. the player has a monster posted;
    /// gates claim, take-back and system training.
    /// </summary>
    private bool haveHangUp;

    private Text stateText;
    /// <summary>
    /// Zero-based page index sent to the server; handlers that change the posted monster reset it
    /// to 0.
    /// </summary>
    private int currentPage;
    /// <summary>
    /// Number of list entries on the current page; nextPage treats fewer than 10 as the last page.
    /// </summary>
    private int currentCount;

    private Text jpleftTime;
    /// <summary>
    /// Remaining training time in seconds, taken from the reply's "second" field and counted down
    /// once per second by updateTime.
    /// </summary>
    private int cold;

    /// <summary>
    /// Lets the "nothing posted" prompt appear only on the first list load after OnEnable; paging
    /// clears it so moving between pages does not prompt again.
    /// </summary>
    private bool canShowdialog = false;

    private GameObject sureRefreshObj;

    public Transform playerMon;
    public Transform otherPlayerMon;
    public Image model1;
    public Image model2;
    public GameObject selectPlayer;
    public Transform contentParent;
    /// <summary>
    /// True while a training is running; blocks JPAndXZ, jpWithMonIdIsOk and ShowYaoqing. Set from
    /// server replies and cleared after claiming or speeding up.
    /// </summary>
    private bool IsJiaoPei = false;

    public Text CurrPage;
    public Text listTips;

    public Transform LeftObj;
    public Transform jiaoPeiItem;


    private CoMonSelectUI comSelectUI;
    /// <summary>
    /// Change-direction icons for showSureRefresh: index 0 marks a zero or positive change, index 1
    /// a drop, so at least two sprites are needed.
    /// </summary>
    public Sprite[] Arrows;

    void Awake()
    {
        // Child paths are fixed relative to this object; the panel prefab must keep this
        // hierarchy.
        jpleftTime = transform.Find("bg/Middle/Text").GetComponent<Text>();
        stateText = transform.Find("bg/Middle/title").GetComponent<Text>();
        sureRefreshObj = transform.Find("SureRefresh").gameObject;
        // DOTween loops with -1 repeat forever in Yoyo mode; each model gets its own random period
        // between 0.8 and 1.3 seconds, so the two models pulse out of step.
        model1.rectTransform.DOScaleY(0.98f, UnityEngine.Random.Range(0.8f, 1.3f)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        model2.rectTransform.DOScaleY(0.975f, UnityEngine.Random.Range(0.8f, 1.3f)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    void OnEnable()
    {
        // Re-armed on every enable so the first load can prompt again.
        canShowdialog = true;
        this.currentPage = 0;
        // Started by name; Unity stops coroutines when the object is deactivated, so each enable
        // restarts the countdown display.
        StartCoroutine("updateTime");
        this.getMonInfo();
        // LeftObj drops in from 800 units above to 0 over one second; OutBack overshoots slightly
        // before settling.
        LeftObj.transform.localPosition = new Vector3(0,800,0);
        LeftObj.DOLocalMoveY(0,1.0f).SetEase(Ease.OutBack);
    }

    public void close()
    {
        AppGlobal.UM.destroyGm(this.gameObject);
    }

    private IEnumerator updateTime()
    {
        while (true)
        {
            // Splits seconds into hours, minutes and seconds: cold 3725 gives 1 h, 2 min (125 /
            // 60), 5 s, shown as 01, 02, 05.
            int hour = cold / 3600;
            int min = cold % 3600 / 60;
            int sec = cold % 60;
            this.jpleftTime.text = "剩余时间:" + hour.ToString("D2") + "时" + min.ToString("D2") + "分" + sec.ToString("D2") + "秒";
            // The text is written before the wait and decrement, so a newly set cold is displayed
            // within one tick; cold stops at 0 and never goes negative.
            yield return new WaitForSeconds(1f);
            if (cold > 0) {
                cold--;                
            }
        }
    }

    /*********服务器相关******************************/

    private void getMonInfo()
    {
        // Loads the current page of the list together with the player's own posted monster
        // (playerData).
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("page", JHCodeUtil.Encrypt(currentPage.ToString(), AppGlobal.MMKey));
        http.resultHandler += selectJiaoPeiInfo_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.selectJiaoPeiInfo, wf);
    }

    private void selectJiaoPeiInfo_resultHandler(WWW www, LitJson.JsonData jd)
    {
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
        if (jd["state"].ToString() == "1")
        {
            // updateUI first resets the state text and hides both monster holders; the block below
            // then overrides that when a training is running.
            this.updateUI(jd);
            JsonData jsonPlayerData = jd["playerData"];
            
            // A non-zero isJp on the first playerData entry means a training has started; the
            // remaining time decides whether the status reads in-training or finished.
            if (jsonPlayerData.Count > 0 && JHJsonUtils.optionInt(jsonPlayerData[0], "isJp") != 0)
            {
                cold = JHJsonUtils.optionInt(jd, "second");
                this.stateText.gameObject.SetActive(true);
                if (cold > 0)
                {
                    this.stateText.text = "训练中";
                }
                else
                {
                    this.stateText.text = "已训练";
                }
                this.jpleftTime.gameObject.SetActive(true);
                playerMon.gameObject.SetActive(true);
                otherPlayerMon.gameObject.SetActive(true);
                // Both model images show the player's own monster image, taken from playerData[0].
                model1.overrideSprite = JhUtils.getMonseterModel(jsonPlayerData[0]["imageId"].ToString());
                model2.overrideSprite = JhUtils.getMonseterModel(jsonPlayerData[0]["imageId"].ToString());
                model1.SetNativeSize();
                model2.SetNativeSize();
                IsJiaoPei = true;
            }
            // No posted monster: offer the selection dialog once per enable; confirming calls
            // showSelect.
            if (jsonPlayerData.Count == 0 && canShowdialog)
            {
                canShowdialog = false;
                AppGlobal.UM.dialogisOK.openDialog("你暂未选择生物训练，是否挂上生物选择训练对象？",
                    "确定", "取消", showSelect);
            }
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    /// <summary>
    /// 根据数据更新界面
    /// </summary>
    /// <param name="jd"></param>
    private void updateUI(LitJson.JsonData jd)
    {
        // Resets every view element and the flags to the "nothing posted" state before applying
        // the reply, so stale data from an earlier reply never remains.
        this.stateText.text = "空缺";
        this.stateText.gameObject.SetActive(false);
        this.jpleftTime.gameObject.SetActive(false);
        playerMon.gameObject.SetActive(false);
        otherPlayerMon.gameObject.SetActive(false);
        LitJson.JsonData jsonData = jd["data"];
        LitJson.JsonData playerData = jd["playerData"];
        haveHangUp = false;
        currentShowMonId = "-1";
        // Only the first playerData entry is read; an empty array leaves haveHangUp false and
        // currentShowMonId "-1".
        if (playerData.Count != 0)
        {
            haveHangUp = true;
            if (JHJsonUtils.optionInt(playerData[0], "agree") != 0)
            {
            }
            // isJp 0 means posted but not yet training: show the own monster with its training
            // count and allow clicking it through currentShowMonId.
            if (JHJsonUtils.optionInt(playerData[0], "isJp") == 0)
            {
                this.stateText.gameObject.SetActive(true);
                this.stateText.text = "等待训练";
                IsJiaoPei = false;
                string mo = playerData[0]["MonId"].ToString();
                playerMon.gameObject.SetActive(true);
                playerMon.Find("img").GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(playerData[0]["imageId"].ToString());
                playerMon.Find("img").GetComponent<Image>().SetNativeSize();
                currentShowMonId = mo;
                playerMon.Find("Info/Text").GetComponent<Text>().text = "已训练次数:" + playerData[0]["canJPCount"].ToString();
                playerMon.Find("Info").gameObject.SetActive(true);
                
            }
            else
            {
                // A started training only sets the flag and shows both holders here; the callers
                // fill in the images, status text and timer.
                IsJiaoPei = true;             
                playerMon.gameObject.SetActive(true);
                otherPlayerMon.gameObject.SetActive(true);
            }
        }
        this.currentCount = jsonData.Count;
        // Object.Destroy takes effect at the end of the frame, so childCount does not shrink
        // during this loop and every old cell is removed by index.
        for (int i = 0; i < contentParent.childCount; i++)
        {
            UnityEngine.Object.Destroy(contentParent.GetChild(i).gameObject);
        }
        // An empty page shows listTips and leaves the list empty; currentCount 0 also stops
        // nextPage.
        if (jsonData.Count == 0)
        {
            this.listTips.gameObject.SetActive(true);
            return;
        }
        else
        {
            this.listTips.gameObject.SetActive(false);
        }

        // One cell per entry: three entries build three cells and leave currentCount at 3, so
        // nextPage reports there is nothing more.
        for (int i = 0; i < jsonData.Count; i++)
        {
            PaiWeiModel cell = (UnityEngine.Object.Instantiate(jiaoPeiItem) as Transform).GetComponent<PaiWeiModel>();
            cell.transform.SetParent(contentParent, false);
            cell.moName.text = jsonData[i]["nickName"].ToString();
            cell.modelButtn.GetComponent<Image>().overrideSprite = JhUtils.getMonseterIcon(jsonData[i]["imageId"].ToString());
            // Shows the three attribute bonuses on separate lines.
            cell.lv.text = "力:" + jsonData[i]["liliangAdd"].ToString() + "\n敏:" + jsonData[i]["minjieAdd"].ToString() + "\n魔:" + jsonData[i]["moliAdd"].ToString();
            // Declared inside the loop body, so each lambda below captures its own entry's id
            // rather than the last one.
            string monId = jsonData[i]["MonId"].ToString();
            cell.modelButtn.onClick.AddListener(delegate()
            {
                AppGlobal.UM.canMonsterInfo.getMonsterInfo(monId);
            });
            // The "ok" button first asks for confirmation, then sends a training request with that
            // entry's monster.
            cell.transform.Find("ok").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                AppGlobal.UM.dialogisOK.openDialog("确定邀请该玩家吗？", "确定", "取消", delegate ()
                {
                    this.jpWithMonId(monId);
                });
            });

        }
    }

    //选择/交配
    public void JPAndXZ()
    {
        // Opening the selector is refused while a training runs.
        if (IsJiaoPei)
        {
            AppGlobal.UM.messageRect.showMessage("正在训练中");
            return;
        }
        showSelect();
    }

    private void showSelect()
    {
        // Clears any earlier pick so a cancelled dialog cannot reuse it.
        currentUserMid = "-1";
        // Loaded from Resources at "dialog/selectMo" and parented with worldPositionStays false so
        // it keeps its layout; hangUpCW_resultHandler later calls noClick on this instance.
        comSelectUI = GameObject.Instantiate<CoMonSelectUI>(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform, false);
        // hangUpJpCW receives the chosen id; closeSelectMons runs when the dialog is closed
        // without a pick.
        comSelectUI.showComSelectUI(hangUpJpCW, closeSelectMons, "选择生物", "-1");
    }

    public void closeSelectMons()
    {
        currentUserMid = "-1";
    }

    /// <summary>
    /// 挂单交配
    /// </summary>
    public void hangUpJpCW(string id)
    {
        // The dialog passes "-1" when nothing was chosen, which is rejected before any request.
        currentUserMid = id;
        if (currentUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您还未选择训练生物！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("MonId", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        http.resultHandler += hangUpCW_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.hangUpJPCW, wf);
    }

    /// <summary>
    /// 挂单交配
    /// </summary>
    private void hangUpCW_resultHandler(WWW www, LitJson.JsonData jd)
    {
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
        // The server message is shown for every state, success or not.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {

            this.updateUI(jd);
            // State 1: the posted monster leaves the local collection UserInfoJH.userMonsters.
            UserInfoJH.userMonsters.Remove(currentUserMid);
            currentPage = 0;
        }
        if (jd["state"].ToString() == "2")
        {
            this.updateUI(jd);
            // State 2: same removal, then the monster returned in "mos" is added back under its
            // userMoId.
            UserInfoJH.userMonsters.Remove(currentUserMid);
            Monsters mo = JHDataTools.getMonster(jd["mos"]);
            UserInfoJH.userMonsters.Add(mo.userMoId, mo);
            currentPage = 0;
        }
        // comSelectUI is set by showSelect, which is the path that supplies hangUpJpCW as
        // callback.
        comSelectUI.noClick();
    }

    //上一页
    public void LastPage()
    {
        // Page 0 is the first page; nothing is requested below it.
        if (currentPage == 0)
        {
            AppGlobal.UM.messageRect.showMessage("当前是第一页");
            return;
        }
        // Paging must not bring back the "nothing posted" prompt.
        canShowdialog = false;
        currentPage--;
        getMonInfo();
    }

    //下一页
    public void nextPage()
    {
        // A page with fewer than 10 entries is taken as the last one; a full page of 10 allows a
        // request for the next, which may come back empty and show listTips.
        if (currentCount < 10)
        {
            AppGlobal.UM.messageRect.showMessage("已经没有更多了");
            return;
        }
        canShowdialog = false;
        currentPage++;
        getMonInfo();
    }


    //和系统训练
    public void jpWithMonIdIsOk()
    {
        // System training needs a posted monster that is not already training.
        if (IsJiaoPei)
        {
            AppGlobal.UM.messageRect.showMessage("正在训练中");
            return;
        }
        if (!haveHangUp)
        {
            AppGlobal.UM.messageRect.showMessage("没有发布生物");
            return;
        }
        AppGlobal.UM.dialogisOK.openDialog("你想和系统训练需要支付30钻石。\n确定和系统训练？\n(和系统训练不会学习技能)", "确定", "取消", delegate ()
        {
            // "-1" as MonId asks for training with the system instead of a listed player's
            // monster.
            jpWithMonId("-1");
        });
        
    }
     
    /// <summary>
    /// Shared by the list cells' invite buttons and system training; only the MonId differs.
    /// </summary>
    private void jpWithMonId(string monId)
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("MonId", JHCodeUtil.Encrypt(monId, AppGlobal.MMKey));
        http.resultHandler += JpCWInfo_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.QQJp, wf);
    }

    /// <summary>
    /// 开始训练
    /// </summary>
    private void JpCWInfo_resultHandler(WWW www, LitJson.JsonData jd)
    {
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // Any state other than "0" counts as started; state "2" additionally charges diamonds.
        if (jd["state"].ToString() != "0")
        {
            this.currentPage = 0;
            IsJiaoPei = true;
            // Read before updateUI, from the same reply; entry 0 supplies the model image below.
            LitJson.JsonData jsonData = jd["playerData"];
            // updateUI resets the view first; the lines after it switch to the running-training
            // display and start the countdown from "second".
            updateUI(jd);
            cold = JHJsonUtils.optionInt(jd,"second");
            this.stateText.gameObject.SetActive(true);
            this.stateText.text = "训练中";
            this.jpleftTime.gameObject.SetActive(true);
            playerMon.gameObject.SetActive(true);
            otherPlayerMon.gameObject.SetActive(true);
            model1.overrideSprite = JhUtils.getMonseterModel(jsonData[0]["imageId"].ToString());
            model2.overrideSprite = JhUtils.getMonseterModel(jsonData[0]["imageId"].ToString());
            model1.SetNativeSize();
            model2.SetNativeSize();

            if (jd["state"].ToString() == "2")
            {
                int cost = JHJsonUtils.optionInt(jd,"cost");
                // The diamond total is kept only as text: it is parsed, reduced and written back,
                // e.g. "120" with cost 30 becomes "90".
                AppGlobal.UM.zuanShi.text = (int.Parse(AppGlobal.UM.zuanShi.text) - cost).ToString();
            }
            // Hides the waiting info and the invite panel, since a training is now running.
            playerMon.Find("Info").gameObject.SetActive(false);
            selectPlayer.SetActive(false);
        }
    }


    //领取生物

    public void lQSW()
    {
        // Claiming needs a posted monster.
        if (!haveHangUp)
        {
            AppGlobal.UM.messageRect.showMessage("没有发布生物,无法领取生物!");
            return;
        }
        goLQSW(0);
    }

    /// <summary>
    /// type 0 is a normal claim; any other value is the paid claim, which first checks the
    /// displayed diamond count against 50 on the client.
    /// </summary>
    private void goLQSW(int type = 0)
    {
        if (type != 0)
        {
            if (int.Parse(AppGlobal.UM.zuanShi.text) < 50)
            {
                AppGlobal.UM.messageRect.showMessage("你身上的钻石不足50,无法快速领取,可以充值购买钻石!");
                return;
            }
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wf = new WWWForm();
        // The claim type is sent in the "zuanShi" field, encrypted like the other fields.
        wf.AddField("zuanShi", JHCodeUtil.Encrypt(type.ToString(), AppGlobal.MMKey));
        http.resultHandler += lQSW_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.lQSW, wf);
    }
 
    private void lQSW_resultHandler(WWW www, LitJson.JsonData jd)
    {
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
        // State 2 means the wait is not over; "msg" then holds the minutes left instead of text,
        // and no message is shown.
        if (jd["state"].ToString() == "2")
        {
            int time = JHJsonUtils.optionInt(jd, "msg");
            // Minutes split into hours and minutes: 135 gives 2 h 15 min; 45 gives hour 0, so only
            // the minutes are shown.
            int hour = time / 60;
            int min = time % 60;
            string infoStr = "还差";
            if (hour != 0)
            {
                infoStr = infoStr + hour + "时";
            }
            infoStr = infoStr + min + "分才能领取新生物,是否花费50钻石立即领取生物(对方也可以立即领取)!";
            AppGlobal.UM.dialogisOK.openDialog(infoStr, "确定", "取消", delegate ()
            {
                // Confirming retries as a paid claim.
                goLQSW(1);
            });
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // States 1 and 3 both deliver the new monster; 3 is the paid claim and also deducts
        // "cost".
        if (jd["state"].ToString() == "1" || jd["state"].ToString() == "3")
        {
            Monsters mo = JHDataTools.getMonster(jd["mos"]);
            // The returned monster is added to UserInfoJH.userMonsters under its userMoId.
            UserInfoJH.userMonsters.Add(mo.userMoId, mo);
            this.updateUI(jd);
            currentPage = 0;
            // "ori" and "change" each hold three numbers, the attributes before and after, in the
            // order strength, quick, magic as used by showSureRefresh.
            float[] origi = new float[] { float.Parse(jd["ori"][0].ToString()), float.Parse(jd["ori"][1].ToString()), float.Parse(jd["ori"][2].ToString()) };
            float[] change = new float[] { float.Parse(jd["change"][0].ToString()), float.Parse(jd["change"][1].ToString()), float.Parse(jd["change"][2].ToString()) };
            string imageId = JHJsonUtils.optionString(jd, "imageId");
            string ski = JHJsonUtils.optionString(jd, "ski");
            // Result view without the claim and retrain buttons, since the monster is already
            // claimed.
            this.showSureRefresh(origi, change, imageId, ski, false);
            if (jd["state"].ToString() == "3")
            {
                int cost = JHJsonUtils.optionInt(jd, "cost");
                AppGlobal.UM.zuanShi.text = (int.Parse(AppGlobal.UM.zuanShi.text.ToString()) - cost).ToString();
            }
            // Runs after updateUI, so the own-monster holder stays hidden and the panel leaves the
            // training state.
            playerMon.gameObject.SetActive(false);
            IsJiaoPei = false;
        }
    }

    /// <summary>
    /// 显示确认还是继续的页面
    /// </summary>
    private void showSureRefresh(float[] origi, float[] changed, string monid, string skId, bool show)
    {
        AppGlobal.UM.setActiveForAnim(sureRefreshObj, true);
        Image img = sureRefreshObj.transform.Find("bg/pan/Image").GetComponent<Image>();
        // The parameter named monid carries the image id from the reply and is used as a model
        // image id.
        img.overrideSprite = JhUtils.getMonseterModel(monid);
        img.SetNativeSize();

        sureRefreshObj.transform.Find("bg/ski").gameObject.SetActive(false);
        PKCanMoInfoDown sk = sureRefreshObj.transform.Find("bg/ski/border").GetComponent<PKCanMoInfoDown>();
        // Cleared first so a skill from an earlier showing does not remain when this reply has
        // none; skId "0" means no skill.
        sk.skid = null;
        if (skId != "0")
        {
            sureRefreshObj.transform.Find("bg/ski").gameObject.SetActive(true);
            img = sureRefreshObj.transform.Find("bg/ski/Image").GetComponent<Image>();
            sk.skid = skId;
            img.overrideSprite = JhUtils.getSkillIcon(skId);
        }

        GameObject btn1 = sureRefreshObj.transform.Find("lingQu").gameObject;
        GameObject btn2 = sureRefreshObj.transform.Find("cxxl").gameObject;
        // show is true for the preview path, which offers claiming or retraining, and false after
        // a claim, where both buttons are hidden.
        if (show)
        {
            btn1.SetActive(true);
            btn2.SetActive(true);
        }
        else
        {
            btn1.SetActive(false);
            btn2.SetActive(false);
        }


        // Before-values are written with one decimal and a colour chosen from each value by
        // JhDataInfo.getMonsterAttColor.
        sureRefreshObj.transform.Find("bg/strengthInfo/strengthOri").GetComponent<Text>().text = "<color=#" + JhDataInfo.getMonsterAttColor(origi[0]) + ">" + origi[0].ToString("F1") + "</color>";
        sureRefreshObj.transform.Find("bg/quickInfo/quickInfoOri").GetComponent<Text>().text = "<color=#" + JhDataInfo.getMonsterAttColor(origi[1]) + ">" + origi[1].ToString("F1") + "</color>";
        sureRefreshObj.transform.Find("bg/magicInfo/magicOri").GetComponent<Text>().text = "<color=#" + JhDataInfo.getMonsterAttColor(origi[2]) + ">" + origi[2].ToString("F1") + "</color>";
        Text chang = sureRefreshObj.transform.Find("bg/strengthInfo/strengthChange").GetComponent<Text>();
        chang.text = "<color=#" + JhDataInfo.getMonsterAttColor(changed[0]) + ">" + changed[0].ToString("F1") + "</color>";
        float num = 0;
        // Change = after minus before; zero or positive is shown green with Arrows[0], negative as
        // its absolute value in red with Arrows[1]. Example: 12.0 to 10.5 gives -1.5, shown as red
        // "1.5".
        num = changed[0] - origi[0];
        string s1 = string.Empty;
        if (num >= 0)
        {
            if (num == 0)
            {
                s1 = "<color=#00D993FF>" + num.ToString("F1") + "</color>";
                chang.transform.parent.Find("UpOrDown").GetComponent<Image>().overrideSprite = Arrows[0];
            }
            else
            {
                s1 = "<color=#00D993FF>" + num.ToString("F1") + "</color>";
                chang.transform.parent.Find("UpOrDown").GetComponent<Image>().overrideSprite = Arrows[0];
            }

        }
        else
        {
            num = Math.Abs(num);
            s1 = "<color=#EA5562FF>" + num.ToString("F1") + "</color>";
            chang.transform.parent.Find("UpOrDown").GetComponent<Image>().overrideSprite = Arrows[1];
        }
        chang.transform.parent.Find("cg").GetComponent<Text>().text = s1;

        // Same comparison for the second attribute.
        chang = sureRefreshObj.transform.Find("bg/quickInfo/quickInfoChange").GetComponent<Text>();
        chang.text = "<color=#" + JhDataInfo.getMonsterAttColor(changed[1]) + ">" + changed[1].ToString("F1") + "</color>";
        num = changed[1] - origi[1];
        s1 = string.Empty;
        if (num >= 0)
        {
            if (num == 0)
            {
                s1 = "<color=#00D993FF>" + num.ToString("F1") + "</color>";
                chang.transform.parent.Find("UpOrDown").GetComponent<Image>().overrideSprite = Arrows[0];
            }
            else
            {
                s1 = "<color=#00D993FF>" + num.ToString("F1") + "</color>";
                chang.transform.parent.Find("UpOrDown").GetComponent<Image>().overrideSprite = Arrows[0];
            }

        }
        else
        {
            num = Math.Abs(num);
            s1 = "<color=#EA5562FF>" + num.ToString("F1") + "</color>";
            chang.transform.parent.Find("UpOrDown").GetComponent<Image>().overrideSprite = Arrows[1];
        }
        chang.transform.parent.Find("cg").GetComponent<Text>().text = s1;
        // Same comparison for the third attribute.
        chang = sureRefreshObj.transform.Find("bg/magicInfo/magicInfoChange").GetComponent<Text>();
        chang.text = "<color=#" + JhDataInfo.getMonsterAttColor(changed[2]) + ">" + changed[2].ToString("F1") + "</color>";
        num = changed[2] - origi[2];
        s1 = string.Empty;
        if (num >= 0)
        {
            if (num == 0)
            {
                s1 = "<color=#00D993FF>" + num.ToString("F1") + "</color>";
                chang.transform.parent.Find("UpOrDown").GetComponent<Image>().overrideSprite = Arrows[0];
            }
            else
            {
                s1 = "<color=#00D993FF>" + num.ToString("F1") + "</color>";
                chang.transform.parent.Find("UpOrDown").GetComponent<Image>().overrideSprite = Arrows[0];
            }

        }
        else
        {
            num = Math.Abs(num);
            s1 = "<color=#EA5562FF>" + num.ToString("F1") + "</color>";
            chang.transform.parent.Find("UpOrDown").GetComponent<Image>().overrideSprite = Arrows[1];
        }
        chang.transform.parent.Find("cg").GetComponent<Text>().text = s1;
    }

    //取回生物
    public void getBackSW()
    {
        // Taking back needs a posted monster; the request carries no fields.
        if (!haveHangUp)
        {
            AppGlobal.UM.messageRect.showMessage("没有发布生物,无法取回生物!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wf = new WWWForm();
        http.resultHandler += getBackSW_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.getBackSW, wf);


    }

    /// <summary>
    /// 取回生物 
    /// </summary>
    private void getBackSW_resultHandler(WWW www, LitJson.JsonData jd)
    {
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // On success the monster returns to UserInfoJH.userMonsters and updateUI shows the
            // reply's state.
            this.currentPage = 0;
            Monsters mo = JHDataTools.getMonster(jd["mos"]);
            UserInfoJH.userMonsters.Add(mo.userMoId, mo);
            this.updateUI(jd);
        }
    }

    //点击模型

    public void clickShowSelfMon()
    {
        // Passes "-1" when no waiting monster is shown.
        AppGlobal.UM.canMonsterInfo.getMonsterInfo(currentShowMonId);
    }
    //预览生物
    public void PreviewMonster()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wf = new WWWForm();
        http.resultHandler += PM_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.previewSW, wf);
    }

    //预览生物的结果
    private void PM_resultHandler(WWW www, LitJson.JsonData jd)
    {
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
        // State 0 is an error message, 1 the finished result, 2 means the training time is not yet
        // over.
        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        if (jd["state"].ToString() == "1")
        {
            //成功
            float[] origi = new float[] { float.Parse(jd["ori"][0].ToString()), float.Parse(jd["ori"][1].ToString()), float.Parse(jd["ori"][2].ToString()) };
            float[] change = new float[] { float.Parse(jd["change"][0].ToString()), float.Parse(jd["change"][1].ToString()), float.Parse(jd["change"][2].ToString()) };
            string imageId = JHJsonUtils.optionString(jd, "imageId");
            string ski = JHJsonUtils.optionString(jd, "ski");
            // Result view with both buttons shown, so the player can claim or retrain.
            this.showSureRefresh(origi, change, imageId, ski, true);
        }
        if (jd["state"].ToString() == "2")
        {
            //加速训练
            AppGlobal.UM.dialogisOK.openDialog("训练时间没到，可以花费50钻石加速训练!是否这么做呢？", "确定", "取消", delegate ()
           {
               // Confirming sends resetTime, which speeds up the training and then previews again.
               resetTime();
           });
        }
    }

    /// <summary>
    /// 重置训练时间
    /// </summary>
    private void resetTime()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wf = new WWWForm();
        http.resultHandler += resetTime_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.resetTime, wf);
    }

    private void resetTime_resultHandler(WWW www, LitJson.JsonData jd)
    {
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
        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        else
        {
            // Any non-zero state is taken as success: the cost is deducted from the displayed
            // total, then PreviewMonster fetches the now finished result.
            int cost = JHJsonUtils.optionInt(jd,"cost");
            AppGlobal.UM.zuanShi.text = (int.Parse(AppGlobal.UM.zuanShi.text) - cost).ToString();
            PreviewMonster();
            // The training is no longer treated as running once its time has been reset.
            IsJiaoPei = false;
        }
    }

    /// <summary>
    /// 重新向系统训练
    /// </summary>
    public void XunLianAgain()
    {
        // Runs only after confirmation in the dialog; the request carries no fields.
        AppGlobal.UM.dialogisOK.openDialog("是否花费50钻石重新训练,重新训练会取回生物,本次训练作废,不计算训练次数", "确定", "取消", delegate ()
        {
            StartXunLianAgain();
        });
    }

    private void StartXunLianAgain()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wf = new WWWForm();
        http.resultHandler += XunLianAgain_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.XLSWAgain, wf);
    }

    private void XunLianAgain_resultHandler(WWW www, LitJson.JsonData jd)
    {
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // State 1 returns the monster to UserInfoJH.userMonsters, deducts "cost" and closes
            // the result view.
            Monsters mo = JHDataTools.getMonster(jd["mos"]);
            UserInfoJH.userMonsters.Add(mo.userMoId, mo);
            this.updateUI(jd);
            currentPage = 0;
            int cost = JHJsonUtils.optionInt(jd, "cost");
            AppGlobal.UM.zuanShi.text = (int.Parse(AppGlobal.UM.zuanShi.text) - cost).ToString();
            AppGlobal.UM.setActiveForAnim(sureRefreshObj, false);
        }
    }





    /*****交配相关********/
    public void ShowYaoqing()
    {
        // The invite panel stays closed while a training runs.
        if (IsJiaoPei)
        {
            AppGlobal.UM.messageRect.showMessage("正在训练中");
            return;
        }
        selectPlayer.SetActive(true);
    }
}
