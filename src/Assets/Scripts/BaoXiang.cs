/*
 * Runs a three-chest pick. showBaoXiang opens the panel and allows a pick again, and openBaoXiang
 * posts a request for the tapped chest. The result handler then shows the won item on that chest
 * and two other items on the remaining chests, and each chest opens item details when clicked. The
 * shared isLq flag allows one successful pick per showing. closeBaoXiang resets the icons and
 * borders, and OnDisable removes the click listeners.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class BaoXiang : MonoBehaviour
{
    public Image[] baoxiangs = new Image[3]; //3个宝箱

    private bool isLq;
    public Sprite defaultBaoxiangIcon;
    /// <summary>
    /// Index of the tapped chest, kept so the asynchronous result handler knows which chest to
    /// reveal.
    /// </summary>
    private int currentBaoXiangindex;

    public Transform showWpSelectGm;

    public AudioClip kaisuoAudio;

    public void showBaoXiang()
    {
        isLq = false;
        AppGlobal.UM.setActiveForAnim(gameObject, true);
    }

    public void closeBaoXiang()
    {
        AppGlobal.UM.setActiveForAnim(gameObject,false);
        for (int i = 0; i < baoxiangs.Length; i++)
        {
            baoxiangs[i].transform.Find("border").gameObject.SetActive(false);
            baoxiangs[i].overrideSprite = defaultBaoxiangIcon;
        }
        showWpSelectGm.gameObject.SetActive(false);
    }

    public void openBaoXiang(int baoxiangIndex)
    {
        // Taps are ignored after a successful pick. A failed request leaves isLq false, so the
        // player can tap again.
        if (isLq) return;
        AppGlobal.UM.playAudio(kaisuoAudio);
        currentBaoXiangindex = baoxiangIndex;
        AppGlobal.UM.loding.showLoding();
        
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        
        hu.resultHandler += openBaoXiang_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.openBaoXiang,form,false);
    }

    void OnDisable()
    {
        // Removes the reveal listeners, so a later showing does not stack a second details handler
        // on each chest.
        for (int i = 0; i < 3; i++)
        {
            baoxiangs[i].GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }

    private void openBaoXiang_resultHandler(WWW www, JsonData jd)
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
        // Only a state of 1 locks picking; every earlier return leaves picking open for a retry.
        isLq = true;

        JsonData wpData = jd["wpData"];
        baoxiangs[currentBaoXiangindex].transform.Find("border").gameObject.SetActive(true);
        
        baoxiangs[currentBaoXiangindex].overrideSprite = JhUtils.getWuPiIcon(wpData["wupinId"].ToString()); ;
        string selectWpId = wpData["wupinId"].ToString();
        baoxiangs[currentBaoXiangindex].GetComponent<Button>().onClick.AddListener(() =>
        {
            AppGlobal.UM.zhuangBeiDes.openZbInfo(selectWpId);
            Debug.Log(selectWpId);
        });

        showWpSelectGm.gameObject.SetActive(true);

        int otheri = 0;
        JsonData ewWpDatas = jd["ewWps"];
        // Fills the two untapped chests in index order from ewWps. For example, tapping chest 1
        // gives chest 0 ewWps[0] and chest 2 ewWps[1]; otheri reaching 2 ends the loop.
        for (int i = 0; i < 3; i++)
        {
            if (currentBaoXiangindex != i)
            {
                baoxiangs[i].transform.Find("border").gameObject.SetActive(true);
            
                baoxiangs[i].overrideSprite = JhUtils.getWuPiIcon(ewWpDatas[otheri].ToString()); ;
                string ww = ewWpDatas[otheri].ToString();
                baoxiangs[i].GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(ww);
                    Debug.Log(ww + "   ----");
                });
                otheri += 1;
            
            
                if(otheri>1)break;
            }
        }
        // Moves the marker onto the tapped chest. Only wpData, not the ewWps items, is added to
        // the local inventory.
        showWpSelectGm.localPosition = baoxiangs[currentBaoXiangindex].transform.localPosition;
        
        JHDataTools.addUserWuPin(wpData);
    }
}
