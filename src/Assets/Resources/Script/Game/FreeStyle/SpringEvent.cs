/*
 * One-shot spring that restores HP and MP once, then shows a dry state. TriggerEvent runs an
 * optional dialog and then needToDo, which applies the encrypted recovery amounts, plays an effect
 * and sound, and flips the fresh and dry children. Later triggers only show a line saying it has
 * dried up. haveDrink is saved, so a used spring reloads dry.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// 泉水事件
/// </summary>
public class SpringEvent : UiImageCrl
{
    /// <summary>
    /// Saved with the tile, so a spring already drunk from stays dry after reloading.
    /// </summary>
    public bool haveDrink=false;
    public string recoveryHp="0";
    public string recoveryMp = "0";
    public string effectName=string.Empty;

    public string RecoveryHp
    {
        get { return JHCodeUtil.Decrypt(recoveryHp, "YOUR_16CHAR_KEY!"); }
    }

    public string RecoveryMp
    {
        get { return JHCodeUtil.Decrypt(recoveryMp, "YOUR_16CHAR_KEY!"); }
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
        // From here the amounts hold encrypted text; RecoveryHp and RecoveryMp give the plain
        // values back.
        recoveryHp = JHCodeUtil.Encrypt(recoveryHp, "YOUR_16CHAR_KEY!");
        recoveryMp = JHCodeUtil.Encrypt(recoveryMp, "YOUR_16CHAR_KEY!");
        // Visuals follow the saved state: a used spring shows only its dry child, a fresh one
        // shows fresh and hides dry.
        if (haveDrink)
        {
            transform.Find("fresh").gameObject.SetActive(false);
            transform.Find("effect").gameObject.SetActive(false);
            transform.Find("dry").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("fresh").gameObject.SetActive(true);
            transform.Find("dry").gameObject.SetActive(false);
        }
    }

    public override void needToDo()
    {
        recovory(RecoveryHp, RecoveryMp);
    }

    void recovory(string hp, string mp)
    {
        // Either amount decrypting to null or empty cancels the whole recovery, leaving the spring
        // fresh.
        if (string.IsNullOrEmpty(hp) || string.IsNullOrEmpty(mp))
        {
            Debug.Log("伤害不能为空");
            return;
        }
        if (haveDrink)
        {
            TalkContentModel tmod = new TalkContentModel();
            tmod.content="泉水已枯竭";
            tmod.isLeft = false;
            List < TalkContentModel > list = new List<TalkContentModel>();
            list.Add(tmod);
            Explore.Instance.DialogBox.startTk(list, null,null,transform);
            return;
        }
        Debug.Log("recovory");
        // The decrypted strings are converted to numbers, then both are added to the player even
        // when one of them is 0.
        int hpv = playerMzgInfo.getValueByStr(hp);
        int mpv = playerMzgInfo.getValueByStr(mp);
        Explore.Instance.addHp(hpv);
        Explore.Instance.addMp(mpv);
        if(effectName!=string.Empty)
        Explore.Instance.mapInfo.ShowEffect(effectName, playerMzgMove.instance.transform);
        // The HP sound plays whenever HP rises; otherwise, including a pure MP spring, the MP
        // sound plays.
        if (hpv > 0)
        {
            AppGlobal.UM.playAudio(Explore.Instance.hpAudio, false);
        }
        else
        {
            AppGlobal.UM.playAudio(Explore.Instance.mpAudio, false);
        }
        // Marked used before the visuals switch, so any further trigger takes the dry branch.
        haveDrink = true;

        transform.Find("fresh").gameObject.SetActive(false);
        transform.Find("dry").gameObject.SetActive(true);
        transform.Find("effect").gameObject.SetActive(false);
    }

    public override void TriggerEvent()
    {
        // A pending dialog runs first and canTalk is cleared, so the next trigger drinks.
        if (Maps.instance != null && localEventModel != null && canTalk)
        {
            Maps.instance.eventTirg(localEventModel, this);
            canTalk = false;
        }
        else
            needToDo();
    }

    public override string getDesJson()
    {
        JsonData jd = getOriginalTileData();
        jd["effectName"] = effectName;
        jd["haveDrink"] = haveDrink ? 1 : 0;
        // Plain amounts are saved: decrypted while isRunning() is true, the fields as held
        // otherwise.
        if (isRunning())
        {
            jd["recoveryHp"] = RecoveryHp;
            jd["recoveryMp"] = RecoveryMp;
        }
        else
        {
            jd["recoveryHp"] = recoveryHp;
            jd["recoveryMp"] = recoveryMp;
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
                case "recoveryHp":
                    recoveryHp = JHJsonUtils.optionString(jd, key);
                    break;
                case "recoveryMp":
                    recoveryMp = JHJsonUtils.optionString(jd, key);
                    break;
                case "effectName":
                    effectName = JHJsonUtils.optionString(jd, key);
                    break;
                case "haveDrink":
                    haveDrink =(JHJsonUtils.optionInt(jd, key)==1 ? true : false);
                    break;
            }
        }
    }

    public override void moveIn(bool isBorn)
    {
    }
}
