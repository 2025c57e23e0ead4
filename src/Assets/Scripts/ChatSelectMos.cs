/*
 * Builds a picker panel where the player chooses one of their own monsters or inventory items and
 * posts it to chat as a tagged message. Awake caches child UI nodes and binds the two tab buttons,
 * and OnEnable opens the monster tab each time the panel appears. ShowMon and ShowWP switch which
 * widgets are visible, set isShowMon and call init, which clears both lists and rebuilds one from
 * UserInfoJH. Clicking a row stores currentMid and currentName through showInfo or ShowWpInfo.
 * sendMsg later wraps those two values into one string and hands it to world chat or friend chat,
 * depending on isWorldChat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ChatSelectMos : MonoBehaviour
{

    Button showMonBt, showWPBt;
    GameObject monInfo;
    GameObject wpInfo;
    Image currentWpIcon;
    Text currentWPName;
    Text currentWPDes;
    Text currentWpType;
    Text currentIntro;
    public Text currentWpGrade;
    public Sprite[] FontSp;
    GameObject OkBt;
    GameObject CloseBt;
    Transform wpItemParent;
    public GameObject mosBg;//精灵背景
    GameObject monRightFalme;
    /// <summary>
    /// Skill icon slots, taken in Awake from the first child of each child under skParent. showInfo
    /// fills up to 10 of them by index, so skParent needs at least as many children as the skills a
    /// monster shows.
    /// </summary>
    public List<Image> skils = new List<Image>();
    GameObject wpBg;
    public GameObject selectmos;
    public GameObject selectwp;

    ChatGetMessage CGM;
    FirendsControls FC;

    public GameObject LeftPanel;
    /// <summary>
    /// Chooses which list init builds and which tag, SW or WP, sendMsg appends.
    /// </summary>
    private bool isShowMon = true;

    public Transform skParent;//技能的父类
    public Text shengWuTxt;//"生物的数量"

    private void Awake()
    {
        // Each slot's Image is the first grandchild, so the order of children under skParent sets
        // the order in which skills appear.
        for (int i = 0; i < skParent.childCount; i++)
        {
            skils.Add(skParent.GetChild(i).GetChild(0).GetComponent<Image>());
        }
        showMonBt = transform.Find("bg/ShowMon").GetComponent<Button>();
        showWPBt = transform.Find("bg/ShowWuPin").GetComponent<Button>();
        wpItemParent = transform.Find("bg/WPleft/content");
        monInfo = transform.Find("bg/mos").gameObject;
        wpInfo = transform.Find("bg/WpInfo").gameObject;
        OkBt = transform.Find("bg/ok").gameObject;
        CloseBt = transform.Find("bg/no").gameObject;
        showMonBt.onClick.AddListener(ShowMon);
        showWPBt.onClick.AddListener(ShowWP);

        currentWpIcon = transform.Find("bg/WpInfo/Icon").GetComponent<Image>();
        currentWPName = transform.Find("bg/WpInfo/Name").GetComponent<Text>();
        currentWPDes = transform.Find("bg/WpInfo/Des").GetComponent<Text>();
        currentWpType = transform.Find("bg/WpInfo/Type").GetComponent<Text>();
        currentIntro = transform.Find("bg/WpInfo/Intro").GetComponent<Text>();
        wpBg = transform.Find("bg/BlackLeftWP").gameObject;

        // GameObject.Find only returns active objects, so the Window root must be active when this
        // panel wakes.
        CGM = GameObject.Find("Window").transform.Find("Chat").GetComponent<ChatGetMessage>();
        FC = GameObject.Find("Window").transform.Find("firents").GetComponent<FirendsControls>();
    }

    void ShowMon()
    {
        // Monster tab: the OK and close buttons, the monster list, the background and the skill
        // slots are shown, and the item widgets are hidden.
        isShowMon = true;
        OkBt.SetActive(true);
        CloseBt.SetActive(true);
        moitemParent.parent.gameObject.SetActive(true);
        wpItemParent.parent.gameObject.SetActive(false);
        wpBg.SetActive(false);
        mosBg.SetActive(true);//精灵背景
        LeftPanel.SetActive(true);
        selectmos.SetActive(true);
        selectwp.SetActive(false);
        // init runs before monInfo is shown, and init already fills monInfo from the first monster
        // in the list.
        init();
        monInfo.SetActive(true);
        wpInfo.SetActive(false);
        skParent.gameObject.SetActive(true);
    }

    void ShowWP()
    {
        // Item tab: wpInfo is not turned on here and stays hidden until ShowWpInfo runs on a
        // click, because ShowMon last set it inactive.
        isShowMon = false;
        OkBt.SetActive(false);
        CloseBt.SetActive(false);
        moitemParent.parent.gameObject.SetActive(false);
        wpItemParent.parent.gameObject.SetActive(true);
        selectmos.SetActive(false);
        selectwp.SetActive(true);
        mosBg.SetActive(false);//精灵背景
        wpBg.SetActive(true);
        LeftPanel.SetActive(false);
        init();
        monInfo.SetActive(false);
        skParent.gameObject.SetActive(false);
    }
    void OnEnable()
    {
        // Each time the panel is enabled it resets to the monster tab and rebuilds the list from
        // current data.
        ShowMon();
    }

    public void closeSel()
    {
        // sendMsg calls this before it reads currentMid and currentName, so those fields must
        // still be readable afterwards.
        AppGlobal.UM.destroyGm(this.gameObject);
    }
    IEnumerator closeing()
    {
        // Waits one frame so the destroy happens after the current frame's work ends.
        yield return null;
        Destroy(gameObject);
    }
    void init()
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same during this
        // loop and indexing by i reaches every old row. The new rows are added after the old ones,
        // which remain children until the frame ends.
        for (int i = 0; i < moitemParent.childCount; i++)
        {
            Destroy(moitemParent.GetChild(i).gameObject);
        }

        for (int i = 0; i < wpItemParent.childCount; i++)
        {
            Destroy(wpItemParent.GetChild(i).gameObject);
        }
        if (isShowMon)
        {
            // Counts rows so that only the first monster in dictionary order is shown in the info
            // pane and highlighted.
            int i = 0;
            foreach (Monsters mos in UserInfoJH.userMonsters.Values)
            {
                Transform tf = Instantiate(moItem).transform;

                Button bt = tf.GetComponent<Button>();
                Image icon = tf.Find("img").GetComponent<Image>();
                icon.overrideSprite = JhUtils.getMonseterIcon(mos.mid);
                Text txt = tf.Find("nameAndLevel").GetComponent<Text>();
                txt.text = mos.name + "\n\n<size=30>Lv:" + mos.level + "</size>";
                // A positive pkPostion turns on the row's chuzhan marker.
                if (mos.pkPostion > 0)
                {
                    tf.Find("chuzhan").gameObject.SetActive(true);
                }
                if (i == 0)
                {
                    showInfo(mos);
                    tf.Find("show").gameObject.SetActive(true);
                }
                // foreach gives each pass its own mos and tf, so every button's lambda refers to
                // its own row and monster.
                bt.onClick.AddListener(() =>
                {
                    ChangeSelect(tf);
                    showInfo(mos);
                });
                i++;
                tf.SetParent(moitemParent, false);
            }
            // Capacity shown after the slash, indexed by vipLevel, which must lie in 0..15. For
            // example vipLevel 0 shows "/20" and vipLevel 14 shows "/60".
            int[] monCount = new int[] { 20, 22, 24, 26, 28, 30, 32, 34, 36, 38, 40, 42, 44, 46, 60, 80 };
            shengWuTxt.text = "选择生物 <size=24>(" + UserInfoJH.userMonsters.Count + "/" + monCount[AppGlobal.UM.vipLevel] + ")</size>";
        }
        else
        {
            foreach (WupinData wpDate in UserInfoJH.userWupinList.Values)
            {
                Transform tf = Instantiate(wpItem).transform;

                Button bt = tf.GetComponent<Button>();
                Image icon = tf.Find("img").GetComponent<Image>();

                icon.overrideSprite = JhUtils.getWuPiIcon(wpDate.wpId, false);
                Text nameTxt = tf.Find("Name").GetComponent<Text>();
                Text count = tf.Find("count").GetComponent<Text>();
                nameTxt.text = wpDate.name;
                count.text = "x" + wpDate.count;
                bt.onClick.AddListener(() =>
                {
                    ChangeWp(tf);
                    ShowWpInfo(wpDate);
                });
                tf.SetParent(wpItemParent, false);
            }
            // ShowPage computes the page count from this value, so it must be set first.
            wpbackPackNum = UserInfoJH.userWupinList.Count;
            ShowPage();
        }
    }

    void ShowWpInfo(WupinData wpDate)
    {
        wpInfo.SetActive(true);
        // Writes the same fields as showInfo, so sendMsg builds item and monster messages in one
        // way.
        currentMid = wpDate.uWpId;//为了统一方法
        currentName = wpDate.name;
        currentWpIcon.overrideSprite = JhUtils.getWuPiIcon(wpDate.wpId, false);
        currentWPName.text = wpDate.name;
        currentWpType.text = "类型: " + wpDate.type;
        currentIntro.text = wpDate.description;
        string wpAtt = JHDataTools.getZhuangBeiShuXing(wpDate, true);
        currentWPDes.text = "\n<color=#00D993FF>" + wpAtt + "</color>";
        if (wpDate.type == "盘古石")
        {
            // The item's skils string is split on '|' and part 1 is the skill id. For "x|12" the
            // id is "12", and "-1" means no skill text is appended.
            string skid = wpDate.skils.Split('|')[1];
            if (skid != "-1")
            {
                currentWPDes.text += "(" + UserInfoJH.Skills[skid].race + ")\n" +
                    "<color=#FFC256FF>" + UserInfoJH.Skills[skid].description + "</color>";
            }
        }
        currentWpGrade.text = JhDataInfo.getZhuangBeiPinJi(wpDate.wpLevel);
           
    }
    /// <summary>
    /// Holds userMoId or uWpId of the row clicked last and is used as the id part of the outgoing
    /// message.
    /// </summary>
    string currentMid = "-1";
    [HideInInspector]
    public string currentName;
    #region 信息显示/////////////////////////////////////
    public GameObject moItem;
    public Transform moitemParent;

    /// <summary>
    /// Every slot is reset to the default icon first, so icons left by a previous monster with more
    /// skills do not remain.
    /// </summary>
    void showInfo(Monsters mos)
    {
        currentMid = mos.userMoId;//为了统一方法
        currentName = mos.name;
        for (int i = 0; i < skils.Count; i++)
        {
            skils[i].overrideSprite = AppGlobal.UM.defaultSkIcon;
        }
        monImg.overrideSprite = JhUtils.getMonseterModel(mos.mid);
        // When isBY is "1" a colour material is applied. Otherwise the material is cleared so an
        // earlier tint is not carried over.
        if (mos.isBY == "1")
        {
            JhDataInfo.setByColor(mos.byColor, monImg);
        }
        else
        {
            monImg.material = null;
        }
        monImg.SetNativeSize();
        // GetZhongZuIndex is 1-based and the sprite arrays are 0-based. For example "兽族" gives 2,
        // which selects element 1.
        Zhongzu1.overrideSprite = ZhongZuSP1[GetZhongZuIndex(mos.zhongzu) - 1];
        Zhongzu2.overrideSprite = ZhongZuSP2[GetZhongZuIndex(mos.zhongzu) - 1];
        level.text = "等级:" + mos.level;
        // Shows the base value with its bonus in a colour chosen from the bonus, formatted with
        // one decimal, so a bonus of 2 appears as "+2.0".
        liliang.text = "力量:" + mos.liliang + " (<color='#"+JhDataInfo.getMonsterAttColor(mos.liliangAdd)+"'"+
            ">+" + mos.liliangAdd.ToString("f1") + "</color>)";
        moli.text = "魔力:" + mos.moli + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.moliAdd) + "'"+
            ">+" + mos.moliAdd.ToString("f1") + "</color>)";
        minji.text = "敏捷:" + mos.minjie + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.minjieAdd) + "'"+
            ">+" + mos.minjieAdd.ToString("f1") + "</color>)";
        xingge.text = "性格:" + UserInfoJH.XingGes[mos.xingGeId]["xname"];


        lingqi.text = "灵气:" + mos.lingQi.ToString();
        tegong.text = "特攻:" + mos.teGong.ToString();
        shengMing.text = "生命:" + mos.shengming.ToString();
        huJia.text = "护甲:" + mos.sHujia.ToString();
        faKang.text = "法抗:" + mos.sFakang.ToString();
        mofa.text = "魔法:" + mos.mofa.ToString();
        ack.text = "攻击:" + mos.sAttack.ToString();
        speed.text = "速度:" + mos.speed.ToString();

        // Part 0 of the split is never used as a skill, and parts 1..10 fill slots 0..9. For
        // "a|5|7", slots 0 and 1 get the icons of skills 5 and 7.
        string[] skids = mos.Skills.Split('|');
        nameJh.text = mos.name;
        pingzhiSP.overrideSprite = JhDataInfo.getMosPjImg(mos.pingJia);
        if (mos.isBY == "1")
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(false);
        }
        // 技能描述和显示 显示前10个技能
        if (skids.Length > 1)
        {
            for (int i = 1; i < skids.Length; i++)
            {
                // Stops after part 10, so at most ten slots are written.
                if (i > 10)
                {
                    break;
                }
                skils[i - 1].overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[skids[i]].id);

            }
        }
    }
    #endregion
    public Sprite[] ZhongZuSP1;
    public Sprite[] ZhongZuSP2;
    public Image monImg, Zhongzu1, Zhongzu2;
    public Text lingqi, tegong, nameJh, level, liliang, moli, minji, ack, shengMing, huJia, faKang, speed, mofa, xingge;

    public Image pingzhiSP;
    #region 调用方法 设置信息
    ////0亡灵,1兽族，2娜迦，3巨岩，4普通，5精灵，6龙族    
    public void sendMsg()
    {
        closeSel();
        // isWorldChat chooses the channel: ChatGetMessage for world chat, FirendsControls
        // otherwise. The message text is the same either way.
        if (isWorldChat)
        {
            if (isShowMon)
            {
                CGM.sendMsgJh("¤" + currentMid + "¤【" + currentName + "】¤SW");
            }
            else
            {
                CGM.sendMsgJh("¤" + currentMid + "¤【" + currentName + "】¤WP");
                wpInfo.SetActive(false);
            }
        }
        else
        {
            if (isShowMon)
            {
                FC.sendMsgByMOS("¤" + currentMid + "¤【" + currentName + "】¤SW");
            }
            else
            {
                FC.sendMsgByMOS("¤" + currentMid + "¤【" + currentName + "】¤WP");
                wpInfo.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Maps the race string to a 1-based index in the order of the comment above sendMsg. Any other
    /// string returns 0.
    /// </summary>
    public int GetZhongZuIndex(string ZhongZu)
    {
        switch (ZhongZu)
        {
            case "亡灵": return 1;
            case "兽族": return 2;
            case "娜迦": return 3;
            case "巨岩": return 4;
            case "普通": return 5;
            case "精灵": return 6;
            case "龙族": return 7;
        }
        return 0;
    }

    /// <summary>
    /// The parameter hides the component's own transform, so here transform is the clicked row.
    /// Every row's "show" marker is cleared, then the clicked row's marker is set.
    /// </summary>
    public void ChangeSelect(Transform transform)
    {
        foreach (Transform t in moitemParent)
        {
            t.Find("show").gameObject.SetActive(false);
        }
        transform.Find("show").gameObject.SetActive(true);
    }

    public void ChangeWp(Transform transform)
    {
        foreach (Transform t in wpItemParent)
        {
            t.Find("show").gameObject.SetActive(false);
        }
        transform.Find("show").gameObject.SetActive(true);
    }
    #endregion
    public bool isWorldChat = false;

    #region 物品翻页
    public GameObject wpItem;
    public Text Page;
    int maxPage;
    int currentPage;
    /// <summary>
    /// Items per page.
    /// </summary>
    int canPackNum = 16;
    int wpbackPackNum;
    public void ShowPage()
    {
        // Ceiling division: 33 items give 33/16 = 2 plus 1 for the remainder, which is 3 pages. 32
        // items give exactly 2.
        maxPage = wpbackPackNum / canPackNum;
        maxPage += wpbackPackNum % canPackNum > 0 ? 1 : 0;
        currentPage = 1;
        Page.text = currentPage + "/" + maxPage;
        // Resets y to 0, which brings the content back to the first page.
        wpItemParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(wpItemParent.
            GetComponent<RectTransform>().anchoredPosition.x, 0);
    }
    public void NextPage()
    {
        if (currentPage < maxPage)
        {
            currentPage++;
            // Each page step moves the content 500 units on y, up for the next page and down for
            // the previous one.
            wpItemParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(wpItemParent.
                GetComponent<RectTransform>().anchoredPosition.x, wpItemParent.GetComponent<RectTransform>().anchoredPosition.y + 500);
            Page.text = currentPage + "/" + maxPage;
        }
    }
    public void LastPage()
    {
        if (currentPage > 1)
        {
            currentPage--;
            wpItemParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(wpItemParent.
                GetComponent<RectTransform>().anchoredPosition.x, wpItemParent.GetComponent<RectTransform>().anchoredPosition.y - 500);
            Page.text = currentPage + "/" + maxPage;
        }
    }
    #endregion
}
