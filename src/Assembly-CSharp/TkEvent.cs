/*
 * Map tile that carries a talk string: the first interaction while an event model is set fires
 * that event once through Maps, and any later interaction, or one with no event, goes to needToDo
 * and on to startTalk. The talk text is saved and loaded in the tile JSON next to the base tile
 * data.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TkEvent : UiImageCrl
{
    public string talk = string.Empty;
    public TkEvent()
    {
    }

    public override void moveIn(bool isBorn)
    {
    }


    public override void TriggerEvent()
    {
        // canTalk is cleared after the event fires, so every later trigger takes the needToDo
        // path.
        if (Maps.instance != null && localEventModel != null && canTalk)
        {
            Maps.instance.eventTirg(localEventModel, this);
            canTalk = false;//不能点击
        }
        else
        {
            needToDo();

        }
    }

    /// <summary>
    /// 被动触发
    /// </summary>
    public override void needToDo()
    {
        startTalk();
    }

    private void startTalk()
    {
    }

    /// <summary>
    /// 获取文件保存描述
    /// </summary>
    /// <returns></returns>
    public override string getDesJson()
    {
        JsonData root = getOriginalTileData();
        root["talk"] = talk;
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
        foreach (string key in ((IDictionary)root).Keys)
        {
            switch (key)
            {
                case "talk":
                    talk = JHJsonUtils.optionString(root, key);
                    break;
                default:
                    break;
            }
        }
    }

}
