/*
 * Runs the numbered tutorial guides of the exploration map. SetGuide picks a guide, and each guide
 * is a chain of Maps.startTalk dialogues whose completion callbacks start the next step. A step
 * that needs a click lays the guide panel over the screen and adds either an invisible copy of the
 * target button (AddEvent) or the real button moved under the panel (AddEvent2), then waits for
 * that click. The fields tempButton, tempParent and tempPI carry the current overlay button, its
 * old parent and the chosen item from one callback to the next, so a step calls clearClick before
 * it sets up the next click. Guides that run to their end call EndClick or EndGudie, which remove
 * this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PlotEvent : MonoBehaviour
{
    public ParticleSystem magBall;

    public ParticleSystem shootEff;

    public Image shady;

    public Text ballTips;

    public Image blackG;

    /// <summary>
    /// Child "GuidePanel", found in Awake; shown while a click is awaited and hidden by clearClick.
    /// </summary>
    private GameObject guidePanel;//引导的面板

    public Button guideBt;

    /// <summary>
    /// Item picked by the last bag search; the final step of an item guide uses one of it through
    /// ExternalUse(1) and then clears this field.
    /// </summary>
    PropItem tempPI;//临时道具

    //临时创造的按钮
    Button tempButton;
    /// <summary>
    /// Original parent of a real button moved by AddEventTime2; clearClick puts the button back
    /// under it.
    /// </summary>
    Transform tempParent;

    void Awake()
    {
        // Transform.Find returns null when the child is missing, so both GuidePanel and
        // GuidePanel/GuideBt must exist or Awake throws.
        guidePanel = transform.Find("GuidePanel").gameObject;
        guideBt = guidePanel.transform.Find("GuideBt").GetComponent<Button>();
    }

    //引导1移动箭头再继续
    void BeginChapter_1()
    {
        transform.Find("Chapter_1").gameObject.SetActive(true);
        blackG.gameObject.SetActive(true);
        // The UI canvas is raised to order 1000 for the intro and set to -980 in OpenLight after
        // the shady fade ends.
        Explore.Instance.getUILayer().GetComponent<Canvas>().sortingOrder = 1000;
        Debug.Log("开始引导1");
        // Invoke calls by method name, so renaming DongDong or BeginChapter_1Talk breaks the chain
        // without a compile error.
        Invoke("DongDong", 0.5f);
        // isPlot stays true through dialogues 1 to 4 and is cleared in OpenLight.
        Explore.Instance.mapInfo.getExtouchLayer.isPlot = true;//禁止触发其他事件
    }

    void DongDong()
    {
        shootEff.Play();
        AppGlobal.UM.playAudio(Explore.Instance.knockAudio);
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(1, null, null, () =>
        {
            Debug.Log("nihao");
            Invoke("BeginChapter_1Talk", 0.5f);
        });
    }

    void BeginChapter_1Talk()
    {
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(2, null, playerMzgMove.instance.transform, () =>
        {
            // Touch is closed before the magic ball appears, so the ball tip is the only step left
            // open.
            Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
            Invoke("ClickMagBall", 0.5f);
        });
    }

    void ClickMagBall()
    {
        ballTips.gameObject.SetActive(true);
        magBall.gameObject.SetActive(true);
        shootEff.gameObject.SetActive(false);
    }

    /// <summary>
    /// Nothing in this class calls this; it takes guide 1 on from ClickMagBall by hiding the
    /// selection marker and tip before the ball animation.
    /// </summary>
    public void magBallMove()
    {
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        magBall.transform.GetChild(0).gameObject.SetActive(false);
        ballTips.gameObject.SetActive(false);
        StartCoroutine(magBallMoveToZero());
    }

    IEnumerator magBallMoveToZero()
    {
        // Timing: the ball slides for 1 s; at 1 s blackG starts a 1.5 s fade and the particles
        // stop; at 1.5 s dialogue 3 starts while the fade still has 1 s left.
        magBall.transform.DOLocalMoveX(0, 1f);
        shady.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        blackG.DOFade(0, 1.5f);
        magBall.Stop();
        yield return new WaitForSeconds(0.5f);
        hello();
    }

    void hello()
    {
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(3, null, playerMzgMove.instance.transform, () =>
        {
            magBall.gameObject.SetActive(false);
            firstChoice();
        });
    }

    void firstChoice()
    {
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(4, null, playerMzgMove.instance.transform, OpenLight);
    }

    void OpenLight()
    {
        // The canvas order drops only after the 1.3 s fade finishes, while isPlot and the move
        // step start at once.
        shady.DOFade(0, 1.3f).OnComplete(() =>
        {
            Explore.Instance.getUILayer().GetComponent<Canvas>().sortingOrder = -980;
        });
        Explore.Instance.mapInfo.getExtouchLayer.isPlot = false;
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding);
        ToFirstMove();
    }

    void ToFirstMove()
    {
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(17, null, playerMzgMove.instance.transform, () =>
        {
            FirstMove();
        });
    }

    //引导去移动
    void FirstMove()
    {
        // Fixed tile: child 115 of the background layer. GetChild throws when the layer has fewer
        // children.
        int tragetInded = 115;
        Debug.Log("引导目标" + tragetInded);
        mapTile Tomap = Explore.Instance.mapInfo.getBgLayer().GetChild(tragetInded).GetComponentInChildren<mapTile>();
        if (Tomap != null)
        {
            //引导目标位置
            playerMzgMove.instance.MandatoryPos = tragetInded;
            Debug.Log("引导目标位置" + SetGuidePos(Tomap.gameObject));
            // The guide button gets the tile's size and the converted position, and clicking it
            // ends the guide.
            AddGuideBtEvent(SetGuidePos(Tomap.gameObject), Tomap.GetComponent<RectTransform>().sizeDelta,
            () =>
            {
                //调用点击事件
               EndClick();
            }
            );
        }
        else
        {
            EndClick();
        }
    }

    public void EndClick()
    {
        // Unlike EndGudie, this does not restart player triggers or clear isPlot.
        playerMzgMove.instance.MandatoryPos = -1;
        Explore.Instance.DestoryGam(this.gameObject);
    }

    void EndGudie()
    {
        // Restores player triggers and map touch that the item guides stopped, then removes the
        // guide.
        playerMzgMove.instance.startAllTtigger();
        Explore.Instance.mapInfo.getExtouchLayer.isPlot = false;
        Explore.Instance.DestoryGam(this.gameObject);
    }
    //去拿取匕首
    void ToFirstTakeDagger()
    {
         Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(12, null, playerMzgMove.instance.transform, () =>
         {
             firstTakeDagger();
         });
    }
    //引导去拿匕首
    void firstTakeDagger()
    {
        // Targets the background child just before the player's own index, for example 39 when
        // getIndex() returns 40; the box counts only while its "Image" child is enabled.
        int tragetInded = playerMzgMove.instance.getIndex() - 1;
        Debug.Log("引导目标" + tragetInded);
        LockBoxEvent Tomap = Explore.Instance.mapInfo.getBgLayer().GetChild(tragetInded).GetComponentInChildren<LockBoxEvent>();
        if (Tomap != null && Tomap.transform.Find("Image").GetComponent<Image>().enabled)
        {
            //引导目标位置
            playerMzgMove.instance.MandatoryPos = tragetInded;
            Debug.Log("引导目标位置" + SetGuidePos(Tomap.gameObject));
            AddGuideBtEvent(SetGuidePos(Tomap.gameObject), Tomap.GetComponent<RectTransform>().sizeDelta,
            () =>
            {
                //调用点击事件
                EndClick();
            }
            );
        }
        else
        {
            EndClick();
        }
    }
    //用匕首
    void ToFirstUseDagger()
    {
        // Touch and player triggers stay blocked until EndGudie runs at the end of the dagger
        // chain.
        Explore.Instance.mapInfo.getExtouchLayer.isPlot = true;
        playerMzgMove.instance.stopAllTtigger();
        Debug.Log("开始匕首引导");
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(13, null, playerMzgMove.instance.transform, () =>
        {
            OpenBar(ChoiceDagger);
        });
    }
    //打开背包
    void OpenBar(UnityEngine.Events.UnityAction act)
    {
        Debug.Log("打开背包");
        //背包已打开
        if (!Explore.Instance.PropCtrl.clickMask.activeSelf)
        {
            Debug.Log("背包已打开");
            act();
            return;
        }
        Debug.Log("引导打开背包");
        AddEvent(Explore.Instance.PropCtrl.transform.Find("bagBt").gameObject, () =>
        {
            // The next step is not called here; it is handed to PropCtrl.afterOpen, and the
            // overlay copy of the bag button is destroyed.
            Explore.Instance.PropCtrl.afterOpen = act;
            Destroy(tempButton.gameObject);
            tempButton = null;
        }, 0.13f);
    }

    void ChoiceDagger()
    {
        Debug.Log("选择匕首");
        // Coming from OpenBar, tempButton is already null, so this only hides the guide panel.
        clearClick(ChoiceDagger);
        PropItem[] pis = Explore.Instance.PropCtrl.transform.Find("propMask/PropLine/gird/").GetComponentsInChildren<PropItem>();
        GameObject daggerPI = null;
        // Every match overwrites the last one, so the final item with wpid "3" becomes the target.
        for (int i = 0; i < pis.Length; i++)
        {
            if (pis[i].wpid == "3")
            {
                daggerPI = pis[i].gameObject;
                tempPI = pis[i];
            }
            else
            {
            }
        }
        if (daggerPI != null)
        {
            AddEvent(daggerPI, determineDagger, 0.13f);
        }
        else
        {
            Debug.Log("匕首不存在");
            Explore.Instance.EMR.showMessage("匕首已丢弃");
            EndGudie();
        }
    }

    void determineDagger()
    {
        clearClick(determineDagger);
        Debug.Log("确定匕首");
        // The confirm dialog is looked up at once and only the overlay is delayed, so the dialog
        // must exist when this runs, or the .gameObject call throws.
        AddEvent(Explore.Instance.getUILayer().transform.Find("dialogOkLayer(Clone)/ButtonGroup/btn1").gameObject, UsedDagger, 0.13f);
    }

    void UsedDagger()
    {

        clearClick(UsedDagger);
        Debug.Log("使用匕首");
        // AddEvent2 moves the real direction button, so its own click handler still runs along
        // with EndUseDagger.
        AddEvent2(Explore.Instance.getUILayer().transform.Find("AttackfwCtrl(Clone)/playPos/right").gameObject, EndUseDagger, 0.13f);
    }

    void EndUseDagger()
    {
        // Passing false returns the real button to its parent and removes only this listener
        // instead of destroying it.
        clearClick(EndUseDagger, false);
        tempPI.ExternalUse(1);
        tempPI = null;
        EndGudie();
    }

    void ToFirstMoveStone()
    {
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(14, null, playerMzgMove.instance.transform, () =>
        {
            MoveStone();
        });
    }
    //引导去移动石头
    void MoveStone()
    {
        // Targets the background child just after the player's own index; if it holds no
        // StoneFallEvent, nothing happens and the guide stays.
        int tragetInded = playerMzgMove.instance.getIndex() + 1;
        Debug.Log("引导目标" + tragetInded);
        StoneFallEvent Tomap = Explore.Instance.mapInfo.getBgLayer().GetChild(tragetInded).GetComponentInChildren<StoneFallEvent>();
        if (Tomap != null)
        {
            //引导目标位置
            playerMzgMove.instance.MandatoryPos = tragetInded;
            Debug.Log("引导目标位置" + SetGuidePos(Tomap.gameObject));
            AddGuideBtEvent(SetGuidePos(Tomap.gameObject), Tomap.GetComponent<RectTransform>().sizeDelta,
            () =>
            {
                Debug.Log("点击石头" + tragetInded);
                EndClick();
            }
            );
        }
    }

    //第一次泡泡，血量降低
    void FirstToHp()
    {
        Explore.Instance.mapInfo.getExtouchLayer.isPlot = true;
        playerMzgMove.instance.stopAllTtigger();
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(15, null, playerMzgMove.instance.transform, () =>
        {
            OpenBar(haveHpMedicine);
        });
    }

    //找回复药给其使用
    void haveHpMedicine()
    {
        Debug.Log("选择hp");
        clearClick(haveHpMedicine);
        PropItem[] pis = Explore.Instance.PropCtrl.transform.Find("propMask/PropLine/gird/").GetComponentsInChildren<PropItem>();
        GameObject daggerPI = null;
        for (int i = 0; i < pis.Length; i++)
        {
            if (pis[i].wpid == "1")
            {
                daggerPI = pis[i].gameObject;
                tempPI = pis[i];
            }
            else
            {
            }
        }
        if (daggerPI != null)
        {
            AddEvent(daggerPI, UseHpMed, 0.13f);
        }
        else
        {
            EndGudie();
        }
    }

    //使用回复药
    void UseHpMed()
    {
        clearClick(UseHpMed);
        Transform okBt = Explore.Instance.getUILayer().transform.Find("dialogOkLayer(Clone)/ButtonGroup/btn1");
        // When no confirm dialog is open, the medicine is used at once and the guide ends.
        GameObject daggerPI = okBt != null ? okBt.gameObject : null;
        if (daggerPI != null)
        {
            AddEvent(daggerPI, FinishUsedHp, 0.13f);

        }
        else//没有对话框就用掉
        {
            tempPI.ExternalUse(1);
            tempPI = null;
            EndGudie();
        }
    }

    void FinishUsedHp()
    {
        clearClick(FinishUsedHp);
        tempPI.ExternalUse(1);
        tempPI = null;
        EndGudie();
    }

    //第一次引导去寻找隐藏
    void ToFirstHide()
    {
        Explore.Instance.mapInfo.getExtouchLayer.isPlot = true;
        playerMzgMove.instance.stopAllTtigger();
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(16, null, playerMzgMove.instance.transform, () =>
        {
            FirstFindHide();
        });
    }

    void FirstFindHide()
    {
        // Fixed tile 68; among its mapTile children, the last one marked isObstacle is the target.
        int tragetInded = 68;
        Debug.Log("引导目标" + tragetInded);
        mapTile[] Tomaps = Explore.Instance.mapInfo.getBgLayer().GetChild(tragetInded).GetComponentsInChildren<mapTile>();
        mapTile Tomap = null;
        for (int i = 0; i < Tomaps.Length; i++)
        {
            if (Tomaps[i].isObstacle)
            {
                Tomap = Tomaps[i];
            }
            else
            {

            }
        }
        if (Tomap != null)
        {
            //引导目标位置
            playerMzgMove.instance.MandatoryPos = tragetInded;
            Debug.Log("引导目标位置" + SetGuidePos(Tomap.gameObject));
            // Unlike the other guides, touch and triggers are restored before the click, so the
            // player can move while the button waits.
            Explore.Instance.mapInfo.getExtouchLayer.isPlot = false;
            playerMzgMove.instance.startAllTtigger();
            AddGuideBtEvent(SetGuidePos(Tomap.gameObject), Tomap.GetComponent<RectTransform>().sizeDelta,
            () =>
            {
                //调用点击事件
                Debug.Log("发现隐藏");
                EndClick();
            }
            );
        }
        else
        {
            EndClick();
        }
    }


    //第一次引导使用石板
    void UseShiBan()
    {
        Explore.Instance.mapInfo.getExtouchLayer.isPlot = true;
        playerMzgMove.instance.stopAllTtigger();
        // The bag is opened only when an item with wpid "4" exists; TakeShiBan searches again
        // after it opens.
        PropItem[] pis = Explore.Instance.PropCtrl.transform.Find("propMask/PropLine/gird/").GetComponentsInChildren<PropItem>();
        GameObject daggerPI = null;
        for (int i = 0; i < pis.Length; i++)
        {
            if (pis[i].wpid == "4")
            {
                daggerPI = pis[i].gameObject;
                tempPI = pis[i];
            }
            else
            {
            }
        }
        if (daggerPI != null)
        {
            OpenBar(TakeShiBan);
        }
        else
        {
            EndGudie();
        }
    }

    void TakeShiBan()
    {
        PropItem[] pis = Explore.Instance.PropCtrl.transform.Find("propMask/PropLine/gird/").GetComponentsInChildren<PropItem>();
        GameObject daggerPI = null;
        for (int i = 0; i < pis.Length; i++)
        {
            if (pis[i].wpid == "4")
            {
                daggerPI = pis[i].gameObject;
                tempPI = pis[i];
            }
            else
            {
            }
        }

        if (daggerPI != null)
        {
            AddEvent(daggerPI, determineShiBan, 0.13f);
        }
        else
        {
            EndGudie();
        }
    }

    void determineShiBan()
    {
        clearClick(determineShiBan);
        Debug.Log("确定石板");
        AddEvent(Explore.Instance.getUILayer().transform.Find("dialogOkLayer(Clone)/ButtonGroup/btn1").gameObject, UsedShiBan, 0.13f);
    }

    void UsedShiBan()
    {

        clearClick(UsedShiBan);
        Debug.Log("使用石板");
        AddEvent2(Explore.Instance.getUILayer().transform.Find("AttackfwCtrl(Clone)/playPos/right").gameObject, EndUseShiBan, 0.13f);
    }

    void EndUseShiBan()
    {
        clearClick(EndUseShiBan, false);
        tempPI.ExternalUse(1);
        tempPI = null;
        EndGudie();
    }

    //使用锄头
    void UseZhuoZi()
    {
        Explore.Instance.mapInfo.getExtouchLayer.isPlot = true;
        playerMzgMove.instance.stopAllTtigger();
        PropItem[] pis = Explore.Instance.PropCtrl.transform.Find("propMask/PropLine/gird/").GetComponentsInChildren<PropItem>();
        GameObject daggerPI = null;
        for (int i = 0; i < pis.Length; i++)
        {
            if (pis[i].wpid == "7")
            {
                daggerPI = pis[i].gameObject;
                tempPI = pis[i];
            }
            else
            {
            }
        }
        if (daggerPI != null)
        {
            OpenBar(TakeZhuoZi);
        }
        else
        {
            EndGudie();
        }
    }

    void TakeZhuoZi()
    {
        PropItem[] pis = Explore.Instance.PropCtrl.transform.Find("propMask/PropLine/gird/").GetComponentsInChildren<PropItem>();
        GameObject daggerPI = null;
        for (int i = 0; i < pis.Length; i++)
        {
            if (pis[i].wpid == "7")
            {
                daggerPI = pis[i].gameObject;
                tempPI = pis[i];
            }
            else
            {
            }
        }

        if (daggerPI != null)
        {
            AddEvent(daggerPI, determineZhaoZi, 0.13f);
        }
        else
        {
            EndGudie();
        }
    }

    void determineZhaoZi()
    {
        clearClick(determineZhaoZi);
        Debug.Log("确定锄头");
        AddEvent(Explore.Instance.getUILayer().transform.Find("dialogOkLayer(Clone)/ButtonGroup/btn1").gameObject, UsedZhaoZ, 0.13f);
    }

    void UsedZhaoZ()
    {

        clearClick(UsedZhaoZ);
        Debug.Log("使用锄头");
        // Uses the "up" direction button and ends through EndUseShiBan, which uses tempPI (the
        // item with wpid "7" set in TakeZhuoZi) and calls EndGudie.
        AddEvent2(Explore.Instance.getUILayer().transform.Find("AttackfwCtrl(Clone)/playPos/up").gameObject, EndUseShiBan, 0.13f);
    }

    /// <summary>
    /// Guide numbers 1 to 8 each start one chain; any other number does nothing.
    /// </summary>
    public void SetGuide(int guideNum)
    {
        switch (guideNum)
        {
            case 1:
                BeginChapter_1();
                break;
            case 2:
                //去拿匕首
                ToFirstTakeDagger();
                break;

            case 3:
                //用匕首泡泡
                ToFirstUseDagger();
                break;

            case 4:
                //移动场
                ToFirstMoveStone();
                break;

            case 5:
                //种子血量降低泡泡
                FirstToHp();
                break;
            case 6:
                //种子去发现隐藏泡泡
                ToFirstHide();
                break;
            case 7:
                UseShiBan();
                break;
            case 8:
                UseZhuoZi();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 设置引导位置
    /// </summary>
    public Vector3 SetGuidePos(GameObject GuideGo)
    {
        // The tile is projected to the screen through the map camera and back into world space
        // through Camera.main, so the button sits over the tile; the depth from the map camera is
        // reused as the distance from Camera.main.
        Vector3 screenPos = Explore.Instance.mapInfo.mapsCamera.WorldToScreenPoint(GuideGo.transform.position);
        Vector3 realPos = Camera.main.ScreenToWorldPoint(screenPos);
        return realPos;
    }

    /// <summary>
    /// 添加
    /// </summary>
    void AddGuideBtEvent(Vector3 guidePos, Vector2 sizeDelta, UnityEngine.Events.UnityAction evt)
    {
        guidePanel.gameObject.SetActive(true);
        guideBt.GetComponent<RectTransform>().sizeDelta = sizeDelta;
        guideBt.GetComponent<Button>().enabled = true;
        guideBt.transform.position = guidePos;
        // Old listeners are removed, so only the latest step's action runs on a click.
        guideBt.onClick.RemoveAllListeners();
        guideBt.onClick.AddListener(evt);
    }

    //tempGuide
    void AddEvent(GameObject bt, UnityEngine.Events.UnityAction evt, float time = 0.13f)
    {
        guidePanel.gameObject.SetActive(true);
        // Moving this object last among its siblings draws the guide above the other UI at that
        // level.
        transform.SetAsLastSibling();
        // guideBt stays hidden during the delay and is shown again in the coroutine.
        guideBt.gameObject.SetActive(false);
        StartCoroutine(AddEventTime(bt, evt, time));
    }

    IEnumerator AddEventTime(GameObject bt, UnityEngine.Events.UnityAction evt, float time)
    {
        yield return new WaitForSeconds(time);
        guideBt.gameObject.SetActive(true);
        // The copy keeps its world position under the panel and all its Images become fully
        // transparent, so it is invisible yet clickable; the copy must have a Button, or
        // AddListener throws.
        GameObject g = Instantiate(bt.gameObject, guidePanel.transform, true);
        Image[] imgs = g.GetComponentsInChildren<Image>();
        for (int i = 0; i < imgs.Length; i++)
        {
            imgs[i].color = new Color(0f, 0f, 0f, 0f);
        }
        g.transform.position = bt.transform.position;
        guideBt.transform.position = bt.transform.position;
        // guideBt only marks the spot here; the click goes to the copy.
        guideBt.GetComponent<Button>().enabled = false;
        tempButton = g.GetComponent<Button>();
        tempButton.onClick.AddListener(evt);
    }

    //tempGuide
    void AddEvent2(GameObject bt, UnityEngine.Events.UnityAction evt, float time = 0.13f)
    {
        guidePanel.gameObject.SetActive(true);
        transform.SetAsLastSibling();
        guideBt.gameObject.SetActive(false);
        StartCoroutine(AddEventTime2(bt, evt, time));
    }

    IEnumerator AddEventTime2(GameObject bt, UnityEngine.Events.UnityAction evt, float time)
    {
        yield return new WaitForSeconds(time);
        guideBt.gameObject.SetActive(true);
        Button btn = bt.GetComponent<Button>();
        tempButton = btn;
        tempButton.onClick.AddListener(evt);
        tempParent = bt.transform.parent;
        // With worldPositionStays false the button keeps its local position under the panel, so
        // its world position can change; guideBt is placed after the move.
        bt.transform.SetParent(guidePanel.transform, false);
        guideBt.transform.position = bt.transform.position;
        guideBt.GetComponent<Button>().enabled = false;
    }

    //removeListen
    public void clearClick(UnityEngine.Events.UnityAction ea, bool isDestory = true)
    {
        // Copies made by AddEvent are destroyed; real buttons moved by AddEvent2 need isDestory
        // false so they go back to tempParent.
        if (tempButton != null && isDestory)
        {
            Destroy(tempButton.gameObject);
            tempButton = null;
        }
        else if (tempButton != null && tempParent != null)
        {
            tempButton.transform.SetParent(tempParent);
            tempButton.onClick.RemoveListener(ea);
        }
        // The guide panel is hidden in every case, including when there is no tempButton.
        guidePanel.gameObject.SetActive(false);
    }
}
