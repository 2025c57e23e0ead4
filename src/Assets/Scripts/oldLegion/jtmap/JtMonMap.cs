/*
 * Draws the monster buttons on a group map and sends the room leader's target pick to the server.
 * updateUI clears mapContent and creates a button for each entry with a positive state. Each
 * button gets its head image, star count, a looping squash tween and a spot from a fixed table.
 * Clicking a button calls goPk. Its reply either redraws the map with new data or hides the map
 * and shows the fight-start overlay through the parent OldLegion.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
public class JtMonMap : MonoBehaviour {
    public Transform mapContent;
    /// <summary>
    /// Found in Awake on the grandparent transform, so this object must sit two levels under an
    /// OldLegion.
    /// </summary>
    OldLegion oldLegion;
    public Button monBtn;
    /// <summary>
    /// Fixed anchored positions indexed by each entry's pos, so pos must be 0..19 or getBorthRect
    /// throws IndexOutOfRangeException.
    /// </summary>
    private Vector3[] borthPoints = new Vector3[]{new Vector3(-1190,-320,0), new Vector3(-879,-507,0), new Vector3(-556,-663,0), new Vector3(-202,-565,0),
        new Vector3(256,-384,0),new Vector3(648,-648,0),new Vector3(1038,-597,0),new Vector3(1221,-79,0),new Vector3(804,56,0),
        new Vector3(431,-30,0),new Vector3(12,114,0),new Vector3(-431,-24,0),new Vector3(-1190,111,0),new Vector3(-879,523,0),
        new Vector3(-609,340,0),new Vector3(-256.5f,237,0),new Vector3(256,371,0),new Vector3(732,538,0),new Vector3(1061,518,0),
        new Vector3(-609,-261,0)
    };
    private void Awake()
    {
        oldLegion = transform.parent.parent.GetComponent<OldLegion>();
    }
    private void clearOldBtns()
    {
        foreach(Transform tr in mapContent)
        {
            Destroy(tr.gameObject);
        }
    }
    public void updateUI(JsonData jd)
    {
        // Destroy is deferred to the end of the frame, so the loop below still visits the old
        // children.
        clearOldBtns();
        foreach(Transform m in mapContent)
        {
           // A Y-scale pulse from 1 to 0.98 and back, looped forever as a yoyo. The random 0.3–0.8
           // s length keeps buttons out of step.
           Sequence qsequence = DOTween.Sequence();
            float times = Random.Range(0.3f, 0.8f);
            Tweener tsens = m.DOScaleY(0.98f, times);
            qsequence.Append(tsens);
            tsens = m.DOScaleY(1, times);
            qsequence.Append(tsens);
            qsequence.SetLoops(-1, LoopType.Yoyo);
        }
        JsonData jDatas = jd["data"];
        for(int i=0;i<jDatas.Count;i++)
        {
            JsonData jgzD = jDatas[i];
            string id= JHJsonUtils.optionString(jgzD, "id");
            int state = JHJsonUtils.optionInt(jgzD, "state");
            int star = JHJsonUtils.optionInt(jgzD, "star");
            int pos = JHJsonUtils.optionInt(jgzD, "pos");
            // Entries with state 0 or below get no button.
            if (state > 0)
            {
                GameObject g = Instantiate(monBtn.gameObject, mapContent ,false)as GameObject;
                string mname= JHJsonUtils.optionString(jgzD, "name");
                int mid= JHJsonUtils.optionInt(jgzD, "mid");
                g.SetActive(true);
                g.transform.Find("monHead").GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(mid+"");
                g.transform.Find("monHead").GetComponent<Image>().SetNativeSize();
                float scale = 0.5f;
                // Halves the native size. Example: a 200x160 sprite becomes 100x80.
                g.transform.Find("monHead").GetComponent<Image>().rectTransform.sizeDelta *= scale;
                g.GetComponentInChildren<Text>().text =mname+ "<color=yellow>("+star+"星)</color>";
                // Captures this entry's id so each button targets its own monster.
                g.GetComponent<Button>().onClick.AddListener(()=>
                {
                    goPk(id);
                });
                Transform tr= g.transform.Find("Grade");
                // Limits stars to the number of Grade children, then turns on the first star
                // children. It never turns any off.
                star = Mathf.Min(star,tr.childCount);
                for (int j = 0; j < star; j++)
                {
                    GameObject gm = tr.GetChild(j).gameObject;
                    if (!gm.gameObject.activeSelf)
                    {
                        gm.gameObject.SetActive(true);
                    }
                }
                Sequence qsequence = DOTween.Sequence();
                float times = Random.Range(0.3f, 0.8f);
                Tweener tsens = g.transform.DOScaleY(0.98f, times);
                qsequence.Append(tsens);
                tsens = g.transform.DOScaleY(1, times);
                qsequence.Append(tsens);
                qsequence.SetLoops(-1, LoopType.Yoyo);
                Vector3 brothRect = getBorthRect(pos);
                g.GetComponent<RectTransform>().anchoredPosition = brothRect;
            }
        }
    }
    private Vector3 getBorthRect(int pos)
    {
        Vector3 v = borthPoints[pos];
        return v;
    }
    //点击怪物地图执行组队操作
    public void goPk(string id)
    {
        // Only the room leader may pick a target. Others get a message and no request.
        if (!oldLegion.isFangZhu())
        {
            AppGlobal.UM.messageRect.showMessage("你不是队长,无法进行该操作!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil htu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("roomId", JHCodeUtil.Encrypt(oldLegion.getCurrentRoomId(), AppGlobal.MMKey));
        wf.AddField("gwId", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        htu.resultHandler += goJTPK_resultHandler;
        htu.post(AppGlobal.SERVER_IP + ServerAction.goJTPK, wf, false);
    }
    /// <summary>
    /// State "2" redraws the map from this reply, which must hold "data". State "1" hides the map
    /// and shows the parent's fight-start overlay. Every parsed reply shows its msg first.
    /// </summary>
    void goJTPK_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;

        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "2")
        {
            updateUI(jd);
        }
        else if (jd["state"].ToString() == "1")
        {
            this.gameObject.SetActive(false);
            oldLegion.zheZhao("队长选定目标,即将开始战斗!");
        }
    }
}
