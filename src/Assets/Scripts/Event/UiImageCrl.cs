/*
 * Base component for map tiles built from UI images: each subclass defines how the tile is
 * entered, described and serialized, while this class holds the shared tile flags and the effects
 * a tile can run. Start parses the tile's optional passive event JSON, registers the tile with the
 * map under its index, and sets up its own Canvas and GraphicRaycaster; OnDestroy unregisters it.
 * getOriginalTileData and decodeJson write and read the same flat key set, with booleans stored as
 * 1 or 0. DealWith turns a numeric action code into one effect, such as spawning a box, a
 * teleporter or a send-off tile, or harming the player. Most effects close map touch input while
 * they animate and reopen it with a fixed delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using AppDto;
using DG.Tweening;

public abstract class  UiImageCrl : MonoBehaviour
{
    /// <summary>
    /// The tile's map index is its parent's position among its siblings, so moving or reordering
    /// the parent changes the index used by every map call below.
    /// </summary>
    [HideInInspector]
    public int index
    {
        get
        {
            return transform.parent.GetSiblingIndex();
        }
    }
    public bool canChange;
    public bool canKill;
    public int flag;
    public bool isHide;

    /// <summary>
    /// Set once Start has run; read through isRunning, which mapLayerEvent uses to tell whether its
    /// destination string has already been encrypted.
    /// </summary>
    bool isStart = false;
    /// <summary>
    /// Gates the passive event: while true and an event model exists, subclasses hand the tile to
    /// Maps; cleared after the first trigger or by action code 2, restored by code 3.
    /// </summary>
    public bool canTalk = true;
    protected bool carryout = false;
    /// <summary>
    /// Cleared by the dialog and check effects before they decide whether needToDo may run; they
    /// set it back to true only on the path that calls needToDo.
    /// </summary>
    protected bool canToDo = true;
    public EventModel localEventModel;
    public string passiveMapJson;

    public bool turnDir;
    public bool isObstacle;
    public bool stayTrigger;
    public int layer;
    /// <summary>
    /// 动作所需索引
    /// </summary>
    public int actionIndex = -1;
    public int sendOffNum = -1;

    /// <summary>
    /// isBorn is true when the tile has just been created on the player's cell; subclasses may use
    /// it to skip acting on that entry.
    /// </summary>
    public abstract void moveIn(bool isBorn = false);
    // Use this for initialization
    protected void Start()
    {
        // Set before the early returns, so isRunning reports true even when no map exists and the
        // tile was never registered.
        isStart = true;
        if (Explore.Instance == null)
        {
            return;
        }
        if (Explore.Instance.mapInfo == null)
        {
            return;
        }

        // Parsing runs before registration, so the map already sees localEventModel when the tile
        // is added.
        praseEvent();
        // removeTile in OnDestroy passes the index of that moment, which equals the one given here
        // only if the parent has not moved in between.
        Explore.Instance.mapInfo.addTile(index, this);

        GraphicRaycaster gp = GetComponent<GraphicRaycaster>();
        if (gp == null)
        {
            this.gameObject.AddComponent<GraphicRaycaster>();
        }
        Canvas canvas = GetComponent<Canvas>();
        if (canvas == null)
        {
            canvas = this.gameObject.AddComponent<Canvas>();
        }
        canvas.overrideSorting = true;
        // Sorting order is offset by -1000, so a tile with layer 5 sorts at -995; tiles spawned in
        // BornBox and GenerateSendOff use the same formula.
        canvas.sortingOrder = this.layer - 1000;

        // Visibility is applied after registration, so a hidden tile is still known to the map.
        if (isHide)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }
    protected virtual void setSprite(Sprite sp)
    {
        GetComponent<Image>().overrideSprite = sp;
    }
    /// <summary>
    /// Unity's Object.ToString gives "name (TypeName)", so a tile named "Box" of type LockBoxEvent
    /// yields "LockBoxEvent"; the last pair of parentheses is used, and null comes back when either
    /// one is missing.
    /// </summary>
    public string getTypeName()
    {
        string clName = this.ToString();
        int lpos = clName.LastIndexOf("(");
        int rpos = clName.LastIndexOf(")");
        if (lpos != -1 && rpos != -1)
        {
            return clName.Substring(lpos + 1, rpos - lpos - 1);
        }
        return null;
    }

    public void stayTriggerEvent()
    {
        // Runs only for tiles flagged stayTrigger and only while the player is allowed to walk;
        // inactive tiles are skipped after the log line.
        if (stayTrigger && playerMzgMove.canWorlk)
        {
            
            Debug.Log("stayTriggerEventname="+gameObject.name);
            if (!gameObject.activeSelf)
            {
                return;
            }
             TriggerEvent();            
        }
    }

    /// <summary>
    /// 点击触发事件
    /// </summary>
    public virtual  void TriggerEvent()
    {
    }
    /// <summary>
    /// 直接执行事件
    /// </summary>
    public virtual void needToDo()
    {

    }
    public virtual bool isStoneFall()
    {
        return false;
    }
    /// <summary>
    /// Mirrors the registration in Start, with the same guards for a missing Explore or map.
    /// </summary>
    private void OnDestroy()
    {
        if (Explore.Instance == null)
        {
            return;
        }
        if (Explore.Instance.mapInfo == null)
        {
            return;
        }
        Explore.Instance.mapInfo.removeTile(index, this);
    }
    /// <summary>
    /// Builds the key set shared by every subclass; subclasses add their own keys to the same
    /// object before calling ToJson.
    /// </summary>
    public JsonData getOriginalTileData()
    {
        JsonData jd = new JsonData();
        jd["canChange"] = canChange ? 1 : 0;
        jd["canKill"] = canKill ? 1 : 0;
        jd["isObstacle"] = isObstacle ? 1 : 0;
        jd["stayTrigger"] = stayTrigger ? 1 : 0;
        jd["layer"] = layer;
        jd["flag"] = flag;
        jd["isHide"] = isHide?1:0;
        jd["canTalk"] = canTalk?1:0;
        jd["passiveMapJson"] = passiveMapJson;
        jd["turnDir"] = turnDir?1:0;
        jd["actionIndex"] = actionIndex;
        jd["sendOffNum"] = sendOffNum;        
        return jd;
    }
    public abstract string getDesJson();
    /// <summary>
    /// Only keys present in the JSON are applied, so missing keys keep their current values and
    /// unknown keys are ignored.
    /// </summary>
    public virtual void decodeJson(string json)
    {
        JsonData jd = JHJsonUtils.getJson(json);
        foreach (string key in jd.Keys)
        {
            switch (key)
            {
                case "canChange":
                    // Any value other than exactly 1, including 0 or a missing number, becomes
                    // false.
                    canChange = JHJsonUtils.optionInt(jd,key) == 1 ? true : false;
                    break;
                case "canKill":
                    canKill = JHJsonUtils.optionInt(jd, key) == 1 ? true : false;
                    break;
                case "isObstacle":
                    isObstacle = JHJsonUtils.optionInt(jd, key) == 1 ? true : false;
                    break;
                case "stayTrigger":
                    stayTrigger = JHJsonUtils.optionInt(jd, key) == 1 ? true : false;
                    break;
                case "layer":
                    layer = JHJsonUtils.optionInt(jd, key);
                    break;
                case "flag":
                    flag = JHJsonUtils.optionInt(jd, key);
                    break;
                case "isHide":
                    isHide = JHJsonUtils.optionInt(jd, key) == 1 ? true : false;
                    break;
                case "canTalk":
                    canTalk = JHJsonUtils.optionInt(jd, key) == 1 ? true : false;
                    break;
                case "passiveMapJson":
                    passiveMapJson= JHJsonUtils.optionString(jd, key);
                    break;
                case "turnDir":
                    turnDir = JHJsonUtils.optionInt(jd, key) == 1 ? true : false;
                    break;
                case "actionIndex":
                    actionIndex = JHJsonUtils.optionInt(jd, key);
                    break;
                case "sendOffNum":
                    sendOffNum = JHJsonUtils.optionInt(jd, key);
                    break;
            }

        }
    }
    public virtual  bool isBox()
    {
        return false;
    }
    public virtual bool isMon()
    {
        return false;
    }
    /// <summary>
    /// With Maps present, an event model and canTalk still set, the follow-up goes through
    /// Maps.LaterEvent together with act; otherwise act runs here at once.
    /// </summary>
    public void FinishCrl(Action act = null)
    {
        if (Maps.instance != null&&localEventModel!=null && canTalk)
        {
            Maps.instance.LaterEvent(localEventModel,this, act);
        }
        else
        {
            if(act!=null)
            {
                act();
            }
        }
        // carryout is cleared on both paths, even when the callback was handed on to Maps.
        carryout = false;
    }

    /// <summary>
    /// Maps a numeric action code to one effect; codes 8, 9, 12, 13 and 14 run as coroutines, and
    /// codes outside 1 to 14 do nothing.
    /// </summary>
    public virtual void DealWith(int type)
    {
        switch (type)
        {
            case 1:
                BornBox();
                break;
            case 2:
                CantTalkAgain();
                break;
            case 3:
                canTalk = true;
                break;
            case 4:
                DisappearMon();
                break;
            case 5:
                PassOffGo();
                break;
            case 6:
                GenerateSendOff();
                break;
            case 7:
                KillByMap();
                break;
            case 8:
                StartCoroutine(loongHou());
                break;
            case 9:
                StartCoroutine(loongDeath());
                break;
            case 10:
                BeforePk();
                break;
            case 11:
                RockMap();
                break;
            case 12:
                StartCoroutine(JudgeTheDagger());
                break;
            case 13:
                StartCoroutine(RecoveryAllStone());
                break;
            case 14:
                StartCoroutine(CreatTransfer());
                break;

        }
    }
    /// <summary>
    /// Blocks touch, optionally fades and destroys this tile, and reopens touch after 0.6 seconds.
    /// </summary>
    IEnumerator CreatEvent(bool killSelf,int sp)
    {
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();


        if (killSelf)
        {
            DisappearMon();
        }
        yield return new WaitForSeconds(0.6f);
        Explore.Instance.mapInfo.getExtouchLayer.openTouch();

    }
    /// <summary>
    /// Replaces this tile with a teleporter linked back to the teleporter that points at this tile.
    /// </summary>
    IEnumerator CreatTransfer()
    {
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        DisappearMon();
        AppGlobal.UM.playAudio(Explore.Instance.getPropAudio, false);

        // Looks for the teleporter whose destination equals this tile's index; if several match,
        // the last one wins, and with none the link stays 0.
        TransferEvent[] transfers=Explore.Instance.mapInfo.getBgLayer().GetComponentsInChildren<TransferEvent>();
        int transferdes=0;
        for(int a=0;a<transfers.Length;a++)
        {
            if(transfers[a].transferDes== index.ToString())
            {
                transferdes = transfers[a].index;
            }
        }
       

        // Built at this tile's own index while DisappearMon is still fading this tile out.
        UiImageCrl uiImgCrl = Explore.Instance.mapInfo.CreatObj(index, "transfer");
        TransferEvent tfe = (TransferEvent)uiImgCrl;
    
        tfe._transferDes = transferdes.ToString();
        Image[] imgs = tfe.GetComponentsInChildren<Image>();
        for (int a = 0; a < imgs.Length; a++)
        {
            // All images start fully transparent and fade to opaque over 0.6 seconds, matching the
            // wait before touch reopens.
            imgs[a].color = new Color(1, 1, 1, 0);
        }
        for (int a = 0; a < imgs.Length; a++)
        {
            imgs[a].DOFade(1, 0.6f);
        }
        yield return new WaitForSeconds(0.6f);
        Explore.Instance.mapInfo.getExtouchLayer.openTouch();

    }

    void CantTalkAgain()//不能重复触发
    {
        canTalk = false;
        Debug.Log("不能重复");
    }
    /// <summary>
    /// Spawns a reward box in this tile's parent with a pickup effect, then removes this tile.
    /// </summary>
    void BornBox()
    {
        LockBoxEvent toBorn = Instantiate<LockBoxEvent>(Resources.Load<LockBoxEvent>("tile/Box"));
        GameObject propBg=Instantiate(Resources.Load<GameObject>("effect/GetProp"), transform.parent);
        AppGlobal.UM.playAudio(Explore.Instance.getPropAudio, false);
        propBg.transform.Find("propImage").gameObject.SetActive(false);
        propBg.transform.Find("effect").GetComponent<ParticleSystem>().Play();

        toBorn.name = "Box";
        toBorn.transform.SetParent(transform.parent, false);

        toBorn.isRealReward = true;
        toBorn.canTalk = false;
        Canvas canvas = toBorn.gameObject.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = -1000 + toBorn.layer;
        toBorn.gameObject.AddComponent<GraphicRaycaster>();
        // updateBox refuses a box already claimed at this index; the new box is then destroyed and
        // a message shown, but this tile still disappears.
        if (!Explore.Instance.updateBox(index, toBorn))
        {
            Destroy(toBorn.gameObject);
            Explore.Instance.EMR.showMessage("已领取过该宝箱");
        }
        DisappearMon();
    }
    /// <summary>
    /// 触发死亡
    /// </summary>
    void KillByMap()
    {
        // Player HP drops by 100 only after 1.7 seconds, so the burn effect and sound play first;
        // touch is closed here and not reopened in this class.
        Invoke("KillPlayer", 1.7f);
        Explore.Instance.mapInfo.ShowEffect("ranshao", playerMzgMove.instance.transform);
        AppGlobal.UM.playAudio(Explore.Instance.huoAudio, false);
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
    }
    void KillPlayer()
    {
        Explore.Instance.playerInfo.addHp(-100);
    }
    void GenerateSendOff()
    {
        mapLayerEvent toBorn = Instantiate<mapLayerEvent>(Resources.Load<mapLayerEvent>("tile/SendDiff"));
        toBorn.name = "SendDiff";
        // The default target is the next layer; a sendOffNum other than -1 overrides it.
        int layer = Explore.Instance.currentLayer + 1;
        //替代sendoffnum
        if (this.sendOffNum != -1)
        {
            layer = this.sendOffNum;
        }
        // A target past the total layer count becomes 0, which mapLayerEvent treats as the map's
        // end; for example current layer 3 with 3 layers gives 4, which becomes 0.
        if (layer > playerMzgInfo.getValueByStr(Explore.Instance.sumCeng))
        {
            layer = 0;
        }
        // Stored as plain text; the new tile's own Start encrypts it later.
        toBorn._transferDes = layer.ToString();
        toBorn.canTalk = false;
        Debug.Log("即将传送" + layer.ToString());

        // With actionIndex set, the send-off tile goes to that cell of the background layer and
        // can still fire its event; otherwise it takes this tile's place and cannot.
        if (actionIndex != -1)
        {
            toBorn.transform.SetParent(Explore.Instance.mapInfo.getBgLayer().GetChild(actionIndex), false);
            toBorn.canTalk = true;
        }
        else
        {
            toBorn.transform.SetParent(transform.parent, false);
        }

        Explore.Instance.mapInfo.bindCtrlPlaceData(toBorn);

        Canvas canvas = toBorn.gameObject.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = -1000 + toBorn.layer;
        toBorn.gameObject.AddComponent<GraphicRaycaster>();
        // This tile is disabled for talk before it fades out, so it cannot trigger again during
        // the fade.
        CantTalkAgain();
        DisappearMon();
    }
    /// <summary>
    /// Fades every child Text and Image to transparent over 0.6 seconds with touch blocked, then
    /// reopens touch and destroys the tile.
    /// </summary>
    public void DisappearMon()
    {
        Text[] texts = GetComponentsInChildren<Text>();
        for (int a = 0; a < texts.Length; a++)
        {
            texts[a].DOFade(0, 0.6f);
        }
        Image[] imgs = GetComponentsInChildren<Image>();
        for (int a = 0; a < imgs.Length; a++)
        {
            imgs[a].DOFade(0, 0.6f);
        }

        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        // The delay runs as a coroutine on this tile, so it stops if the tile is destroyed or
        // deactivated earlier, and then touch stays closed.
        DelayEvent(0.6f, () =>
        {
            Explore.Instance.mapInfo.getExtouchLayer.openTouch();
            Destroy(gameObject);
        });
    }


    /// <summary>
    /// Shakes the map with touch blocked, then after one second checks the player's HP.
    /// </summary>
    IEnumerator loongHou()
    {
        canToDo = false;
        Debug.Log("龙吼！");
        AppGlobal.UM.playAudio(Explore.Instance.HouAudio, false);

        Explore.Instance.EMR.showMessage("吼！........");

        Explore.Instance.mapInfo.RockMap(12, 0.025f);
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        yield return new WaitForSeconds(1);
        // HP below 90 knocks the player out with the 100-point HP loss 1.5 seconds later; at 90 or
        // more the tile is re-enabled and needToDo runs.
        if (playerMzgInfo.getValueByStr(Explore.Instance.playerInfo.Hp) < 90)
        {
            Explore.Instance.EMR.showMessage("由于你身体欠佳,已经昏迷不醒(生命值达到90%才能抵抗龙啸");
            Invoke("KillPlayer", 1.5f);
        }
        else
        {
            canToDo = true;
            canTalk = true;
            needToDo();
            Debug.Log("执行");

        }

    }
    /// <summary>
    /// Fades this tile out with touch closed but neither destroys it nor reopens touch here.
    /// </summary>
    IEnumerator loongDeath()
    {
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        Text[] texts = GetComponentsInChildren<Text>();
        for (int a = 0; a < texts.Length; a++)
        {
            texts[a].DOFade(0, 0.6f);
        }
        Image[] imgs = GetComponentsInChildren<Image>();
        for (int a = 0; a < imgs.Length; a++)
        {
            imgs[a].DOFade(0, 0.6f);
        }
        yield return null;
    }
    /// <summary>
    /// Offers a two-way choice; choices and actions pair up by list position, so position 0 is the
    /// challenge and position 1 the give-up.
    /// </summary>
    void BeforePk()
    {
        canToDo = false;
        string text = "是否挑战";
        // Challenging re-enables needToDo and runs it; giving up only restores canTalk, so the
        // tile can be offered again.
        List<Action> actionList = new List<Action>();
        List<string> wordList = new List<string>();
        Action acSendoff = new Action(() => {
            canToDo = true;
            needToDo();
        });
        wordList.Add("挑战");
        actionList.Add(acSendoff);

        Action ac = new Action(() => {

            canTalk = true;

        });
        actionList.Add(ac);
        wordList.Add("放弃");

        carryout = false;
        Explore.getExdialogLayer(Explore.Instance.getUILayer()).showManyChoice(text, actionList, wordList, false);
    }
    /// <summary>
    /// Two outcomes depending on whether the player's task items can cover the given requirement
    /// string.
    /// </summary>
    IEnumerator JudgeTheDagger()
    {
        Debug.Log("回调12");
        canToDo = false;
        // When the item is consumed, the tile fades, an ambush plays and the player loses 50 HP;
        // otherwise a short line is shown and the tile disappears when the talk ends.
        if (Explore.Instance.consumeTaskWps("3*1"))
        {
            Explore.Instance.EMR.showMessage("幻影刺客偷袭了你，你的匕首被抢，并损失50%生命值");
            Explore.Instance.mapInfo.getExtouchLayer.closeTouch();

            Text[] texts = GetComponentsInChildren<Text>();
            for (int a = 0; a < texts.Length; a++)
            {
                texts[a].DOFade(0, 0.5f);
            }
            Image[] imgs = GetComponentsInChildren<Image>();
            for (int a = 0; a < imgs.Length; a++)
            {
                imgs[a].DOFade(0, 0.5f);
            }
            // Waits 0.4 seconds into the 0.5-second fade, then DisappearMon starts its own fade
            // and destroys the tile after a further 0.6 seconds.
            yield return new WaitForSeconds(0.4f);
            DisappearMon();
            Explore.Instance.mapInfo.RockMap(12, 0.025f);
            Explore.Instance.mapInfo.ShowEffect("vineHit", playerMzgMove.instance.transform);
            AppGlobal.UM.playAudio(Explore.Instance.hitAudio, false);
            Explore.Instance.playerInfo.addHp(-50);
        }
        else
        {
            List<TalkContentModel> talkList = new List<TalkContentModel>();
            talkList.Add(new TalkContentModel { content = "看我匕首是不是特别帅？", isLeft = false });
            Explore.Instance.DialogBox.startTk(talkList, DisappearMon, playerMzgMove.instance.transform, transform);
            yield return null;
        }
    }
    /// <summary>
    /// Runs act after the given number of seconds through a coroutine on this component.
    /// </summary>
    protected void DelayEvent(float time, Action act)
    {
        StartCoroutine(DoEvent(time, act));
    }
    IEnumerator DoEvent(float time, Action act)
    {
        yield return new WaitForSeconds(time);
        act();
    }
    public virtual bool isDesStone()
    {
        return false;
    }
    void PassOffGo()
    {
        // Passes flag - 1 with false, whereas mapTile.needToDo passes the flag itself with true.
        Explore.Instance.mapInfo.openHideFlag(flag - 1, false);
        Debug.Log("销毁");
    }
    /// <summary>
    /// Covers the screen with the black mask and restores every falling stone in the background
    /// layer while it is dark, then uncovers it.
    /// </summary>
    IEnumerator RecoveryAllStone()
    {
        canTalk = true;
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        Explore.Instance.blackMask.DOFade(1, 0.3f);
        // Waiting 0.4 seconds lets the 0.3-second fade finish before the stones change.
        yield return new WaitForSeconds(0.4f);
        StoneFallEvent[] allStone = Explore.Instance.mapInfo.getBgLayer().GetComponentsInChildren<StoneFallEvent>();
        for (int a = 0; a < allStone.Length; a++)
        {
            allStone[a].Recovery();
        }
        Explore.Instance.mapInfo.getExtouchLayer.openTouch();
        Explore.Instance.blackMask.DOFade(0, 0.3f);

    }
    void RockMap()
    {
        Explore.Instance.mapInfo.RockMap(8, 0.025f);
    }
    public bool isRunning()
    {
        return isStart;
    }
    public virtual bool isUnusedBox()//是否未使用道具物品箱
    {
        return false;
    }
    public virtual bool isAltar()
    {
        return false;
    }
    public virtual bool isAgencyFall()
    {
        return false;
    }
    public virtual bool isSendOff()
    {
        return false;
    }
    /// <summary>
    /// Rebuilds localEventModel from passiveMapJson; an empty string or JSON that throws while
    /// parsing leaves it null, which turns off the event path in FinishCrl and the subclasses.
    /// </summary>
    public void praseEvent()
    {
        if (string.IsNullOrEmpty(passiveMapJson))
        {
            localEventModel = null;
            return;
        }
        JsonData passiveMap = null;
        try
        {
            passiveMap = JHJsonUtils.getJson(passiveMapJson);
        }
        catch (System.Exception e)
        {
            Debug.Log("解析字符串异常!" + e.ToString());
            localEventModel = null;
            return;
        }
        EventModel eventModel = new EventModel();
        eventModel.mapLayer = JHJsonUtils.optionInt(passiveMap, "maplayer");
        eventModel.index = JHJsonUtils.optionInt(passiveMap, "index");
        // type and late are read as strings and converted with playerMzgInfo.getValueByStr, while
        // maplayer and index are read directly as integers.
        eventModel.type = playerMzgInfo.getValueByStr(JHJsonUtils.optionString(passiveMap, "type"));
        eventModel.content = JHJsonUtils.optionString(passiveMap, "content");
        eventModel.late = playerMzgInfo.getValueByStr(JHJsonUtils.optionString(passiveMap, "late"));
        eventModel.content2 = JHJsonUtils.optionString(passiveMap, "content2");
        Debug.Log("解析数据" + eventModel);
        localEventModel = eventModel;
    }
}
