/*
 * Runs a quest NPC on the map: it shows the NPC's sprite and name, and on each interaction it
 * either advances a task the NPC receives, hands out or closes a task it gives, or falls back to
 * the tile's own event. Task ids and the reward sit in public fields as plain text until Start
 * pushes them through the encrypting properties, so at run time the fields hold ciphertext and the
 * properties return plain text. TriggerEvent checks the receive side first, then the give side,
 * and returns as soon as one of them acts. Dialogue answers come back through DealWith, where
 * negative codes take the task items from the bag and may pay out the '&'-separated reward.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskNPC : UiImageCrl
{

    //生成npc
    //给一个任务
    //进入npc范围
    //有对话生成，

    public bool isRepeat = false;//是否是重复任务

    public string monId = string.Empty;//人物图片ID

    public string giveTaskId = "0";//发布任务的任务ID
    public string npcName = string.Empty;//人物名字

    /// <summary>
    /// Reward text: plain when set in the Inspector or by decodeJson, encrypted in place by Start,
    /// so read it through reward once the object is running.
    /// </summary>
    public string _reward = string.Empty;
    public string reward
    {
        get { return JHCodeUtil.Decrypt(_reward, "YOUR_KEY_16CHARS"); }
        set
        {
            _reward = JHCodeUtil.Encrypt(value, "YOUR_KEY_16CHARS");
        }
    }


    public string reveiveTaskId = "0";//接受任务的任务ID

    public string receiveTalk = string.Empty;//接收任务对话
    /// <summary>
    /// For type 3 receive tasks this NPC counts a step only when the task's current count equals
    /// this value, so NPCs that share one task are served in order of their taskIndex.
    /// </summary>
    public int taskIndex = -1; //任务是第几个触发的

    /// <summary>
    /// Same scheme as reward: giveTaskId and reveiveTaskId start plain and are encrypted by Start;
    /// a plain value of "0" means this NPC has no task on that side.
    /// </summary>
    public string GiveTaskId//发布任务的任务ID
    {
        get { return JHCodeUtil.Decrypt(giveTaskId, "YOUR_KEY_16CHARS"); }
        set
        {
            giveTaskId = JHCodeUtil.Encrypt(value, "YOUR_KEY_16CHARS");
        }
    }
    //接受任务的任务ID
    public string ReveiveTaskId
    {
        get { return JHCodeUtil.Decrypt(reveiveTaskId, "YOUR_KEY_16CHARS"); }
        set
        {
            reveiveTaskId = JHCodeUtil.Encrypt(value, "YOUR_KEY_16CHARS");
        }
    }
    // Use this for initialization
    void Start()
    {
        base.Start();
        // Runs the raw field values through the setters so the fields hold ciphertext; every
        // getter used later decrypts them.
        GiveTaskId = giveTaskId;
        ReveiveTaskId = reveiveTaskId;
        if (transform.Find("monImage") != null)
        {
            // Endless yoyo of the Y scale toward 1.05, one second each way, giving the sprite an
            // idle breathing motion.
            transform.Find("monImage").DOScaleY(1.05f, 1).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        }
        updateMonID(monId);
        transform.Find("Name").GetComponent<Text>().text = npcName;
        reward = _reward;

        Canvas monCanvas = transform.Find("Name").GetComponent<Canvas>();
        if (monCanvas != null)
        {
            monCanvas.overrideSorting = true;
        }
    }

    /// <summary>
    /// 调用此方法跟新NPC属性
    /// </summary>
    /// <param name="modelId"></param>
    public void updateMonID(string modelId)

    {


        Sprite sp = JhUtils.getMonseterModel(modelId);

        setSprite(sp);
    }
    protected override void setSprite(Sprite sp)
    {
        // Takes the sprite's native size, shrinks it to 70%, then caps the height at 125 with the
        // aspect kept; e.g. native 200x300 becomes 140x210, then 83.3x125, and the shadow becomes
        // 66.7x25 (80% of the width, fixed height 25).
        Image monImage = transform.Find("monImage").GetComponent<Image>();
        monImage.overrideSprite = sp;

        monImage.SetNativeSize();

        monImage.rectTransform.sizeDelta = monImage.rectTransform.sizeDelta * 0.7f;

        if (monImage.rectTransform.sizeDelta.y > 125f)
        {
            monImage.rectTransform.sizeDelta = new Vector2(125f * (monImage.rectTransform.sizeDelta.x / monImage.rectTransform.sizeDelta.y), 125f);
        }
        transform.Find("shadow").GetComponent<RectTransform>().sizeDelta = new Vector2(monImage.rectTransform.sizeDelta.x * 0.8f, 25f);
    }


    /// <summary>
    /// Walking onto this NPC does nothing; only TriggerEvent reacts.
    /// </summary>
    public override void moveIn(bool isBorn)
    {
    }


    public override void TriggerEvent()
    {
        //任务完成状态
        if (ReveiveTaskId != "0")
        {
            UnityEngine.Debug.Log("任务" + playerMzgInfo.getValueByStr(ReveiveTaskId));
            // Receive side: acts only when the player already holds this task in currentTask. If
            // no case returns, control falls through to the give side below.
            TaskModel taskModel = Maps.instance.taskModelDics[playerMzgInfo.getValueByStr(ReveiveTaskId)];
            UnityEngine.Debug.Log("有任务");
            if (Explore.Instance.currentTask.ContainsKey(ReveiveTaskId))
            {
                UnityEngine.Debug.Log("完成任务呢");
                switch (taskModel.type)
                {
                    // Type 1: each interaction adds one until the count reaches taskModel.count;
                    // e.g. with count 3 the first three interactions each add one and the fourth
                    // falls through. A non-repeating NPC clears its receive id after a single
                    // step.
                    case 1:
                        if (Explore.Instance.getCurrentTaskCount(ReveiveTaskId) < taskModel.count)
                        {
                            UnityEngine.Debug.Log("完成第" + Explore.Instance.getCurrentTaskCount(ReveiveTaskId) + "次");
                            Explore.Instance.addTaskCount(ReveiveTaskId, 1);
                            if (receiveTalk != string.Empty)
                            {
                                Maps.instance.startTalk(playerMzgInfo.getValueByStr(receiveTalk), playerMzgMove.instance.transform, transform, null, true, this);
                            }
                            if (!isRepeat)
                            {
                                ReveiveTaskId = "0";
                                AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding, false);
                            }
                            return;
                        }
                        break;
                    // Type 2: if the bag holds the items named in taskModel.wp, the content3 talk
                    // starts and nothing else runs; without them control falls through to the give
                    // side.
                    case 2:
                        if (SubmitTaskByType2(taskModel.content3, taskModel.wp))
                        {
                            return;
                        }
                        break;
                    case 3:
                        UnityEngine.Debug.Log("模式3");
                        UnityEngine.Debug.Log("Explore.Instance.getCurrentTaskCount(GiveTaskId)" + Explore.Instance.getCurrentTaskCount(ReveiveTaskId));
                        UnityEngine.Debug.Log("taskModel.count" + taskModel.count);
                        UnityEngine.Debug.Log("taskIndex" + taskIndex);

                        // Type 3: a step counts only while the count is below taskModel.count and
                        // equals taskIndex; e.g. with count 3, the NPC with taskIndex 1 acts only
                        // after the one with taskIndex 0 has raised the count to 1. Here the sound
                        // plays even for repeating NPCs.
                        if (Explore.Instance.getCurrentTaskCount(ReveiveTaskId) < taskModel.count)
                        {
                            //任务次数小于全部完成次数
                            if (Explore.Instance.getCurrentTaskCount(ReveiveTaskId) == taskIndex)
                            {
                                UnityEngine.Debug.Log("完成第" + Explore.Instance.getCurrentTaskCount(ReveiveTaskId) + "次");
                                Explore.Instance.addTaskCount(ReveiveTaskId, 1);
                                if (receiveTalk != string.Empty)
                                {
                                    Maps.instance.startTalk(playerMzgInfo.getValueByStr(receiveTalk), playerMzgMove.instance.transform, transform, null, true, this);
                                }
                                if (!isRepeat)
                                {
                                    ReveiveTaskId = "0";
                                }
                                AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding, false);
                                return;
                            }
                        }
                        break;
                    default:
                        break;
                }



            }
        }

        //发布的任务
        if (GiveTaskId != "0")
        {
            // Give side: first visit hands out the task, later visits show progress (content2)
            // until the count reaches taskModel.count, then show content3 and close the task.
            TaskModel taskModel = Maps.instance.taskModelDics[playerMzgInfo.getValueByStr(GiveTaskId)];
            if (Explore.Instance.currentTask.ContainsKey(GiveTaskId))
            {
                int count = Explore.Instance.getCurrentTaskCount(GiveTaskId);
                UnityEngine.Debug.Log("任务完成状况2：" + count);
                if (count >= taskModel.count)
                {
                    // Read before GiveTaskId may be reset, because afterwards the getter returns
                    // "0" and removeTask would get the wrong id.
                    string finishedTaskId = GiveTaskId;
                    if (!isRepeat)
                    {
                        GiveTaskId = "0";
                    }
                    // FinishTask is the talk callback and pays out the reward; the task is removed
                    // from currentTask right after the talk is started.
                    Maps.instance.startTalk(taskModel.content3, playerMzgMove.instance.transform, transform, FinishTask, true, this);
                    Explore.Instance.removeTask(finishedTaskId);
                }
                else
                {
                    Maps.instance.startTalk(taskModel.content2, playerMzgMove.instance.transform, transform, null, true, this);
                }
            }
            else
            {
                UnityEngine.Debug.Log("未接任务 ");
                // Not yet taken: show content1 with a sound on close, then register the task so
                // the next visit takes the progress or finish path.
                Maps.instance.startTalk(taskModel.content1, playerMzgMove.instance.transform, transform, ()=> {
                    AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding, false);
                }, true, this);
                Explore.Instance.addTask(GiveTaskId);
            }
            return;
        }
        // Reached only when both ids are "0": the tile's event model fires once, since canTalk is
        // cleared afterwards.
        if (Maps.instance != null)
        {
            if (localEventModel != null && canTalk)
            {
                Maps.instance.eventTirg(localEventModel, this);
                canTalk = false;//不能点击
            }
        }
    }

    /// <summary>
    /// 被动触发
    /// </summary>
    public override void needToDo()
    {

    }

    /// <summary>
    /// 获取文件保存描述
    /// </summary>
    /// <returns></returns>
    public override string getDesJson()
    {
        JsonData root = getOriginalTileData();
        // Booleans are saved as 1 or 0; decodeJson reads only 1 as true.
        root["isRepeat"] = isRepeat == true ? 1 : 0;
        root["monId"] = monId;
        root["npcName"] = npcName;
        root["receiveTalk"] = receiveTalk;
        root["taskIndex"] = taskIndex;
        // While running, the fields hold ciphertext, so the properties are read to save plain
        // text; before Start the fields are still plain and are written as they are. Either way
        // the JSON holds plain values, which Start encrypts again after loading.
        if (isRunning())
        {
            root["_reward"] = reward;
            root["giveTaskId"] = GiveTaskId;
            root["reveiveTaskId"] = ReveiveTaskId;
        }
        else
        {
            root["_reward"] = _reward;
            root["giveTaskId"] = giveTaskId;
            root["reveiveTaskId"] = reveiveTaskId;
        }
        return root.ToJson();
    }

    /// <summary>
    /// 根据文件描述初始化
    /// </summary>
    /// <param name="json"></param>
    public override void decodeJson(string json)
    {
        base.decodeJson(json);

        JsonData root = JHJsonUtils.getJson(json);
        // Each known key overwrites its field, unknown keys are skipped, and a missing key leaves
        // the field as it was. Ids and reward are stored raw here and encrypted later by Start.
        foreach (string key in ((IDictionary)root).Keys)
        {
            switch (key)
            {
                case "isRepeat":
                    isRepeat = JHJsonUtils.optionInt(root, key) == 1 ? true : false;
                    break;
                case "giveTaskId":
                    giveTaskId = JHJsonUtils.optionString(root, key);
                    break;
                case "reveiveTaskId":
                    reveiveTaskId = JHJsonUtils.optionString(root, key);
                    break;
                case "monId":
                    monId = JHJsonUtils.optionString(root, key);
                    break;
                case "npcName":
                    npcName = JHJsonUtils.optionString(root, key);
                    break;
                case "_reward":
                    _reward = JHJsonUtils.optionString(root, key);
                    break;
                case "receiveTalk":
                    receiveTalk = JHJsonUtils.optionString(root, key);
                    break;
                case "taskIndex":
                    taskIndex = JHJsonUtils.optionInt(root, key);
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// 提交任务
    /// </summary>
    /// <param name="talkid"></param>
    /// <param name="wp"></param>
    private bool SubmitTaskByType2(int talkid, string wp)
    {
        //检测身包中是否有这个道具
        if (Explore.Instance.containNeedWps(wp))
        {
            // Only checks the bag and takes nothing; consumeTaskWps is called in Agree and
            // AgreeForProp. Returning true makes TriggerEvent stop after this talk.
            Maps.instance.startTalk(talkid, playerMzgMove.instance.transform, transform, null, true, this);
            return true;
        }
        return false;
    }
    //完成任务
    private void FinishTask()
    {
        // The reward is split on '&' and each part is granted once; e.g. "a&b" gives one a and one
        // b. An empty reward only plays the sound.
        if (reward != string.Empty)
        {
            string[] wps = reward.Split('&');
            for (int i = 0; i < wps.Length; i++)
            {
                SendProp(wps[i]);
            }
        }
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding, false);
    }

    //发送道具
    void SendProp(string wpid)
    {
        // A null result from gainWps is shown to the player as a full bag, naming the prop from
        // localPropsDic; on success the pickup effect shows under the NPC's parent.
        PropItem item = Explore.Instance.gainWps(wpid, 1);

        if (item != null)
        {
            Explore.Instance.mapInfo.ShowGetProp(false, wpid, transform.parent);
        }
        else
        {
            PropInfo info = Explore.Instance.localPropsDic[wpid];
            AppGlobal.UM.messageRect.showMessage("你的背包满了，不能获取道具:" + info.name);
        }

    }

    public override void DealWith(int type)
    {
        base.DealWith(type);

        UnityEngine.Debug.Log("进入扣除");
        // Only negative codes are dialogue answers handled here; other codes go to the base class
        // alone.
        if (type < 0)
        {
            choose(type);
        }
    }

    void choose(int index)
    {
        // -1 takes the task items and counts a step, -2 does nothing, -3 does the same as -1 and
        // also pays the reward and removes the NPC.
        switch (index)
        {
            case -1://同意交付
                Agree();
                break;
            case -2://接收交付
                disAgree();
                break;
            case -3:
                AgreeForProp();
                break;
            default:
                break;
        }
    }

    //同意接收
    void Agree()
    {
        // If consumeTaskWps fails, nothing changes. On success the receive id is cleared even for
        // a repeating NPC, and the give id is cleared only for a non-repeating one.
        TaskModel taskModel = Maps.instance.taskModelDics[playerMzgInfo.getValueByStr(ReveiveTaskId)];
        if (Explore.Instance.consumeTaskWps(taskModel.wp))
        {
            Explore.Instance.addTaskCount(ReveiveTaskId, 1);//改变任务完成状况
            ReveiveTaskId = "0";
            if (!isRepeat)
            {
                GiveTaskId = "0";
            }
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding, false);
        }
    }

    void AgreeForProp()
    {
        // Same steps as Agree, then FinishTask pays out the reward and DisappearMon removes the
        // NPC from the map.
        TaskModel taskModel = Maps.instance.taskModelDics[playerMzgInfo.getValueByStr(ReveiveTaskId)];
        if (Explore.Instance.consumeTaskWps(taskModel.wp))
        {
            UnityEngine.Debug.Log("扣除物体");
            Explore.Instance.addTaskCount(ReveiveTaskId, 1);//改变任务完成状况
            ReveiveTaskId = "0";
            if (!isRepeat)
            {
                GiveTaskId = "0";
            }
            //领取对应的物品
            FinishTask();
            DisappearMon();
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding, false);
        }
    }

    //拒绝接受
    void disAgree()
    {
    }
}
