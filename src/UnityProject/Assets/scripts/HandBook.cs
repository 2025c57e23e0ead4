/*
 * Drives a monster collection screen. On enable it posts an encrypted race id, rebuilds the grid
 * of monster entries from the reply, and shows the collected count as digit sprites along with the
 * total score. Clicking an entry posts that monster's encrypted id. The reply fills a detail panel
 * with acquisition text, stats (only when the record has a "mid" field) and up to ten skill slots.
 * The shown monster's id and data stay in currentMonID and monsData until close resets the id, and
 * the barrage toggle shares AppGlobal.isDm with the detail panel.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class HandBook : MonoBehaviour
{
    /// <summary>
    /// 弹幕开关
    /// </summary>
    bool IsCheck = true;
    public Transform select;
    public Text sumPfTxt;/**图鉴分数*/
    /// <summary>
    /// Digit slots for the collected count. ShowChongZhi uses indexes 0–2 for three-digit values,
    /// 3–4 for two digits and 1 alone for one digit, so the array needs at least five entries.
    /// </summary>
    public Image[] ShowNumber;//图鉴数量显示
    public bool isFirstBook = false;

    /// <summary>
    /// Id of the monster shown in the detail panel, or "-1" for none; showMonInfo sets it and close
    /// resets it.
    /// </summary>
    string currentMonID = "-1";

    /// <summary>
    /// Last detail payload received, kept public so other components can read it after showMonInfo.
    /// </summary>
    public JsonData monsData;

    public GameObject monInfoGm;

    public MonBarrage barrageS;
    public Transform skPrentGm;

    /// <summary>
    /// 获取某个系怪物图鉴
    /// </summary>
    /// <param name="raceId"></param>
    public void getMonTuJian(string raceId)
    {
        // The loading overlay opened here is closed first thing in the result handler, on both
        // success and failure paths.
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("raceId", JHCodeUtil.Encrypt(raceId, AppGlobal.MMKey));

        // Each call builds its own HttpUtil, so this handler is attached to this request only.
        http.resultHandler += getMonsterTuJian_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.getMonsterTuJian, form, false);
    }

    //图鉴返回值
    void getMonsterTuJian_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // A network error or empty reply hides the whole screen, whereas a non-"1" state keeps it
        // open and shows the server's msg.
        if (www.error != null)
        {
            gameObject.SetActive(false);
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            gameObject.SetActive(false);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        // Old entries are destroyed before new ones are added, so repeated loads do not stack
        // entries.
        clrearMon();
        JsonData dt = jd["data"];
        for (int i = 0; i < dt.Count; i++)
        {
            Transform st = Instantiate(monItem);
            st.SetParent(monParent, false);
            Image headImg = st.Find("head").GetComponent<Image>();
            // mid and name are captured per iteration, so each button's listener posts its own
            // monster id.
            string mid = dt[i]["id"].ToString();
            string name = dt[i]["name"].ToString();
            headImg.overrideSprite = JhUtils.getMonseterIcon(mid);
            st.Find("name").GetComponent<Text>().text = name;
            string pf = string.Empty;
            // A record with a "mid" field counts as collected: the mk overlay is hidden and the
            // pfbg badge shows pf. Otherwise pf stays empty and both objects keep the prefab's
            // visibility.
            if (dt[i]["mid"] != null)
            {
                st.Find("mk").gameObject.SetActive(false);
                st.Find("pfbg").gameObject.SetActive(true);
                pf = dt[i]["pf"].ToString();
            }
            st.Find("pfbg/Text").GetComponent<Text>().text = pf;
            // Clicking an entry requests that monster's details; getMonsterInfo_resultHandler then
            // opens the info panel.
            st.GetComponent<Button>().onClick.AddListener(delegate
            {
                AppGlobal.UM.loding.showLoding();
                HttpUtil http = new HttpUtil();
                WWWForm form = new WWWForm();
                form.AddField("mid", JHCodeUtil.Encrypt(mid, AppGlobal.MMKey));
                http.resultHandler += getMonsterInfo_resultHandler;
                http.post(AppGlobal.SERVER_IP + ServerAction.getMonsterInfo, form, false);
            });
        }

        //显示总收集数量
        int ct = JHJsonUtils.optionInt(jd, "ct");
        // Both branches draw the same digit sprites from "ct"; only the label differs, showing the
        // count when positive and a not-yet-collected message otherwise.
        if (ct > 0)
        {
            ShowChongZhi(int.Parse(jd["ct"].ToString()), ShowNumber);
            sumCountTxt.text = "总收集数量:" + jd["ct"];
        }
        else
        {
            ShowChongZhi(int.Parse(jd["ct"].ToString()), ShowNumber);
            sumCountTxt.text = "您还未收集任何图鉴";
        }

        //显示图鉴分数
        if (jd["sumPf"] != null)
        {
            // The score is shown with one decimal, e.g. "12.345" becomes "12.3"; a missing sumPf
            // shows "0".
            sumPfTxt.text = "" + float.Parse(jd["sumPf"].ToString()).ToString("f1");
        }
        else
        {
            sumPfTxt.text = "0";
        }

        Debug.Log("---------");
        // When maoxianLevel equals 8 and isFirstBook is set, the first entry's id is passed to the
        // guide. The flag is cleared before the call, so later loads skip this step.
        if (AppGlobal.UM.maoxianLevel == 8 && isFirstBook)
        {
            Debug.Log("---------");
            isFirstBook = false;
            AppGlobal.UM.newPlayerGuide.clickTuJian2(dt[0]["id"].ToString(), this);
        }
    }

    /// <summary>
    /// Shows an integer as digit sprites loaded from Resources/VIPNumber, keyed by each digit
    /// character. Example: 57 hides all slots, enables 3 and 4, and loads "5" and "7"; 7 uses slot
    /// 1 alone; 123 uses slots 0, 1 and 2.
    /// </summary>
    private void ShowChongZhi(int ChongZhi, Image[] images)
    {
        foreach (Image image in images)
        {
            image.gameObject.SetActive(false);
        }
        if (ChongZhi >= 100)
        {
            images[0].gameObject.SetActive(true);
            images[1].gameObject.SetActive(true);
            images[2].gameObject.SetActive(true);
            string a = ChongZhi.ToString().Substring(0, 1);
            string b = ChongZhi.ToString().Substring(1, 1);
            string c = ChongZhi.ToString().Substring(2, 1);
            images[0].sprite = Resources.Load<Sprite>("VIPNumber/" + a);
            images[1].sprite = Resources.Load<Sprite>("VIPNumber/" + b);
            images[2].sprite = Resources.Load<Sprite>("VIPNumber/" + c);
        }
        else if (ChongZhi >= 10)
        {
            images[3].gameObject.SetActive(true);
            images[4].gameObject.SetActive(true);
            string a = ChongZhi.ToString().Substring(0, 1);
            string b = ChongZhi.ToString().Substring(1, 1);
            images[3].sprite = Resources.Load<Sprite>("VIPNumber/" + a);
            images[4].sprite = Resources.Load<Sprite>("VIPNumber/" + b);
        }
        else
        {
            images[1].gameObject.SetActive(true);
            string a = ChongZhi.ToString().Substring(0, 1);
            images[1].sprite = Resources.Load<Sprite>("VIPNumber/" + a);
        }
    }
    //弹幕按钮被点击
    public void checkDm(RectTransform RT)
    {
        Tweener t = null;
        if (IsCheck)
        {
            // The knob moves to x=34 over 0.1 s with auto-kill off, so the tween survives to be
            // played backwards through DOPlayBackwards on the same RectTransform.
            t = RT.DOAnchorPosX(34f, 0.1f, false).SetAutoKill(false);
            t.PlayForward();
            IsCheck = false;
        }
        else
        {
            if (t != null)
            {
                t.SetAutoKill(true);
            }
            RT.DOPlayBackwards();
            IsCheck = true;
        }
        // The barrage flag toggles on its own, apart from IsCheck. Turning it on shows barrageS
        // for this screen, and turning it off closes it; each case shows a confirmation message.
        if (!AppGlobal.isDm)
        {
            AppGlobal.isDm = true;
            barrageS.show(this);
            AppGlobal.UM.messageRect.showMessage("开启成功");
        }
        else
        {
            AppGlobal.isDm = false;
            barrageS.Close();
            AppGlobal.UM.messageRect.showMessage("关闭成功");
        }
    }
    //关闭怪物信介
    public void closeMonInfo()
    {
        // Closing the panel closes the barrage but leaves AppGlobal.isDm unchanged, so the next
        // showMonInfo reopens the barrage if the flag is still on.
        monInfoGm.SetActive(false);
        barrageS.Close();
    }

    /// <summary>
    /// Reparents the selection marker under TF and centres it; OnDisable uses this to return the
    /// marker to the first selectRace child.
    /// </summary>
    public void SetSelect(Transform TF)
    {
        select.SetParent(TF);
        select.localPosition = new Vector3(0f, 0f, 0f);
    }

    //怪物信息返回值
    public void getMonsterInfo_resultHandler(WWW www, JsonData jd)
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
        showMonInfo(jd["data"]);
    }

    //获取怪物id
    public string getCurrentMonId()
    {
        return currentMonID;
    }

    //显示怪物信息
    void showMonInfo(JsonData data)
    {
        Debug.Log("怪物信息:" + data.ToString());

        monsData = data;

        bool ml = false;
        // A "mid" field marks a collected monster; only then are the stats filled in.
        if (data["mid"] != null)
        {
            ml = true;
        }
        currentMonID = data["id"].ToString();
        AppGlobal.UM.setActiveForAnim(monInfoGm, true);
        infoModel.overrideSprite = JhUtils.getMonseterModel(data["id"].ToString());
        infoModel.SetNativeSize();
        // pinzhi is used only by case "1000", as a one-based index into Adventure.MAPS, e.g.
        // pinzhi 3 reads MAPS[2].
        int pinzi = int.Parse(data["pinzhi"].ToString());
        string gqPz;
        if (AppGlobal.isDm)
        {
            // Reopens the barrage for the newly shown monster when the toggle is on.
            barrageS.show(this);
        }

        // maoxianLv selects the acquisition text. The four fixed codes each have their own line.
        // Any other value is printed after the label, with full-map wild capture added unless
        // RaceId is longzu.
        switch (data["maoxianLv"].ToString())
        {
            case "1000":
                gqPz = "\n1.野外捕捉(地狱难度的" + Adventure.MAPS[pinzi - 1] + ")";
                break;
            case "2000":
                gqPz = "\n1.传奇信物合成\n";
                break;
            case "5000":
                gqPz = "\n1.你们需要多大的缘分\n";
                break;
            case "6000":
                gqPz = "\n1.配方融合\n";
                break;
            default:
                /**龙族没有配方，只能遗传*/
                if (data["RaceId"].ToString() == "longzu")
                {
                    gqPz = "\n<color=#BDFDADFF>食物链>" + data["maoxianLv"] + "</color>\n1.细胞合成";
                }
                else
                {
                    gqPz = "\n<color=#BDFDADFF>食物链>" + data["maoxianLv"] + "</color>\n1.细胞合成\n2.野外捕捉(全地图)";
                }
                break;
        }
        // Wraps the whole text in a rich-text colour tag; the default case nests its own colour
        // tag inside it.
        gqPz = "<color=#FFD360FF>" + gqPz + "</color>";


        infoDes.text = data["desc"].ToString();
        if (ml == true)
        {
            infoAtt.text = data["name"] + "\n获得方式：<color=#FFB383FF>" + gqPz + "</color>";
            MonsterProperty.text =
                "成长率：" + data["czLv"] +
                "\n力量：" + data["liliang"] + "(" + data["liliangAdd"] + ")" +
                "\n敏捷：" + data["minjie"] + "(" + data["minjieAdd"] + ")" +
                "\n魔力：" + data["moli"] + "(" + data["moliAdd"] + ")" +
                "\n悟性：" + data["akJhValue"] +
                "\n生命：" + data["shengming"] +
            "\n魔法：" + data["mofa"] +
            "\n攻击：" + data["sAttack"] +
            "\n特攻：" + data["teGong"] +
            "\n护甲：" + data["sHujia"] +
            "\n法抗：" + data["sFakang"] +
            "\n速度：" + data["speed"] +
            "\n灵气：" + data["lingQi"];
        }
        else
        {
            infoAtt.text = data["name"] + "\n获得方式：" + gqPz;
            MonsterProperty.text = "还未收集该生物，无法显示";
        }
        // Skills is a '|'-separated list whose first element is skipped, and element i fills slot
        // i-1. For example, "x|12|-7" puts skill 12 in slot 0 and skill 7 in slot 1, with slot 1's
        // biYou marker on.
        string[] sk = data["Skills"].ToString().Split('|');
        //清空技能
        for (int i = 0; i < skPrentGm.childCount; i++)
        {
            // Every slot is reset to the default icon, with the marker off and no skill id, so
            // slots past this monster's skill count stay empty.
            skPrentGm.GetChild(i).Find("Image").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
            skPrentGm.GetChild(i).Find("Image/biYou").gameObject.SetActive(false);
            skPrentGm.GetChild(i).Find("Image").GetComponent<PKCanMoInfoDown>().skid = null;
        }

        if (sk.Length > 1)
        {
            for (int i = 1; i < sk.Length; i++)
            {
                if (i > 10){break;}//防止编辑器填错一只怪物技能太多
                int ski = int.Parse(sk[i]);
                Image img = skPrentGm.GetChild(i - 1).Find("Image").GetComponent<Image>();
                // A negative id turns on the biYou marker, and the sign is stripped so the lookup
                // in UserInfoJH.Skills uses the positive key.
                if (ski < 0)
                {
                    sk[i] = (ski * -1).ToString();
                    img.transform.Find("biYou").gameObject.SetActive(true);
                }
                img.overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[sk[i]].id);
                skPrentGm.GetChild(i - 1).Find("Image").GetComponent<PKCanMoInfoDown>().skid = UserInfoJH.Skills[sk[i]].id;
            }
        }
    }

    public void ShowMonRecommend()
    {
        AppGlobal.UM.setParent(GameObject.Find("Window/dialog").transform);
        AppGlobal.UM.instenceGm("dialog/MoGongLv");
    }

    /**清除怪物*/
    void clrearMon()
    {
        // Destroy takes effect at the end of the frame, so childCount stays constant during the
        // loop and indexing by i reaches every child.
        for (int i = 0; i < monParent.childCount; i++)
        {
            Destroy(monParent.GetChild(i).gameObject);
        }
    }


    //返回
    public void close()
    {
        AppGlobal.UM.setActiveForAnim(this.gameObject, false);
        clrearMon();
        // "-1" tells callers of getCurrentMonId that no monster is shown.
        currentMonID = "-1";
    }

    void OnEnable()
    {
        // Every activation reloads the grid for "wangling", which also runs the close-then-reopen
        // refresh.
        getMonTuJian("wangling");
    }

    void OnDisable()
    {
        //防止残留
        SetSelect(this.transform.Find("bg/selectRace").GetChild(0).Find("SelectParent"));
        clrearMon();
    }

    /// <summary>
    /// Inspector references for the detail panel and grid. monItem is the entry template cloned per
    /// monster, and monParent is the container that clrearMon empties.
    /// </summary>
    public Image infoModel;
    public Text infoDes;
    public Text infoAtt;
    public Text MonsterProperty;
    public Transform monItem;
    public Transform monParent;
    public Text sumCountTxt;
}
