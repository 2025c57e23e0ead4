/*
 * Shows a monster's strategy guides from the server and lets the player pick one to see its text
 * and recommended skills, like it, or write a new one. openMon requests the list, and its handler
 * rebuilds the buttons and auto-selects the first entry; each click goes through itemClick into
 * ShowMonSkill. Writing runs editGongLv, then the dialog from showSelectUI, then OpenEditor or
 * EditorSkillInfo, which sets recommendId before upGongLv may post. A successful post reloads the
 * list through openMon, and currentMon, currentId and recommendId carry the state between these
 * steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement; //这是个API文件，负责场景切换
using System;
using LitJson;  //导入该库后，JsonData打头的变量才不会报错
using UnityEngine.UI;


public class MonGongLve : MonoBehaviour
{
    public Transform editerSkillParent;
    public Transform playerSkillParent;
    public Image SkillDescription;
    public Image modelImg;
    public Image zhongzuIconView;
    public Sprite defaultSkIcon;
    private HandBook hb;
    public Sprite skillSprite;

    public Image modelImg2;
    public Text monName1, monName2;

    public Button playersItem;
    public Transform parentContent;
    public Text currentTxt;

    public Button goodBt;
    public GameObject editorGm;

    private CoMonSelectUI comSelectUI;

    public InputField contentTxt;


    /// <summary>
    /// One entry per skill slot; ShowMonSkill resets one entry per child of the matching parent, so
    /// that parent is expected to have at most 11 slots.
    /// </summary>
    string[] editerSkIds = new string[11];
    string[] playerSkIds = new string[11];
    /// <summary>
    /// Id of the monster being viewed. openMon sets it, and it serves as the ownership check and as
    /// the selection dialog's mid.
    /// </summary>
    string currentMon = "-1";
    // Start is called before the first frame update
    void Start()
    {
        // The scene must contain this path. The handbook supplies the monster id here and, later,
        // the monster's name.
        hb = GameObject.Find("Window/dialog/handbook").GetComponent<HandBook>();

        openMon(hb.getCurrentMonId());

    }

    /// <summary>
    /// 打开生物攻略
    /// </summary>
    /// <param name="id"></param>
    public void openMon(string id)
    {
        modelImg.overrideSprite = JhUtils.getMonseterModel(id);
        modelImg.SetNativeSize();
        modelImg2.overrideSprite = JhUtils.getMonseterModel(id);
        modelImg2.SetNativeSize();
        currentMon = id;

        // Hidden until an entry is selected, because itemClick decides whether that guide may
        // still be liked.
        goodBt.gameObject.SetActive(false);

        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("mid", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        httpUtil.resultHandler += getMonRecommend_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.selectMonsterRaiders, form);
    }

    private void getMonRecommend_resultHandler(WWW www, JsonData jd)
    {
        // Closes the loading overlay opened by openMon before any early return.
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            // A network failure destroys the whole window, while a state other than "1" only shows
            // the message and keeps it open.
            GameObject.Destroy(gameObject);
            return;
        }
        if (jd != null)
        {
            //状态判断
            if (jd["state"].ToString() != "1")
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                return;
            }
            //数据解析
            for (int i = 0; i < parentContent.childCount; i++)
            {
                GameObject.Destroy(parentContent.GetChild(i).gameObject);
            }
            //系统推荐
            dic.Clear();

            JsonData data1 = jd["result1"];

            for (int i = 0; i < data1.Count; i++)
            {
                if (dic.Contains(data1[i]["id"].ToString()))
                {
                    continue;
                }
                dic.Add(data1[i]["id"].ToString());
                Button bt = GameObject.Instantiate(playersItem);
                bt.transform.Find("Text").GetComponent<Text>().text = data1[i]["nickName"].ToString();

                int gNum = bt.transform.Find("good/san").childCount;

                Image[] goodImg = new Image[gNum];
                for (int z = 0; z < gNum; z++)
                {
                    goodImg[z] = bt.transform.Find("good/san").GetChild(z).GetComponent<Image>();
                }

                // good is read with int.Parse, which throws if the value is not an integer.
                JhDataInfo.ShowChongZhi(int.Parse(data1[i]["good"].ToString()), goodImg);

                // worldPositionStays false keeps the prefab's local layout values under the list.
                bt.transform.SetParent(parentContent, false);
                
                // dic was just cleared, so index 0 of result1 is never skipped, and the first
                // guide is selected automatically whenever result1 has entries. When only result2
                // has data, nothing is preselected.
                if (i == 0)
                {
                    itemClick(data1[i]);
                }

                // A for loop variable is shared across iterations, so each listener captures its
                // own copy; capturing i would make every button use the final index.
                int temp = i;
                bt.onClick.AddListener(() => {
                    itemClick(data1[temp]);
                });
            }


            JsonData data2 = jd["result2"];

            for (int i = 0; i < data2.Count; i++)
            {
                if (dic.Contains(data2[i]["id"].ToString()))
                {
                    continue;
                }
                dic.Add(data2[i]["id"].ToString());
                Button bt = GameObject.Instantiate(playersItem);
                bt.transform.Find("Text").GetComponent<Text>().text = data2[i]["nickName"].ToString();
                
                int gNum = bt.transform.Find("good/san").childCount;

                Image[] goodImg = new Image[gNum];
                for (int z = 0; z < gNum; z++)
                {
                    goodImg[z] = bt.transform.Find("good/san").GetChild(z).GetComponent<Image>();
                }

                JhDataInfo.ShowChongZhi(int.Parse(data2[i]["good"].ToString()), goodImg);

                bt.transform.SetParent(parentContent, false);

                int temp = i;
                bt.onClick.AddListener(() => {
                    itemClick(data2[temp]);
                });
            }

            // Both labels take the name from the handbook's monster data, not from this reply.
            monName1.text = hb.monsData["name"].ToString();
            monName2.text = hb.monsData["name"].ToString();
        }
        else
        {
            GameObject.Destroy(gameObject);
            Debug.Log("json空的");
        }
    }

    private void itemClick(JsonData data)
    {
        // zanS holds the ids liked during this window's lifetime, so the like button shows only
        // for guides not yet liked here.
        if (!zanS.Contains(data["id"].ToString()))
        {
            goodBt.gameObject.SetActive(true);
        }
        else
        {
            goodBt.gameObject.SetActive(false);
        }

        contentTxt.text = string.Empty;

        currentId = data["id"].ToString();
        currentTxt.text = data["content"].ToString();
        // sk is split with the same '|' format as a monster's Skills string and is shown in the
        // player slots.
        ShowMonSkill(data["sk"].ToString(), playerSkillParent, playerSkIds);
    }

    /// <summary>
    /// 生物攻略信息
    /// </summary>
    /// <param name="www"></param>
    /// <param name="jd"></param>
    private void getMaoXianGlvInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd != null)
        {
            //状态判断
            if (jd["state"].ToString() != "1")
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                return;
            }
            //数据解析
            currentTxt.text = jd["des"].ToString();
        }
        else
        {
            Debug.Log("json空的");
        }
    }

    public void close()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// 给当前攻略点赞
    /// </summary>
    public void doGood()
    {
        // The id is recorded before the request, so the button stays hidden for this guide even if
        // the request fails.
        zanS.Add(currentId);
        AppGlobal.UM.loding.showLoding();
        goodBt.gameObject.SetActive(false);
        HttpUtil httpUtil = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("did", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));
        httpUtil.resultHandler += doGood_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.monsterGivelike, form);
    }

    private void doGood_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd != null)
        {
            // The server message is shown whatever the state value.
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
        else
        {
            Debug.Log("json空的");
        }
    }

    /// <summary>
    /// 打开攻略编辑器
    /// </summary>
    public void editGongLv()
    {
        // int.Parse throws if the level label is not an integer.
        if (int.Parse(AppGlobal.UM.level.text) < 24)
        {
            AppGlobal.UM.messageRect.showMessage("食物链达到24并拥有该生物才能写攻略");
            return;
        }
        //搜索是否拥有该生物
        bool hasM = false;

        // Matches on each owned monster's mid, whereas the value the dialog returns is used by
        // EditorSkillInfo as a dictionary key.
        foreach (KeyValuePair<string, Monsters> kv in UserInfoJH.userMonsters)
        {
            if (kv.Value.mid == currentMon)
            {
                hasM = true;
                break;
            }
        }

        if (hasM)
        {
            showSelectUI(transform, OpenEditor, null, "选择技能推荐生物", currentMon);
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage("你需要拥有对应生物才能编写生物攻略");
        }
    }


    private void OpenEditor(string id)
    {
        // "-1" is treated as no monster picked.
        if (id == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("请选择你要推荐的技能搭配生物");
            return;
        }

        editorGm.SetActive(true);

        EditorSkillInfo(id);
    }

    public void ChangeSkillMon()
    {
        showSelectUI(transform, EditorSkillInfo, null, "选择技能推荐生物", currentMon);
    }

    private void EditorSkillInfo(string id)
    {
        if (id == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("请选择你要推荐的技能搭配生物");
            return;
        }
        // Closes the dialog most recently created by showSelectUI, so this runs as that dialog's
        // callback.
        comSelectUI.close();
        // upGongLv looks this key up, so a guide can only be posted after a monster has been
        // chosen here.
        recommendId = id;
        string sk = UserInfoJH.userMonsters[id].Skills;
        ShowMonSkill(sk, editerSkillParent, editerSkIds);
    }

    private void ChangePlayerSkillInfo(string skillInfo)
    {
        ShowMonSkill(skillInfo, playerSkillParent, playerSkIds);
    }


    /// <summary>
    /// 打开生物选择界面
    /// </summary>
    /// <param name="tf"></param>
    /// <param name="ok"></param>
    /// <param name="no"></param>
    public void showSelectUI(Transform tf, CoMonSelectUI.coMonSelcttOk ok = null, UnityEngine.Events.UnityAction no = null, string title = "选择生物", string mid = "-1")
    {
        // Kept in comSelectUI so EditorSkillInfo can close it; each call replaces the reference
        // with a new instance.
        comSelectUI = Instantiate<CoMonSelectUI>(Resources.Load<CoMonSelectUI>("dialog/selectMo"));

        comSelectUI.transform.SetParent(tf, false);

        comSelectUI.showComSelectUI(ok, no, title, mid);
    }

    public void edCloseOk()
    {
        editorGm.SetActive(false);
    }

    string currentId = "-1", recommendId = string.Empty;
    List<string> dic = new List<string>();

    List<string> zanS = new List<string>();

    public void upGongLv()
    {
        // Element 0 is not a skill, because ShowMonSkill starts at index 1. Fewer than 3 parts
        // therefore means fewer than 2 skills: "7|101|102" has 3 parts and passes. The dictionary
        // lookup throws while recommendId is still empty.
        string[] monSk = UserInfoJH.userMonsters[recommendId].Skills.Split(new char[] { '|'});

        if (monSk.Length < 3)
        {
            AppGlobal.UM.messageRect.showMessage("推荐生物的技能不能少于2个");
            return;
        }
        
        // Length counts UTF-16 characters, and lengths 5 through 30 are accepted.
        if (contentTxt.text.Length < 5)
        {
            AppGlobal.UM.messageRect.showMessage("攻略至少需要5个字符,当前：" + contentTxt.text.Length);
            return;
        }
        if (contentTxt.text.Length > 30)
        {
            AppGlobal.UM.messageRect.showMessage("攻略最高支持30个字符,当前：" + contentTxt.text.Length);
            return;
        }
        // checkZString returns a message to show when the text is rejected, and null otherwise.
        string s = JhUtils.checkZString(contentTxt.text);
        if (s != null)
        {
            AppGlobal.UM.messageRect.showMessage(s);
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("content", JHCodeUtil.Encrypt(contentTxt.text, AppGlobal.MMKey));
        form.AddField("usermid", JHCodeUtil.Encrypt(recommendId, AppGlobal.MMKey));
        httpUtil.resultHandler += upGongLv_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.upMonsterRaiders, form);
    }


    private void upGongLv_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd != null)
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            // The message is shown before the state check, so both failures and successes report
            // it. Only success closes the editor and reloads the list.
            if (jd["state"].ToString() != "1")
            {
                return;
            }
            //刷新
            editorGm.SetActive(false);
            openMon(currentMon);
        }
        else
        {
            Debug.Log("json空的");
        }
    }

    /// <summary>
    /// 显示怪物技能
    /// </summary>
    /// <param name="monSk"></param>
    private void ShowMonSkill(string monSk, Transform tf, string[] skillIds)
    {
        Debug.Log("怪物技能：" + monSk);
        string[] monSk_s = monSk.Split('|');
        // Every slot is reset first, so slots beyond the new skill count show the default sprite
        // and have no skill id.
        for (int z = 0; z < tf.childCount; z++)
        {
            tf.GetChild(z).Find("Image").GetComponent<Image>().overrideSprite = skillSprite;
            tf.GetChild(z).Find("Image").GetComponent<PKCanMoInfoDown>().skid = null;
            skillIds[z] = string.Empty;
        }

        // Part z goes to slot z-1, so "7|101|102" puts 101 in slot 0 and 102 in slot 1. The z < 11
        // check caps the display at 10 skills.
        if (monSk_s.Length > 1)
        {
            for (int z = 1; z < monSk_s.Length; z++)
            {
                if (z < 11)
                {
                    tf.GetChild(z - 1).Find("Image").GetComponent<Image>().overrideSprite = JhUtils.getSkillIcon(monSk_s[z]);
                    tf.GetChild(z - 1).Find("Image").GetComponent<PKCanMoInfoDown>().skid = monSk_s[z];
                    skillIds[z - 1] = monSk_s[z];
                }
            }
        }
    }

    /// <summary>
    /// 展示技能信息
    /// </summary>
    /// <param name="index"></param>
    /// <param name="skillIds"></param>
    public void skillClick(int index, string[] skillIds)
    {
        // Empty or null slots ignore the click. A filled slot's id must exist in
        // UserInfoJH.Skills, or the lookup throws.
        if (skillIds[index] != string.Empty && skillIds[index] != null)
        {
            SkilsData sd = UserInfoJH.Skills[skillIds[index]];
            SkillDescription.transform.Find("Text").GetComponent<Text>().text =
                "<size=30><color=#FFF800FF>" + sd.name + "</color></size>(<color=#CECECEFF>" + sd.isZhuDong + "</color>)<color=#1038ACFF> " + sd.mp + "mp </color>\n<size=28><color=#3EFF3FFF>" +
                "发动机率:" + sd.jiLv + "%\n发动时机:" + sd.shiji + "</color></size>\n<size=26>\n" + sd.description + "</size>";
            // The icon is loaded from Resources/zhongzu, named by the skill's zhongzu value.
            zhongzuIconView.overrideSprite = Resources.Load<Sprite>("zhongzu/" + sd.zhongzu);

            AppGlobal.UM.showGmScritp.showGM(SkillDescription.gameObject);
        }
    }

    /// <summary>
    /// 销毁弹窗
    /// </summary>
    public void CloseGL()
    {
        // Goes through AppGlobal.UM.destroyGm, unlike close, which destroys the object directly.
        AppGlobal.UM.destroyGm(gameObject);
    }
}
