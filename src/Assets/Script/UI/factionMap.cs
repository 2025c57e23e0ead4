/*
 * Draws a map of room buttons for tribe team battles from a server response and sends challenges.
 * updateUI clears the map, picks random distinct spots from twenty fixed positions, and places one
 * animated monster button for each own-side room and each other-side room that has a head-count
 * entry. Own-side buttons call goPk; other-side ones only report that the team is fighting. goPk
 * requires the player to be room leader through the parent FightOfFaction and posts both room ids.
 * Its response either redraws the map (state "2") or hides the map and passes the message back to
 * FightOfFaction (state "1").
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class factionMap : MonoBehaviour
{

    public Transform mapContent;

    FightOfFaction fac;
    public Button facMonBtn;

    static UnityEngine.Events.UnityAction acq;
    /// <summary>
    /// Twenty candidate anchored positions, all with z 0, that getBorthRect draws from.
    /// </summary>
    Vector3[] borthPoins = {
        new Vector3(-1211f, -509.5f, 0f), new Vector3(-708f, -462f, 0f), new Vector3(-358f, -469f, 0f), new Vector3(167f, -509f, 0f), new Vector3(403f, -691f, 0f), new Vector3(719f, -493f, 0f),
        new Vector3(1179f, -592f, 0f), new Vector3(641f, -14f, 0f), new Vector3(-983f, 41f, 0f), new Vector3(1157f, 523f, 0f), new Vector3(686f, 572f, 0f), new Vector3(403f, 215f, 0f),
        new Vector3(-95.0f, 41f, 0f), new Vector3(-425.0f, -143.0f, 0f),new Vector3(-992f,-47f,0f),new Vector3(-1181f,286f,0f),new Vector3(-847f,268f,0f),new Vector3(-1022f,173.5f,0f),
        new Vector3(-401, 452, 0), new Vector3(-129, 533, 0) };

    void Awake()
    {
        // Found by walking up the parents; goPk needs it for the leader check and the current room
        // id.
        fac = BuZhenDragMe.FindInParents<FightOfFaction>(gameObject);
    }

    void clearOldBtns()
    {
        foreach (Transform item in mapContent)
        {
            Destroy(item.gameObject);
        }
    }

    public void updateUI(JsonData jd)
    {
        clearOldBtns();                                                             //清除上次的按钮
        JsonData jd_schema = jd["mapInfo"]["info"];
        JsonData jd_other_schema = jd["mapOther"]["info"];



        // Asks for one spot per entry in both lists; getBorthRect caps this at the 20 fixed
        // points.
        List<Vector3> rect = this.getBorthRect(jd_other_schema.Count + jd_schema.Count);            //获得rect 位置信息

        // Maps roomId to head count "ct"; Dictionary.Add throws on a repeated roomId, and when
        // renshuInfo is absent the map stays empty, so no own-side button is drawn.
        Dictionary<string, string> échedMap= new Dictionary<string, string>();
        JsonData mapRenShu = JHJsonUtils.optionJson(jd["mapInfo"], "renshuInfo");
        if(mapRenShu != null)
        {
            for (int j = 0; j < mapRenShu.Count; j++)
            {
                string id = JHJsonUtils.optionString(mapRenShu[j], "roomId");
                string ct = JHJsonUtils.optionString(mapRenShu[j], "ct");
                échedMap.Add(id, ct);

            }

        }

        Dictionary<string, string> échedOtherMap = new Dictionary<string, string>();
        JsonData mapOtherRenShu = JHJsonUtils.optionJson(jd["mapOther"], "renshuInfo");
        if (mapOtherRenShu != null)
        {
            for (int j = 0; j < mapOtherRenShu.Count; j++)
            {
                string id = JHJsonUtils.optionString(mapOtherRenShu[j], "roomId");
                string ct = JHJsonUtils.optionString(mapOtherRenShu[j], "ct");
                échedOtherMap.Add(id, ct);

            }

        }



        for (int i = 0; i < jd_schema.Count; i++)
        {
            JsonData item = jd_schema[i];

            int mid = JHJsonUtils.optionInt(item, "mid");
            if (mid <= 0)
            {
                continue;
            }
            string id = JHJsonUtils.optionString(item, "roomId");
            int zhiweiLv = JHJsonUtils.optionInt(item, "zhiweiLv");
            string  blName = JHJsonUtils.optionString(item, "blName");
            // Uses slot i, so own entries skipped for mid <= 0 or for having no head count leave
            // their slot empty.
            if (échedMap.ContainsKey(id) && i < rect.Count)
            {
                string  renshuInfo = échedMap[id];
                GameObject targetObj = GameObject.Instantiate(this.facMonBtn.gameObject, mapContent, false);
                targetObj.SetActive(true);
                targetObj.GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(mid.ToString());
                targetObj.GetComponent<Image>().SetNativeSize();

                float rate = 0.6f;
                // Shrinks the native size to 60%, so a 300×200 sprite becomes 180×120.
                targetObj.GetComponent<Image>().rectTransform.sizeDelta = targetObj.GetComponent<Image>().rectTransform.sizeDelta * rate;
                // zhiweiLv indexes InBuLuo.zhiweiLevel directly, so it must be in that array's
                // range.
                targetObj.GetComponentInChildren<Text>().text = blName+"("+InBuLuo.zhiweiLevel[zhiweiLv] + ")\n<color=yellow>("+renshuInfo+"人队伍)</color>";
                targetObj.GetComponent<Button>().onClick.AddListener(
                   () =>
                   {
                       goPk(id);
                   }
                   );

                // The two Y-scale tweens share one random duration, and the sequence loops
                // forever.
                Sequence s = DOTween.Sequence();
                float random = UnityEngine.Random.Range(0.3f, 0.8f);
                Tweener scaleTween = targetObj.transform.DOScaleY(0.98f, random);
                s.Append(scaleTween);
                scaleTween = targetObj.transform.DOScaleY(1f, random);
                s.Append(scaleTween);
                s.SetLoops(-1,LoopType.Yoyo);

                targetObj.GetComponent<RectTransform>().anchoredPosition = rect[i];

            }
        }
        for (int i = 0; i < jd_other_schema.Count; i++)
        {
            JsonData item = jd_other_schema[i];

            string id = JHJsonUtils.optionString(item, "roomId");
            int zhiweiLv = JHJsonUtils.optionInt(item, "zhiweiLv");
            string blName = JHJsonUtils.optionString(item, "blName");
            string mid = JHJsonUtils.optionString(item, "mid");
            // Other-side entries take the slots after the own ones; with 15 own and 8 other
            // entries only 20 slots exist, so only other entries 0–4 are placed.
            if (échedOtherMap.ContainsKey(id) && i + jd_schema.Count < rect.Count)
            {
                string renshuInfo = échedOtherMap[id];
                GameObject targetObj = GameObject.Instantiate(this.facMonBtn.gameObject, mapContent, false);
                targetObj.SetActive(true);
                targetObj.GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(mid);
                targetObj.GetComponent<Image>().SetNativeSize();

                float rate = 0.6f;
                targetObj.GetComponent<Image>().rectTransform.sizeDelta = targetObj.GetComponent<Image>().rectTransform.sizeDelta * rate;
                targetObj.GetComponentInChildren<Text>().text = blName + "(" + InBuLuo.zhiweiLevel[zhiweiLv] + ")\n<color=yellow>(" + renshuInfo + "人队伍)</color>";
                targetObj.GetComponent<Button>().onClick.AddListener(
                   () =>
                   {
                       AppGlobal.UM.messageRect.showMessage("该队伍正在战斗中,无法挑战!");
                   }
                   );
                // The child "Image" is shown only on other-side buttons, marking them as busy.
                targetObj.transform.Find("Image").gameObject.SetActive(true);
                Sequence s = DOTween.Sequence();
                float random = UnityEngine.Random.Range(0.3f, 0.8f);
                Tweener scaleTween = targetObj.transform.DOScaleY(0.98f, random);
                s.Append(scaleTween);
                scaleTween = targetObj.transform.DOScaleY(1f, random);
                s.Append(scaleTween);
                s.SetLoops(-1, LoopType.Yoyo);

                targetObj.GetComponent<RectTransform>().anchoredPosition = rect[i + jd_schema.Count];

            }
        }
        échedMap.Clear();
        échedMap = null;
        échedOtherMap.Clear();
        échedOtherMap = null;
        rect.Clear();
        rect = null;
    }





    /// <summary>
    /// 获取shceme 坐标表：
    /// 目前就是 20个 固定的没有动过了 根据传入number的值来随机取几个坐标
    /// </summary>
    /// <param name="number"> Scheme对象.Length</param>
    /// <returns></returns>
    List<Vector3> getBorthRect(int number)
    {
        // Works on a copy so borthPoins keeps all twenty points for later calls.
        List<Vector3> list = new List<Vector3>();

        foreach(Vector3 item in borthPoins)
        {
            list.Add(item);
        }


        //最后要返回的
        List<Vector3> returnValue = new List<Vector3>();
        //防止数组越界
        number = Mathf.Min(number, list.Count);

        // Draws without replacement; the integer Random.Range excludes its upper bound, so the
        // index is always valid, and the Vector2 drops only z, which is 0 in every point.
        for (int i = 0; i < number; i++)
        {
            //随机取出一个值
            Vector2 rect_i = list[UnityEngine.Random.Range(0, list.Count)];
            returnValue.Add(rect_i);
            //移除 防止二次取到
            list.Remove(rect_i);

        }
        return returnValue;
    }


    public void goPk(string id)
    {
        // Only the room leader may challenge; the others get a message and no request is sent.
        if (!fac.isFangZhu())
        {
            AppGlobal.UM.messageRect.showMessage("你不是队长,无法进行该操作!");

            return;
        }
        AppGlobal.UM.loding.showLoding();

        HttpUtil pk = new HttpUtil();
        WWWForm pkForm = new WWWForm();
        // Sends the player's own room and the target room, both encrypted with MMKey.
        pkForm.AddField("roomId", JHCodeUtil.Encrypt(fac.getCurrentRoomId(), AppGlobal.MMKey));
        pkForm.AddField("otherRoomId", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        pk.resultHandler += goBlPK_resultHandler;
        pk.post(AppGlobal.SERVER_IP + ServerAction.goBlPK, pkForm,false);
    }
    void goBlPK_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null){
            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // State "2" carries a fresh map to redraw, and state "1" hides this map; any other state
        // only shows the message.
        if(jd["state"].ToString() == "2")
        {
            this.updateUI(jd);
        }
        else if (jd["state"].ToString() == "1") {
            this.gameObject.SetActive(false);
            this.fac.showBtnMsg(jd["msg"].ToString());
        }
    }


}
