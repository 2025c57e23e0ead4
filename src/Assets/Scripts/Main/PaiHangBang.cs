/*
 * Shows ranked lists fetched from the server and a ranked-match status screen. PaiHangBang creates
 * 20 ranking rows once, and two tiers of category buttons each choose a type key that init posts
 * to the server. Its response handler relabels the column headers for that key, fills one row per
 * returned entry and wires row clicks to monster or player info. PaiWei loads the player's
 * ranked-match status, turns the stored rank number into a tier name plus step and shows the win
 * rate as digit sprites. It also posts lineup changes, matchmaking and reward claims, each
 * answered by its own handler; PaiWeiModel and CkswModel only hold UI references.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;

public class PaiHangBang : MonoBehaviour
{
    //排行榜
    SeeUserInfo sui;
    public Button[] firstLeftBts;//一级按钮类排行榜显示
    public Transform scondBtParent;//二级栏按钮父集
    Button[] scondLeftBts;
    public Button leftBtItem;//二级按钮
    public UIUtilManager UM;
    public Text titleTxt;
    public string currentType;
    public Transform itemParent;
    public GameObject item;
    private List<Text> ItemRankTexts = new List<Text>();
    private List<Image> ItemRankImages = new List<Image>();
    /// <summary>
    /// Type keys behind first-level buttons 0 to 3, as wired in InitLeftBt; the first key of each
    /// list is the one loaded when its button is clicked.
    /// </summary>
    string[] firstLeftBtList1 = { "shiwulian", "jinjichang", "paiwei", "shouLing", "chengjiu", "shengwu", "tujian" };
    string[] firstLeftBtList2 = { "buluo", "blzz" };
    string[] firstLeftBtList3 = { "yiyu", "qianceng", "moShou" };
    string[] firstLeftBtList4 = { "SanXiao", "shouHuG", "Bomb", "bingQi", "TanChiShe", "shiZhe", "congLin" };

    /// <summary>
    /// Column header texts; the response handler resets them to defaults and then relabels them per
    /// currentType, t1 over the val1 column, t2 over val2 and t3 over val3.
    /// </summary>
    public Text t1;
    public Text t3;
    public Text t2;
    static Dictionary<string, int> afd;
    void Awake()
    {
        // Requires a scene object named "Window" with a child "useInfo" carrying SeeUserInfo; Find
        // returns null otherwise and the chained call throws.
        sui = GameObject.Find("Window").transform.Find("useInfo").GetComponent<SeeUserInfo>();
        // Creates exactly 20 rows up front and reuses them; the response handler only hides, shows
        // and rewrites them, so a list can show at most 20 entries.
        for (int i = 0; i < 20; i++)
        {
            GameObject g = Instantiate<GameObject>(item);
            g.transform.SetParent(itemParent, false);
            this.ItemRankTexts.Add(g.transform.Find("mingci").GetComponent<Text>());
            this.ItemRankImages.Add(g.transform.Find("mingciIcon").GetComponent<Image>());
            // Only the first row gets its "Light" child switched on.
            if (i == 0)
            {
                g.transform.Find("Light").gameObject.SetActive(true);
            }
            this.ItemRankTexts[i].text = (i + 1).ToString();
            // Rows 1 to 3 hide the number text and show the sprite loaded from VIPNumber/1, /2 and
            // /3 instead; later rows hide the icon and keep the text.
            if (i <= 2)
            {
                this.ItemRankTexts[i].transform.gameObject.SetActive(false);
                string rp = string.Format("VIPNumber/{0}", i + 1);
                this.ItemRankImages[i].overrideSprite = Resources.Load<Sprite>(rp);
            }
            else
            {
                this.ItemRankImages[i].transform.gameObject.SetActive(false);
            }


        }
        InitLeftBt();
        // Highlights the first top-level button to match the first category that OnEnable loads.
        LeftBtnBG(0);
    }

    void OnEnable()
    {
        // Each time the panel is shown it requests the first key of the first category, titled by
        // GetTypeString.
        init(firstLeftBtList1[0]);
        scondLeftBts = scondBtParent.GetComponentsInChildren<Button>();
        for (int i = 0; i < scondLeftBts.Length; i++)
        {
            // The first six existing second-level buttons are shown and any beyond are hidden.
            // InstantiateLeftBt below then replaces the whole set with one button per entry of
            // firstLeftBtList1.
            if (i <= 5)
            {
                scondLeftBts[i].gameObject.SetActive(true);
            }
            else
            {
                scondLeftBts[i].gameObject.SetActive(false);
            }
        }
        InstantiateLeftBt(firstLeftBtList1);
    }

    /// <summary>
    /// Maps a type key to the title shown in titleTxt and on second-level buttons; a key not listed
    /// yields string.Empty.
    /// </summary>
    private string GetTypeString(string type)
    {
        switch (type)
        {
            case "shiwulian":
                return "食物链";
			case "jinjichang":
				return "竞技场";
			case "paiwei":
                return "排位";
			case "buluo":
				return "部落";
			case "shengwu":
				return "生物榜";
			case "qianceng":
				return "千层塔";
			case "chengjiu":
                return "成就";
			case "shouHuG":
                return "守护战争";
			case "shiZhe":
                return "适者生存";
			case "congLin":
                return "穿越丛林";
			case "tujian":
                return "图鉴";
			case "yiyu":
                return "异域";
			case "bingQi":
                return "兵器之争";
			case "moShou":
                return "上古魔兽";
			case "TanChiShe":
                return "贪吃蛇";
			case "SanXiao":
                return "消消乐";
			case "Bomb":
				return "疯狂炸弹";
			case "blzz":
                return "部落战争";
			case "shouLing":
                return "种族首领";
        }
        return string.Empty;
    }


    /// <summary>
    /// Sets currentType before the request is sent, and the response handler reads currentType
    /// rather than anything in the reply. The headers therefore follow whichever type was requested
    /// last, even if an earlier reply arrives after it.
    /// </summary>
    public void init(string type)
    {
        this.titleTxt.text = this.GetTypeString(type);
        this.currentType = type;
        //加载菊花
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        // The type key is sent encrypted with AppGlobal.MMKey; each call uses a new HttpUtil, so
        // handlers do not pile up on a shared instance.
        wf.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        hu.resultHandler += pkDwon_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getPaiHangData, wf, false);
    }
    /// <summary>
    /// Hides the "RawImage" marker on every child of scondBtParent and shows it on Btn. Showing it
    /// inside the loop means that with no children nothing is marked.
    /// </summary>
    private void SetChoiceSprite(Button Btn)
    {
        for (int j = 0; j < this.scondBtParent.childCount; j++)
        {
            this.scondBtParent.GetChild(j).Find("RawImage").gameObject.SetActive(false);
            Btn.transform.Find("RawImage").gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Rebuilds the second-level buttons for one category. Destroy is deferred to the end of the
    /// frame, so the old buttons still count as children during this call and are removed
    /// afterwards.
    /// </summary>
    private void InstantiateLeftBt(string[] list)
    {
        for (int j = 0; j < this.scondBtParent.childCount; j++)
        {
            Destroy(this.scondBtParent.GetChild(j).gameObject);
        }
        for (int i = 0; i < list.Length; i++)
        {
            Button leftBt = Instantiate<Button>(leftBtItem, this.scondBtParent);
            // "moShou" gets a button label that differs from its title text in GetTypeString.
            leftBt.transform.Find("Text").GetComponent<Text>().text = GetTypeString(list[i]);
            if (list[i] == "moShou")
            {
                leftBt.transform.Find("Text").GetComponent<Text>().text = "魔兽击杀(周)";
            }
            // The for-loop variable is shared by every iteration, so this copy lets each listener
            // load its own list entry instead of the final value of i.
            int ss = i;
            leftBt.onClick.AddListener(delegate
            {
                this.init(list[ss]);
                this.SetChoiceSprite(leftBt);
            });
            // The first button of a new list is marked as selected without sending a request; the
            // caller issues init for that same entry.
            if (ss == 0)
            {
                this.SetChoiceSprite(leftBt);
            }

        }
    }
    /// <summary>
    /// Child index 1 of each top-level button is its highlight; every highlight is switched off and
    /// then only the one at index is switched on.
    /// </summary>
    private void LeftBtnBG(int index)
    {
        for (int j = 0; j < this.firstLeftBts.Length; j++)
        {
            firstLeftBts[j].transform.GetChild(1).gameObject.SetActive(false);
        }
        firstLeftBts[index].transform.GetChild(1).gameObject.SetActive(true);
    }
    /// <summary>
    /// Each top-level button rebuilds the second-level list, moves the highlight and loads that
    /// list's first key. Buttons 0 and 1 rebuild before highlighting while 2 and 3 highlight first,
    /// and both orders end in the same state.
    /// </summary>
    private void InitLeftBt()
    {
        firstLeftBts[0].onClick.AddListener(delegate
        {
            this.InstantiateLeftBt(this.firstLeftBtList1);
            this.LeftBtnBG(0);
            this.init(this.firstLeftBtList1[0]);
        });
        firstLeftBts[1].onClick.AddListener(delegate
        {
            this.InstantiateLeftBt(this.firstLeftBtList2);
            this.LeftBtnBG(1);
            this.init(this.firstLeftBtList2[0]);
        });
        firstLeftBts[2].onClick.AddListener(delegate
        {
            this.LeftBtnBG(2);
            this.InstantiateLeftBt(this.firstLeftBtList3);
            this.init(this.firstLeftBtList3[0]);
        });
        firstLeftBts[3].onClick.AddListener(delegate
        {
            this.LeftBtnBG(3);
            this.InstantiateLeftBt(this.firstLeftBtList4);
            this.init(this.firstLeftBtList4[0]);
        });
    }
    void pkDwon_resultHandler(WWW www, JsonData jd)
    {
        // The loading indicator is closed before any check, so it never stays up after a network
        // error, an empty reply or a non-1 state.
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
        // Any state other than "1" leaves the rows and headers exactly as they were.
        if (jd["state"].ToString() == "1")
        {
            //数据请求成功
            for (int j = 0; j < itemParent.childCount; j++)
            {
                itemParent.GetChild(j).gameObject.SetActive(false);
                Button g = itemParent.GetChild(j).GetComponent<Button>();
                g.onClick.RemoveAllListeners();
            }
            // Defaults that apply to any type not matched by the checks below, such as jinjichang,
            // shiwulian or Bomb.
            t1.text = "数据";
            t2.text = "玩家昵称";
            t3.text = "-";

            if (this.currentType == "shengwu")
            {
                t1.text = "怪物昵称";
                t3.text = "评分";
            }
            if (this.currentType == "paiwei")
            {
                t1.text = "段位";
            }
            if (this.currentType == "buluo")
            {
                t1.text = "建设度";
                t2.text = "部落名";
                t3.text = "等级";
            }
            if (this.currentType == "qianceng")
            {
                t1.text = "层数";
                t2.text = "玩家昵称";
                t3.text = "-";
            }
            if (this.currentType == "tujian")
            {
                t1.text = "图鉴数";
                t2.text = "玩家昵称";
                t3.text = "-";
            }
            if (this.currentType == "chengjiu")
            {
                t1.text = "成就点";
                t2.text = "玩家昵称";
                t3.text = "-";
            }
            if (this.currentType == "yiyu")
            {
                t1.text = "击杀";
                t2.text = "玩家昵称";
                t3.text = "-";
            }
            if (this.currentType == "shouHuG" || this.currentType == "shiZhe" || this.currentType == "congLin" || this.currentType == "bingQi" || this.currentType == "TanChiShe" || this.currentType == "SanXiao")
            {
                t1.text = "分数";
                t2.text = "玩家昵称";
                t3.text = "-";
            }
            if (this.currentType == "moShou")
            {
                t1.text = "魔兽总星级";
                t2.text = "玩家昵称";
                t3.text = "-";
            }
            if (this.currentType == "blzz")
            {
                t1.text = "积分";
                t2.text = "部落名称";
                t3.text = "等级";
            }
            if (this.currentType == "shouLing")
            {
                t1.text = "种族";
                t2.text = "玩家昵称";
                t3.text = "战绩";
            }
            JsonData dataList = jd["data"];
            // Rows are addressed with GetChild(j), so the reply must not contain more entries than
            // there are rows (20 from Awake), or GetChild throws.
            for (int j = 0; j < dataList.Count; j++)
            {
                GameObject g = itemParent.GetChild(j).gameObject;
                g.SetActive(true);
                Text mingci = g.transform.Find("mingci").GetComponent<Text>();
                // The rank is rewritten from the list position, so rows 1 to 3 get their text back
                // but that text stays hidden behind the icon set in Awake.
                mingci.text = (j + 1).ToString();
                Text val1 = g.transform.Find("val1").GetComponent<Text>();
                if (this.currentType == "paiwei")
                {
                    // Same decoding as PaiWei.getDuanWei. For 7: tier 7/5 = 1, step 7%5+1 = 3,
                    // then 6-3 = 3, giving DUAN_WEIS[1] + "3". Above 29 the tier is capped at 5
                    // and the step is the value minus 24, so 32 gives 8, then -2, clamped to 1.
                    int ss = int.Parse(dataList[j]["val1"].ToString());
                    int winSum = 0;
                    winSum = ss / 5;
                    int level = ss % 5 + 1;
                    if (winSum > 5)
                    {
                        winSum = 5;
                        level = ss - 24;
                    }
                    level = 6 - level;
                    if (level < 1)
                    {
                        level = 1;
                    }
                    string dw = PaiWei.DUAN_WEIS[winSum] + level;
                    val1.text = dw;
                }
                else
                {
                    val1.text = dataList[j]["val1"].ToString();
                }

                Text val2 = g.transform.Find("val2").GetComponent<Text>();
                val2.text = dataList[j]["val2"].ToString();

                Text val3 = g.transform.Find("val3").GetComponent<Text>();
                if (dataList[j]["val3"] != null)
                {
                    // For these types val3 arrives as a number that may have a fractional part; it
                    // is parsed as float and truncated, so "12.0" shows as 12.
                    if (this.currentType == "buluo" || this.currentType == "blzz" || this.currentType == "shouLing")
                    {
                        int ss = (int)float.Parse(dataList[j]["val3"].ToString());
                        val3.text = ss.ToString();
                    }
                    else
                    {
                        val3.text = dataList[j]["val3"].ToString();
                    }
                }
                else
                {
                    // A missing val3 shows a dash instead of keeping text from a previous load.
                    val3.text = "-";
                }
                // val4 is the id passed on click: monster details for the shengwu list, player
                // details for every other list. Rows without val4 stay without a listener, because
                // all listeners were cleared above.
                if (dataList[j]["val4"] != null)
                {
                    Button btn = g.GetComponent<Button>();
                    string valId = dataList[j]["val4"].ToString();
                    if (this.currentType == "shengwu")
                    {
                        btn.onClick.AddListener(delegate
                        {
                            AppGlobal.UM.canMonsterInfo.getMonsterInfo(valId);
                        });
                    }
                    else
                    {
                        btn.onClick.AddListener(delegate
                        {
                            sui.showUsInfo(valId);
                        });
                    }

                }
            }
        }
    }
}
public class PaiWei : MonoBehaviour
{
    /// <summary>
    /// 排位UI
    /// </summary>
    public static readonly string[] DUAN_WEIS = { "青铜", "白银", "黄金", "铂金", "钻石", "王者" };
    public UIUtilManager UM;
    public PaiWeiModel pa1;
    public PaiWeiModel pa2;//选择斗的生物皮肤

    public Text duanWeiTxt;
    public Text sumTxt;
    public Text lishiZuiGaoTxt;
    public Image duanWeiIcon;

    public Image[] showVectoryImg;
    public GameObject mostVectory;
    public GameObject vectoryPercent;
    public Text remainingTxt;//挑战次数剩余

    /// <summary>
    /// Lineup slot chosen by modelClick; it is sent encrypted as "p" when a monster is set for that
    /// slot.
    /// </summary>
    private int currentSelectType;//当前选择的生物位置
    CoMonSelectUI comSelectUI;
    public PKControl PC;
    /// <summary>
    /// "-1" means no monster chosen; enterSelect refuses to send while it holds that value.
    /// </summary>
    string currentUserMid = "-1";//上阵生物
    /// <summary>
    /// Switches to the event music, hides the reward message left by an earlier match, shows the
    /// loader and fetches the ranked-match status; OnDisable restores the default music.
    /// </summary>
    void OnEnable()
    {
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_huodong, 0.5f);
        PC.JL.msgTxt.gameObject.SetActive(false);
        UM.loding.showLoding();
        init();
    }
    void OnDisable()
    {
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 0.5f);
    }

    public void init()
    {
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += qiangDuoHuSong_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getPaiWeiUpInfo, wf, false);
    }

    void qiangDuoHuSong_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() == "1")
        {
            // Both the current and the highest rank arrive as a single number; getDuanWei splits
            // each into a tier index and a step, which are joined as the tier name followed by the
            // step.
            int median = int.Parse(jd["duanwei"].ToString());
            int[] dw = getDuanWei(median);
            string duanWeiMc = DUAN_WEIS[dw[0]] + dw[1];
            this.duanWeiIcon.overrideSprite = Resources.Load<Sprite>("duanweiIcon/" + dw[0]);
            this.duanWeiTxt.text = "当前段位:" + duanWeiMc;

            // Fills the two lineup slots from the user's own monster ids in the reply.
            initP(jd["p1"].ToString(), pa1);
            initP(jd["p2"].ToString(), pa2);

            int maxDw = int.Parse(jd["maxduanwei"].ToString());
            int[] max = getDuanWei(maxDw);
            duanWeiMc = DUAN_WEIS[max[0]] + max[1];
            this.lishiZuiGaoTxt.text = "历史最高:" + duanWeiMc;
            int sheng = int.Parse(jd["sheng"].ToString());
            int bai = int.Parse(jd["bai"].ToString());
            remainingTxt.text = "今日剩余挑战次数：" + jd["remaining"].ToString();
            this.sumTxt.text = "总场次:" + (sheng + bai).ToString();
            // Guards the division; with no games played the win-rate images keep whatever they
            // showed before.
            if ((sheng + bai) > 0)
            {
                float shengLv = sheng * 100f / (sheng + bai);                     //胜率

                // The rate is truncated to a whole percent. 100 shows only the mostVectory object;
                // below 10 one digit sprite goes in slot 0; otherwise slot 1 takes the tens digit
                // and slot 0 the units, so 67.5% gives "6" and "7".
                if ((int)shengLv == 100)
                {
                    mostVectory.SetActive(true);
                    for (int i = 0; i < showVectoryImg.Length; i++)
                    {
                        showVectoryImg[i].gameObject.SetActive(false);
                    }
                    vectoryPercent.SetActive(false);
                }
                else if ((int)shengLv < 10)
                {
                    mostVectory.SetActive(false);
                    vectoryPercent.SetActive(true);
                    for (int i = 0; i < showVectoryImg.Length; i++)
                    {
                        showVectoryImg[i].gameObject.SetActive(false);
                    }
                    showVectoryImg[0].gameObject.SetActive(true);
                    showVectoryImg[0].overrideSprite = Resources.Load<Sprite>("VIPNumber/" + ((int)shengLv).ToString());
                }
                else
                {
                    mostVectory.SetActive(false);
                    vectoryPercent.SetActive(true);
                    string percentStrTen = ((int)shengLv).ToString().Substring(0, 1);
                    showVectoryImg[1].gameObject.SetActive(true);
                    showVectoryImg[1].overrideSprite = Resources.Load<Sprite>("VIPNumber/" + percentStrTen);

                    string percentStrUnit = ((int)shengLv).ToString().Substring(1, 1);
                    showVectoryImg[0].gameObject.SetActive(true);
                    showVectoryImg[0].overrideSprite = Resources.Load<Sprite>("VIPNumber/" + percentStrUnit);
                }
            }
        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    /// <summary>
    /// Returns {tier, step}. With duanwei 0 the tier is 0 and the step 6-1 = 5, so the step counts
    /// down from 5 to 1 as the number rises within a tier. Values from 30 up stay in tier 5 with
    /// the step clamped to 1.
    /// </summary>
    private int[] getDuanWei(int duanwei)
    {
        int winSum = duanwei / 5;
        int level = duanwei % 5 + 1;
        if (winSum > 5)
        {
            winSum = 5;
            level = duanwei - 24;
        }
        level = 6 - level;
        if (level < 1)
        {
            level = 1;
        }
        return new int[] { winSum, level };
    }

    /// <summary>
    /// Fills one slot only when the id is found in UserInfoJH.userMonsters; an unknown id,
    /// including one for an empty slot, leaves the slot showing its previous content.
    /// </summary>
    private void initP(string p, PaiWeiModel pai)
    {
        if (UserInfoJH.userMonsters.ContainsKey(p))
        {
            Monsters mo = UserInfoJH.userMonsters[p];
            pai.moName.text = mo.name;
            pai.model.overrideSprite = JhUtils.getMonseterModel(mo.mid);
            pai.model.SetNativeSize();
            if (mo.isBY == "1")
            {
                JhDataInfo.setByColor(mo.byColor, pai.model);
            }
            else
            {
                // The slot is reused, so the material is cleared here, or a colour set by
                // setByColor for an earlier monster would stay on this one.
                pai.model.material = null;
            }
            pai.lv.text = "等级:" + mo.level;
            pai.tips.text = "评分:" + mo.pingJia;
        }
    }

    public void modelClick(int index)
    {
        currentUserMid = "-1";//选择出战生物
        currentSelectType = index;
        showChoose();
    }
    /// <summary>
    /// A new selection dialog is instantiated from Resources on every call and parented to this
    /// panel; it calls back enterSelect with the chosen id or modelSelectClose on close.
    /// </summary>
    public void showChoose()
    {
        currentUserMid = "-1";//选择出战生物
        comSelectUI = Instantiate<CoMonSelectUI>(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(this.transform, false);
        comSelectUI.showComSelectUI(enterSelect, modelSelectClose,"选择生物","-1");
    }
    public void modelSelectClose()
    {
        currentUserMid = "-1";
    }

    public void enterSelect(string id)
    {
        currentUserMid = id;//选择出战生物
        if (currentUserMid == "-1")
        {
            UM.messageRect.showMessage("您还未选择出战生物！");
        }
        else
        {
            UM.loding.showLoding();
            HttpUtil hu = new HttpUtil();
            WWWForm wf = new WWWForm();
            // Both the slot index and the monster id are encrypted with AppGlobal.MMKey before
            // posting.
            wf.AddField("p", JHCodeUtil.Encrypt(currentSelectType.ToString(), AppGlobal.MMKey));
            wf.AddField("userMid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
            hu.resultHandler += upPaiweMons_resultHandler;
            hu.post(AppGlobal.SERVER_IP + ServerAction.upPaiweMons, wf, false);
        }
    }

    void upPaiweMons_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() == "1")
        {
            // A successful reply carries the updated lineup, so both slots are refreshed from it
            // before noClick is called on the open dialog.
            initP(jd["p1"].ToString(), pa1);
            initP(jd["p2"].ToString(), pa2);
            comSelectUI.noClick();
        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }
    //匹配对手
    public void piPei()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += paiWeiPk_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.paiWeiPk, wf, false);
    }


    void paiWeiPk_resultHandler(WWW www, JsonData jd)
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
        // A successful match sets PC.currentMaoXianLv to -1, updates the gold display from "god"
        // and starts the fight against the opponent nickname in the reply. It then fills the
        // result panel with zero experience and the gold gained.
        if (jd["state"].ToString() == "1")
        {
            PC.currentMaoXianLv = -1;
            UM.pingBi.SetActive(true);
            UM.jinBi.text = jd["god"].ToString();
            string[] names = {UM.nickName.text,
                jd["ppnickName"].ToString()                
            };
            PC.startPK(jd, names,null,-1,0, AppGlobal.UM.audioManager.bg_huodong);
            //显示经验和金币
            PC.JL.gameObject.SetActive(true);
            PC.JL.expTxt.text = "经验+0";
            PC.JL.jinbiTxt.text = "金币+" + jd["jinbi"];
            JsonData wpData = jd["wpData"];
            // With no wpData the item row of the result panel is hidden. Otherwise the item is
            // added to the user's items and shown with a message, and the message text is hidden
            // again on the next OnEnable.
            if (wpData == null)
            {
                PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                if (wpData != null)
                {
                    PC.JL.msgTxt.gameObject.SetActive(true);
                    PC.JL.msgTxt.text = "首次突破";
                    //这里没有提示 添加物品到身上
                    JHDataTools.addUserWuPin(wpData);
                    PC.JL.setWp(wpData["wupinId"].ToString(), wpData["name"].ToString(), wpData["wpCount"].ToString());
                }
            }
            // Refreshes the rank display one second after the fight starts; IeShowPaiMing also
            // deactivates UM.pingBi, which was activated above.
            StartCoroutine(IeShowPaiMing());
        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    IEnumerator IeShowPaiMing()
    {
        yield return new WaitForSeconds(1f);
        UM.pingBi.SetActive(false);
        init();
    }

    public void lingQuJLClick()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += LqDuanWeiJl_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.LqDuanWeiJl, wf, false);
    }


    void LqDuanWeiJl_resultHandler(WWW www, JsonData jd)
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
        // The server message is shown whether the claim succeeded or not; only a successful claim
        // goes on to update currency.
        UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // For a diamond reward the displayed count is parsed from its own text and increased by
        // "num", so that text must hold a plain integer or int.Parse throws.
        if (jd["type"].ToString() == "钻石")
        {
            AppGlobal.UM.zuanShi.text = (int.Parse(AppGlobal.UM.zuanShi.text) + JHJsonUtils.optionInt(jd, "num")).ToString();
        }
    }
}
/// <summary>
/// References to one lineup slot's UI, assigned in the editor; PaiWei.initP fills model, moName, lv
/// and tips.
/// </summary>
public class PaiWeiModel : MonoBehaviour
{
    public Image model;
    public Text moName;
    public Text lv;
    public Text tips;
    public Button modelButtn;
    public Image shadow;
    public GameObject selectAni;
}
/// <summary>
/// Holds editor-assigned references for another monster display; no code shown here reads them.
/// </summary>
public class CkswModel : MonoBehaviour
{
    public GameObject model;
    public Text moName;
    public Text lv;
    public Button modelButtn;
    public Text moPinZhi;
    public Image head;
}
