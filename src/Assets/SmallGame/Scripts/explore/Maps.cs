/*
 * Loads the current level's talk lines, optional choice menus and task definitions into
 * dictionaries keyed by id, then plays those talks when a tile event, a follow-up event or an
 * altar fires. InitPraseData must run before any talk is needed, because startTalk treats an id it
 * has not loaded as an empty talk and runs its callback at once. Each entry point follows the same
 * chain: a dialog plays in Explore's dialog box, and its completion callback applies the effect,
 * such as DealWith on a tile, needToDo, or an altar action.
 */
using System;
using System.Collections.Generic;
using AppDto;
using LitJson;
using UnityEngine;

/// <summary>
/// 探索地图的剧情:对话、任务、格子事件和祭坛事件(数据在关卡文件的talks/tasks里)
/// </summary>
public class Maps : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; OnDestroy clears it only while it still points at this component, so a newer
    /// Maps that has already replaced it is left alone.
    /// </summary>
    public static Maps instance;

    /// <summary>
    /// Task definitions by task id; a later entry with a repeated id replaces the earlier one.
    /// </summary>
    public Dictionary<int, TaskModel> taskModelDics = new Dictionary<int, TaskModel>();
    private Dictionary<int, List<TalkContentModel>> talkDics = new Dictionary<int, List<TalkContentModel>>();
    /// <summary>
    /// Raw choice JSON, kept only for talks that carry a choice entry; showChoice reads its text
    /// and options array.
    /// </summary>
    private Dictionary<int, JsonData> choiceDics = new Dictionary<int, JsonData>();
    private MapInfo mapInfo;

    private void Awake()
    {
        instance = this;
        mapInfo = GetComponent<MapInfo>();
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// 解析本关的对话和任务
    /// </summary>
    public void InitPraseData()
    {
        // All three are cleared first so data from a previous level never survives a reload; if
        // the level has no data they stay empty and every talk falls straight through to its
        // callback.
        taskModelDics.Clear();
        talkDics.Clear();
        choiceDics.Clear();
        JsonData levelData = MapInfo.getOriginalJsonDataByLevel(mapInfo.mapLevel);
        if (levelData == null)
        {
            return;
        }
        JsonData talks = JHJsonUtils.optionJson(levelData, "talks");
        for (int i = 0; talks != null && i < talks.Count; i++)
        {
            JsonData talk = talks[i];
            int id = JHJsonUtils.optionInt(talk, "id");
            // Each talk entry must have a lines array: unlike the optional sections, it is indexed
            // directly.
            JsonData lines = talk["lines"];
            List<TalkContentModel> list = new List<TalkContentModel>();
            for (int j = 0; j < lines.Count; j++)
            {
                JsonData line = lines[j];
                // isLeft is true only when the field equals 1.
                list.Add(new TalkContentModel
                {
                    content = JHJsonUtils.optionString(line, "content"),
                    nickName = JHJsonUtils.optionString(line, "nickName"),
                    headId = JHJsonUtils.optionString(line, "headId"),
                    isLeft = JHJsonUtils.optionInt(line, "isLeft") == 1
                });
            }
            talkDics[id] = list;
            JsonData choice = JHJsonUtils.optionJson(talk, "choice");
            if (choice != null)
            {
                choiceDics[id] = choice;
            }
        }
        JsonData tasks = JHJsonUtils.optionJson(levelData, "tasks");
        for (int i = 0; tasks != null && i < tasks.Count; i++)
        {
            JsonData task = tasks[i];
            TaskModel model = new TaskModel();
            model.type = JHJsonUtils.optionInt(task, "type");
            model.count = JHJsonUtils.optionInt(task, "count");
            model.content1 = JHJsonUtils.optionInt(task, "content1");
            model.content2 = JHJsonUtils.optionInt(task, "content2");
            model.content3 = JHJsonUtils.optionInt(task, "content3");
            model.wp = JHJsonUtils.optionString(task, "wp");
            taskModelDics[JHJsonUtils.optionInt(task, "id")] = model;
        }
    }

    /// <summary>
    /// 格子第一次触发:先对话,再处理事件(type),late为1时继续格子本身的行为
    /// </summary>
    public void eventTirg(EventModel em, UiImageCrl crl)
    {
        // The talk id comes from em.content resolved through playerMzgInfo.getValueByStr. When the
        // talk ends, or at once if that id is not loaded, a non-zero type is applied to the event
        // target, and late == 1 lets the triggering tile continue with its own behaviour through
        // needToDo.
        startTalk(playerMzgInfo.getValueByStr(em.content), playerMzgMove.instance.transform, crl.transform, delegate ()
        {
            UiImageCrl target = getEventTarget(em, crl);
            if (em.type != 0 && target != null)
            {
                target.DealWith(em.type);
            }
            if (em.late == 1 && crl != null)
            {
                crl.needToDo();
            }
        });
    }

    /// <summary>
    /// 格子行为结束后的对话
    /// </summary>
    public void LaterEvent(EventModel em, UiImageCrl crl, Action act)
    {
        crl.canTalk = false;
        // act runs after the follow-up talk named by em.content2, or immediately when that talk is
        // not loaded.
        startTalk(playerMzgInfo.getValueByStr(em.content2), playerMzgMove.instance.transform, crl.transform, act);
    }

    /// <summary>
    /// 祭坛(机关)全部激活:1在place生成obj,2显示标记为hide的隐藏物件,3移除place上的障碍
    /// </summary>
    public void TriggerAltar(AltarModel model, UiImageCrl crl)
    {
        Action act = delegate ()
        {
            // RockMap runs for every altar type; a type other than 1, 2 or 3 does nothing after
            // it.
            mapInfo.RockMap(8, 0.025f);
            switch (model.type)
            {
                case 1:
                    mapInfo.CreatObj(model.place, model.obj);
                    mapInfo.ShowEffect("transEffect", mapInfo.getBgLayer().GetChild(model.place));
                    break;
                case 2:
                    mapInfo.openHideFlag(model.hide, true);
                    AppGlobal.UM.playAudio(Explore.Instance.foundHideAudio, false);
                    break;
                case 3:
                    // Only obstacle tiles at place are removed; anything else on that tile stays.
                    foreach (UiImageCrl tile in mapInfo.getTiles(model.place))
                    {
                        if (tile.isObstacle)
                        {
                            tile.DisappearMon();
                        }
                    }
                    break;
            }
        };
        startTalk(model.content, playerMzgMove.instance.transform, crl.transform, act);
    }

    /// <summary>
    /// 播放对话talkId,haveChoice时对话后的选项交给crl处理
    /// </summary>
    public void startTalk(int talkId, Transform left, Transform right, Action act, bool haveChoice = false, UiImageCrl crl = null)
    {
        // An unknown id plays nothing and calls act synchronously, so callers still get their
        // callback.
        if (!talkDics.ContainsKey(talkId))
        {
            if (act != null)
            {
                act();
            }
            return;
        }
        Explore.Instance.DialogBox.startTk(talkDics[talkId], delegate ()
        {
            // The menu appears only when the caller asked for it, passed a tile, and the talk has
            // choice data; otherwise act runs directly, so choice data is skipped when haveChoice
            // is false.
            if (haveChoice && crl != null && choiceDics.ContainsKey(talkId))
            {
                showChoice(choiceDics[talkId], crl, act);
            }
            else if (act != null)
            {
                act();
            }
        }, left, right);
    }

    private void showChoice(JsonData choice, UiImageCrl crl, Action act)
    {
        List<Action> actions = new List<Action>();
        List<string> words = new List<string>();
        JsonData options = choice["options"];
        for (int i = 0; i < options.Count; i++)
        {
            // deal is declared inside the loop, so each option's closure keeps its own value;
            // picking an option applies it to crl and then runs act.
            int deal = JHJsonUtils.optionInt(options[i], "deal");
            words.Add(JHJsonUtils.optionString(options[i], "word"));
            actions.Add(delegate ()
            {
                crl.DealWith(deal);
                if (act != null)
                {
                    act();
                }
            });
        }
        Explore.getExdialogLayer(Explore.Instance.getUILayer()).showManyChoice(JHJsonUtils.optionString(choice, "text"), actions, words, false);
    }

    /// <summary>
    /// 事件作用的格子:mapLayer为本层时是第index格最上层的物件,否则是触发的格子本身
    /// </summary>
    private UiImageCrl getEventTarget(EventModel em, UiImageCrl crl)
    {
        // On another map layer the triggering tile itself is the target. On this layer the tile at
        // em.index with the highest layer wins, and because of >= a tie goes to the later tile:
        // layers 1, 3, 3 pick the second 3. With no tiles there it returns null, and eventTirg
        // skips DealWith.
        if (em.mapLayer != mapInfo.mapLayer)
        {
            return crl;
        }
        UiImageCrl target = null;
        foreach (UiImageCrl tile in mapInfo.getTiles(em.index))
        {
            if (target == null || tile.layer >= target.layer)
            {
                target = tile;
            }
        }
        return target;
    }
}
