/*
 * Prepares the start scene. It shows the background, keeps the screen awake, fills the JhDataInfo
 * lookup tables and shows the loading indicator. After a 0.3 second delay it spawns the login
 * dialog from Resources under this object, then closes the indicator.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.EventSystems;




public class InitJhData : MonoBehaviour
{
    void Start()
    {
        transform.Find("bg").gameObject.SetActive(true);
        // -1 is Unity's SleepTimeout.NeverSleep.
        Screen.sleepTimeout = -1;
        initZhongZu();
        initPingJia();
        AppGlobal.UM.loding.showLoding();
        StartCoroutine(lodingLogin());
    }

    IEnumerator lodingLogin()
    {
        yield return new WaitForSeconds(0.3f);
        GameObject g = Instantiate(Resources.Load<GameObject>("dialog/login")) as GameObject;
        g.name = "login";
        g.transform.SetParent(this.transform, false);
        // The first sibling is drawn first, so the dialog sits beneath this object's other UI
        // children.
        g.transform.SetAsFirstSibling();
        // Yielding a plain object waits one frame before the indicator closes.
        yield return g;
        AppGlobal.UM.loding.closeLoding();
    }


    private void initPingJia()
    {
        // The tables are cleared before Add because Dictionary.Add throws on a duplicate key
        // whenever this scene starts again.
        JhDataInfo.PingJia.Clear();
        JhDataInfo.PingJia.Add(0, "-");
        JhDataInfo.PingJia.Add(9, "C");
        JhDataInfo.PingJia.Add(12, "B");
        JhDataInfo.PingJia.Add(15, "A");
        JhDataInfo.PingJia.Add(18, "S");
        JhDataInfo.PingJia.Add(20, "SS");
        JhDataInfo.PingJia.Add(24, "SSS");
        JhDataInfo.PingJia.Add(1000, "SSR");

    }

    private void initZhongZu()
    {
        JhDataInfo.zhongzuDic.Clear();
        JhDataInfo.zhongzuDic.Add("jingling", "精灵");
        JhDataInfo.zhongzuDic.Add("juyan", "巨岩");
        JhDataInfo.zhongzuDic.Add("longzu", "龙族");
        JhDataInfo.zhongzuDic.Add("putong", "普通");
        JhDataInfo.zhongzuDic.Add("shouzu", "兽族");
        JhDataInfo.zhongzuDic.Add("wangling", "亡灵");
        JhDataInfo.zhongzuDic.Add("najia", "娜迦");
    }
}
