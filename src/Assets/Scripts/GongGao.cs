/*
 * Builds a list of notice or launch-event entries inside a dialog. Each entry is a button that
 * fills a shared detail area with either text or a downloaded picture. initNotice fills the list
 * straight from the JSON it is given. openKaiFuServices first checks the player's level, then asks
 * the server for entries, and activityMsg_resultHandler builds the buttons plus two fixed extra
 * entries when the reply arrives. ChangeTip keeps one marker visible among the list's children,
 * and DestoryGm closes the dialog, moving on to the sign-in dialog or back to the login screen
 * depending on isLogin and loginGm.
 */
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GongGao : MonoBehaviour
{
    public Button gonggaoItem;

    public Transform temParent;

    public Text gonggaoTxt;

    /// <summary>
    /// When true, DestoryGm opens the sign-in dialog after closing; the caller sets it before
    /// opening, and the gift and welfare entries clear it first.
    /// </summary>
    public bool isLogin;

    public RawImage InfoImage;

    public Text titleTxt;

    /// <summary>
    /// Optional login screen that DestoryGm re-initialises on close when isLogin is false; only
    /// initNotice sets it.
    /// </summary>
    private LoginInit loginGm;

    public void openKaiFuServices()
    {
        // The level is read from on-screen label text, so int.Parse throws if the label is not a
        // plain integer; below level 3 the dialog is destroyed instead of shown.
        if (int.Parse(AppGlobal.UM.level.text) < 3)
        {
            AppGlobal.UM.messageRect.showMessage("食物链达到3级开启！");
            Object.Destroy(gameObject);
        }
        else
        {
            GetActivitiesMessage();
            titleTxt.text = "开服活动";
            AppGlobal.UM.showGmScritp.showGM(gameObject);
        }
    }

    public void initNotice(JsonData jd, LoginInit loginGm = null)
    {
        titleTxt.text = "公告";
        this.loginGm = loginGm;
        for (int i = 0; i < jd.Count; i++)
        {
            Button gm = Object.Instantiate(gonggaoItem);
            gm.transform.SetParent(temParent, false);
            // Every new button is moved to the top, so entries appear in reverse JSON order: with
            // items 0, 1 and 2, item 2 is listed first and is also the one shown by default.
            gm.transform.SetAsFirstSibling();
            Text itemTitle = gm.transform.Find("Text").GetComponent<Text>();
            itemTitle.text = jd[i]["title"].ToString();
            string content = jd[i]["content"].ToString();
            // Turns literal backslash-n sequences in the server text into real line breaks.
            content = content.Replace("\\n", "\n");
            if (i == jd.Count - 1)
            {
                gonggaoTxt.text = content;
                ChangeTip(gm.transform);
            }
            // The closure captures this iteration's own content and gm, so each button shows its
            // own text and marks itself.
            gm.onClick.AddListener(delegate
            {
                InfoImage.transform.parent.gameObject.SetActive(false);
                gonggaoTxt.transform.parent.gameObject.SetActive(true);
                gonggaoTxt.text = content;
                ChangeTip(gm.transform);
            });
        }
        AppGlobal.UM.showGmScritp.showGM(base.gameObject);
    }

    private void ChangeTip(Transform gm)
    {
        for (int i = 0; i < temParent.childCount; i++)
        {
            // Every child of temParent needs a child named Tip, or Find returns null and this line
            // throws.
            temParent.GetChild(i).Find("Tip").gameObject.SetActive(false);
        }
        gm.Find("Tip").gameObject.SetActive(true);
    }

    public void DestoryGm()
    {
        // The sign-in dialog and the login re-init are alternatives; when isLogin is true, loginGm
        // is ignored.
        if (isLogin)
        {
            SignSystem signSystem = Object.Instantiate(Resources.Load<SignSystem>("dialog/SignSystem"));
            signSystem.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
            signSystem.openSign(true);
        }
        else if (loginGm != null)
        {
            loginGm.init();
        }
        AppGlobal.UM.destroyGm(base.gameObject);
    }

    private void GetActivitiesMessage()
    {
        AppGlobal.UM.playBtClickAudio("click");
        HttpUtil httpUtil = new HttpUtil();
        httpUtil.resultHandler += activityMsg_resultHandler;
        WWWForm wWWForm = new WWWForm();
        // The channel value is encrypted with the shared key before sending.
        wWWForm.AddField("channel", JHCodeUtil.Encrypt(JhSDKUtils.channel, AppGlobal.MMKey));
        // The loading indicator stays up until the result handler closes it, which it does first
        // on every path.
        AppGlobal.UM.loding.showLoding();
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getKaiFuAllInfo, wWWForm, false);
    }

    private void activityMsg_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // On a network error or empty JSON the dialog is destroyed; a state other than 1 leaves it
        // open with no entries.
        if (www.error != null)
        {
            Object.Destroy(gameObject);
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else if (jd == null)
        {
            Object.Destroy(gameObject);
            Debug.Log("json空的");
        }
        else if (jd["state"].ToString() == "1")
        {
            JsonData data = jd["data"];
            for (int i = 0; i < data.Count; i++)
            {
                JsonData activity = data[i];
                string title = JHJsonUtils.optionString(activity, "title");
                string content = JHJsonUtils.optionString(activity, "content");
                string url = JHJsonUtils.optionString(activity, "url");
                Button gm = Object.Instantiate(gonggaoItem);
                gm.transform.SetParent(temParent, false);
                gm.transform.SetAsFirstSibling();
                Text itemTitle = gm.transform.Find("Text").GetComponent<Text>();
                itemTitle.text = title;
                // A url of -1 marks a text-only entry; any other value is downloaded as a picture.
                if (url != "-1")
                {
                    gm.onClick.AddListener(delegate
                    {
                        gonggaoTxt.transform.parent.gameObject.SetActive(false);
                        InfoImage.transform.parent.gameObject.SetActive(true);
                        InfoImage.material.mainTexture = null;
                        StartCoroutine(loadImage(url));
                        ChangeTip(gm.transform);
                    });
                }
                else
                {
                    gm.onClick.AddListener(delegate
                    {
                        InfoImage.transform.parent.gameObject.SetActive(false);
                        gonggaoTxt.transform.parent.gameObject.SetActive(true);
                        gonggaoTxt.text = content;
                        ChangeTip(gm.transform);
                    });
                }
                // The last item, which sits at the top, is selected by running its own click
                // handler.
                if (i == data.Count - 1)
                {
                    gm.onClick.Invoke();
                    ChangeTip(gm.transform);
                }
            }
            // The two fixed entries are not moved to first sibling, so they stay below the server
            // entries.
            Button liBaoItem = Object.Instantiate(gonggaoItem);
            liBaoItem.transform.SetParent(temParent, false);
            Text liBaoTitle = liBaoItem.transform.Find("Text").GetComponent<Text>();
            liBaoTitle.text = "开服礼包";
            liBaoItem.onClick.AddListener(delegate
            {
                // Cleared so DestoryGm, called from OpenLiBao, does not also open the sign-in
                // dialog.
                isLogin = false;
                OpenLiBao();
            });
            Button fuLiItem = Object.Instantiate(gonggaoItem);
            fuLiItem.transform.SetParent(temParent, false);
            Text fuLiTitle = fuLiItem.transform.Find("Text").GetComponent<Text>();
            fuLiTitle.text = "福利活动";
            fuLiItem.onClick.AddListener(delegate
            {
                isLogin = false;
                GameObject.Find("Window/ScenceWinowMain/LeftPanel/fuLi").GetComponent<ShowFuli>().showFuliPanel(0);
                DestoryGm();
            });
        }
    }

    private void OpenLiBao()
    {
        KaiFuSignSys kaiFuSignSys = Object.Instantiate(Resources.Load<KaiFuSignSys>("dialog/KaiFuSignSystem"));
        kaiFuSignSys.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        kaiFuSignSys.openSign(false);
        DestoryGm();
    }

    private IEnumerator loadImage(string url)
    {
        // Downloaded textures are kept in UM's dictionary keyed by url, so reopening the same
        // entry reuses the texture.
        if (AppGlobal.UM.openActivitiesImageDic.ContainsKey(url))
        {
            InfoImage.texture = AppGlobal.UM.openActivitiesImageDic[url];
        }
        else
        {
            WWW myWWW = new WWW(url);
            yield return myWWW;
            if (myWWW.error == null)
            {
                AppGlobal.UM.openActivitiesImageDic.Add(url, myWWW.texture);
                InfoImage.texture = myWWW.texture;
            }
            else
            {
                AppGlobal.UM.messageRect.showMessage("图片下载失败！");
                InfoImage.transform.parent.gameObject.SetActive(false);
                gonggaoTxt.transform.parent.gameObject.SetActive(true);
                gonggaoTxt.text = string.Empty;
                // Stops before the resize below, since no texture was loaded.
                yield break;
            }
        }
        InfoImage.SetNativeSize();
        // Keeps the native aspect ratio at a fixed width of 875; for example, a 500×250 picture
        // becomes 875×437.5.
        InfoImage.rectTransform.sizeDelta = new Vector2(875f, 875f * (InfoImage.rectTransform.sizeDelta.y / InfoImage.rectTransform.sizeDelta.x));
    }
}
