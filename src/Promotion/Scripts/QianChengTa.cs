/*
 * Drives the tower challenge panel. Each enable and each finished challenge or claim calls init,
 * which fetches the floor, bonus, best floor, remaining attempts and fighter, then redraws them. A
 * fighter is chosen in a selection dialog and confirmed by the server before the model is redrawn.
 * All challenges go through pkGo, and its reply handler picks one of three modes. Automatic runs
 * chain up to ten wins, quick runs play the battle only if asked after a loss, and normal runs
 * always play it. The flags isAutomaticPk and isKuaiDu carry the mode from the request to the
 * reply.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class QianChengTa : MonoBehaviour
{
    public GameObject autMask;  //自动挑战时要设置遮罩 不能点击其他地方
    public Text GuanQia;    //关卡
    public Text JiangJin;   //奖金
    public Text FirstRecord;//最高纪录  
    public Text shengyuTxt; //剩余挑战次数
    public PaiWeiModel modelInfo;
    public Sprite wenhaoIcon;
    CoMonSelectUI comSelectUI;
    /// <summary>
    /// "-1" means no fighter chosen, and enterSelect refuses it.
    /// </summary>
    string currentUserMid = "-1";//当前角色id

    /// <summary>
    /// Set by pkGo and read by the reply; automatic mode is checked first and overrides it.
    /// </summary>
    bool isKuaiDu = false;
    bool isAutomaticPk = false;
    /// <summary>
    /// Wins chained so far in the current automatic run; StopAutomatic resets it.
    /// </summary>
    int automaticTime = 0;
    void OnEnable()
    {
        init();
        // Resets the scale first, because OnDisable kills the breathing tween wherever it stopped.
        modelInfo.model.rectTransform.localScale = Vector3.one;
        modelInfo.model.rectTransform.DOScaleY(1.04f, 1.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);

        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_huodong);
    }

    void OnDisable()
    { 
      
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default);
        // Kills every tween on the model's RectTransform, ending the loop started in OnEnable.
        DOTween.Kill(modelInfo.model.rectTransform);
    }
  
    //初始化数据  
    void init()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm wwf = new WWWForm();
        httpUtil.resultHandler += getQianChengInfo_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getQianChengInfo, wwf, false);

    }

    /// <summary>
    /// Any failure deactivates the panel, which runs OnDisable and restores the default music.
    /// </summary>
    void getQianChengInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            this.gameObject.SetActive(false);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            this.gameObject.SetActive(false);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            this.gameObject.SetActive(false);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return; 
        }
        GuanQia.text = "当前关卡:" + jd["lv"];
        JiangJin.text = "当前奖金:" + jd["god"];
        FirstRecord.text = "最高纪录:" + jd["maxLv"];
        shengyuTxt.text = "今日剩余次数:" + jd["count"];
        // Redraws the fighter that the server reports for the tower.
        initP(jd["mid"].ToString(), modelInfo);
    }

   // 初始化数据
    void initP(string mid, PaiWeiModel pai)
    {
        // Looks mid up in the locally cached monsters. If it is missing, only the sprite becomes
        // wenhaoIcon, and the text fields keep their earlier values.
        if (UserInfoJH.userMonsters.ContainsKey(mid))
        {
            Monsters m = UserInfoJH.userMonsters[mid];
            pai.moName.text = m.name;
            pai.model.overrideSprite = JhUtils.getMonseterModel(m.mid);
            pai.model.SetNativeSize();
            pai.tips.gameObject.SetActive(false);

            // Any value other than "1" nulls the material, removing what an earlier monster left
            // on this image.
            if (m.isBY == "1")
            {
                JhDataInfo.setByColor(m.byColor, pai.model);
            }
            else
            {
                pai.model.material = null;
            }
            pai.lv.text = "等级:" + m.level + " 评分:" + m.pingJia;
           
          
        }
        else
        {
            pai.model.overrideSprite = wenhaoIcon;
        }
    } 
    #region 选择生物
    public void modelClick()
    {
        this.currentUserMid = "-1";
        // Loads the dialog from Resources and parents it with worldPositionStays false, so it
        // keeps its own local layout under the panel.
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo")) as CoMonSelectUI;
        comSelectUI.transform.SetParent(this.transform, false);
        // enterSelect runs on confirm and modelSelectClose on close.
        comSelectUI.showComSelectUI(enterSelect, modelSelectClose, "选择生物", "-1");
    }
    public void modelSelectClose()
    {
        this.currentUserMid = "-1";
    }
    public void enterSelect(string id)
    {
        currentUserMid = id;
        if (currentUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您还未选择出战生物！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUitl = new HttpUtil();
        WWWForm wwf = new WWWForm();
        // The monster id is encrypted with AppGlobal.MMKey before it is sent.
        wwf.AddField("userMid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        httpUitl.resultHandler += topMonsterForQianCeng_resultHandler;
        httpUitl.post(AppGlobal.SERVER_IP + ServerAction.topMonsterForQianCeng, wwf, false); 
    }

    void topMonsterForQianCeng_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // The model is redrawn and noClick is called only after the server accepts; on failure the
        // dialog is left as it was.
        initP(currentUserMid, modelInfo);
        comSelectUI.noClick();
    }
    #endregion
    //自动挑战
    public void AutomaticPk()
    {

        // The level is read from the UI text; automatic mode requires 30.
        if (int.Parse(AppGlobal.UM.level.text) <30)
        {
            AppGlobal.UM.messageRect.showMessage("要使用自动挑战需要食物链30级");
            return;
        }
        isAutomaticPk = true;
        // The mask blocks other input for the whole run, until StopAutomatic hides it.
        autMask.SetActive(true);
        AutomaticPkClick();

    }

    /// <summary>
    /// Takes no parameters so that Invoke can call it by name for the next automatic run.
    /// </summary>
    void AutomaticPkClick()
    {
        pkGo(false);
    }
    public void pkGo(bool isKuaiSu)
    {
        isKuaiDu = isKuaiSu;
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUitl = new HttpUtil();
        WWWForm wwf = new WWWForm();

        httpUitl.resultHandler += qianCengPk_resultHandler;
        // The form is empty; the server decides which floor is fought.
        httpUitl.post(AppGlobal.SERVER_IP + ServerAction.qianCengPk, wwf, false); 
    }

    void qianCengPk_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            // Every failure ends any automatic run, which also removes the mask.
            StopAutomatic();
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            StopAutomatic();
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            StopAutomatic();
            return;
        }
        // Battle labels: the player's nickname and the floor from the reply.
        string[] names = new string[] { AppGlobal.UM.nickName.text, "千层塔Lv" + jd["lv"] };
        AppGlobal.UM.PC.currentMaoXianLv =1;
        string shengli=jd["shengli"].ToString();
        // On a win the reward panel shows zero experience and the bonus. Without wpData the item
        // slot's parent is hidden; otherwise the item is added to the inventory and shown.
        if (shengli  == "1")
        {
            AppGlobal.UM.PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "经验+0";
            AppGlobal.UM.PC.JL.jinbiTxt.text = "奖金+" + jd["god"];
            JsonData jsonWp = jd["wpData"];
            if (jsonWp == null)
            {
                AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
            }
            else if (jsonWp != null)
            {
                JHDataTools.addUserWuPin(jsonWp);
                AppGlobal.UM.PC.JL.setWp(jsonWp["wupinId"].ToString(), jsonWp["name"].ToString(), jsonWp["wpCount"].ToString());
            }
        }
        //自动挑战
        if (isAutomaticPk)
        {
          
            // A loss ends the run and opens a dialog. The first button plays the battle and then
            // offers the claim, while the second claims at once.
            if (shengli != "1")
            {
                AppGlobal.UM.dialogisOK.openDialog("很遗憾,您在本层挑战失败，奖金减半，请领取奖励吧！", "观看录像", "领取", delegate()
                {
                    AppGlobal.UM.PC.startPK(jd, names, delegate()
                    {
                        if (shengli != "1")
                        {
                            AppGlobal.UM.dialogisOK.openDialog("很遗憾,您本次挑战失败，奖金减半，请领取奖励吧！", "领取", "取消", getJiangLi, getJiangLi);
                        }
                        init();
                    }, -1, 0, AppGlobal.UM.audioManager.bg_huodong);
                }, getJiangLi);
                StopAutomatic();
            }
            else
            {
                string msg = "挑战成功！奖金+" + jd["god"];
                if (jd["wpData"] != null)
                {
                    msg += ";" + jd["wpData"]["name"] + "×" + jd["wpData"]["wpCount"];
                }
                AppGlobal.UM.messageRect.showMessage(msg);
                // Checked before the increment. The first run starts at 0, and each win with a
                // count of 0 to 8 schedules another run 0.35 s later. The tenth win sees 9 and
                // stops, so a run holds at most ten challenges.
                if (automaticTime >= 9)
                {
                    StopAutomatic();
                }
                else
                {
                    automaticTime++;
                    Invoke("AutomaticPkClick", 0.35f);
                }
            }
            // Refreshes the floor and bonus after every automatic result, whether the run
            // continues or not.
            init();
            return;
        } 
        //快速挑战
        if (isKuaiDu)
        {
            if (shengli != "1")
            {
                // Unlike automatic mode, a quick-mode loss stops nothing; the battle plays only if
                // the player picks playback.
                AppGlobal.UM.dialogisOK.openDialog("很遗憾,您本次挑战失败，奖金减半，请领取奖励吧！", "观看录像", "领取", delegate()
                {
                    AppGlobal.UM.PC.startPK(jd, names, delegate()
                    {
                        if (shengli != "1")
                        {
                            AppGlobal.UM.dialogisOK.openDialog("很遗憾,您本次挑战失败，奖金减半，请领取奖励吧！", "领取", "取消", getJiangLi, getJiangLi);
                        }
                        init();
                    }, -1, 0, AppGlobal.UM.audioManager.bg_huodong);
                }, getJiangLi);
            }
            else
            {
                string msg = "挑战成功！奖金+" + jd["god"];
                if (jd["wpData"] != null)
                {
                    msg += ";" + jd["wpData"]["name"] + "×" + jd["wpData"]["wpCount"];
                }
                AppGlobal.UM.dialogisOK.openDialog(msg, "确定", "关闭", null, null);
            }
            init();
            return;
        }
        //普通挑战
        AppGlobal.UM.PC.startPK(jd, names, delegate()
        {
            // In normal mode the battle always plays first. After it ends, a loss opens a claim
            // dialog where either button claims, and init refreshes the panel.
            if (shengli != "1")
            {
                AppGlobal.UM.dialogisOK.openDialog("很遗憾,您本次挑战失败，奖金减半，请领取奖励吧！", "领取", "取消", getJiangLi, getJiangLi);
            }
            init();
        }, -1, 0, AppGlobal.UM.audioManager.bg_huodong);
    }
    void StopAutomatic()
    {
        isAutomaticPk = false;
        automaticTime = 0;
        autMask.SetActive(false);
        // Cancels a pending AutomaticPkClick so that a run already scheduled does not fire after
        // the stop.
        CancelInvoke("AutomaticPkClick");
    }
    #region 领取奖励
    public void jiangliClick()
    {
        // Confirming claims the reward; cancelling does nothing.
        AppGlobal.UM.dialogisOK.openDialog("确定领取奖励吗？", "领取", "取消", getJiangLi, null);
    }

    public void getJiangLi()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUitl = new HttpUtil();
        WWWForm wwf = new WWWForm();

        httpUitl.resultHandler += getJiangLi_resultHandler;
        httpUitl.post(AppGlobal.SERVER_IP + ServerAction.getQianCengJiangLi, wwf, false);
    }
    void getJiangLi_resultHandler(WWW www, JsonData jd)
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
        // The server message is shown for success and failure alike.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return; 
        }

        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_god, false);
        // The gold display takes the total from the reply, then the panel refreshes.
        AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();  
        init();
    }
    #endregion
}
