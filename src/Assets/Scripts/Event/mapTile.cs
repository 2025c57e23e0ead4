/*
 * Obstacle and hidden-passage tile: triggering it runs its passive event once, then either reveals
 * the hidden area tied to its flag or reacts according to its GameObject name. A door breaks with
 * an attack and particles, while the other named obstacles show a hint line. Its JSON holds only
 * the base flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class mapTile : UiImageCrl
{

    /// <summary>
    /// Stops a second hit on the door from starting another break during the 0.5-second fade.
    /// </summary>
    bool isBrokenning = false;
    public override void moveIn(bool isBorn = false)
    {

    }
    public override void TriggerEvent()
    {
        // The first trigger with an event goes to Maps and clears canTalk; later triggers call
        // needToDo directly.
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
    public override void needToDo()
    {
        // A positive flag reveals the matching hidden area, then sets the flag to 0 so a repeat
        // call within the 0.7-second fade takes the obstacle branch instead.
        if (flag > 0)
        {
            if (Explore.Instance == null)
            {
                return;
            }
            if (Explore.Instance.mapInfo == null)
            {
                return;
            }
            Explore.Instance.mapInfo.openHideFlag(flag, true);
            AppGlobal.UM.playAudio(Explore.Instance.foundHideAudio, false);
            flag = 0;            
            Image[] imgs = GetComponentsInChildren<Image>();
            for (int a = 0; a < imgs.Length; a++)
            {
                imgs[a].DOFade(0, 0.7f);
            }
            Destroy(gameObject, 0.7f);
            
        }
        else
        {
           AbstacleTips();
        }

    }
    void AbstacleTips()
    {
        // Matches by GameObject name; names other than these three do nothing.
        switch (gameObject.name)
        {
            case "treeAbstacle":
                List<TalkContentModel> talkList = new List<TalkContentModel>();
                talkList.Add(new TalkContentModel() { content = "前面的水坑似乎可以用地板填平", isLeft = true });
                Explore.Instance.DialogBox.startTk(talkList, null, playerMzgMove.instance.transform, null);
                break;
            case "doorAbstacle":
                BrokenDoor();
                break;
            case "deepPit":
                List<TalkContentModel> talkList2 = new List<TalkContentModel>();
                talkList2.Add(new TalkContentModel() { content = "这个坑似乎可以用地板填平", isLeft = true });
                Explore.Instance.DialogBox.startTk(talkList2, null, playerMzgMove.instance.transform, null);
                Debug.Log("石头障碍");
                break;
        }
    }
    void BrokenDoor()
    {
        if (isBrokenning)
        {
            return;
        }
        isBrokenning = true;
        Image[] imgs = GetComponentsInChildren<Image>();
        AppGlobal.UM.playAudio(Explore.Instance.brokenWoodAudio, false);
        for (int a = 0; a < imgs.Length; a++)
        {
            imgs[a].DOFade(0, 0.5f);
        }
        playerMzgMove.instance.NormalAttack(index);
        // Requires a child named "DoorBroken" that carries a ParticleSystem.
        transform.Find("DoorBroken").GetComponent<ParticleSystem>().Play();

        Destroy(gameObject, 0.5f);
    }
    public override string getDesJson()
    {
        JsonData jd = getOriginalTileData();
        return jd.ToJson();
    }
    public override void decodeJson(string json)
    {
        base.decodeJson(json);
    }
}
