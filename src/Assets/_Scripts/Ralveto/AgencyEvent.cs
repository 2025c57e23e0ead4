/*
 * Runs an altar made of several stone slots: each slot counts stones moved onto it and fires the
 * altar once enough are in place. StoneMove adds or removes one from a shared per-altar task count
 * held by Explore. When the count reaches the configured total, StoneMove calls Maps.TriggerAltar
 * once and marks every slot with the same decrypted id as triggered. praseAgencyEvent builds the
 * AltarModel from the AgencyJstr JSON string. getDesJson and decodeJson carry the flags, id and
 * JSON string through saves.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// 祭坛的开启
/// </summary>
public class AgencyEvent : UiImageCrl
{
    /// <summary>
    /// Set true when a stone moves in and false when it moves out.
    /// </summary>
    public bool isActive;//是否被激活
    /// <summary>
    /// Only set to true in this file, in StoneMove or from saved data, so once set it stops the
    /// altar from firing again.
    /// </summary>
    public bool haveTrigger;//是否已经触发掉落
    /// <summary>
    /// Null when AgencyJstr is empty or cannot be parsed; StoneMove reads its id and count without
    /// a null check.
    /// </summary>
    public AltarModel altarModel;
    /// <summary>
    /// After Start this holds the encrypted form of the id; read the plain id through GiveAgencyId.
    /// </summary>
    public string agencyId = string.Empty;
    public string AgencyJstr;

    void Start()
    {
        Debug.Log("祭坛Start");
        // Passing the raw field through the GiveAgencyId setter stores its encrypted form, so
        // later reads through the getter decrypt it back to the plain id.
        base.Start();
        GiveAgencyId = agencyId;
        praseAgencyEvent();
    }


    public string GiveAgencyId
    {
        get
        {
            return JHCodeUtil.Decrypt(agencyId, "ENCODE_KEY_16CHR");
        }
        set
        {
            agencyId = JHCodeUtil.Encrypt(value, "ENCODE_KEY_16CHR");
        }
    }

    public void StoneMove(bool moveIn)
    {
        if (moveIn)
        {
            if (Explore.Instance != null)
            {
                if (Explore.Instance.mapInfo != null)
                {
                    isActive = true;
                    // The altar id is turned into a string key, so all slots of one altar add to
                    // the same counter.
                    Explore.Instance.addAltarTask(altarModel.id + "", 1);
                    int COUNT = Explore.Instance.getCurrentAltarTaskCount(altarModel.id + "");
                    Debug.Log("COUNT=" + COUNT);
                    // Example: with altarModel.count = 3, the third stone moved in makes COUNT 3
                    // and fires the altar; later stones do nothing because haveTrigger is already
                    // set.
                    if (COUNT >= altarModel.count && !haveTrigger)
                    {
                        Debug.Log("颤抖吧！！！！！！");
                        Maps.instance.TriggerAltar(altarModel, this);
                        // Slots are matched by decrypted id, so every slot of this altar gets
                        // haveTrigger, not only the one that fired.
                        AgencyEvent[] aes =
                       Explore.Instance.mapInfo.getBgLayer().GetComponentsInChildren<AgencyEvent>();
                        for (int i = 0; i < aes.Length; i++)
                        {
                            if (aes[i].GiveAgencyId == this.GiveAgencyId)
                            {
                                aes[i].haveTrigger = true;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Moving a stone out lowers the shared count by one but leaves haveTrigger as it is.
            isActive = false;
            Explore.Instance.addAltarTask(altarModel.id + "", -1);
        }
    }

    public override void moveIn(bool isBorn)
    {
    }

    public override void TriggerEvent()
    {
    }

    public override void needToDo()
    {
    }

    #region Save Data
    //分离保存
    public override string getDesJson()
    {
        JsonData item = new JsonData();
        item["isActive"] = isActive ? 1 : 0;
        item["haveTrigger"] = haveTrigger ? 1 : 0;
        item["AgencyJstr"] = AgencyJstr;
        // While isRunning() is true, the decrypted id is saved, and Start encrypts it again on
        // load; otherwise the field is written as stored.
        if (isRunning())
        {
            item["agencyId"] = GiveAgencyId;
        }
        else
        {
            item["agencyId"] = agencyId;
        }

        return item.ToJson();
    }

    public override void decodeJson(string json)
    {
        base.decodeJson(json);
        JsonData item = JHJsonUtils.getJson(json);
        foreach (string key in item.Keys)
        {
            switch (key)
            {
                case "isActive":
                    // Flags are saved as 1 or 0, and any other value reads back as false.
                    isActive = JHJsonUtils.optionInt(item, key) == 1 ? true : false;
                    break;
                case "haveTrigger":
                    haveTrigger = JHJsonUtils.optionInt(item, key) == 1 ? true : false;
                    break;
                case "agencyId":
                    agencyId = JHJsonUtils.optionString(item, key);
                    break;
                case "AgencyJstr":
                    AgencyJstr = JHJsonUtils.optionString(item, key);
                    break;
                default:
                    break;
            }
        }
    }
    #endregion Save Data

    /// <summary>
    /// Reads id, type, content, count, place, hide and the capital-letter key "Obj" from AgencyJstr
    /// into a new AltarModel.
    /// </summary>
    public void praseAgencyEvent()//处理json解析数据
    {
        if (string.IsNullOrEmpty(AgencyJstr))
        {
            altarModel = null;
            return;
        }
        JsonData jd = null;
        try
        {
            jd = JHJsonUtils.getJson(AgencyJstr);
        }
        catch (System.Exception e)
        {
            Debug.Log("解析字符串异常!" + e);
            altarModel = null;
            return;
        }
        AltarModel am = new AltarModel();
        am.id = JHJsonUtils.optionInt(jd, "id");
        am.type = JHJsonUtils.optionInt(jd, "type");
        am.content = JHJsonUtils.optionInt(jd, "content");
        am.count = JHJsonUtils.optionInt(jd, "count");
        am.place = JHJsonUtils.optionInt(jd, "place");
        am.obj = JHJsonUtils.optionString(jd, "Obj");
        am.hide = JHJsonUtils.optionInt(jd, "hide");
        altarModel = am;
    }

    public override bool isAgencyFall()
    {
        return true;
    }
}
