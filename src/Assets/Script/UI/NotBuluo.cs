/*
 * Lets a player who has no tribe list the existing tribes and apply to one, or pick a zhongzu and
 * a name and create a tribe of their own. Each enable requests buLuoList again, and
 * pkDwon_resultHandler rebuilds the rows, wiring each row's val3 button to blClick with that row's
 * id. createBl checks the name and the zhongzu that zhongzuClick stored before posting; on success
 * it stores the new blId and diamond count on UM and swaps this panel for inBuLuo. Every request
 * shows the shared loading overlay, and every handler closes it before checking for a network
 * error, null JSON or a failure state.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using System;

public class NotBuluo : MonoBehaviour {
    private UIUtilManager UM;

    public Transform itemParent;
    public GameObject item;
    public Transform selectZhongzu;
    /// <summary>
    /// Name of the last clicked zhongzu button; stays null until zhongzuClick runs, and createBl
    /// refuses to post while it is null.
    /// </summary>
    private string currentZhongzu;
    public InputField blNameTxt;
    public GameObject inBuLuo;
    // Use this for initialization
    void Awake(){
        // Resolved in Awake so UM is ready before OnEnable calls init, which uses it straight
        // away.
        UM = GameObject.Find("MainCameraUM").GetComponent<UIUtilManager>();
    }

    void OnEnable() {
        // Runs on every activation, so the list is fetched again each time the panel is shown.
        init();
    }

    public void init(){
        UM.loding.showLoding();
        HttpUtil pkDown = new HttpUtil();
        WWWForm pkf = new WWWForm();
        pkDown.resultHandler += pkDwon_resultHandler;
        pkDown.post(AppGlobal.SERVER_IP + ServerAction.buLuoList, pkf,false);
    }

    void pkDwon_resultHandler(WWW www, JsonData jd){
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null){
            Debug.Log("json空的");
            return;
        }
        if(jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // stable while this loop walks them.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }


        if (jd["state"].ToString() == "1") {
            JsonData dataJd = jd["data"];

            for (int i = 0; i < dataJd.Count; i++) {
                GameObject item1 = Instantiate(item);
                item1.transform.SetParent(itemParent, false);
                Text mingci = item1.transform.Find("mingci").GetComponent<Text>();
                mingci.text = JhDataInfo.getZhongzu(dataJd[i]["zhongzu"].ToString());
                Text val1 = item1.transform.Find("val1").GetComponent<Text>();
                val1.text = dataJd[i]["blName"].ToString();
                Text val2 = item1.transform.Find("val2").GetComponent<Text>();
                val2.text = dataJd[i]["lv"].ToString();
                // Declared inside the loop so each button's closure captures its own row's id, not
                // the last row's.
                string blid = dataJd[i]["id"].ToString();
                Button shenqin = item1.transform.Find("val3").GetComponent<Button>();
                shenqin.onClick.AddListener(() => {
                    // Hiding the button stops a second application from the same row until the
                    // list is rebuilt.
                    shenqin.gameObject.SetActive(false);
                    this.blClick(blid);
                });
            }

            // The guide step fires only when at least one tribe came back and the level text reads
            // exactly "8".
            if (dataJd.Count > 0 && UM.level.text == "8") {
                AppGlobal.UM.newPlayerGuide.shenQingBuLuo();
            }



        }
    }

    void blClick(string blId){
        UM.loding.showLoding();
        HttpUtil shenQin = new HttpUtil();
        WWWForm shenQinForm = new WWWForm();
        shenQinForm.AddField("blId", JHCodeUtil.Encrypt(blId, AppGlobal.MMKey));
        shenQin.resultHandler += shenQinBl_resultHandler;
        shenQin.post(AppGlobal.SERVER_IP + ServerAction.shenQingBuLuo, shenQinForm, false);
    }

    void shenQinBl_resultHandler(WWW www, JsonData jd){
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null){
            Debug.Log("json空的");
            return;
        }
        // The server message is shown whether or not state is "1"; success changes nothing else
        // here.
        UM.messageRect.showMessage(jd["msg"].ToString());
        if(jd["state"].ToString() != "1")
        {
            return;
        }

    }


    public void zhongzuClick(Transform clickT) {
        selectZhongzu.gameObject.SetActive(true);
        // Copies the local position, so the marker sits on the clicked button when both share a
        // parent.
        selectZhongzu.localPosition = clickT.localPosition;
        this.currentZhongzu = clickT.name;
    }

    public void createBl() {
        // The trimmed text is written back so the field shows what gets sent; for example "  ab  "
        // becomes "ab", length 2, which passes the 1–6 check.
        blNameTxt.text = blNameTxt.text.Trim();
        if (blNameTxt.text.Length < 1 || blNameTxt.text.Length > 6) {
            UM.messageRect.showMessage("部落的名字应该大于1个字符小于6位");
            return;
        }
        if (this.currentZhongzu == null) {
            UM.messageRect.showMessage("请选择你部落的种族");
            return;
        }
        UM.loding.showLoding();
        HttpUtil shenQin = new HttpUtil();

        WWWForm shenQinForm = new WWWForm();
        shenQinForm.AddField("blName", JHCodeUtil.Encrypt(blNameTxt.text, AppGlobal.MMKey));
        shenQinForm.AddField("zhongzu", JHCodeUtil.Encrypt(this.currentZhongzu, AppGlobal.MMKey));
        shenQin.resultHandler += createBl_resultHandler;
        shenQin.post(AppGlobal.SERVER_IP + ServerAction.createBl, shenQinForm, false);
    }


    void createBl_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null){
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // Reached only when state is "1"; blId is kept on UM for later tribe requests, such as
        // TribalPeriphery's buLuoInfo call.
        UM.blId = jd["blId"].ToString();
        UM.zuanShi.text = jd["zuanshi"].ToString();
        gameObject.SetActive(false);
        inBuLuo.SetActive(true);
    }


    /// <summary>
    /// Posts to the same action as blClick but with an empty form, and reuses
    /// shenQinBl_resultHandler.
    /// </summary>
    public void blClickAll(){
        UM.loding.showLoding();
        HttpUtil shenQin = new HttpUtil();
        WWWForm shenQinForm = new WWWForm();
        shenQin.resultHandler += shenQinBl_resultHandler;
        shenQin.post(AppGlobal.SERVER_IP + ServerAction.shenQingBuLuo, shenQinForm,false);
    }

}
