/*
 * Invisible trigger tile: Start hides its Image, and both walking onto it and interacting with it
 * fire the tile's event model once, or otherwise run needToDo, which may show a plot by number and
 * may remove the tile. Walking on also stops the player through StopTrigger and plays a sound when
 * isHou is set.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TriggerTile : UiImageCrl
{
    public bool isOneTime = false;
    public bool isHou = false;
    public int triggerActNum = 0;

    private void Start()
    {
        base.Start();
        gameObject.GetComponent<Image>().enabled = false;
    }



    public override void moveIn(bool isBorn)
    {
        if (isHou)
        {
            AppGlobal.UM.playAudio(Explore.Instance.HouAudio, false);
        }
        // Stops the player on this tile before the event or plot runs.
        playerMzgMove.instance.StopTrigger();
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


    public override void TriggerEvent()
    {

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
        // A triggerActNum of 0 means no plot; a one-time tile destroys itself 0.2 s later.
        if (triggerActNum != 0)
        {
            Explore.showPlot(triggerActNum);
        }
        if (isOneTime)
        {
            Destroy(gameObject, 0.2f);
        }
    }


    public override string getDesJson()
    {
        JsonData root = getOriginalTileData();
        // Booleans are saved as 1 or 0; decodeJson reads only 1 as true, and unknown keys are
        // skipped.
        root["isOneTime"] = isOneTime == true ? 1 : 0;
        root["isHou"] = isHou == true ? 1 : 0;
        root["triggerActNum"] = triggerActNum;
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
                case "isOneTime":
                    isOneTime = JHJsonUtils.optionInt(root, key) == 1 ? true : false;
                    break;
                case "isHou":
                    isHou = JHJsonUtils.optionInt(root, key) == 1 ? true : false;
                    break;
                case "triggerActNum":
                    triggerActNum = JHJsonUtils.optionInt(root, key);
                    break;
                default:
                    break;
            }
        }
    }
}
