/*
 * 考古功能 
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
/// <summary>
/// Drives a nine-cell digging board. Each server reply sets every cell's face and its isOpened
/// flag. A cell can be dug only while isDaoMu is true, which happens after the entry animation in
/// goAnim, and only if that cell is not yet opened.
/// </summary>
public class KaoGu : MonoBehaviour
{
    //物品数组
    public Image[] muImgs;
    //当前点中的
    private int currentIndex;
    //true可以点击，false，等待刷新
    public bool isDaoMu;
    public Animator anim;
    //刷新返回的信息
    public Text daomuMsgTxt;
    public Image BGpanelAnim;
    /// <summary>
    /// Face for an unopened cell that hides its contents. init and hideWp restore it.
    /// </summary>
    public Sprite defaultImg;
    /// <summary>
    /// Face for a cell the server reports as "-1". Such a cell is flagged in isOpened and can no
    /// longer be dug.
    /// </summary>
    public Sprite openEdImg;
    /// <summary>
    /// Face for a cell whose server code is "0". The first child icon is hidden while this face
    /// shows.
    /// </summary>
    public Sprite notNullImg;
    public UIUtilManager UM;
    public Text baoTuTxt;
    public GameObject waEffect;
    /// <summary>
    /// 各位置是否已开启
    /// </summary>
    private bool[] isOpened = new bool[9];
    public Text xinYunTxt;
    /// <summary>
    /// Face used when the cell's first child Image shows an item icon, i.e. for any code other than
    /// "-1" or "0".
    /// </summary>
    public Sprite spNull;

    private void OnEnable()
    {
        RectTransform tra = BGpanelAnim.GetComponent<RectTransform>();
        // Grows the background to 935x725 over 3 seconds and loops back and forth forever.
        // OnDisable kills this tween so repeated enables do not stack loops.
        tra.DOSizeDelta(new Vector2(935, 725), 3).SetEase(Ease.OutSine).SetLoops(-1, LoopType.Yoyo);
        // Rejects clicks in openDaoMu until the board has loaded and goAnim has finished.
        isDaoMu = false;
        init();
    }

    private void OnDisable()
    {
        BGpanelAnim.DOKill();
        // Ends the guide step whenever the panel closes, so a later open does not resume it
        // mid-way.
        AppGlobal.UM.newPlayerGuide.isKaoGuGoing = false;
    }


    //初始化
    public void init()
    {
        // Starts the coroutine by name. This only works while the GameObject is active, as it is
        // in OnEnable.
        StartCoroutine("initCon");
    }

    private IEnumerator initCon()
    {
        yield return null;
        isDaoMu = false;
        // Resets all nine cells to face-down and unopened before the server state arrives. muImgs
        // must therefore hold at least nine entries.
        for (int i = 0; i < 9; i++)
        {
            muImgs[i].overrideSprite = defaultImg;
            isOpened[i] = false;
        }
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        // The board state arrives asynchronously in hu_resultHandler.
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getDaoMuData, wf, false);
        // Placeholder count shown until the reply sets the real BTcount.
        baoTuTxt.text = " × " + "0";
    }


    private void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        // On a network error or an empty reply the panel closes itself, and no cell is ever
        // enabled.
        if (www.error != null)
        {
            gameObject.SetActive(false);
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            gameObject.SetActive(false);
            return;
        }
        baoTuTxt.text = "×" + jd["BTcount"].ToString();
        xinYunTxt.text = "幸运值:"+jd["xinYun"];
        JsonData jdj = jd["dmdata"];
        // Entry i of dmdata describes cell i. For example, ["-1","0","5",...] marks cell 0 opened,
        // gives cell 1 the empty face, and shows item 5's icon on cell 2. Only "-1" sets isOpened,
        // so the other two stay diggable.
        for (int i = 0; i < jdj.Count; i++)
        {
            switch (jdj[i].ToString())
            {
                case "-1"://已开启
                    muImgs[i].overrideSprite = openEdImg;
                    isOpened[i] = true;
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
                    break;
                case "0":
                    muImgs[i].overrideSprite = notNullImg;
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
                    break;
                default:
                    muImgs[i].transform.GetChild(0).GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(jdj[i].ToString());
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(true);
                    muImgs[i].overrideSprite = spNull;//不为空
                    break;
            }
        }
        // Plays the entry animation only after the faces are set. digging is then enabled at the
        // end of goAnim.
        StartCoroutine(goAnim());
    }

    public void hideWp()
    {
        // Turns every unopened cell face-down again and hides its icon, so revealed contents
        // disappear. Opened cells keep their faces.
        for (int i = 0; i < 9; i++)
        {
            if (!isOpened[i])
            {
                muImgs[i].overrideSprite = defaultImg;
                muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 出现动画
    /// </summary>
    public IEnumerator goAnim()
    {
        // pingBi stays active for the whole 1.4 seconds (0.8 + 0.6) and is switched off at the end
        // of this coroutine.
        AppGlobal.UM.pingBi.SetActive(true);
        yield return new WaitForSeconds(0.8f);
        anim.SetTrigger("random");
        yield return new WaitForSeconds(0.6f);
        // From here openDaoMu accepts clicks.
        isDaoMu = true;
        UM.loding.closeLoding();
        // During the guide, two dialogue lines play first. Only after they end is the guide bound
        // to the first cell's button.
        if (AppGlobal.UM.newPlayerGuide.isKaoGuGoing)
        {
            //介绍怎么做
            List<TalkContentModel> list = new List<TalkContentModel>();
            list.Add(new TalkContentModel()
            {
                nickName = "洛怡",
                content = "每一处墓地的首次挖掘消耗一张藏宝图，每多挖掘一次消耗的藏宝图多增加一张",
                headId = "145",
                isLeft = false,
                Dubbing = "vo_ly38"
            });
            list.Add(new TalkContentModel()
            {
                nickName = "洛怡",
                content = "考古前要研究好有没有极品宝藏，不要浪费藏宝图喔！",
                headId = "145",
                isLeft = false
            });
            AppGlobal.UM.TK.startTk(list, delegate ()
            {
                // The guide targets cell 0. Its click callback clears the guide's click state.
                AppGlobal.UM.newPlayerGuide.addEvent(
                    muImgs[0].GetComponent<Button>(),
                    delegate ()
                    {
                        AppGlobal.UM.newPlayerGuide.clearClick();
                    });
            });
        }
        AppGlobal.UM.pingBi.SetActive(false);
    }
    /// <summary>
    /// 开挖
    /// </summary>
    public void openDaoMu(int index)
    {
        if (!isDaoMu)
            return;
        // Already-opened cells are ignored, so a cell cannot be dug twice locally.
        if (isOpened[index])
            return;
        // currentIndex keeps the 0-based cell for the result handler. The server receives the
        // 1-based value, so cell 0 is sent as "1", encrypted with MMKey.
        currentIndex = index;
        index++;
        // pingBi stays active until the result handler or showWuPin switches it off.
        UM.pingBi.SetActive(true);
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("index", JHCodeUtil.Encrypt(index.ToString(), AppGlobal.MMKey));
        hu.resultHandler += openDaoMuResult_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.DaoMuing, wf, false);
    }

    private void openDaoMuResult_resultHandler(WWW www, JsonData jd)
    {
        if (www.error != null)
        {
            gameObject.SetActive(false);
            UM.pingBi.SetActive(false);
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            AppGlobal.UM.newPlayerGuide.isKaoGuGoing = false;
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            gameObject.SetActive(false);
            UM.pingBi.SetActive(false);
            AppGlobal.UM.newPlayerGuide.isKaoGuGoing = false;
            return;
        }
        // "3" reloads the board via init and "1" is a successful dig. Any other state shows the
        // message and opens dialog "19", whose callback reloads the board.
        switch (jd["state"].ToString())
        {
            case "3":
                UM.messageRect.showMessage(jd["msg"].ToString());
                init();
                UM.pingBi.SetActive(false);
                AppGlobal.UM.newPlayerGuide.isKaoGuGoing = false;
                break;
            case "1":
                GameObject go = Instantiate(waEffect);
                // Passing false keeps the effect's local layout relative to the dug cell.
                go.transform.SetParent(muImgs[currentIndex].transform, false);
                xinYunTxt.text = "幸运值:" + jd["xinYun"];
                daomuMsgTxt.text = jd["msg"].ToString();
                baoTuTxt.text = " × " + jd["ct"].ToString();
                // Removes needBaoTu units of the userWpId entry from the local inventory, matching
                // what the server charged.
                JHDataTools.removeUserWuPin(jd["userWpId"].ToString(), int.Parse(jd["needBaoTu"].ToString()));//消耗藏宝图
                // Flagged before the reveal animation so that clicks on this cell during the
                // animation are rejected.
                isOpened[currentIndex] = true;
                int wpId = int.Parse(jd["wpId"].ToString());
                StartCoroutine(showWuPin(wpId));
                // A positive wpId means an item was found and is added to inventory. Otherwise the
                // reply carries an updated jinbi value.
                if (wpId > 0)
                {
                    JHDataTools.addUserWuPin(jd["wupin"]);
                }
                else
                {
                    UM.jinBi.text = jd["jinbi"].ToString();
                }
                break;
            default:
                UM.messageRect.showMessage(jd["msg"].ToString());
                UM.diamondExchangeUICtrl.openDialog("19", () =>
                {
                    init();
                });
                UM.pingBi.SetActive(false);
                break;
        }
        // Any dig result during the guide ends the guide step and hands control to the guide's
        // next step.
        if (AppGlobal.UM.newPlayerGuide.isKaoGuGoing)
        {
            AppGlobal.UM.newPlayerGuide.isKaoGuGoing = false;
            AppGlobal.UM.newPlayerGuide.KaoGuClick();//通知点击刷新按钮
        }
    }

    private IEnumerator showWuPin(int wid)
    {
        yield return new WaitForSeconds(0.3f);
        // Hides the icon first, so a cell that showed an item before digging is blanked before its
        // final face appears.
        muImgs[currentIndex].transform.GetChild(0).gameObject.SetActive(false);
        UM.playAudio(UM.audioManager.b_Hint, false);
        // wid selects the final face: above 0 shows that item's icon, 0 gives the empty face, -1
        // gives the opened face. Any other negative value leaves the face unchanged.
        if (wid > 0)
        {
            muImgs[currentIndex].transform.GetChild(0).GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(wid + string.Empty);
            muImgs[currentIndex].transform.GetChild(0).gameObject.SetActive(true);
            muImgs[currentIndex].overrideSprite = spNull;
        }
        if (wid == 0)
        {
            muImgs[currentIndex].overrideSprite = notNullImg;
        }
        if (wid == -1)
        {
            muImgs[currentIndex].overrideSprite = openEdImg;
        }

        yield return new WaitForSeconds(0.5f);
        UM.pingBi.SetActive(false);
        // Runs after the reveal, so a board that has just become fully opened is reloaded only
        // once the player has seen the last result.
        checkOpenAll();
    }

    private void checkOpenAll()
    {
        // Returns as soon as one cell is unopened. Only a board with all nine cells opened reaches
        // init.
        for (int i = 0; i < 9; i++)
        {
            if (!isOpened[i])
            {
                return;
            }
        }
        init();
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void reloadDaomu()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += reloadMu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.reloadDaoMu, wf, false);
    }

    private void reloadMu_resultHandler(WWW www, JsonData jd)
    {
        if (www.error != null)
        {
            UM.loding.closeLoding();
            gameObject.SetActive(false);
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            UM.loding.closeLoding();
            Debug.Log("json空的");
            gameObject.SetActive(false);
            return;
        }
        // Updated before the state check, so the count also refreshes when state "2" opens the
        // dialog.
        baoTuTxt.text = " × " + jd["ct"].ToString();
        switch (jd["state"].ToString())
        {
            // State "2" stops here without touching the board. The dialog callback reloads it
            // through init.
            case "2":
                UM.messageRect.showMessage(jd["msg"].ToString());
                UM.diamondExchangeUICtrl.openDialog("19", () =>
                {
                    init();
                });
                UM.loding.closeLoding();
                return;
        }
        daomuMsgTxt.text = jd["msg"].ToString();
        JsonData jdj = jd["data"];
        // Takes one unit of the usWpId entry from the local inventory for the refresh.
        JHDataTools.removeUserWuPin(jd["usWpId"].ToString(), 1);//消耗刷新卷

        for (int i = 0; i < jdj.Count; i++)
        {
            switch (jdj[i].ToString())
            {
                case "-1":
                    muImgs[i].overrideSprite = openEdImg;
                    isOpened[i] = true;
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
                    break;
                case "0":
                    muImgs[i].overrideSprite = notNullImg;
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
                    break;
                default:
                    muImgs[i].overrideSprite = spNull;
                    muImgs[i].transform.GetChild(0).GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(jdj[i].ToString());
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(true);
                    break;
            }
            // Reassigns every returned cell, so a cell that was opened but is no longer "-1"
            // becomes diggable again.
            isOpened[i] = jdj[i].ToString() == "-1";
        }
        StartCoroutine(goAnim());
    }
}
