/*
 * Runs adventure-level entry from the player's click to the end of the battle. goLevel checks
 * whether a battle is running and whether the level is unlocked, and can play a talk first.
 * startMaoXian then posts the encrypted level and difficulty to the server. hu_resultHandler
 * either sends the player to the exotic-envoy challenge (state "5") or applies the rewards and
 * starts the battle through PC.startPK, with pkOver as the callback that advances the map.
 * currentLv is set in startMaoXian and read by the handler and pkOver; maoxianLevel and isShouCi
 * are filled by the handler and read only in pkOver.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using DG.Tweening;

public class LevelControl : MonoBehaviour
{
    MaoXianControl MXC;
    UIUtilManager UM;
    PKControl PC;
    Talk TK;
    [HideInInspector]
    public Adventure AD;
    GameObject yiYuPanel;
    Transform yiYuParent;
    public GameObject shiZheItem;
    /// <summary>
    /// Level of the most recent request; read when the server reply arrives and again when the
    /// battle ends.
    /// </summary>
    int currentLv;
    JiangLi JL;
    /// <summary>
    /// Progress level reported by the server; copied into UM.maoxianLevel only in pkOver, so the
    /// map advances after the battle ends, not when the reply arrives.
    /// </summary>
    int maoxianLevel;
    /// <summary>
    /// True when the server marks the win as a first clear; cleared at the start of every level
    /// reply.
    /// </summary>
    bool isShouCi;
    public GameObject createMoGm;//怪物工位
    public InitScenceWindowMain ISWM;
    public RectTransform selectEffGm;
    // Use this for initialization
    void Start()
    {
        // Reads AppGlobal.UM here, so UM and its PC, TK and JL must already exist when Start runs.
        UM = AppGlobal.UM;
        PC = UM.PC;
        TK = UM.TK;
        JL = PC.JL;

        AD = GetComponent<Adventure>();
        MXC = GetComponent<MaoXianControl>();
        // The envoy panel must be a direct child named ChoiceYiYu, and its item container must sit
        // at Bg/scrollRect/content.
        yiYuPanel = transform.Find("ChoiceYiYu").gameObject;
        yiYuParent = yiYuPanel.transform.Find("Bg/scrollRect/content");
    }


    public void goLevel(int lev)
    {
        if (AppGlobal.UM.PC.isPking)
        {
            UM.messageRect.showMessage("战斗中，请勿多次操作");
            return;
        }
        // Levels above the unlocked progress are refused; with progress 4, level 5 is refused and
        // levels 1 to 4 are allowed.
        if (lev > UM.maoxianLevel)
        {
            UM.messageRect.showMessage("年轻人，您前面关卡还未通过考验噢。");
            return;
        }
        // At progress 3, the number shown in UM.level must be at least 2 before any level can
        // start.
        if (UM.maoxianLevel == 3)
        {
            if (int.Parse(UM.level.text) < 2)//食物链2
            {
                UM.messageRect.showMessage("年轻人，你需要先通过食物链1噢");
                return;
            }
        }

        // Copy captured by the talk callback, so the level reaches startMaoXian after the talk
        // finishes.
        int lv = lev;


        List<TalkContentModel> tks = MaoXianTalkInit.getTak(lev);
        // The talk plays only when entering the newest unlocked level; replays of cleared levels
        // skip straight to the request.
        if (tks != null && UM.maoxianLevel == lev)
        {
            TK.startTk(tks, delegate ()
            {
                startMaoXian(lv);
            });
        }
        else
        {
            startMaoXian(lv);
        }
    }

    void startMaoXian(int lev)
    {
        currentLv = lev;
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        // Level and difficulty are both encrypted with AppGlobal.MMKey; the difficulty is the one
        // stored for the current map.
        form.AddField("level", JHCodeUtil.Encrypt(lev.ToString(), AppGlobal.MMKey));
        form.AddField("st", JHCodeUtil.Encrypt(AD.levelDifficulty.GetDifficulty().ToString(), AppGlobal.MMKey));
        // Each request uses a new HttpUtil, and the handler is attached before post so the reply
        // is not missed.
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.maoxian, form, false);

    }

    void yiyuShiZhe(JsonData jd)
    {
        // Set to -1 here, whereas the level path sets it to the level number before starting the
        // battle.
        PC.currentMaoXianLv = -1;
        string sl = jd["shengli"].ToString();
        // The reward panel is filled only on a win; sl is captured so the callback opens a chest
        // only after a win.
        if (sl == "1")
        {
            JL.gameObject.SetActive(true);
            PC.updateMonExp(jd["newMos"]);
            UM.jinBi.text = jd["usJinBi"].ToString();
            JL.expTxt.text = "经验+" + jd["exp"].ToString();
            JL.jinbiTxt.text = "金币+" + jd["jinbi"].ToString();
        }
        string[] arr = new string[] { UM.nickName.text, "异域使者" };
        PC.startPK(jd, arr, delegate ()
        {
            JL.gameObject.SetActive(false);
            if (sl == "1")
            {
                UM.baoXiang.showBaoXiang();
            }

            // After the envoy battle, looks up the MapControl under Window/maps and calls
            // ShowExoticImage.
            GameObject.Find("Window").transform.Find("maps").GetComponent<MapControl>().ShowExoticImage();
        });
    }

    #region 挑战异域使者
    void ShowYiYueList()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();

        hu.resultHandler += yiYu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getYiYuInfo, form, true);
    }
    private void yiYu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        // Only state "1" opens the panel and builds the list; any other state is ignored without a
        // message.
        if (jd["state"].ToString() == "1")
        {
            UM.messageRect.showMessage("你正准备挑战冒险，异域使者突然出现挡住去路，请选择一个击败他们吧！");
            AppGlobal.UM.showGmScritp.showGM(yiYuPanel);
            JsonData pkMos = jd["result"];
            RefreshYiYUList(pkMos);

        }
    }
    void RefreshYiYUList(JsonData data)
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same while this
        // loop runs and every old item is removed.
        for (int i = 0; i < yiYuParent.childCount; i++)
        {
            Destroy(yiYuParent.GetChild(i).gameObject);
        }

        for (int i = 0; i < data.Count; i++)
        {
            GameObject sm = Instantiate(shiZheItem);
            sm.transform.SetParent(yiYuParent, false);
            sm.transform.Find("monFames/monImage").GetComponent<Image>().overrideSprite = JhUtils.getMonseterIcon(JHJsonUtils.optionString(data[i], "mid"));
            sm.transform.Find("monFames/monImage/Text").GetComponent<Text>().text = JHJsonUtils.optionString(data[i], "name");
            Button btn = sm.transform.Find("GetBt").GetComponent<Button>();
            // Per-iteration copy, so each button sends its own entry's id rather than the last
            // value of i.
            int index = i;
            btn.onClick.AddListener(delegate ()
            {
                pkYiYUShiZhe(JHJsonUtils.optionString(data[index], "id"));
            });
        }

    }

    void pkYiYUShiZhe(string id)
    {
        // Hides the list, then opens a creature picker under Window/dialog; the chosen id and
        // envoy id go to pkYiYUShiZhe2.
        transform.Find("ChoiceYiYu").gameObject.SetActive(false);
        CoMonSelectUI comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        string idd = id;
        comSelectUI.showComSelectUI(delegate (string sMid)
        {
            comSelectUI.close();
            pkYiYUShiZhe2(idd, sMid);
        }, null, "选择要出战的生物");
    }

    void pkYiYUShiZhe2(string id, string sMid)
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("yyid", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        form.AddField("userMid", JHCodeUtil.Encrypt(sMid, AppGlobal.MMKey));

        hu.resultHandler += yiYuPK_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.pkWithYiYu, form, false);
    }
    private void yiYuPK_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        // State "0" shows the server message and returns before CloseYiYu, so the list stays open.
        if (jd["state"].ToString() == "0")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // State "5" starts the battle; since "5" is not "2", the else below then closes the panel.
        if (jd["state"].ToString() == "5")//有战斗数据
        {
            AppGlobal.UM.TiLi = jd["tili"].ToString();
            yiyuShiZhe(jd);
            UM.messageRect.showMessage("异域挑战者接受了你单挑的申请");
        }
        // State "2" rebuilds the list from the new result and keeps the panel open; every state
        // other than "0" or "2" closes it.
        if (jd["state"].ToString() == "2")
        {
            //刷新列表
            JsonData pkMos = jd["result"];
            RefreshYiYUList(pkMos);
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
        else
        {
            CloseYiYu();
        }
    }

    public void CloseYiYu()
    {
        // Empties the item container before closing, so the next ShowYiYueList starts from an
        // empty list.
        for (int i = 0; i < yiYuParent.childCount; i++)
        {
            Destroy(yiYuParent.GetChild(i).gameObject);
        }
        AppGlobal.UM.closeGmScritp.closeGM(yiYuPanel);

    }
    #endregion
    private void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        // Reset before the error checks, so a first-clear flag from an earlier level does not
        // carry into this battle.
        isShouCi = false;
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // State "5" means an envoy blocks the way; the level is not played and the envoy list is
        // requested instead.
        if (jd["state"].ToString() == "5")
        {
            ShowYiYueList();
            return;
        }

        // Guide hook for the newest level; it runs before the state check, so it fires for any
        // reply that is not an error or state "5".
        if (currentLv == UM.maoxianLevel)
        {
            AppGlobal.UM.newPlayerGuide.BeginLev(currentLv);
        }
        if (jd["state"].ToString() == "1")
        {
            UM.TiLi = jd["tili"].ToString();
            string[] arr = new string[] { UM.nickName.text, "冒险:" + currentLv };
            maoxianLevel = int.Parse(jd["maoxianlevel"].ToString());
            int addStar = 0;
            AppGlobal.UM.mingWang = jd["mingWang"].ToString();
            //赢了
            if (jd["shengli"].ToString() == "1")
            {
                // When the server reports useZf, the string counter CanFignt drops by one, e.g.
                // "3" becomes "2".
                if (jd["useZf"].ToString() == "1")
                {
                    AppGlobal.UM.CanFignt = (int.Parse(AppGlobal.UM.CanFignt) - 1).ToString();
                }
                JsonData data = jd["passStar"];
                addStar = int.Parse(data.ToString());
                // Keeps the best star count per level: stored 2 with addStar 3 becomes 3, while
                // addStar 1 leaves 2.
                if (UserInfoJH.userStarInfo.ContainsKey(currentLv.ToString()))
                {
                    if (addStar > UserInfoJH.userStarInfo[currentLv.ToString()])
                    {
                        UserInfoJH.userStarInfo[currentLv.ToString()] = addStar;
                    }
                }
                else
                {
                    UserInfoJH.userStarInfo.Add(currentLv.ToString(), addStar);
                }
                UM.jinBi.text = jd["usJinBi"].ToString();
                UserInfoJH.ShuLianDus = jd["shuliandu"];
                JL.msgTxt.gameObject.SetActive(true);
                JL.msgTxt.text = "名望+" + jd["addMw"];

                PC.updateMonExp(jd["newMos"]);
                JL.gameObject.SetActive(true);
                JsonData shengli = jd["shengliData"];

                JL.expTxt.text = "经验+" + shengli["exp"].ToString();
                JL.jinbiTxt.text = "金币+" + shengli["jinbi"].ToString();
                if (shengli["isShouCi"].ToString() == "1")
                {
                    isShouCi = true;
                }
                JsonData wpData = shengli["wpData"];
                // With no item reward, the item row in the reward panel is hidden.
                if (wpData == null)
                {
                    JL.wpImg.transform.parent.gameObject.SetActive(false);
                }
                else if (wpData != null)
                {
                    JHDataTools.addUserWuPin(wpData);
                    JL.setWp(wpData["wupinId"].ToString(), wpData["name"].ToString(), wpData["wpCount"].ToString());
                }

                // Stars may have changed, so the difficulty selector recomputes which difficulties
                // are unlocked.
                AD.levelDifficulty.ReshLevelDifficlty(AD);
            }
            else
            {
                JL.gameObject.SetActive(false);
            }
            // On a loss addStar stays 0 when passed to startPK.
            PC.currentMaoXianLv = currentLv;
            PC.startPK(jd, arr, pkOver, -1, addStar);
            // The map buttons are indexed from 0, so level 1 uses maoxians[0].
            PC.maoxGuan = MXC.maoxians[currentLv - 1].transform.Find("Grade");
        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            if (jd["state"].ToString() == "5")
            {
                UM.diamondExchangeUICtrl.openDialog("1004", null, null);
            }
        }
    }



    public void pkOver()
    {
        UM.maoxianLevel = maoxianLevel;
        JL.gameObject.SetActive(false);

        // Skips the highlight when progress goes past the last map button; with 10 buttons,
        // progress 11 gives 10 < 10, which is false.
        if (UM.maoxianLevel - 1 < MXC.maoxians.Count)
        {
            MXC.maoxians[UM.maoxianLevel - 1].image.color = Color.white;
            selectEffGm.SetParent(MXC.maoxians[UM.maoxianLevel - 1].transform, false);
            selectEffGm.anchoredPosition = new Vector2(0, 0);

            MXC.updateMinGame();
        }
        // The first-clear talk uses the new progress level, not the level just played.
        if (isShouCi)
        {
            AppGlobal.UM.newPlayerGuide.maoXianOverTalk(maoxianLevel);
        }

    }

}
