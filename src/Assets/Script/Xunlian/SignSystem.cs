/*
 * Shows a seven-day sign-in panel once AppGlobal.UM.maoxianLevel reaches 18. openSign hides the
 * panel and requests the sign-in list. The result handler either hands over to KaiFuSignSys or
 * fills the reward slots, masks the claimed days and moves the selectTf marker. sign posts a claim
 * request, shows the returned rewards and closes. The isLogin field, set in openSign, decides in
 * both the handler and close whether KaiFuSignSys opens next.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class SignSystem : MonoBehaviour {
    public List<SignItem> signItemLists;//按顺序放7个签到奖励

    private bool isLogin;

    public Transform selectTf;//标识签到到位置

    public void openSign(bool isLogin)
    {


        // Below level 18 no request is sent, and the message appears only for a manual open, not
        // at login.
        if (AppGlobal.UM.maoxianLevel < 18)
        {
            if (!isLogin)
            {
                AppGlobal.UM.messageRect.showMessage("冒险等级达到18级后开启连续签到！");
            }
            Destroy(gameObject);
            return;
        }
         // Kept hidden until the server answer decides whether this panel is shown at all.
         gameObject.SetActive(false);

        this.isLogin = isLogin;
        if (!isLogin)
        {
            // The handler calls closeLoding on every path, even when no loading indicator was
            // shown at login.
            AppGlobal.UM.loding.showLoding();
        }
        HttpUtil hu = new HttpUtil();
        hu.resultHandler += new HttpUtil.ResultEvent(getQianDaoList_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getQianDaoList, new WWWForm(), false);
    }

    void getQianDaoList_resultHandler(WWW www, JsonData jd)
    {
        // Each failure path goes through close, so in the login flow KaiFuSignSys still opens.
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            close();
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            close();
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            close();
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        jd = jd["data"];

        JsonData userData = jd["userData"];

        string isLq = userData["isLq"].ToString();

        // If today was already claimed during login, this panel is skipped and KaiFuSignSys
        // replaces it.
        if (isLq == "1" && isLogin)
        {
            KaiFuSignSys item = (KaiFuSignSys)Instantiate(Resources.Load<KaiFuSignSys>("dialog/KaiFuSignSystem"));
            item.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
            item.openSign(true);
            Destroy(gameObject);
            return;
        }
      gameObject.SetActive(true);
        GetComponent<Animator>().SetTrigger("open");

        //弹窗，屏蔽其他所有操作
        PanelMask();

        int qDay = int.Parse(userData["qDay"].ToString());


        JsonData list = jd["list"];
        // Expects the list to have an entry for every slot; wpId is declared inside the loop, so
        // each button's listener keeps its own item id.
        for (int i=0;i<signItemLists.Count;i++)
        {
    
            signItemLists[i].wupin.overrideSprite = JhUtils.getWuPiIcon(list[i]["wpId"].ToString(), false);
            string wpId = list[i]["wpId"].ToString();
            signItemLists[i].GetComponent<Button>().onClick.AddListener(
              delegate () {
                  AppGlobal.UM.zhuangBeiDes.openZbInfo(wpId);
              });
                signItemLists[i].signedText.text = "×" + list[i]["wpCount"].ToString();
            // Days before qDay are masked as claimed: qDay 3 masks slots 0, 1 and 2.
            if (i < qDay)
            {
                signItemLists[i].maskImg.gameObject.SetActive(true);
            }
        }
       // After today's claim the marker sits on the last claimed day, otherwise on the next one;
       // qDay 3 gives slot 2 if claimed, slot 3 if not.
       int sign = 0;
        if (isLq == "1")
        {
            sign = qDay - 1;
        }
        else
        {
            sign = qDay;
        }
        if (qDay >= 0 && qDay <= 7)
        {
            selectTf.gameObject.SetActive(true);
            selectTf.SetParent(signItemLists[sign].transform, false);
        }
       
    }

    //弹窗，屏蔽其他所有操作
    private void PanelMask()
    {
        AppGlobal.UM.pingBi.SetActive(true);
        // Invoke finds CloseMask by name, so renaming that method would leave the blocker on.
        Invoke("CloseMask", 0.28f);
    }

    private void CloseMask()
    {
        AppGlobal.UM.pingBi.SetActive(false);
    }

    public void close()
    {


        // In the login flow, closing always chains to KaiFuSignSys so that dialog still appears.
        if (isLogin)
        {
            KaiFuSignSys item = (KaiFuSignSys)Instantiate(Resources.Load<KaiFuSignSys>("dialog/KaiFuSignSystem"));
            item.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
            item.openSign(true);

        }
        AppGlobal.UM.destroyGm(gameObject);
    }

    public void sign() {
        sign1();
    }

    void sign1()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        hu.resultHandler += new HttpUtil.ResultEvent(Dwon1_resultHandler);
        // An empty form is posted, so the request carries no day or item of its own.
        hu.post(AppGlobal.SERVER_IP + ServerAction.getQianDaoJiangLi, new WWWForm(), false);
    }

    void Dwon1_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Rewards from "wps" are shown before close, which may then also open KaiFuSignSys.
        AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
        close();
    }

}
