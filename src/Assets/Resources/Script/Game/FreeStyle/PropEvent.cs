/*
 * Item pickup tile that bobs in place. When moveIn is called it gives _count of item _wpid, after
 * an optional dialog. Start encrypts both fields, and the wpid and count getters decrypt them for
 * getProp and for saving.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using LitJson;

public class PropEvent : UiImageCrl
{
    public string _wpid;
    public string _count;

    public string wpid
    {
        get { return JHCodeUtil.Decrypt(_wpid, "YOUR_16CHAR_KEY!"); }
    }

    public string count
    {
        get { return JHCodeUtil.Decrypt(_count, "YOUR_16CHAR_KEY!"); }
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
        _wpid = JHCodeUtil.Encrypt(_wpid, "YOUR_16CHAR_KEY!");
        _count = JHCodeUtil.Encrypt(_count, "YOUR_16CHAR_KEY!");
        // A random duration of 1 to 1.5 s per cycle keeps several pickups from bobbing in step.
        transform.Find("Image").DOLocalMoveY(10f, Random.Range(1, 1.5f)).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);


    }

    public override void moveIn(bool isBorn)
    {
        // A pending dialog runs first and canTalk is cleared, so the next moveIn takes the item.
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
        getProp();
    }

    void getProp()
    {
        if (Explore.Instance != null)
        {
            // The count string is converted by playerMzgInfo.getValueByStr. On success the pickup
            // is shown and destroyed; if gainWps returns null the tile stays on the map to be
            // taken later.
            var p = Explore.Instance.gainWps(wpid, playerMzgInfo.getValueByStr(count));
            if (p != null)
            {
                Explore.Instance.mapInfo.ShowGetProp(false, wpid, transform.parent);
                Destroy(gameObject);
            }
            else
            {
                AppGlobal.UM.messageRect.showMessage("你的背包满了，不能获取道具");
            }
        }

    }

    public override string getDesJson()
    {

        JsonData jd = getOriginalTileData();
        // Plain values are saved either way: decrypted while isRunning() is true, the fields as
        // held otherwise.
        if (isRunning())
        {
            jd["_wpid"] = wpid;
            jd["_count"] = count;
        }
        else
        {
            jd["_wpid"] = _wpid;
            jd["_count"] = _count;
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
                case "_wpid":
                    _wpid = JHJsonUtils.optionString(jd, key);
                    break;
                case "_count":
                    _count = JHJsonUtils.optionString(jd, key);
                    break;
            }
        }
    }
}
