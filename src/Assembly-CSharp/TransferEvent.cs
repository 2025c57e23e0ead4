/*
 * Teleport tile: when triggered with no pending event, it hides the player, plays an effect here,
 * moves the player to the tile index held in transferDes and plays the effect there before showing
 * the player again. The destination is kept encrypted in _transferDes while running; Start
 * encrypts the loaded plain value in place, and getDesJson decrypts it again so the saved JSON
 * stays plain.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TransferEvent : UiImageCrl
{    
    public string _transferDes = string.Empty;
    public string transferDes {
        get { return JHCodeUtil.Decrypt(_transferDes, "YOUR_KEY_16CHARS"); }
        set
        {
            _transferDes = JHCodeUtil.Encrypt(value, "YOUR_KEY_16CHARS");
        }
    }

    public new void Start()
    {

        base.Start();
        // Turns the plain value from the Inspector or decodeJson into ciphertext so that the
        // transferDes getter returns it correctly.
        _transferDes = JHCodeUtil.Encrypt(_transferDes, "YOUR_KEY_16CHARS");
    }

    public override void moveIn(bool isBorn)
    {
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
        transFerToDes(transferDes);
    }

    private void transFerToDes(string des)
    {
        // An empty destination only logs and returns, so no effect or sound plays.
        if (String.IsNullOrEmpty(des))
        {
            Debug.Log("传送目标点不能为空");
            return;
        }

        StartCoroutine(MovePlayer());
        AppGlobal.UM.playAudio(Explore.Instance.sendAudio, false);
    }


    System.Collections.IEnumerator  MovePlayer()
    {
        // The player stays hidden for the same 0.5 s the coroutine waits, then is placed on the
        // background-layer child whose index is the destination; e.g. "12" puts the player on
        // child 12. int.Parse throws on text that is not an integer.
        float time = 0.5f;
        playerMzgMove.instance.Invisible(time);
        Explore.Instance.mapInfo.ShowEffect("transEffect", transform.parent);
        yield return new WaitForSeconds(time);
        Debug.Log("飞到" + transferDes);
        playerMzgMove.instance.setPos(int.Parse(transferDes));
        Explore.Instance.mapInfo.ShowEffect("transEffect", Explore.Instance.mapInfo.getBgLayer().GetChild(int.Parse(transferDes)));     
        // Waits one frame after the move before the player is shown again.
        yield return null;
        playerMzgMove.instance.Form();
    }

    /// <summary>
    /// 获取文件保存描述
    /// </summary>
    /// <returns></returns>
    public override string getDesJson()
    {
        JsonData root = getOriginalTileData();
        if (isRunning())
        {
            // While running, the field holds ciphertext, so the property is read to save plain
            // text; before Start the field is still plain.
            root["_transferDes"] = transferDes;
        }
        else
        {
            root["_transferDes"] = _transferDes;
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
        foreach (string key in ((IDictionary)root).Keys)
        {
            switch (key)
            {
                case "_transferDes":
                    _transferDes = JHJsonUtils.optionString(root, key);
                    break;
                default:
                    break;
            }
        }
    }
}
