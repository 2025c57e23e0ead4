/*
 * A matchmaking panel where the player picks five skills, saves them, then queues for a server-run
 * battle and sees a leaderboard and win/loss counts. On start it loads the state from the server,
 * and it fills the saved skill slots and the leaderboard. changeSkill opens an editor over a
 * temporary copy of the five slots, and saveSkill sends that copy to the server. goMatch starts or
 * stops the queue. While queued, GoReload polls the server every 3 seconds until a result starts
 * the fight or the queue ends. isMatch is shared by the button text, Close and the polling.
 */
using UnityEngine.UI;
using UnityEngine;
using LitJson;
using System.Collections.Generic;
public class MoGuZhan : MonoBehaviour
{
    public Text failText;
    public Image[] winImg;
    public float time;
    public List<Text> paiHangText;//排行榜
    /// <summary>
    /// Dot counter for the matching label; it wraps 0..3.
    /// </summary>
    private int count = 0;
    private JsonData skillDatas;//技能数据集合
    private JsonData paiHangDatas;//排行榜集合
    private JsonData playerMatchData;//自己当前的技能
    private JsonData playerData;//自己的数据集合
    /// <summary>
    /// Holds the dots built each second in Update.
    /// </summary>
    private string s = string.Empty;
    public List<PKCanMoInfoDown> currtSkillImgInfos;//当前技能数据
     public GameObject skillChoosePanel;
    public Transform skillChooseParent;
    public MGZItem mgzItem;//技能提示
    public List<MGZItem> tempSkillList;//临时技能列表
    public Sprite defaultSp;
    public Text Name;
    public Image skill;
    public Text Des;
    public Text descriptionGm;
    public Image zhongzuImg;
    private bool isMatch = false;//是否处于匹配中
    /// <summary>
    /// Editor slots. Keys 1..5 are created by initDic and hold a skill id, or 0 when the slot is
    /// empty.
    /// </summary>
    private Dictionary<int, int> tempSelectedDic = new Dictionary<int, int>();//临时技能ID [1,6001]
    /// <summary>
    /// Saved slots, with the same 1..5 keys and 0 for an empty slot. StartMatch needs all five
    /// filled.
    /// </summary>
    private Dictionary<int, int> currentSkillDic = new Dictionary<int, int>();//当前选择中的技能[1,6001]
    public Text matchText;
    static Dictionary<string, int> ahj;
    void Start()
    {
        initDic();
        EnterFairPanel();
    }
    void Update()
    {
        if (isMatch)
        {
            // Runs once per second while queued. count goes 1,2,3,0,1…, so the label shows "匹配中.",
            // "..", "...", then no dots.
            if (Time.time - time >= 1)
            {
                count++;
                count = count % 4;
                time = Time.time;
                s = string.Empty;
                for (int i = 1; i <= count; i++)
                {
                    s += ".";
                }
                matchText.text = "匹配中" + s;
            }
        }
        else
        {
            matchText.text = "匹配战斗";
        }
    }
    /********
   * 进入匹配面板
   * ****/
    private void EnterFairPanel()
    {
        // On any failure the handler destroys the panel, so the panel only stays open after a good
        // load.
        AppGlobal.UM.loding.showLoding();
        HttpUtil htu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("sid", JHCodeUtil.Encrypt(AppGlobal.serverId, AppGlobal.MMKey));
        htu.resultHandler += EnterFairPanel_resultHandler;
        htu.post(AppGlobal.SERVER_IP + ServerAction.enterFairPanel, wf, false);
    }
    void OnDestroy()
    {
        this.skillDatas = null;
        this.paiHangDatas = null;
        this.playerMatchData = null;
        this.playerData = null;
        tempSelectedDic.Clear();
        tempSelectedDic = null;
        currentSkillDic.Clear();
        currentSkillDic = null;
    }
    /// <summary>
    /// Every failure path destroys the panel. On success it fills the panel from the response and
    /// resumes polling if the server reports the player as already queued.
    /// </summary>
    void EnterFairPanel_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            Destroy(this.gameObject);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            Destroy(this.gameObject);
            return;
        }
        string state = jd["state"].ToString();
        if (state == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            Destroy(this.gameObject);
            return;
        }
        // skillDatas must be set before refreshSkill runs, because it reads the list of allowed
        // skill ids from it.
        skillDatas = JHJsonUtils.optionJson(jd, "skillDatas");
        paiHangDatas = JHJsonUtils.optionJson(jd, "paiHangDatas");
        refreshPaiHangBang();
        playerMatchData = JHJsonUtils.optionJson(jd, "playerMatchData");
        playerData = JHJsonUtils.optionJson(jd, "playerData");
        int skill1 = JHJsonUtils.optionInt(playerMatchData, "skill1");
        int skill2 = JHJsonUtils.optionInt(playerMatchData, "skill2");
        int skill3 = JHJsonUtils.optionInt(playerMatchData, "skill3");
        int skill4 = JHJsonUtils.optionInt(playerMatchData, "skill4");
        int skill5 = JHJsonUtils.optionInt(playerMatchData, "skill5");
        int win = JHJsonUtils.optionInt(playerMatchData, "win");
        refreshSkill(skill1, skill2, skill3, skill4, skill5);
        int ismatch = JHJsonUtils.optionInt(playerMatchData, "ismatch");
        // If the panel is reopened while the server still has the player in the queue, isMatch
        // comes back true here and polling resumes.
        this.isMatch = ismatch == 1;
        if (isMatch)
        {
            GoReload();//继续轮训申请匹配
        }
        int fail = JHJsonUtils.optionInt(playerData, "fail");
        JhDataInfo.ShowChongZhi(win, winImg);
        failText.text = fail.ToString();
    }
    /***
     * 刷新已选中的技能
     * ***/
    private void refreshSkill(int skill1, int skill2, int skill3, int skill4, int skill5)
    {
        string[] skillsIdStrArr = JHJsonUtils.optionString(this.skillDatas, "skill").Split(new char[] { '|' });
        List<string> skillIds = new List<string>();
        skillIds.AddRange(skillsIdStrArr);
        string[] strArrs = new string[] { skill1.ToString(), skill2.ToString(), skill3.ToString(), skill4.ToString(), skill5.ToString() };
        for (int i = 0; i < strArrs.Length; i++)
        {
            string sstr = strArrs[i];
            if (skillIds.Contains(sstr))
            {
                currtSkillImgInfos[i].skid = sstr;
                currtSkillImgInfos[i].transform.Find("Image").GetComponent<Image>().sprite = JhUtils.getSkillIcon(sstr);
                // Dictionary keys are 1-based, while currtSkillImgInfos is 0-based.
                currentSkillDic[i + 1] = int.Parse(sstr);
            }
        }
    }
    /*****
     * 刷新排行榜
     * ***/
    private void refreshPaiHangBang()
    {
        // This local count shadows the dot-counter field.
        int count = this.paiHangDatas.Count;
        for (int i = 0; i < this.paiHangText.Count; i++)
        {
            if (i < count)
            {
                string name = JHJsonUtils.optionString(paiHangDatas[i], "name");
                int win = JHJsonUtils.optionInt(paiHangDatas[i], "win");
                this.paiHangText[i].text = (i + 1) + ". " + name + "  " + win;
            }
            else
            {
                this.paiHangText[i].text = (i + 1) + ".  -";
            }
        }
    }
    /****
     * 关闭
     * ****/
    public void Close()
    {
        // The panel can't close while queued, because polling and isMatch live on this object.
        if (isMatch)
        {
            AppGlobal.UM.messageRect.showMessage("请停止匹配,才能关闭界面!");
            return;
        }
        Destroy(this.gameObject);
    }
    /****
     * 初始化字典数据
     * ***/
    private void initDic()
    {
        for (int i = 1; i <= 5; i++)
        {
            tempSelectedDic.Add(i, 0);
            currentSkillDic.Add(i, 0);
        }
    }
    /****
     * 点击换技能
     * ****/
    public void changeSkill()
    {

        //当前技能从字典拿到临时字典
        for (int i = 1; i <= currentSkillDic.Count; i++)
        {
            tempSelectedDic[i] = currentSkillDic[i];
            int id = tempSelectedDic[i];
            MGZItem m = this.tempSkillList[i - 1];
            m.gameObject.SetActive(true);
            if (id != 0)
            {
                m.showImgSp(JhUtils.getSkillIcon(id+""));
            }
            else
            {
                m.showImgSp(defaultSp);
            }
            m.skillId = id;
            m.addCloseClick(CloseClick);
            m.addLongClick(LongClick);
            m.AddEvent(() =>
            {
                this.removeClick(m);
            });

        }
        skillChoosePanel.SetActive(true);
        //清空skillChooseParent
        foreach (Transform t in skillChooseParent)
        {
            // Destroy is deferred to the end of the frame, so old pool items stay as children
            // until then.
            Destroy(t.gameObject);
        }
        //拿到所有的技能
        string[] strArrs = JHJsonUtils.optionString(this.skillDatas, "skill").Split(new char[] { '|' });
        //生成
        foreach (string cskIdStr in strArrs)
        {
            // Pool ids must be numeric, or int.Parse throws.
            int cskIdint = int.Parse(cskIdStr);
            //判断临时选择页面中是否有此技能
            if (tempSelectedDic.ContainsValue(cskIdint))
            {
                continue;
            }
            MGZItem m = Instantiate(this.mgzItem);
            m.skillId = cskIdint;
            m.showImgSp(JhUtils.getSkillIcon(cskIdStr));
            m.transform.SetParent(skillChooseParent, false);
            m.addCloseClick(CloseClick);
            m.addLongClick(LongClick);
            m.AddEvent(() =>
            {
                onClick(m);
            });
        }
    }
    /****
     * 选择技能
     * ***/
    public void onClick(MGZItem m)
    {
        // The full check comes before the duplicate check, so a full editor always reports "full".
        if (isFull())
        {
            AppGlobal.UM.messageRect.showMessage("你已经选满了5个技能!");
            return;
        }
        else
        {
            if (tempSelectedDic.ContainsValue(m.skillId))
            {
                AppGlobal.UM.messageRect.showMessage("不能选两个相同的技能!");
                return;
            }
            // Fills the first empty slot, then destroys the pool item so the skill isn't offered
            // twice.
            setSkillId(m.skillId);
            //移除当前点击的物体
             Destroy(m.gameObject);
        }
    }
    /***
     * 移除技能
     * ***/
    public void removeClick(MGZItem m)
    {
        // Empty slots (id 0) ignore the click.
        if (m.skillId == 0)
        {
            return;
        }
        // The slot's position in tempSkillList gives its 0-based index, so index+1 is its
        // dictionary key.
        int index = tempSkillList.IndexOf(m);
        m.showImgSp(this.defaultSp);
        int cskid = m.skillId;
        m.skillId = 0;
        tempSelectedDic[index + 1] = 0;
        // Recreates a pool item for the removed skill so it can be chosen again.
        MGZItem mc = Instantiate(this.mgzItem);
        mc.skillId = cskid;
        mc.showImgSp(JhUtils.getSkillIcon(cskid+""));
        mc.transform.SetParent(skillChooseParent, false);
        mc.addCloseClick(CloseClick);
        mc.addLongClick(LongClick);
        mc.AddEvent(() =>
        {
            onClick(mc);
        });
    }
    //关闭
    private void CloseClick()
    {
        // Hides the detail panel that LongClick shows, which is the parent of descriptionGm.
        descriptionGm.transform.parent.gameObject.SetActive(false);
    }
    //显示技能说明。
    private void LongClick(MGZItem m)
    {
        // Does nothing for empty slots or for ids missing from UserInfoJH.Skills.
        if (m.skillId == 0)
        {
            return;
        }
        string sid = m.skillId.ToString();

        if (UserInfoJH.Skills.ContainsKey(sid))
        {
            SkilsData _skill = UserInfoJH.Skills[sid];
            Name.text = _skill.name+"(<color=#CACACAFF>"+_skill.isZhuDong+"</color>)";
            skill.overrideSprite = JhUtils.getSkillIcon(sid);
            zhongzuImg.overrideSprite = Resources.Load<Sprite>("zhongzu/" + _skill.zhongzu);
            descriptionGm.text = "技能消耗:<color=#18ECFFFF>"+_skill.mp+"mp </color>\n" +
                "发动机率:<color=#09FF00FF>"+_skill.jiLv+"%</color>\n"+
                "发动时机:<color=#09FF00FF>"+_skill.shiji+"</color>";
            Des.text = _skill.description;
            descriptionGm.transform.parent.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Maps a Chinese race name to a romanized string. Any other name returns null.
    /// </summary>
    public string ZhongZuName(string name)
    {
        switch (name)
        {
            case "亡灵":
                return "Wangling";
            case "娜迦":
                return "NaJia";
            case "巨岩":
                return "JuYan";
            case "兽族":
                return "ShouZu";
            case "普通":
                return "PuTong";
            case "精灵":
                return "JingLing";
            case "龙族":
                return "LongZu";
        }
        return null;
    }
    /***
     * 判断选择是否已满,true已满,false 未满
     * ***/
    private bool isFull()
    {
        for (int i = 1; i <= tempSelectedDic.Count; i++)
        {
            if (tempSelectedDic[i] == 0)
            {
                return false;
            }
        }
        return true;
    }
    /***
     * 将技能添加到技能池中
     * ***/
    private void setSkillId(int skillid)
    {
        for (int i = 1; i <= tempSelectedDic.Count; i++)
        {
            if (tempSelectedDic[i] == 0)
            {
                //将临时选了的技能存入集合中
                tempSelectedDic[i] = skillid;
                //将临时SKILL原来的数据刷新为当前技能
                tempSkillList[i - 1].skillId = skillid;
                tempSkillList[i - 1].showImgSp(JhUtils.getSkillIcon(skillid+""));
                break;
            }
        }
    }
    /*****
     * 保存技能
     * ***/
    public void saveSkill()
    {
        // Saving needs all five editor slots filled, so the server only ever receives five ids.
        if (!isFull())
        {
            AppGlobal.UM.messageRect.showMessage("请选满5个技能!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil htu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("sid", JHCodeUtil.Encrypt(AppGlobal.serverId, AppGlobal.MMKey));
        wf.AddField("skill1", JHCodeUtil.Encrypt(this.tempSelectedDic[1].ToString(), AppGlobal.MMKey));
        wf.AddField("skill2", JHCodeUtil.Encrypt(this.tempSelectedDic[2].ToString(), AppGlobal.MMKey));
        wf.AddField("skill3", JHCodeUtil.Encrypt(this.tempSelectedDic[3].ToString(), AppGlobal.MMKey));
        wf.AddField("skill4", JHCodeUtil.Encrypt(this.tempSelectedDic[4].ToString(), AppGlobal.MMKey));
        wf.AddField("skill5", JHCodeUtil.Encrypt(this.tempSelectedDic[5].ToString(), AppGlobal.MMKey));
        htu.resultHandler += ChooseSkill_resultHandler;
        htu.post(AppGlobal.SERVER_IP + ServerAction.chooseSkill, wf, false);
    }
    /// <summary>
    /// The message is shown for every reply. Only state "1" closes the editor and updates the saved
    /// slots from the returned skillDatas. The ids are still filtered by refreshSkill against the
    /// list loaded at startup.
    /// </summary>
    void ChooseSkill_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        skillChoosePanel.SetActive(false);
        int skill1 = JHJsonUtils.optionInt(jd["skillDatas"], "skill1");
        int skill2 = JHJsonUtils.optionInt(jd["skillDatas"], "skill2");
        int skill3 = JHJsonUtils.optionInt(jd["skillDatas"], "skill3");
        int skill4 = JHJsonUtils.optionInt(jd["skillDatas"], "skill4");
        int skill5 = JHJsonUtils.optionInt(jd["skillDatas"], "skill5");
        refreshSkill(skill1, skill2, skill3, skill4, skill5);
    }
    /**
     * 开始匹配
     * ***/
    public void goMatch()
    {
        // One button both starts and stops the queue, chosen by isMatch.
        if (!isMatch)
        {
            StartMatch();
        }
        else
        {
            stopMatch();
        }
    }
    //开始匹配
    public void StartMatch()
    {
        // Checks the saved slots, so skills picked in the editor but not saved don't count.
        if (!isReady())
        {
            AppGlobal.UM.messageRect.showMessage("请选满5个技能!");
            return;
        }
        if (AppGlobal.UM.PC.isPking)
        {
            AppGlobal.UM.messageRect.showMessage("战斗中无法匹配!");
            return;
        }
        HttpUtil htu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("sid", JHCodeUtil.Encrypt(AppGlobal.serverId, AppGlobal.MMKey));
        htu.resultHandler += startMatch_resultHandler;
        htu.post(AppGlobal.SERVER_IP + ServerAction.startMatch, wf, false);
    }
    /// <summary>
    /// Unlike the other requests, this one shows no loading indicator. State "1" sets isMatch and
    /// starts the first poll.
    /// </summary>
    void startMatch_resultHandler(WWW www, JsonData jd)
    {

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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            isMatch = true;
            GoReload();
        }
    }
    /***
   * 判断是否已经准备好(是否选满了5个技能)
   * ***/
    private bool isReady()
    {
        for (int i = 1; i <= currentSkillDic.Count; i++)
        {
            if (currentSkillDic[i] == 0)
            {
                return false;
            }
        }
        return true;
    }
    /***
     * 进入战斗完之后重新加载界面
     * ***/
    public void GoReload()
    {
        HttpUtil htu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("sid", JHCodeUtil.Encrypt(AppGlobal.serverId, AppGlobal.MMKey));
        htu.resultHandler += goReload_resultHandler;
        htu.post(AppGlobal.SERVER_IP + ServerAction.goReload, wf, false);
    }
    /// <summary>
    /// Schedules the next poll before handling the reply, so polling goes on through network
    /// errors, empty replies, state 3 (silent wait), 4 (message, keep waiting) and any other state.
    /// States 0 and 2 call closeMatch, which cancels the call just scheduled, so the order matters.
    /// </summary>
    void goReload_resultHandler(WWW www, JsonData jd)
    {
        Invoke("GoReload", 3);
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
        if (jd["state"].ToString() == "3")
        {
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "0")
        {
            closeMatch();
            return;
        }
        if (jd["state"].ToString() == "4")
        {
            return;
        }
        if (jd["state"].ToString() == "2")
        {
            closeMatch();
            // Sets currentMaoXianLv to -2 before startPK, whose callback this code doesn't show.
            AppGlobal.UM.PC.currentMaoXianLv = -2;
            string p1 = jd["result"]["names"][0].ToString();
            string p2 = jd["result"]["names"][1].ToString();
            // Sets result.shengli to "1" when the winner's uid matches this player, and "0"
            // otherwise, before passing the result to startPK.
            if (JHJsonUtils.optionString(jd["result"], "shengliUid") == AppGlobal.USER_ID)
            {
                jd["result"]["shengli"] = "1";
            }
            else
            {
                jd["result"]["shengli"] = "0";
            }
            string[] names = new string[] { p1, p2 };
            AppGlobal.UM.PC.startPK(jd["result"], names, () =>
            {
                // Runs when startPK invokes it. result[USER_ID] == "0" means no reward was given,
                // and the message tells the player the daily limit of 10 was reached. Then it
                // refreshes win/fail and the leaderboard from the same reply.
                if (jd["result"][AppGlobal.USER_ID].ToString() == "0")
                {
                    AppGlobal.UM.messageRect.showMessage("今日已经匹配10次，无法再魔票。胜场+1");

                }
                int win = JHJsonUtils.optionInt(jd, "win");
                int fail = JHJsonUtils.optionInt(jd, "fail");
                JhDataInfo.ShowChongZhi(win, winImg);
                failText.text = fail.ToString();
                paiHangDatas = JHJsonUtils.optionJson(jd, "paiHangDatas");
                refreshPaiHangBang();
            }, -1, 0, AppGlobal.UM.audioManager.bg_jingJiChang);
            // Shows the reward panel at once, labeled with the same result[USER_ID] value, with
            // the gold text cleared.
            AppGlobal.UM.PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "魔票+" + jd["result"][AppGlobal.USER_ID].ToString();
            AppGlobal.UM.PC.JL.jinbiTxt.text = string.Empty;
        }
    }
    //停止匹配
    public void stopMatch()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil htu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("sid", JHCodeUtil.Encrypt(AppGlobal.serverId, AppGlobal.MMKey));
        htu.resultHandler += stopMatch_resultHandler;
        htu.post(AppGlobal.SERVER_IP + ServerAction.stopMatch, wf, false);
    }
    /// <summary>
    /// Queue state only changes on state "1". Any other reply keeps isMatch and polling as they
    /// were.
    /// </summary>
    void stopMatch_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        closeMatch();
    }
    /// <summary>
    /// Clears the flag and cancels a pending GoReload, which ends polling. Any request already in
    /// flight still runs its handler, which schedules another poll.
    /// </summary>
    private void closeMatch()
    {
        this.isMatch = false;
        CancelInvoke("GoReload");//取消重复申请匹配
    }
}
