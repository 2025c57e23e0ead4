/*
 * Runs a scrolling comment overlay for one monster. openMon fetches the monster's guide entries,
 * the reply handler collects their unique texts, and a coroutine spawns them into three horizontal
 * lanes. Lane items come from a reuse pool, and each barrageItem hands itself back through
 * RecyclingGo once it has scrolled off. Close stops the coroutine and tears everything down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class MonBarrage : MonoBehaviour
{
    public GameObject barrage;
    public Transform barragePar;
    private Coroutine barrageCor;
    // 缓存对象池列表和使用中对象池列表
    private List<GameObject> bufferPool = new List<GameObject>();
    private List<GameObject> facePool = new List<GameObject>();

    public float[] bornPoint = new float[3];

    /// <summary>
    /// Stays "-1" until openMon runs, and Close does nothing while it has that value.
    /// </summary>
    string currentMon = "-1";

    public void openMon(string id)
    {
        Debug.Log("开启弹幕" + id);
        currentMon = id;

        HttpUtil httpUtil = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("mid", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        httpUtil.resultHandler += getMonRecommend_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.selectMonsterRaiders, form);
    }

    /// <summary>
    /// Ids already taken from the current reply, so an entry listed in both result1 and result2
    /// appears once.
    /// </summary>
    List<string> dic = new List<string>();

    /// <summary>
    /// Texts cycled by BarrageTimer. The reply handler appends to this list, and only Close clears
    /// it.
    /// </summary>
    List<string> disContent = new List<string>();

    private void getMonRecommend_resultHandler(WWW www, JsonData jd)
    {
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
        //状态判断
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        //数据解析
        dic.Clear();

        JsonData data1 = jd["result1"];

        for (int i = 0; i < data1.Count; i++)
        {
            if (dic.Contains(data1[i]["id"].ToString()))
            {
                continue;
            }
            dic.Add(data1[i]["id"].ToString());
            Debug.Log("添加弹幕" + data1[i]["content"].ToString());
            disContent.Add(data1[i]["content"].ToString());
        }


        JsonData data2 = jd["result2"];

        for (int i = 0; i < data2.Count; i++)
        {
            if (dic.Contains(data2[i]["id"].ToString()))
            {
                continue;
            }
            dic.Add(data2[i]["id"].ToString());

            disContent.Add(data2[i]["content"].ToString());
        }


        // With no texts, the overlay closes at once instead of starting a coroutine that would
        // index an empty list.
        if (disContent.Count > 0)
        {
            barrageCor = StartCoroutine(BarrageTimer());
        }
        else
        {
            Close();
        }

    }


    private GameObject AddBarrage()
    {
        // Reuses the oldest recycled item before instantiating a new one under barragePar; either
        // way the object is tracked in facePool.
        if (bufferPool.Count > 0)
        {
            GameObject go = bufferPool[0];
            bufferPool.RemoveAt(0);
            facePool.Add(go);
            return go;
        }

        GameObject barrageGo = Instantiate(barrage, barragePar);
        facePool.Add(barrageGo);
        return barrageGo;
    }

    // 这里code改为定义成公有方法，便于子对象回收游戏对象
    public void RecyclingGo(GameObject oldGo)
    {
        oldGo.SetActive(false);
        facePool.Remove(oldGo);
        bufferPool.Add(oldGo);
    }

    private IEnumerator BarrageTimer()
    {
        int disNum = 0;

        while (true)
        {
            Debug.Log("显示弹幕: " + disNum);
            // A busy lane returns false, so the same text is retried on a new random lane a second
            // later. With 3 texts, indices 0, 1 and 2 go out at least a second apart. disNum then
            // wraps to 0, and the 13 s wait plus the 1 s below give 14 s before the cycle
            // restarts.
            if (BornBarrage(Random.Range(0, 3), disContent[disNum]))
            {
                disNum++;
                if (disNum > disContent.Count - 1)
                {
                    disNum = 0;
                    yield return new WaitForSeconds(13);
                }
            }
            yield return new WaitForSeconds(1);
        }
    }

    barrageItem[] items = new barrageItem[3];

    private bool BornBarrage(int bornPosNum, string content)
    {
        // A lane is free when it never had an item or when its last item has passed x 0 and
        // cleared its born flag.
        if (items[bornPosNum] == null || !items[bornPosNum].GetBornType())
        {
            Debug.Log(bornPosNum + "号位产生弹幕");
            barrageItem item = AddBarrage().GetComponent<barrageItem>();
            item.gameObject.SetActive(false);
            item.Init(content, this, bornPoint[bornPosNum]);
            items[bornPosNum] = item;
            return true;
        }
        return false;
    }

    public void Close()
    {
        if (currentMon == "-1")
        {
            return;
        }
        if (barrageCor != null)
        {
            StopCoroutine(barrageCor);
        }
        gameObject.SetActive(false);
        disContent.Clear();
        // Destroy is deferred to the end of the frame, so child indices stay valid during this
        // loop.
        for (int z = 0; z < transform.childCount; z++)
        {
            Destroy(transform.GetChild(z).gameObject);
        }
        facePool.Clear();
        bufferPool.Clear();
    }

    public void show(HandBook hb)
    {
        // Activated first because Unity won't start a coroutine on an inactive object, and the
        // reply handler starts one.
        gameObject.SetActive(true);
        openMon(hb.getCurrentMonId());
    }
}
