/*
 * Send-off tile: entering it runs its passive event once, then asks the player to teleport to a
 * target layer, or to leave the map when that target is "0". The target is kept encrypted in
 * _transferDes from Start on and decrypted through transferDes. Its JSON adds isRandom and the
 * plain-text target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class mapLayerEvent :UiImageCrl
{
    /// <summary>
    /// Plain text until Start encrypts it; spawners set it before Start runs.
    /// </summary>
    public string _transferDes=string.Empty;
    public bool isRandom;
    public string transferDes
    {
        get
        {
            // Valid only after Start has encrypted the field; getDesJson checks isRunning for that
            // reason.
            return JHCodeUtil.Decrypt(_transferDes, "YOUR_KEY_16CHARS");
        }
    }
    /// <summary>
    /// Base Start runs first so the tile is registered and its event parsed before the destination
    /// is encrypted.
    /// </summary>
    public new void Start()
    {
        base.Start();
        _transferDes=JHCodeUtil.Encrypt(_transferDes, "YOUR_KEY_16CHARS");
    }
    public override void moveIn(bool isBorn = false)
    {
        // A tile spawned on the player's cell does not fire on that first entry.
        if (isBorn)
        {
            return;
        }
        // The first entry with an event hands control to Maps and clears canTalk; later entries go
        // straight to the teleport dialog.
        if (Maps.instance != null && localEventModel != null&&canTalk)
        {
            Maps.instance.eventTirg(localEventModel, this);
            canTalk = false;
        }
        else
        {
            needToDo();
        }
    }
    public override void TriggerEvent()
    {
    }
    public override void needToDo()
    {
        // "0" marks the end of the map: confirming exits and settles box rewards; any other value
        // offers a teleport to that layer.
        if (transferDes == ("0"))
        {
            Explore.getExdialogLayer(Explore.Instance.getUILayer()).showDialogYesOrNo("你已经到达地图终点，是否离开？离开将结算你获得的宝箱奖励，每个宝箱奖励只能获取一次。", () =>
            {
                Explore.Instance.ExitGame(true);
            }, null, "确认", "取消", "0");
        }
        else
        {
            Explore.getExdialogLayer(Explore.Instance.getUILayer()).showDialogYesOrNo("是否传送至第" + transferDes+"层地图", () =>
            {
                transFerToDes(transferDes);
            }, null, "确认", "取消", "0");
        }
    }
    /// <summary>
    /// An empty destination is logged and ignored.
    /// </summary>
    void transFerToDes(string des)
    {
        if (string.IsNullOrEmpty(des))
        {
            Debug.Log("传送目标点不能为空");
            return;
        }
        StartCoroutine(MovePlayer());
    }

    IEnumerator MovePlayer()
    {
        if (Explore.Instance != null)
        {
            // Map state is saved before any effect or map change.
            Explore.Instance.saveMap();
        }
        yield return null;
        playerMzgMove.instance.Invisible(0.7f);
        Explore.Instance.mapInfo.ShowEffect("sendDiff", playerMzgMove.instance.transform);
        AppGlobal.UM.playAudio(Explore.Instance.sendOffAudiio, false);
        yield return new WaitForSeconds(0.7f);
        // After the 0.7-second disappearance effect, the screen fades to black for 0.2 seconds
        // before the next map loads.
        Explore.Instance.blackMask.DOFade(1, 0.2f);

        yield return new WaitForSeconds(0.2f);
        // isRandom loads a random map and ignores the stored destination.
        if (isRandom)
        {
            Explore.Instance.initRandomMap();
        }
        else
        {
            Explore.Instance.InitMap(transferDes);
        }
    }

    public override string getDesJson()
    {
        JsonData jd = getOriginalTileData();
        jd["isRandom"] = isRandom?1:0;
        // The saved value is always plain text: decrypted after Start, raw before it.
        if (isRunning())
        {
            jd["_transferDes"] = transferDes;
        }
        else
        {
            jd["_transferDes"] = _transferDes;
        }
        return jd.ToJson();
    }
    public override  void decodeJson(string json)
    {
        base.decodeJson(json);
        JsonData jd = JHJsonUtils.getJson(json);
        foreach (string key in jd.Keys)
        {
            switch (key)
            {
                case "_transferDes":
                    // Read back as plain text, ready for Start to encrypt.
                    _transferDes= JHJsonUtils.optionString(jd, key);
                    break;
                case "isRandom":
                    isRandom = JHJsonUtils.optionInt(jd, key) == 1 ? true : false;
                    break;

            }
        }
    }
    public override  bool isSendOff()
    {
        return true;
    }
}
