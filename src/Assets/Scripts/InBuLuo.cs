/*
 * Drives the tribe window. On enable it opens the info tab, loads the notice and sets red-dot tips
 * from HttpGetMsg's red point data, and click(typeId) swaps which sub-panel is shown, tracked in
 * currentGm. Server actions share one pattern: show the loading indicator, build a WWWForm whose
 * values pass through JHCodeUtil.Encrypt with AppGlobal.MMKey, post to AppGlobal.SERVER_IP plus a
 * ServerAction path, and let a matching *_resultHandler close the loader and act only on state
 * "1". Member, application and raid rows are rebuilt from the returned JSON arrays, and row clicks
 * store the chosen uid in fields that later requests such as kicking, appointing or handling an
 * application read. Members can be re-sorted locally from the cached reply without another
 * request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class InBuLuo : MonoBehaviour
{
    public Image zhongZuIcon;
    /// <summary>
    /// Wage button found in Awake; getBuLuoInFo shows it when the reply says the wage has not been
    /// taken.
    /// </summary>
    GameObject lqgzGameObj;


    InputField inputField;
    Text noticeText; 
    HttpGetMsg HGM;
    GameObject noticeUI;
    GameObject btns;
    public RectTransform selectImage;
    public Sprite blLv2;

    public Sprite blLv3;
    /// <summary>
    /// Store instance made by showWZCK; DesBlCk destroys it and every tab change to info or members
    /// goes through DesBlCk.
    /// </summary>
    GameObject blckObj;

    public GameObject chengyuanGm;
    public GameObject jianSheGm;
    public GameObject shenQingGm;
    public GameObject shopGm;
    public GameObject ziyuanQiangDuo;
    public GameObject seleShuLianZZ;
    public GameObject buluoInfoPre;

    /// <summary>
    /// Sub-panel now visible. click and OnDisable deactivate it before anything else, so it must be
    /// non-null by then; OnEnable assigns it before its first click.
    /// </summary>
    GameObject currentGm;

    UIUtilManager UM;

    public Text buLuoInfoTxt;
    public Text blNameTxt;
    public Text buluoName_Main;
    public Text buluoLevel_Main;
    public Text buluoZiYuan_Main;
    public Text ZiYuanGongZhan;
    public Image blImg;
    public Transform itemParent;

    public GameObject item;

    /// <summary>
    /// Raw member array from the last successful member load; null until then, which sortCYByIndex
    /// checks before sorting.
    /// </summary>
    JsonData chenYuanData;

    public static readonly string[] zhiweiLevel = new string[] { "无", "酋长", "小酋长", "勇者", "村民" }; //职位等级
    /// <summary>
    /// Typed copy of one member row used only for sorting; index is the row's position in
    /// chenYuanData so refreshCy can read the original JSON after the list is reordered.
    /// </summary>
    public class ChengYuanInfo
    {
        public int level;
        public string nickName;
        public int zhiweiLv;
        public int gongxian;
        public int zhouGongXian1;
        public string lastTime;
        public int index;
    }
    List<ChengYuanInfo> chengYuanInfos = new List<ChengYuanInfo>();
    /// <summary>
    /// Uid of the member row clicked last; read by tiChuBuLuo, renMing and chengyuanInfoClcik, and
    /// not cleared when the list reloads.
    /// </summary>
    string currentBlUid;

    public GameObject zhuChuGM;
    public Text zhuChuText;
    public GameObject shuLianDuGm;
    public Transform addItemParent;

    public GameObject shenQingItem;

    public GameObject shenQingDig;

    public Text shenQingItemTitle;

    /// <summary>
    /// Both are set together by an application row click; optShenQing refuses to send if either is
    /// still null.
    /// </summary>
    string currentShenQinUid;
    string currentBlId;

    int currentJianSheType;//1金币2酋长工资3酋长换届

    /// <summary>
    /// Armed by the first transfer click in renMing and cleared by wtime 1.2 seconds later.
    /// </summary>
    bool isZhuanQiuZHang;
    public GameObject renMingP1, renMingP2;

    public Text currentGongXianTxt;
    public Transform qiangduoItemParent;

    public GameObject qiangduoItem;
    public Text blQiangTitleTxt;

    /// <summary>
    /// One flag per sortable column 0 to 5; false means the next sort of that column is descending,
    /// and the flag flips after each sort.
    /// </summary>
    bool[] sortOrder = new bool[6];
    /// <summary>
    /// Full notice text as last received, including the ∮ marker line; bianJiNotice derives the
    /// edit text from it.
    /// </summary>
    string ggTxt=string.Empty;

    void Awake()
    {
        UM = AppGlobal.UM;
        HGM = GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>();
        var parent = currentGongXianTxt.transform.parent.Find("content");

        // The children of the content node under currentGongXianTxt's parent get icons from these
        // codes in child order, so that node must have no more than eight children or sps[spsi]
        // throws.
        string[] sps = new string[] { "2003", "1014", "25", "28", "12", "1021", "7100", "2001" };
        int spsi = 0;
        foreach (Transform t in parent)
        {
            t.Find("Image/border").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(sps[spsi],false);
            spsi++;
        }

        lqgzGameObj = transform.Find("LeftTop/GongZi").gameObject;

        // The notice UI is a sibling under this panel's parent, not a child; its text, input field
        // and buttons are cached here for the notice methods.
        noticeUI = transform.parent.Find("nociteUI").gameObject;

        noticeText = noticeUI.transform.Find("notice").GetComponent<Text>();
        inputField = noticeText.transform.Find("InputField").GetComponent<InputField>();
        btns = noticeUI.transform.Find("btns").gameObject;
    }

    /// <summary>
    /// 显示部落店铺
    /// </summary>
    /// <param name="t"></param>
    public void showWZCK(Transform t)
    {

        // Hides the current tab and removes any earlier store before UM instantiates "dialog/blck"
        // after setParent(t).
        currentGm.SetActive(false);
        DesBlCk();
        AppGlobal.UM.setParent(t);
        AppGlobal.UM.instenceGm("dialog/blck");
        // Keeps the new store object so DesBlCk can remove it later.
        blckObj = t.GetComponentInChildren<BlStore>().gameObject;
    }

    void OnEnable()
    {
        // The info panel is assigned first because click(0) starts by deactivating currentGm.
        currentGm = buLuoInfoTxt.transform.parent.gameObject;
        click(0);

        startShowNotice();

        // Each red-dot tip is shown when its count in HttpGetMsg's red point data is positive and
        // removed otherwise: blzzResult for the blPk button, blbsResult for blBoss, blgzResult for
        // the wage button.
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "blzzResult") > 0)//申请
        {
            AppGlobal.UM.ShowTipsHas(transform.Find("blPk/Image"), new Vector3(86.3f, 22.6f, 1), new Vector3(0.9f, 0.9f, 1));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(transform.Find("blPk/Image"));
        }

        if (JHJsonUtils.optionInt(HGM.getRedPointData, "blbsResult") > 0)//部落首领战
        {
            AppGlobal.UM.ShowTipsHas(transform.Find("blBoss/Image"), new Vector3(89.7f, 21.3f, 1), new Vector3(0.9f, 0.9f, 1));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(transform.Find("blBoss/Image"));
        }

        if (JHJsonUtils.optionInt(HGM.getRedPointData, "blgzResult") > 0)//有工资
        {
            AppGlobal.UM.ShowTipsHas(transform.Find("LeftTop/GongZi"), new Vector3(84, 23.2f, 1), new Vector3(0.9f, 0.9f, 1));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(transform.Find("LeftTop/GongZi"));
        }
        // Ends by hiding the info tab that click(0) just opened, along with buluoInfoPre and any
        // store; the requests started above still fill their texts when the replies arrive.
        HidePanel();
    }

    public void SetSelectImage(RectTransform tf)
    {
        // A null target is ignored; otherwise the highlight moves under tf and is centred there
        // with a zero anchored position.
        if (tf != null)
        {
            selectImage.SetParent(tf);
            selectImage.anchoredPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Tab switch by typeId: 0 info, 1 members, 2 build, 3 shop, 4 applications, 5 raid; each hides
    /// currentGm, makes the new panel current, and all but 2 start their server request. 6 and 7
    /// open dialogs without changing currentGm, and other values only hide seleShuLianZZ.
    /// </summary>
    public void click(int typeId)
    {
        if (seleShuLianZZ.activeSelf)
        {
            seleShuLianZZ.SetActive(false);
        }

        switch (typeId)
        {
            case 0://部落信息

                buluoInfoPre.SetActive(true);

                // Only the info and member tabs destroy the store; tabs 2 to 5 leave it in place.
                DesBlCk();
                currentGm.SetActive(false);
                currentGm = buLuoInfoTxt.transform.parent.gameObject;
                currentGm.SetActive(true);
                getBuLuoInFo();
              
                break;
            case 1://成员
                DesBlCk();
                currentGm.SetActive(false);
                currentGm = chengyuanGm;
                currentGm.SetActive(true);
                getBuLuoChengYuan();
                break;
            case 2://建设
                currentGm.SetActive(false);
                currentGm = jianSheGm;
                currentGm.SetActive(true);
                break;
            case 3://商店
                currentGm.SetActive(false);
                currentGm = shopGm;
                currentGm.SetActive(true);
                selectCanGongXian();
                break;
            case 4://申请
                currentGm.SetActive(false);
                currentGm = shenQingGm;
                currentGm.SetActive(true);
                getShenQing();
                break;
            case 5://资源抢夺
                currentGm.SetActive(false);
                currentGm = ziyuanQiangDuo;
                currentGm.SetActive(true);
                getQiangDuoList();
                break;
            case 6://资源占领
                // Opens the faction fight dialog under Window/dialog with this tribe's id and
                // shown name, then destroys this panel's grandparent, which removes this component
                // too.
                var go = Instantiate(Resources.Load<GameObject>("dialog/banpaiFight"));
                go.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
                var fof = go.GetComponent<FightOfFaction>();
                fof.buluoId = UM.blId;
                fof.buluoName = blNameTxt.text;

                Destroy(transform.parent.parent.gameObject);
                break;
            case 7://部落首领战
                // The boss dialog is parented to this panel, so the tribe window stays open
                // underneath it.
                var ggo = Instantiate(Resources.Load<GameObject>("dialog/buluoboss"));
                ggo.transform.SetParent(transform, false);
                break;
        }
    }

    private void OnDisable()
    {
        // Hides the last shown tab so it is not left active when the window comes back.
        currentGm.SetActive(false);
    }

    public void HidePanel()
    {
        // Does nothing before currentGm is first set; otherwise hides the tab and the info prefab
        // and destroys the store.
        if (currentGm != null)
        {
            currentGm.SetActive(false);
            buluoInfoPre.SetActive(false);
            DesBlCk();
        }
    }

    /// <summary>
    /// 销毁部落店铺
    /// </summary>
    public void DesBlCk()
    {
        if (blckObj != null)
        {
            // DestroyImmediate removes the store within this frame, so a following lookup such as
            // showWZCK's GetComponentInChildren cannot find the old one; a plain Destroy would
            // only act at frame end.
            DestroyImmediate(blckObj);
        }
    }
    /// <summary>
    /// 获取部落信息
    /// </summary>
    void getBuLuoInFo()
    {
        // Posts the current tribe id UM.blId; buLuoInfo_resultHandler fills the info tab and the
        // main header texts.
        UM.loding.showLoding();
        HttpUtil httpUtill = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        httpUtill.resultHandler += buLuoInfo_resultHandler;
        httpUtill.post(AppGlobal.SERVER_IP + ServerAction.buLuoInfo, wf, false);
    }

    private void buLuoInfo_resultHandler(WWW www, JsonData jd)
    {
        // Like every handler here, it closes the loader first, stops with a message on a network
        // error, logs and stops when no JSON came back, and shows the server's msg when state is
        // not "1".
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
         
        // jiachengArr sits beside data at the top level, so it is read before jd is replaced by
        // its data object.
        var jiachengArr = jd["jiachengArr"];
        jd = jd["data"];

        var zz = JhDataInfo.getZhongzu(jd["zhongzu"].ToString());
        zhongZuIcon.overrideSprite = Resources.Load<Sprite>("zhongzu/" + zz); 
        blNameTxt.text = jd["blName"].ToString();
             int lv = int.Parse(jd["lv"].ToString());
        // Level 1 keeps the image's current sprite, levels 2 to 4 use blLv2 and level 5 or more
        // uses blLv3, each resized to the sprite's native size.
        if (lv >= 2 && lv < 5)
        {
            blImg.overrideSprite = blLv2;
            blImg.SetNativeSize();
        }

        if (lv >= 5)
        {
            blImg.overrideSprite = blLv3;
            blImg.SetNativeSize();
        }

        // Member cap grows by 10 per level from 40: level 1 gives 40, level 3 gives 40 + 2 × 10 =
        // 60.
        int mc = 40 + (lv - 1) * 10;
        float jiacheng = float.Parse(jiachengArr["vals"].ToString());
        int zhiweiLv = int.Parse(jd["zhiweiLv"].ToString());
        // Bonus is level times the per-level value, plus one more step for zhiweiLv 1 or 2; level
        // 3 with vals 0.5 gives 1.5, or 2.0 for those two posts. Only those posts see the notice
        // buttons.
        float sxValue = lv * jiacheng;
        if (zhiweiLv == 1 || zhiweiLv == 2)
        {
            sxValue += jiacheng;
            btns.SetActive(true);
        }
        else
        {
            btns.SetActive(false);
        }

        // "0" shows the wage button; any other value leaves it as it was, it is not hidden here.
        if (jd["isLq"].ToString() == "0")
        {
            lqgzGameObj.SetActive(true);
        }
        buLuoInfoTxt.text = "部落：" + jd["blName"] + "\n\n" + "等级:" + lv
           + "(" + jd["exp"] + "/" + jd["needExp"] + ")              " + "资源:" + jd["ziyuan"] + "\n\n" + "酋长:" + jd["nickName"]
           + "                成员数量:" + jd["ct"] + "/" + mc + "\n\n" + "种族:" + zz + "\n\n" + "当前加成：" + jiachengArr["name"] + "+" + sxValue;

        buluoName_Main.text = "酋长：" + jd["nickName"].ToString();
        buluoLevel_Main.text = "等级：" + lv + "(" + jd["exp"] + "/" + jd["needExp"] + ")";
        buluoZiYuan_Main.text = "资源：" + jd["ziyuan"].ToString();
        // The resource line is copied so both places always show the same text.
        ZiYuanGongZhan.text = buluoZiYuan_Main.text;
    }

    /// <summary>
    /// 获取部落成员
    /// </summary>
    void getBuLuoChengYuan()
    {
        UM.loding.showLoding();
        HttpUtil httpUtill = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        httpUtill.resultHandler += buLuoChengYuan_resultHandler;
        httpUtill.post(AppGlobal.SERVER_IP + ServerAction.buLuoChengYuan, wf, false);
    }
    private void buLuoChengYuan_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        // Destroy is deferred to the end of the frame, so childCount stays fixed while the loop
        // walks every old row.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }


        if (jd["state"].ToString() == "1")
        {
            var arr = jd["data"];
            chengYuanInfos.Clear();
            // The raw array is kept so refreshCy can redraw rows after sorting without a new
            // request.
            chenYuanData = arr;
            for (int i = 0; i < arr.Count; i++)
            {
                GameObject go = Instantiate(item);
                go.transform.SetParent(itemParent, false);
                Text t1 = go.transform.Find("mingci").GetComponent<Text>();
                t1.text = arr[i]["level"].ToString();
                Text t2 = go.transform.Find("val1").GetComponent<Text>();
                string ncName = arr[i]["nickName"].ToString();
                t2.text = ncName;
                // zhiweiLv indexes zhiweiLevel directly, so the server value must be 0 to 4 or
                // this throws.
                string zhiweiLv = zhiweiLevel[int.Parse(arr[i]["zhiweiLv"].ToString())];
                Text t3 = go.transform.Find("val2").GetComponent<Text>();
                t3.text = zhiweiLv;
                Text t4 = go.transform.Find("val3").GetComponent<Text>();
                t4.text = arr[i]["gongxian"].ToString();
                Text t5 = go.transform.Find("val4").GetComponent<Text>();
                t5.text = arr[i]["zhouGongXian"].ToString();
                Text t6 = go.transform.Find("val5").GetComponent<Text>();
                // lastTime is parsed and shown as a date only; a value DateTime.Parse cannot read
                // throws here and stops the rest of the list.
                t6.text = DateTime.Parse(arr[i]["lastTime"].ToString()).ToString("yyyy-MM-dd");

                // The uid and nickname are held in loop-local strings so each row's listener
                // captures its own member; a click stores the uid, titles zhuChuText and opens
                // zhuChuGM.
                string crurruid = arr[i]["uid"].ToString();
                go.GetComponent<Button>().onClick.AddListener(() =>
                {

                    currentBlUid = crurruid;
                    zhuChuText.text = ncName;
                    UM.setActiveForAnim(zhuChuGM, true, 0, true);

                });

                ChengYuanInfo cyf = new ChengYuanInfo();
                cyf.level = JHJsonUtils.optionInt(arr[i], "level");
                cyf.nickName = JHJsonUtils.optionString(arr[i], "nickName");
                cyf.zhiweiLv = JHJsonUtils.optionInt(arr[i], "zhiweiLv");
                cyf.gongxian = JHJsonUtils.optionInt(arr[i], "gongxian");
                cyf.zhouGongXian1 = JHJsonUtils.optionInt(arr[i], "zhouGongXian");
                cyf.lastTime = JHJsonUtils.optionString(arr[i], "lastTime");
                // Records the row's position in chenYuanData; sorting reorders chengYuanInfos but
                // keeps this link.
                cyf.index = i;
                chengYuanInfos.Add(cyf);
            }
        }
    }

    /// <summary>
    /// Sorts the cached list by column 0 level, 1 nickName, 2 zhiweiLv, 3 gongxian, 4 zhouGongXian1
    /// or 5 lastTime, then redraws. With each flag starting false, a column's first sort is
    /// descending and each later call flips it; an unknown index returns without touching flags or
    /// rows.
    /// </summary>
    public void sortCYByIndex(int index)
    {
        if (chenYuanData == null)
            return; //未获取成员

        switch (index)
        {
            case 0:
                if (sortOrder[index])
                {
                    chengYuanInfos.Sort((a, b) => a.level.CompareTo(b.level));
                }
                else
                {
                    chengYuanInfos.Sort((a, b) => b.level.CompareTo(a.level));
                }
                break;
            case 1:
                if (sortOrder[index])
                {
                    chengYuanInfos.Sort((a, b) => a.nickName.CompareTo( b.nickName));
                }
                else
                {
                    chengYuanInfos.Sort((a, b) => b.nickName.CompareTo(a.nickName));
                }
                break;
            case 2:
                if (sortOrder[index])
                {
                    chengYuanInfos.Sort((a, b) => a.zhiweiLv.CompareTo(b.zhiweiLv));
                }
                else
                {
                    chengYuanInfos.Sort((a, b) => b.zhiweiLv.CompareTo(a.zhiweiLv));
                }
                break;
            case 3:
                if (sortOrder[index])
                {
                    chengYuanInfos.Sort((a, b) => a.gongxian.CompareTo(b.gongxian));
                }
                else
                {
                    chengYuanInfos.Sort((a, b) => b.gongxian.CompareTo(a.gongxian));
                }
                break;
            case 4:
                if (sortOrder[index])
                {
                    chengYuanInfos.Sort((a, b) => a.zhouGongXian1.CompareTo(b.zhouGongXian1));
                }
                else
                {
                    chengYuanInfos.Sort((a, b) => b.zhouGongXian1.CompareTo(a.zhouGongXian1));
                }
                break;
            case 5:
                if (sortOrder[index])
                {
                    // lastTime is compared as the strings received, not as parsed dates.
                    chengYuanInfos.Sort((a, b) => a.lastTime.CompareTo(b.lastTime));
                }
                else
                {
                    chengYuanInfos.Sort((a, b) => b.lastTime.CompareTo(a.lastTime));
                }
                break;
            default:
                return;
        }
        // Flipped only after a valid sort, so the next call on the same column reverses the order.
        sortOrder[index] = !sortOrder[index];
        refreshCy(chenYuanData);
    } 

    /// <summary>
    /// Rebuilds rows in chengYuanInfos order but reads every shown value from data at each entry's
    /// saved index, so data must be the array the list was built from.
    /// </summary>
    void refreshCy(JsonData data)
    {
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }

        for (int i = 0; i < chengYuanInfos.Count; i++)
        {
            ChengYuanInfo info = chengYuanInfos[i];
            int index = info.index;
            GameObject go = Instantiate(item);
            go.transform.SetParent(itemParent, false);
            Text t1 = go.transform.Find("mingci").GetComponent<Text>();
            t1.text = data[index]["level"].ToString();
            Text t2 = go.transform.Find("val1").GetComponent<Text>();
            string ncName = data[index]["nickName"].ToString();
            t2.text = ncName;
            string zhiweiLv = zhiweiLevel[int.Parse(data[index]["zhiweiLv"].ToString())];
            Text t3 = go.transform.Find("val2").GetComponent<Text>();
            t3.text = zhiweiLv;
            Text t4 = go.transform.Find("val3").GetComponent<Text>();
            t4.text = data[index]["gongxian"].ToString();
            Text t5 = go.transform.Find("val4").GetComponent<Text>();
            t5.text = data[index]["zhouGongXian"].ToString();
            Text t6 = go.transform.Find("val5").GetComponent<Text>();
            t6.text = DateTime.Parse(data[index]["lastTime"].ToString()).ToString("yyyy-MM-dd");

            string crurruid = data[index]["uid"].ToString();
            // Rows made here get the same selection listener as rows from the first load.
            go.GetComponent<Button>().onClick.AddListener(() =>
            {

                currentBlUid = crurruid;
                zhuChuText.text = ncName;
                UM.setActiveForAnim(zhuChuGM, true, 0, true);

            });
        }
    }

    /// <summary>
    /// 开启公告检索 
    /// </summary>
    public void startShowNotice()
    {
        // Shows the notice UI through UM's showGmScritp, then requests its text.
        AppGlobal.UM.showGmScritp.showGM(noticeUI);
        getNotice();
    }

    /// <summary>
    /// 踢出部落
    /// </summary>
    public void tiChuBuLuo()
    {
        // The dialog closes even when no member has been picked; the request needs a uid stored by
        // a member row click.
        UM.setActiveForAnim(zhuChuGM, false, 0, true);
        if (currentBlUid == null)
        {
            UM.messageRect.showMessage("你还未选择");
            return;
        }
        UM.loding.showLoding();
        HttpUtil httpUtill = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("tiChuUid", JHCodeUtil.Encrypt(currentBlUid, AppGlobal.MMKey));
        httpUtill.resultHandler += tiChuBuLuo_resultHandler;
        httpUtill.post(AppGlobal.SERVER_IP + ServerAction.tiChuBuLuo, wf, false);
    }
    private void tiChuBuLuo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // Unlike the list handlers, the server msg is shown on success as well as on failure.
        UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() != "1")
        {
            return;
        }

        // On success the dialog stays closed and the member list reloads through the members tab.
        zhuChuGM.SetActive(false);
        click(1);  
    }

    /// <summary>
    /// Stores the build type read by goJianShe and opens shuLianDuGm.
    /// </summary>
    public void jianShe(int jianSheType)
    {
        currentJianSheType = jianSheType;
        UM.setActiveForAnim(shuLianDuGm, true, 0, true);
    }

    public void goJianShe(string zhongzu)
    {
        // Type 0 closes shuLianDuGm before sending; other types leave it open while the request
        // runs.
        if (currentJianSheType == 0)
        {
            UM.setActiveForAnim(shuLianDuGm, false, 0, true);
        }
        UM.loding.showLoding();
        HttpUtil httpUtill = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("jianSheType", JHCodeUtil.Encrypt(currentJianSheType.ToString(), AppGlobal.MMKey));
        wf.AddField("zhongzu", JHCodeUtil.Encrypt(zhongzu, AppGlobal.MMKey));
        httpUtill.resultHandler += jianShe_resultHandler;
        httpUtill.post(AppGlobal.SERVER_IP + ServerAction.jianShe, wf, false);
    }

    private void jianShe_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() != "1")
        {
            return;
        }

        // A successful build refreshes the gold and diamond texts and replaces
        // UserInfoJH.ShuLianDus with the returned shulianArr.
        UM.jinBi.text = jd["jinbi"].ToString();
        UM.zuanShi.text = jd["zuanshi"].ToString();
        UserInfoJH.ShuLianDus = jd["shulianArr"];
    }

    /// <summary>
    /// 获取部落请求
    /// </summary>
    void getShenQing()
    {
        // Loads pending applications for UM.blId; the handler rebuilds rows under addItemParent.
        UM.loding.showLoding();
        HttpUtil httpUtill = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        httpUtill.resultHandler += buLuoShenQing_resultHandler;
        httpUtill.post(AppGlobal.SERVER_IP + ServerAction.buLuoShenQing, wf, false);
    }
    private void buLuoShenQing_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        for (int i = 0; i < addItemParent.childCount; i++)
        {
            Destroy(addItemParent.GetChild(i).gameObject);
        }

        if (jd["state"].ToString() == "1")
        {
            var arr = jd["data"];
            for (int i = 0; i < arr.Count; i++)
            {
                GameObject go = Instantiate(shenQingItem);
                go.transform.SetParent(addItemParent, false);
                Text t1 = go.transform.Find("mingci").GetComponent<Text>();
                t1.text = arr[i]["level"].ToString();
                Text t2 = go.transform.Find("val1").GetComponent<Text>();
                string ncName = arr[i]["nickName"].ToString();
                t2.text = ncName;

                string vipLevel = arr[i]["vipLevel"].ToString();
                Text t3 = go.transform.Find("val2").GetComponent<Text>();
                t3.text = vipLevel;
                Text t4 = go.transform.Find("val3").GetComponent<Text>();
                t4.text = arr[i]["mingWang"].ToString();

                // Each row captures the applicant uid and blid from its own entry; a click stores
                // both and opens shenQingDig titled with the nickname.
                string crurruid = arr[i]["uid"].ToString();
                string cbid = arr[i]["blid"].ToString();
                go.GetComponent<Button>().onClick.AddListener(() =>
                {

                    currentShenQinUid = crurruid;
                    currentBlId = cbid;
                    shenQingItemTitle.text = ncName;
                    UM.setActiveForAnim(shenQingDig, true, 0, true);
                });

            }
        }
    }

    /// <summary>
    /// Closes shenQingDig, then sends the selected applicant, tribe and opType; both ids must have
    /// been set by an application row click.
    /// </summary>
    public void optShenQing(int opType)
    {
        UM.setActiveForAnim(shenQingDig, false, 0, true);

        if (currentShenQinUid == null || currentBlId == null)
        {
            UM.messageRect.showMessage("你还未选择");
            return;
        }
        UM.loding.showLoding();
        HttpUtil httpUtill = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("sqUid", JHCodeUtil.Encrypt(currentShenQinUid, AppGlobal.MMKey));
        wf.AddField("blId", JHCodeUtil.Encrypt(currentBlId, AppGlobal.MMKey));
        wf.AddField("opType", JHCodeUtil.Encrypt(opType.ToString(), AppGlobal.MMKey));
        httpUtill.resultHandler += optShenQing_resultHandler;
        httpUtill.post(AppGlobal.SERVER_IP + ServerAction.optShenQing, wf, false);
    }

    private void optShenQing_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        // The application list reloads through click(4) whatever the state, so handled entries
        // drop out once the server accepts them.
        click(4);
        if (jd["state"].ToString() != "1")
        {
            return;
        }

    }
    /// <summary>
    /// 离开部落
    /// </summary>
    void exitBuLuoClick()
    {
        // Asks for confirmation and calls exitBuLuo on OK.
        UM.dialogisOK.openDialog("确定退出部落？", "确定", "取消", exitBuLuo);
    }

    public void exitBuLuo()
    {
        // Sends an empty form; the reply alone decides the outcome.
        UM.loding.showLoding();
        HttpUtil httpUtill = new HttpUtil();
        WWWForm wf = new WWWForm();

        httpUtill.resultHandler += exitBuLuo_resultHandler;
        httpUtill.post(AppGlobal.SERVER_IP + ServerAction.exitBuLuo, wf, false);
    }

    private void exitBuLuo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // On success blId is reset to "0" and this panel's grandparent, the whole tribe window, is
        // destroyed.
        UM.blId = "0";
        Destroy(transform.parent.parent.gameObject);
    }

    /// <summary>
    /// Ends the transfer confirmation window 1.2 seconds after it opened.
    /// </summary>
    IEnumerator wtime()
    {
        yield return new WaitForSeconds(1.2f);
        isZhuanQiuZHang = false;
    }

    /// <summary>
    /// 任命
    /// </summary>
    /// <param name="type">1转让酋长2任命小酋长3任命勇者</param>
    public void renMing(int type)
    {
        // Transfer (type 1) needs two calls: the first arms isZhuanQiuZHang, starts wtime and only
        // warns; a second call within 1.2 seconds finds the flag set and sends. Types 2 and 3 send
        // at once.
        if (type == 1 && !isZhuanQiuZHang)
        {
            isZhuanQiuZHang = true;
            StartCoroutine(wtime());
            UM.messageRect.showMessage("你确定要转让酋长之位？，在1秒内再次点击以确定");
            return;
        }

        UM.loding.showLoding();
        HttpUtil httpUtill = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("type", JHCodeUtil.Encrypt(type.ToString(), AppGlobal.MMKey));
        // taUid is the member picked last in the member list.
        wf.AddField("taUid", JHCodeUtil.Encrypt(currentBlUid, AppGlobal.MMKey));
        httpUtill.resultHandler += renMingBuLuo_resultHandler;
        httpUtill.post(AppGlobal.SERVER_IP + ServerAction.renMingBuLuo, wf, false);
    }

    private void renMingBuLuo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() != "1")
        {
            return;
        }

        // On success the appointment panels reset to renMingP1 shown and renMingP2 and their
        // parent hidden, and the member list reloads to show the new posts.
        renMingP2.transform.parent.gameObject.SetActive(false);
        renMingP1.SetActive(true);
        renMingP2.SetActive(false);
        click(1);
    }

    /// <summary>
    /// 检索可用贡献
    /// </summary>
    public void selectCanGongXian()
    {
        // Sends an empty form; the handler shows canGongXian in currentGongXianTxt.
        UM.loding.showLoding();
        HttpUtil httpUtill = new HttpUtil();
        WWWForm wf = new WWWForm(); 
        httpUtill.resultHandler += selectCanGongXian_resultHandler;
        httpUtill.post(AppGlobal.SERVER_IP + ServerAction.selectCanGongXian, wf, false);
    }

    private void selectCanGongXian_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
 
        currentGongXianTxt.text = jd["canGongXian"].ToString() ;
    }

    /// <summary>
    /// 兑换物品
    /// </summary>
    /// <param name="type">兑换类型</param>
    public void buyGoods(int type)
    {
        // The exchange is sent only after the dialog's OK, which calls ExchangeGood with the same
        // captured type.
        AppGlobal.UM.dialogisOK.openDialog("是否确定兑换该物品?", "确定", "取消", () => ExchangeGood(type));
        
    }
    void ExchangeGood(int type)
    {
        UM.loding.showLoding();
        HttpUtil httpUtill = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("type", JHCodeUtil.Encrypt(type.ToString(), AppGlobal.MMKey));
        httpUtill.resultHandler += buyGoods_resultHandler;
        httpUtill.post(AppGlobal.SERVER_IP + ServerAction.buyGoods, wf, false);
    }

    private void buyGoods_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() != "1")
        {
            return;
        }

        // Returned items go through JHDataTools.addUserWuPin, and the contribution text takes the
        // reply's gongxian value.
        JHDataTools.addUserWuPin(jd);
        UM.playAudio(UM.audioManager.b_god, false);
        currentGongXianTxt.text = jd["gongxian"].ToString();
    }

    /// <summary>
    /// 获取符合条件的部落
    /// </summary>
    public void getQiangDuoList()
    {
        UM.loding.showLoding();
        HttpUtil httpUtill = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        httpUtill.resultHandler += getQiangDuoList_resultHandler;
        httpUtill.post(AppGlobal.SERVER_IP + ServerAction.getQiangDuoList, wf, false);
    }

    private void getQiangDuoList_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        for (int i = 0; i < qiangduoItemParent.childCount; i++)
        {
            Destroy(qiangduoItemParent.GetChild(i).gameObject);
        }


        if (jd["state"].ToString() == "1")
        {
            // The title shows this tribe's resources, and one row is made for each entry in data.
            blQiangTitleTxt.text = "部落资源:" + jd["ziyuan"].ToString();
            var arr = jd["data"];
            for (int i = 0; i < arr.Count; i++)
            {
                GameObject go = Instantiate(qiangduoItem);
                go.transform.SetParent(qiangduoItemParent, false);
                Text t1 = go.transform.Find("nickName").GetComponent<Text>();
                t1.text = arr[i]["nickName"].ToString();
                Text t2 = go.transform.Find("val1").GetComponent<Text>();
                t2.text = arr[i]["blName"].ToString();
                Text t3 = go.transform.Find("val2").GetComponent<Text>();
                t3.text = arr[i]["level"].ToString();
                Button btn = go.transform.Find("val3").GetComponent<Button>();
                // The val3 button raids by that entry's id, captured per row.
                string tuid = arr[i]["id"].ToString();
                btn.onClick.AddListener(() =>
                {

                    blQiangDuo(tuid);
                });
            }
        }
    }

    /// <summary>
    /// 部落抢夺
    /// </summary>
    /// <param name="tuid"></param>
    public void blQiangDuo(string tuid)
    {

        UM.loding.showLoding();
        HttpUtil httpUtill = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("tuid", JHCodeUtil.Encrypt(tuid, AppGlobal.MMKey));
        httpUtill.resultHandler += blQiangDuo_resultHandler;
        httpUtill.post(AppGlobal.SERVER_IP + ServerAction.blQiangDuo, wf, false);
    }

    private void blQiangDuo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Names are passed as this player first, then the opponent from the reply.
        string[] name = new string[]{
            UM.nickName.text,
            jd["nickName"].ToString()
        };

        // currentMaoXianLv is set to 1 before the fight starts; the callback passed to startPK
        // reloads the raid list.
        UM.PC.currentMaoXianLv = 1;
        UM.PC.startPK(jd, name, () => {
            getQiangDuoList();
        });

         
        // Rewards are filled right after startPK is called and only when shengli is "1"; the tribe
        // info is then fetched again so resources update.
        if (jd["shengli"].ToString() == "1")
        {
            UM.PC.JL.gameObject.SetActive(true);
            UM.PC.JL.expTxt.text = "贡献+" + jd["gongxian"].ToString();
            UM.PC.JL.jinbiTxt.text = "资源+" + jd["ziyuan"].ToString();
            getBuLuoInFo();
        } 
    }

    public void chengyuanInfoClcik()
    {
        // Shows the profile of the member row clicked last.
        UM.SUI.showUsInfo(currentBlUid);
    }


    public void clearAllSq()
    {
        // Sends an empty form; clearsq_resultHandler reloads the application tab whatever the
        // state.
        UM.loding.showLoding();
        HttpUtil httpUtill = new HttpUtil();
        WWWForm wf = new WWWForm();

        httpUtill.resultHandler += clearsq_resultHandler;
        httpUtill.post(AppGlobal.SERVER_IP + ServerAction.clearAllSq, wf, false);
    }

    private void clearsq_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        click(4);
        if (jd["state"].ToString() != "1")
        {
            return;
        }

    }

    /// <summary>
    /// 领取部落工资
    /// </summary>
    public void lqxs()
    {
        // Only opens a confirm dialog; lqxsOk sends the claim.
        UM.dialogisOK.openDialog("确定领取今日工资？(建议在21:00后领取,部落资源越多薪水越高噢！)", "领取", "取消", lqxsOk);
    }

    public void lqxsOk()
    {
        UM.loding.showLoding();
        HttpUtil httpUtill = new HttpUtil();
        WWWForm wf = new WWWForm();
        httpUtill.resultHandler += lqxs_resultHandler;
        httpUtill.post(AppGlobal.SERVER_IP + ServerAction.lqblgz, wf, false);
    }

    private void lqxs_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        // On success the gold text updates, the wage tip is removed and blgzResult is set to "0"
        // in HttpGetMsg, so the next OnEnable does not show the tip again.
        if (jd["state"].ToString() == "1")
        {
            AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_god, false);
            AppGlobal.UM.DestoryTipsHas(transform.Find("LeftTop/GongZi"));
            GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().setRedPointData("blgzResult", "0");
        }
    }

    void getNotice()
    {
        UM.loding.showLoding();
        HttpUtil httpUtill = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));        
        httpUtill.resultHandler += getNotice_resultHandler;
        httpUtill.post(AppGlobal.SERVER_IP + ServerAction.getNotice, wf, false);
    }

    private void getNotice_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }   
        // The stored notice is the message, a newline, then a ∮ line with the author; "Hi\n∮
        // -Name" loses its ∮, splits into "Hi" and "   -Name", and is shown as two lines with the
        // second pushed right by padding. A notice without a newline is shown as is.
        if (jd["state"].ToString() == "1")
        {
            ggTxt = jd["notice"].ToString();
            string txt = ggTxt.Replace("∮", string.Empty);
            string[] arry = txt.Split('\n');
            noticeText.text = arry.Length > 1 ? arry[0] + "\n                                                     " + arry[1] : arry[0];
        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }


    /// <summary>
    /// 编辑公告
    /// </summary>
    public void bianJiNotice()
    {
        // Swaps the display text for the input; the edit text is the part before the first ∮ with
        // newlines removed, so "Hi\n∮   -Name" edits as "Hi".
        noticeText.enabled = false;
        inputField.gameObject.SetActive(true);
        inputField.text = ggTxt.Split('∮')[0].Replace("\n",string.Empty);
       
    }

    /// <summary>
    /// 提交公告
    /// </summary>
    public void tiJiaoNotice()
    {
        // The first press while the input is hidden only opens editing.
        if (!inputField.gameObject.activeSelf)
        {
            bianJiNotice();
            AppGlobal.UM.messageRect.showMessage("请先编辑公告！");
            return;
        }
        // Texts of 128 characters or more are refused, so at most 127 are sent.
        if (inputField.text.Length >= 128)
        {
            AppGlobal.UM.messageRect.showMessage("不能超过128个字符");
            return;
        }

        // Any ∮ typed by the user becomes *, so only the appended signature line carries the
        // marker that getNotice and bianJiNotice split on.
        string contxt = inputField.text.Replace("∮", "*");
         contxt += "\n∮             -"+ AppGlobal.UM.nickName.text;

        UM.loding.showLoding();
        HttpUtil httpUtill = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("notice", JHCodeUtil.Encrypt(contxt, AppGlobal.MMKey));
        wf.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        httpUtill.resultHandler += tjnotice_resultHandler;
        httpUtill.post(AppGlobal.SERVER_IP + ServerAction.tjBlNotice, wf, false);
    }

    private void tjnotice_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        } 
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // On success ggTxt becomes the edited text, the display shows the part before any ∮,
            // and the input closes.
            ggTxt = inputField.text  ;
            Debug.Log(inputField.text.Split('∮')[0]);
            noticeText.text = inputField.text.Split('∮')[0];
            noticeText.enabled = true;
            inputField.gameObject.SetActive(false);
        } 
    }

}
