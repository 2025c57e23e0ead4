/*
 * Runs a monster tile on the exploration map. Start loads its sprite and rolls a random drop. When
 * the tile is triggered, it runs an optional dialog and then acts according to monType: "1" starts
 * a fight, "2" hands over items, and "3" offers a dice game. A fight posts to the server, plays
 * back the PK it returns, settles HP and MP, and on a win kills the monster. A killed monster
 * either pays its items toward a task or spawns a box. carryout is the shared busy flag:
 * TriggerEvent sets it, and the fight and gamble paths clear it when they finish or fail.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// 怪物
/// </summary>
public class MonEvent : UiImageCrl
{
    public string monId = string.Empty;
    public string monType = string.Empty;
    public bool isBig;
    public string randomWp_reward=string.Empty;
    public string randomWp_randomRate = string.Empty;
    public float scale = 0.7f;
    /// <summary>
    /// Player HP read just after the fight intro, minus 2. The server receives this value, and the
    /// result handler measures every HP change against it.
    /// </summary>
    private int tempHp;
    public string monName=string.Empty;
    public string _taskid=string.Empty;
    /// <summary>
    /// Set by KillMon. Once true, TriggerEvent returns at once, so a dying monster cannot be fought
    /// again.
    /// </summary>
    private bool isDeath;
    static Dictionary<string, int> wb;

    /// <summary>
    /// Decrypting view of randomWp_randomRate. It is an integer string that Start compares with a
    /// roll of 0 to 99. The setter stores the encrypted form.
    /// </summary>
    public string randomRate
    {
        get { return JHCodeUtil.Decrypt(randomWp_randomRate, "YOUR_16CHAR_KEY!"); }
        set { randomWp_randomRate = JHCodeUtil.Encrypt(value, "YOUR_16CHAR_KEY!"); }
    }

    /// <summary>
    /// Decrypting view of randomWp_reward, a list of item ids separated by '&amp;'. The setter
    /// stores the encrypted form.
    /// </summary>
    public string reward
    {
        get { return JHCodeUtil.Decrypt(randomWp_reward, "YOUR_16CHAR_KEY!"); }
        set { randomWp_reward = JHCodeUtil.Encrypt(value, "YOUR_16CHAR_KEY!"); }
    }

    /// <summary>
    /// Decrypting view of _taskid. A non-empty value makes a kill or a handover count toward that
    /// task instead of spawning a box.
    /// </summary>
    public string taskid {
        get { return JHCodeUtil.Decrypt(_taskid, "YOUR_16CHAR_KEY!"); }
        set { _taskid = JHCodeUtil.Encrypt(value, "YOUR_16CHAR_KEY!"); }
    }

    // Use this for initialization
    void Start()
    {
        transform.Find("Name").GetComponent<Text>().text = monName;
        var monName_canvas = transform.Find("Name").GetComponent<Canvas>();
        if (monName_canvas != null)
        {
            // Gives the name label its own sorting order instead of the one inherited from the
            // parent canvas.
            monName_canvas.overrideSorting = true;
        }
        base.Start();
        if (transform.Find("monImage") != null)
        {
            // Endless yoyo stretch to 105% height, one second each way, gives the monster an idle
            // pulse.
            transform.Find("monImage").DOScaleY(1.05f, 1.0f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        }

        updateMonID(monId);

        // Passing each raw field through its property setter encrypts the plain text that
        // decodeJson or the inspector left there. From here on, the getters return that plain
        // text.
        reward = randomWp_reward;
        taskid = _taskid;
        randomRate = randomWp_randomRate;
        if (reward != string.Empty && randomRate != string.Empty)
        {
            // One '&'-separated item is picked uniformly, then kept only if the roll is at most
            // the rate. Example: reward "a&b&c" with rate "30" keeps one of the three when the
            // roll is 0..30, which is 31 chances in 100. Otherwise reward becomes empty and the
            // monster drops nothing. A rate that fails to parse counts as 0.
            string[] itemArray = reward.Split('&');
            var itemIndex = UnityEngine.Random.Range(0, itemArray.Length);
            var randomValue = UnityEngine.Random.Range(0, 100);
            Debug.Log("道具概率结果" + randomValue);
            int randomValue2 = 0;
            int.TryParse(randomRate, out randomValue2);
            if (randomValue <= randomValue2)
            {
                reward = itemArray[itemIndex];
            }
            else
                reward = string.Empty;
        }

    }

    // 根据怪物模型id获取怪物对象
    public void updateMonID(string modelId)
    {
        var model_sp = JhUtils.getMonseterModel(modelId);
        setSprite(model_sp);
    }

    protected override void setSprite(Sprite sp)
    {
        var image = transform.Find("monImage").GetComponent<Image>();
        image.overrideSprite = sp;
        image.SetNativeSize();
        // Native size is scaled first, then a normal monster is capped at 125 high with its aspect
        // kept. Example: 200x300 native at scale 0.7 gives 140x210, which the cap turns into about
        // 83.3x125. A big monster keeps 140x210.
        image.rectTransform.sizeDelta = image.rectTransform.sizeDelta * scale;
        if (image.rectTransform.sizeDelta.y > 125 && !isBig)
        {
            image.rectTransform.sizeDelta = new Vector2(125f * (image.rectTransform.sizeDelta.x /image.rectTransform.sizeDelta.y), 125f);
        }

        // Shadow is 80% of the final sprite width and a fixed 25 high, e.g. about 66.7x25 for the
        // 83.3-wide sprite.
        transform.Find("shadow").GetComponent<RectTransform>().sizeDelta = new Vector2(image.rectTransform.sizeDelta.x * 0.8f, 25);
    }
  
    public override void moveIn(bool isBorn)
    {

    }




    public override void TriggerEvent()
    {
        // carryout blocks re-entry while an action is still running, and isDeath blocks it after a
        // kill.
        if (carryout || isDeath)
        {
            Debug.Log("不重复执行");
            return;
        }
        Debug.Log("执行一次");
        carryout = true;
        // A pending dialog runs first and canTalk is cleared, so the next trigger goes straight to
        // needToDo.
        if (Maps.instance != null && localEventModel != null && canTalk)
        {
            Maps.instance.eventTirg(localEventModel, this);
            canTalk = false;
        }
        else
            needToDo();


    }

    public override void needToDo()
    {
        if (canToDo)
            MonDo();
    }

    void MonDo()
    {
        // A monType other than "1", "2" or "3" does nothing.
        switch (monType)
        {
            case "1":
                fightWithMonId();
                break;
            case "2":
                FinishCrl(MonGiveProp);
                break;
            case "3":
                // Confirming runs Gambling. Cancelling finishes the event without a game.
                Explore.getExdialogLayer(Explore.Instance.getUILayer()).showDialogYesOrNo("要来一局吗？", Gambling, () =>
                {
                    FinishCrl(null);
                }, "确认", "取消", "0");
                break;
        }
    }

  
   
    void fightWithMonId()
    {
        // Server-side monster id for this tile's index. "-1" means there is no entry, and carryout
        // is cleared so the player can try again.
        string monId = Explore.Instance.getCurrentMonid(index);
        if (monId == "-1")
        {
            Explore.Instance.EMR.showMessage("服务器找不到这只怪物的信息", null);
            carryout = false;
            return;
        }
        int hp = playerMzgInfo.getValueByStr(Explore.Instance.playerInfo.Hp);
        // The fight sends the server HP minus 2, so at 2 HP or below the fight is refused and
        // carryout is cleared.
        if (hp <= 2)
        {
            Explore.Instance.EMR.showMessage("血量低于2%无法进行战斗,请寻找血瓶!", null);
            carryout = false;
            return;
        }
        //播放战斗前的音效
        StartCoroutine(fightMonster(monId));
    }

    void Gambling()
    {
        // A game needs the prop with id "6" in the bag. Without it, carryout is cleared and
        // nothing is spent.
        var prop = Explore.Instance.containWpid("6");
        if (prop == null)
        {
            AppGlobal.UM.messageRect.showMessage("你没有骰子,不能进行赌博!");
            carryout = false;
            return;
        }
        prop.ExternalUse(1);

       // The prize is one random '&'-separated entry of whatever reward Start left.
       var rewards= reward.Split('&');
        var randomReward = rewards[UnityEngine.Random.Range(0, rewards.Length)];

        Explore.Instance.showGamBling(transform, randomReward);
        // Cleared straight away, so the same monster can be played again.
        carryout = false;
    }

    void GenerateReward()
    {
        if (reward == string.Empty)
            return;
        string[] list = reward.Split('&');
        for (int i = 0; i < list.Length; i++)
        {
            var p = Explore.Instance.gainWps(list[i], 1);
            if (p != null)
            {
                Explore.Instance.mapInfo.ShowGetProp(false, list[i],transform.parent);
            }
        }
    }

    IEnumerator fightMonster(string id)
    {
        // Touch is locked and isPking set before the 0.5 s intro effect. The reply from the post
        // arrives in fightMonsrt_resultHandler.
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        playerMzgMove.instance.isPking = true;
        StartPk();
        yield return new WaitForSeconds(0.5f);
        tempHp = playerMzgInfo.getValueByStr(Explore.Instance.playerInfo.Hp);
        tempHp -= 2;
        AppGlobal.UM.loding.showLoding();
        HttpUtil fightMonsrt = new HttpUtil();
        WWWForm wf = new WWWForm();
        // Every field is encrypted with AppGlobal.MMKey before posting, with HP already reduced by
        // 2.
        wf.AddField("id", JHCodeUtil.Encrypt(id.Trim(), AppGlobal.MMKey));
        wf.AddField("umid", JHCodeUtil.Encrypt(Explore.Instance.playerInfo.userMonId.Trim(), AppGlobal.MMKey));
        wf.AddField("tagHp", JHCodeUtil.Encrypt(tempHp.ToString(), AppGlobal.MMKey));
        wf.AddField("tagMp", JHCodeUtil.Encrypt(Explore.Instance.playerInfo.Mp, AppGlobal.MMKey));
        fightMonsrt.resultHandler += fightMonsrt_resultHandler;
        fightMonsrt.post(AppGlobal.SERVER_IP + "index.php/Explore/goPkWithMon", wf, false);
    }

    void fightMonsrt_resultHandler(WWW www, JsonData jd)
    {
        // Touch and isPking are released first, so each early return below leaves input working.
        // On state "1" they are taken again for the PK playback.
        AppGlobal.UM.loding.closeLoding();
        Explore.Instance.mapInfo.getExtouchLayer.openTouch();
        playerMzgMove.instance.isPking = false;
        if (www.error != null)
        {

            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            carryout = false;
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            carryout = false;
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            carryout = false;
            return;
        }

        string[] names = { AppGlobal.UM.nickName.text, "怪物:" + monName };
        //战斗
        playerMzgMove.instance.isPking = true;
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();

        //重置pk的垫底状态
        AppGlobal.UM.PC.currentMaoXianLv = -1;

        AppGlobal.UM.PC.startPK(jd["result"], names, () =>
        {
            Explore.Instance.mapInfo.getExtouchLayer.openTouch();
            // Runs after the PK playback ends, using the HP and MP changes from the reply.
            int tagHp = JHJsonUtils.optionInt(jd, "tagHp"); //战后变化的血量
            int tagMp = JHJsonUtils.optionInt(jd, "tagMp");
            // At least 2 MP is spent: tagMp -5 spends 5, while tagMp 0 or -1 spends 2.
            if (tagMp < -2)
                Explore.Instance.playerInfo.addMp(tagMp);
            else
                Explore.Instance.playerInfo.addMp(-2);
            playerMzgMove.instance.isPking = false;
            if (jd["result"]["shengli"].ToString() == "1")
            {
                //变化后的血量
                int tempTagHp = tempHp + tagHp;
                if (tempTagHp <= 0)
                    tempTagHp = 1;
                if (tempTagHp >= tempHp)
                    tempTagHp = tempHp;
                // The change is applied against the HP before the fight (tempHp + 2). For HP 50
                // the three cases above add -12, -2 and -49.
                Explore.Instance.playerInfo.addHp(tempTagHp - (tempHp + 2));
                // isPking was cleared a few lines up; KillMon would return at once while it is
                // still true.
                KillMon(0.1f);
            }
            else
            {
                // A loss removes the whole HP read before the fight, e.g. -50 for HP 50.
                Explore.Instance.playerInfo.addHp(-tempHp - 2);
            }
            carryout = false;
        }, -1, 0, AppGlobal.UM.audioManager.bg_smallgame);//播放战斗后的音效
    }

    public void KillMon(float daly)
    {
        // Refused while a fight is still playing.
        if (playerMzgMove.instance.isPking)
            return;
        isDeath = true;
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        // FinishCrl runs this callback, which schedules MonDeath through KillToDeath after daly
        // seconds and counts the task.
        FinishCrl(() =>
        {
            Invoke("KillToDeath", daly);
            TaskDecide();
        });

    }

    public void KillToDeath()
    {

        MonDeath();
    }

    void MonDeath()
    {
        // With a task, every listed item goes straight to the bag; without one, a box holding the
        // reward is spawned. The monster disappears in both cases.
        if (reward != string.Empty)
        {
            if (taskid != string.Empty)
            {//杀怪任务
                var itemArray = reward.Split('&');
                for (int i = 0; i < itemArray.Length; i++)
                {
                    SendProp(itemArray[i]);
                }
            }
            else
            {
                Debug.Log("杀怪奖励" + reward);
                BornBox();
            }
        }
        DisappearMon();
    }

    void MonGiveProp()
    {
        // Items go straight to the bag for a task. Otherwise a box is spawned and the monster is
        // destroyed.
        if (reward != string.Empty)
        {
            if (taskid != string.Empty)
            {//取道具任务
                var itemArray = reward.Split('&');
                for (int i = 0; i < itemArray.Length; i++)
                {
                    SendProp(itemArray[i]);
                    // Reward is emptied after the last item, so calling MonGiveProp again gives
                    // nothing.
                    if (i == itemArray.Length - 1)
                        reward = string.Empty;
                }
            }
            else
            {//交道具生成宝箱
                Debug.Log("杀怪奖励" + reward);
                BornBox();
                Destroy(gameObject);
            }
        }
    }
    /// <summary>
    /// 任务决策,任务id不为空则表示有任务
    /// </summary>
    void TaskDecide()
    {
        // A task not yet known is added first, so its count always rises by exactly one.
        if (taskid != string.Empty)//有任务
        {
            if (Explore.Instance.currentTask.ContainsKey(taskid))
            {
                Explore.Instance.addTaskCount(taskid, 1);
            }
            else
            {
                Explore.Instance.addTask(taskid);
                Explore.Instance.addTaskCount(taskid, 1);
            }
        }
    }


    void BornBox()
    {
        // The box loaded from "tile/Cans" shares the monster's parent and receives the current
        // reward string.
        LockBoxEvent go = GameObject.Instantiate<LockBoxEvent>(Resources.Load<LockBoxEvent>("tile/Cans"));
        go.name = "Cans";
        go.transform.SetParent(transform.parent, false);
        go.isRealReward = false;
        go.setWpid(reward);
        go.canTalk = false;
        var cav = go.gameObject.AddComponent<Canvas>();
        cav.overrideSorting = true;
        // The box gets its own canvas sorted at -1000 plus its layer. The GraphicRaycaster lets
        // that separate canvas still receive UI clicks.
        cav.sortingOrder = -1000 + go.layer;
        go.gameObject.AddComponent<GraphicRaycaster>();

    }
    public override string getDesJson()
    {
        JsonData jd = getOriginalTileData();
        jd["monId"] = monId;
        jd["scale"] = scale;
        jd["monType"] = monType;
        jd["isBig"] = isBig ? 1 : 0;
        jd["monName"] = monName;
        // While isRunning() is true, the decrypted property values are saved; otherwise the fields
        // are saved as held. After Start those fields contain encrypted text, and before Start
        // they contain plain text.
        if (isRunning())
        {
            jd["_reward"] = reward;
            jd["_taskid"] = taskid;
            jd["randomWp_randomRate"] = randomRate;
        }
        else
        {
            jd["_reward"] = randomWp_reward;
            jd["_taskid"] = _taskid;
            jd["randomWp_randomRate"] = randomWp_randomRate;
        }

        

        return jd.ToJson();
    }

    public override void decodeJson(string json)
    {
        base.decodeJson(json);
        JsonData jd = JHJsonUtils.getJson(json);
        IDictionary dic = jd as IDictionary;
        foreach (string key in dic.Keys)
        {
            switch (key)
            {
                case "monId":
                    // Values go into the raw fields, where they stay plain until Start encrypts
                    // them.
                    monId = JHJsonUtils.optionString(jd, key);
                    break;
                case "_reward":
                    randomWp_reward = JHJsonUtils.optionString(jd, key);
                    break;
                case "monType":
                    monType = JHJsonUtils.optionString(jd, key);
                    break;
                case "monName":
                    monName = JHJsonUtils.optionString(jd, key);
                    break;
                case "_taskid":
                    _taskid = JHJsonUtils.optionString(jd, key);
                    break;
                case "randomWp_randomRate":
                    randomWp_randomRate = JHJsonUtils.optionString(jd, key);
                    break;
                case "isBig":
                    // Only the value 1 means big; any other number clears isBig.
                    isBig= (JHJsonUtils.optionInt(jd, key) == 1 ? true : false);
                    break;
                case "scale":
                    scale = JHJsonUtils.optionFloat(jd, key);
                    break;
            }
        }
    }

    public override bool isMon()
    {
        return true;
    }

    void StartPk()
    {
        var effectGo = Explore.Instance.mapInfo.ShowEffect("monStartPk", playerMzgMove.instance.transform);
        // The start-of-fight effect is placed halfway between monster and player, and its two
        // halves swing to -85 degrees in 0.25 s.
        effectGo.transform.position = (this.transform.position + playerMzgMove.instance.transform.position) * 0.5f;
        var tLeft = effectGo.transform.Find("left");
        var tRight = effectGo.transform.Find("right");
        AppGlobal.UM.playAudio(Explore.Instance.beginPkAudio, false);
        tLeft.DOLocalRotate(new Vector3(0, 180, -85), 0.25f);
        tRight.DOLocalRotate(new Vector3(0, 0, -85), 0.25f);
    }
    void SendProp(string wpid)
    {
        // When gainWps returns null, the item's name from localPropsDic is shown in a bag-full
        // message.
        var p = Explore.Instance.gainWps(wpid, 1);
        if (p != null)
        {
            Explore.Instance.mapInfo.ShowGetProp(false, wpid, transform.parent);
        }
        else
        {
            PropInfo po = Explore.Instance.localPropsDic[wpid];
            AppGlobal.UM.messageRect.showMessage("你的背包满了，不能获取道具:" + po.name);
        }
    }
}
