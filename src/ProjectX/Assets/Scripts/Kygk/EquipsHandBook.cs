/*
 * Shows an equipment catalogue for one grade, 1 to 6, fetched from the server. GetEquipsInfo
 * remembers the grade and posts it encrypted. The reply handler passes the data array to
 * ResetList, which titles the panel, highlights the matching grade button and rebuilds one
 * clickable entry per equipment; each entry opens that item's detail panel.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class EquipsHandBook : MonoBehaviour
{
    private Transform content;
    private JsonData EquipsJD;
    public Button equipItem;
    private Text panelName;
    private string grade;
    public RectTransform leftButtonParent;

    private void Awake()
    {
        content = transform.Find("Bg/scollView/content");
        GetEquipsInfo("1");
        panelName = transform.Find("PanelName/PanelName").GetComponent<Text>();
    }
    /// <summary>
    /// 获取所有装备的生物信息
    /// </summary>
    public void GetEquipsInfo(string grade)
    {
        this.grade = grade;
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("wpLevel", JHCodeUtil.Encrypt(grade, AppGlobal.MMKey));
        hu.resultHandler += getAllEquipsInfo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getZBTJ, wf, false);
    }
    /// <summary>
    /// 获取到装备生物信息的返回值
    /// </summary>
    private void getAllEquipsInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // A network error or an empty reply closes the whole panel; a state other than "1" keeps
        // the current list.
        if (www.error != null)
        {
            Destroy(gameObject);
            return;
        }
        if (jd == null)
        {
            Destroy(gameObject);
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "1")
        {
            ResetList(jd["data"]);
        }
    }

    private void ResetList(JsonData data)
    {
        // Grades "1" to "6" map to the titles C through SSS; any other value leaves the title
        // unchanged.
        switch (grade)
        {
            case "1": panelName.text = "C 装备图鉴";
                break;
            case "2": panelName.text = "B 装备图鉴";
                break;
            case "3": panelName.text = "A 装备图鉴";
                break;
            case "4": panelName.text = "S 装备图鉴";
                break;
            case "5": panelName.text = "SS 装备图鉴";
                break;
            case "6": panelName.text = "SSS 装备图鉴";
                break;
        }
        for (int j = 0; j < leftButtonParent.childCount; j++)
        {
            // Button j stands for grade j+1; the selected button is greyed to 0.678 and the others
            // are reset to white.
            if (j == int.Parse(grade) - 1)
            {
                leftButtonParent.GetChild(j).GetComponent<Image>().color = new Color(0.6784314f, 0.6784314f, 0.6784314f, 1);
            }
            else
            {
                leftButtonParent.GetChild(j).GetComponent<Image>().color = new Color(1, 1, 1, 1);
            }
        }
        for (int i = 0; i < content.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays stable during this
            // loop and the new items are added after the old ones.
            Destroy(content.GetChild(i).gameObject);
        }
        for (int i = 0; i < data.Count; i++)
        {
            // equipId is declared inside the loop, so each click listener captures its own item's
            // id.
            string equipId = data[i]["id"].ToString();
            string equipName = data[i]["name"].ToString();
            Button button = Instantiate(equipItem);
            button.transform.SetParent(content, false);
            button.transform.Find("img").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(equipId, false);

            Text text = button.transform.Find("nameAndLevel").GetComponent<Text>();
            text.text = equipName;
           
            button.onClick.AddListener(() =>
            {
                GameObject.Find("Window").transform.Find("zhuangBeiDes").GetComponent<ZhuangBeiDes>().openZbInfo(equipId);
            });
        }
    }
    public void DestoryPanel()
    {
        Destroy(gameObject);

    }
    public void ToHandBook()
    {
        // Shows the handbook dialog, found by its scene path, before destroying this panel.
        AppGlobal.UM.showGmScritp.showGM(GameObject.Find("Window/dialog/handbook").gameObject);
        Destroy(gameObject);
    }
}
