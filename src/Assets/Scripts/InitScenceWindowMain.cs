/*
 * Sets up the main scene. Awake hooks the stamina label to UM's update event, frees unused assets,
 * and starts the music and the message fetch. Start then schedules delayed work with Invoke: the
 * launch-event dialog at 0.4 s, the single-instance check at 2 s and then every 5 s, and the
 * level-20 card offer query at 3 s. The single-instance check compares a GUID held in AppGlobal
 * with the copy in PlayerPrefs.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InitScenceWindowMain : MonoBehaviour
{
    public GameObject[] needOpenGM;

    public HttpGetMsg hgm;

    public UIUtilManager UM;

    public Talk TK;

    public MaoXianControl MXC;

    public ChatGetMessage CM;

    public Text tiliTxt;

    private void Start()
    {
        Time.timeScale = 1f;
        Debug.Log("reStart");
        CM.currentCor = StartCoroutine(CM.getMsg(true, false));
        // Hidden until the server reply to GetCardInfo decides whether to show or destroy it.
        transform.Find("cardLiBao").gameObject.SetActive(false);
        Invoke("GetCardInfo", 3f);
        Invoke("OpenOpenServiceActivitiesIsLogin", 0.4f);
        // Each scene start writes a new GUID to both memory and PlayerPrefs, so a second running
        // instance overwrites the stored value and this one notices the mismatch in checkSingle.
        string text = Guid.NewGuid().ToString();
        AppGlobal.Single = text;
        PlayerPrefs.SetString("single", text);
        Invoke("checkSingle", 2f);
        checkHide();
    }

    private void checkHide()
    {
        // A showAcCode of 1 shows the about entry and the ranking button; any other value hides
        // both.
        if (AppGlobal.showAcCode == 1)
        {
            GameObject.Find("Window/dialog/settings/window/about").gameObject.SetActive(true);
            GameObject.Find("Window/ScenceWinowMain/LeftPanel/paihang").gameObject.SetActive(true);
        }
        else
        {
            GameObject.Find("Window/dialog/settings/window/about").gameObject.SetActive(false);
            GameObject.Find("Window/ScenceWinowMain/LeftPanel/paihang").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same as OpenOpenServiceActivities except that isLogin is set, so closing the dialog leads on
    /// to sign-in.
    /// </summary>
    public void OpenOpenServiceActivitiesIsLogin()
    {
        // Repeats the level check of openKaiFuServices, so below level 3 nothing is created and no
        // message is shown.
        if (int.Parse(AppGlobal.UM.level.text) < 3)
        {
            return;
        }
        GongGao gongGao = UnityEngine.Object.Instantiate(Resources.Load<GongGao>("dialog/GongGao"));
        gongGao.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        gongGao.transform.SetAsLastSibling();
        gongGao.isLogin = true;
        gongGao.openKaiFuServices();
    }

    public void OpenOpenServiceActivities()
    {
        if (int.Parse(AppGlobal.UM.level.text) < 3)
        {
            return;
        }
        GongGao gongGao = UnityEngine.Object.Instantiate(Resources.Load<GongGao>("dialog/GongGao"));
        gongGao.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        gongGao.transform.SetAsLastSibling();
        gongGao.openKaiFuServices();
    }

    private void checkSingle()
    {
        string @string = PlayerPrefs.GetString("single", string.Empty);
        // A missing or different GUID sends the player back to the loading scene with an error; a
        // match rechecks after 5 s.
        if (@string == string.Empty || AppGlobal.Single != @string)
        {
            AppGlobal.ErrorInfo = "不能同时开启多个魔之谷噢！";
            SceneManager.LoadScene("loading");
        }
        else
        {
            Invoke("checkSingle", 5f);
        }
    }

    private void Awake()
    {
        AppGlobal.UM.updateTiLiEvt += updateTiLi;
        Resources.UnloadUnusedAssets();
        GC.Collect();
        UM.playBackMusic(UM.audioManager.bg_Default, 0.5f);
        hgm.RecMsg(1);
        GameObject[] array = needOpenGM;
        foreach (GameObject gameObject in array)
        {
            gameObject.SetActive(true);
        }
        // A maoxianLevel of 1 starts the new-player guide.
        if (UM.maoxianLevel == 1)
        {
            AppGlobal.UM.newPlayerGuide.FirstToYanJiu();
        }
    }

    private void updateTiLi()
    {
        // Shown as current over maximum, for example 40/100.
        tiliTxt.text = AppGlobal.UM.TiLi + "/" + AppGlobal.UM.maxTiLi;
    }

    /// <summary>
    /// Type 1 handles coins and type 2 handles stamina; any other value does nothing.
    /// </summary>
    public void addBtClick(int type)
    {
        if (type == 1)
        {
            UM.messageRect.showMessage("金币可以可以通过冒险，活动，任务获得。也可以在交易中心购买【地精的金币】直接获得金币噢！");
            UM.diamondExchangeUICtrl.openDialog("13", null, null);
        }
        else if (type == 2)
        {
            UM.messageRect.showMessage("体力每2小时会恢复20点，也可以在交易中心购买野果来增加体力！");
            UM.diamondExchangeUICtrl.openDialog("12", null, null);
        }
    }

    private void GetCardInfo()
    {
        HttpUtil httpUtil = new HttpUtil();
        WWWForm wWWForm = new WWWForm();
        httpUtil.resultHandler += CheckLv20Wp_resultHandler;
        // The request carries an empty form.
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.checkLv20Wp, wWWForm, false);
    }

    private void CheckLv20Wp_resultHandler(WWW www, JsonData jd)
    {
        // On a network error or empty JSON the card entry stays hidden; state 1 shows it, and any
        // other state destroys it.
        if (www.error != null)
        {
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        GameObject gameObject = transform.Find("cardLiBao").gameObject;
        if (jd["state"].ToString() == "1")
        {
            gameObject.SetActive(true);
        }
        else
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
