/*
 * Drives a monster "jin jie" upgrade window. openJinJie stores the target monster id and callback,
 * fills the cost panel from cached UserInfoJH data, and requests per-level descriptions from the
 * server; the window stays inactive until that reply arrives. The player picks a material monster
 * through a CoMonSelectUI picker, and the choice is checked locally against equipment, battle
 * slot, identity and shared-skill count before jinJieIsOk posts it. A second picker path posts a
 * devour request as soon as the same checks pass, without the skill rule. Both the upgrade and
 * devour replies update the UserInfoJH caches and call the stored callback with the target id.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class JinJie: MonoBehaviour
{
    /// <summary>
    /// Callback type; it receives the target monster's userMid after an upgrade or devour succeeds.
    /// </summary>
    public delegate void calSelect(String usMid);

    private calSelect csEvt;
    public Text monName;

    /// <summary>
    /// "-1" marks no value. userMid is the target monster's key into UserInfoJH.userMonsters and is
    /// set by openJinJie before any other method reads it.
    /// </summary>
    private string userMid = "-1";
    /// <summary>
    /// Item id chosen by reload from the monster's zhongzu; it is later passed to the evolution
    /// animation.
    /// </summary>
    private string currentWpId = "-1";
    private CoMonSelectUI comSelectUI;
    /// <summary>
    /// Key of the material monster accepted by enterSelect; it stays "-1" until a candidate passes
    /// every check, and jinJieIsOk requires it to be set.
    /// </summary>
    private string sUserMid = "-1";
    private CoMonSelectUI comSelectTunShiUI;
    
    public void close()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Must be called right after instantiation, because reload, initData and every server request
    /// read the userMid set here.
    /// </summary>
    public void openJinJie(string userMid, calSelect csEvt)
    {
        // Hidden so the half-filled window is not seen; hu_resultHandler activates it once the
        // level descriptions arrive.
        this.gameObject.SetActive(false);
        this.userMid = userMid;
        this.csEvt = csEvt;
        monName.text = UserInfoJH.userMonsters[userMid].name;
        reload();


        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm fm = new WWWForm();
        // The id is encrypted with the shared AppGlobal.MMKey, as is every form field this class
        // posts.
        fm.AddField("userMid", JHCodeUtil.Encrypt(userMid, AppGlobal.MMKey));
        hu.resultHandler += this.hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getMonJinJieInfo, fm, false);
    }


    private void hu_resultHandler(WWW www, JsonData jd)
    {
        // The overlay is closed first so it goes away on every branch, including the early
        // returns.
        AppGlobal.UM.loding.closeLoding();
        // A transport error or an unparsed body destroys the window, while a state other than "1"
        // only shows the server message.
        if (www.error != null)
        {
            Destroy(this.gameObject);
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            Destroy(this.gameObject);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        this.gameObject.SetActive(true);
        // bData is the list of per-level entries with "lv" and "des" fields that initData merges
        // into the description text.
        JsonData infos = jd["bData"];
        this.initData(infos);
    }

    /// <summary>
    /// Fills in the current level and the item-cost panel from cached data only; it sends no
    /// request.
    /// </summary>
    private void reload()
    {
        Monsters monster = UserInfoJH.userMonsters[this.userMid];
        this.transform.Find("bg/jct").GetComponent<Text>().text = "当前阶数：" + monster.jinJie;
        Image img_wp = this.transform.Find("bg/BaoTuTips/jinJieCount").GetComponent<Image>();
        Dictionary<string, string> wpInfo = new Dictionary<string, string>();
        // Keys are the display names returned by JhDataInfo.getZhongzu, so monster.zhongzu must
        // equal one of these seven names or the dictionary lookup below throws
        // KeyNotFoundException.
        wpInfo.Add(JhDataInfo.getZhongzu("jingling"), "7004");
        wpInfo.Add(JhDataInfo.getZhongzu("juyan"), "7005");
        wpInfo.Add(JhDataInfo.getZhongzu("longzu"), "7007");
         wpInfo.Add(JhDataInfo.getZhongzu("najia"), "7006");
        wpInfo.Add(JhDataInfo.getZhongzu("putong"), "7001");
        wpInfo.Add(JhDataInfo.getZhongzu("shouzu"), "7002");
        wpInfo.Add(JhDataInfo.getZhongzu("wangling"), "7003");
        currentWpId = wpInfo[monster.zhongzu];
        img_wp.overrideSprite = JhUtils.getWuPiIcon(currentWpId, true);

        Text ct_wp = img_wp.transform.Find("ct").GetComponent<Text>();
        WupinData wp = JHDataTools.getWuPinData(wpInfo[monster.zhongzu], 1);
        // The item cost is one more than the current level, so level 2 needs x3.
        ct_wp.text = "进阶石:x" + (int.Parse(monster.jinJie) + 1);
        // A null result from getWuPinData is shown as owning zero.
        if (wp != null)
        {
           ct_wp.text += "\n         <color=#ACACACFF><size=20>(拥有:x" + wp.count + ")</size></color>";
        }
        else
        {
            ct_wp.text += "(拥有:x0)";
        }

        Text ct_txt = this.transform.Find("bg/masterData/txt").GetComponent<Text>();

        // Required number of shared skills, capped by the monster's own skill count; see
        // getJinJieSkCT.
        int needCt = this.getJinJieSkCT(int.Parse(monster.jinJie), monster.Skills);

      
        ct_txt.text = "生物需求：\n拥有和进阶生物【<color=#06BDFDFF>"  + needCt + "</color>】个及其以上相同技能的任意生物\n需求的技能数高于生物技能数，则按当前技能个数计算。";
       
    }

    //根据生物当前阶数和技能数返回当前技能数需求
    //如果当前生物没有技能，按当前生物技能数
    
    /// <summary>
    /// 根据生物当前阶数和技能数返回当前技能数需求
    ///如果当前生物没有技能，按当前生物技能数
    /// </summary>
    /// <param name="jinJie">当前阶数</param>
    private int getJinJieSkCT(int jinJie, string maxSk)
    {
        // The requirement by level is 3 below level 3, 4 at levels 3 and 4, and 5 above level 4.
        int sqCount = 3;
        if (jinJie >= 3)
        {
            sqCount = 4;
        }

        if (jinJie > 4)
        {
            sqCount = 5;
        }

        // Counts the segments after the first one in the '|'-separated list, so "x|a|b" gives 2.
        // The requirement is then lowered to that count, so level 5 with 2 skills returns 2.
        int count = maxSk.Split('|').Length - 1;
        if (count < 0)
        {
            count = 0;
        }
        if (sqCount > count)
        {
            sqCount = count;
        }

        return sqCount;
    }

    /// <summary>
    /// Builds the nine-row level table, with the rows up to the current level wrapped in one green
    /// color tag.
    /// </summary>
    private void initData(JsonData bData)
    {
        Text shuomTxt = this.transform.Find("bg/bg2/shuomTxt").GetComponent<Text>();
        Monsters monster = UserInfoJH.userMonsters[this.userMid];
        int curJinjie = int.Parse(monster.jinJie);
        string str = string.Empty;
        // The tag opens before row 1 and closes before row curJinjie+1, so level 2 colors rows 1
        // and 2. At level 9 or above the loop never closes it, so the check after the loop does.
        if (curJinjie > 0)
        {
            str = "<color=#30F47AFF>";
        }

        for (int i = 0; i < 9; i++)
        {
            if (curJinjie > 0)
            {
                if (i == curJinjie)
                {
                    str += "</color>";
                }
            }
            int value = getJinJieAtt(i + 1);
            // Adds half of the growth above 1 on top of the base value. With czLv 2 on row 1,
            // getJinJieAtt gives 200 and the row shows 200 + 200/2 = 300.
            str += "进阶+" + (i + 1) + "三围增加" + (int)(value + (value*(monster.czLv-1))/2);
            // Every server entry whose "lv" equals this row's level appends its description, so
            // several entries for one level are all listed.
            for (int j = 0; j < bData.Count; j++)
            {
                if (bData[j]["lv"].ToString() == (i + 1).ToString())
                {
                    str += "," + bData[j]["des"];
                }
            }
            str += "；";
            if (i < 8)
            {
                str += "\n\n";
            }
        }
        if (curJinjie >= 9)
        {
            str += "</color>";
        }
        shuomTxt.text = str;
    }

    private int getJinJieAtt(int lv)
    {
        Monsters monster = UserInfoJH.userMonsters[this.userMid];
        float num = monster.czLv * 100;


        // Each level adds 15% of the base plus a flat 10. With czLv 1 at lv 3: 1.3 × 100 + 20 =
        // 150, truncated to int on return.
        float ma =  (0.15f*(lv-1)+1)*num+ (lv - 1) * 10;

       

       
        return (int)ma;

    }

    /// <summary>
    /// 返回值如果为-1则技能匹配，反之返回值为不足的技能数
    /// </summary>
    private int checkSkillMatch(string sourceSk, string xianjiSkill, int jinjie)
    {
        
        string[] currSks = sourceSk.Split('|');
        string[] sks = xianjiSkill.Split('|');

        int count = 0;
        // Both loops start at index 1, skipping the first '|' segment just as getJinJieSkCT does;
        // each equal pair adds one to the count.
        for (int i = 1; i < currSks.Length; i++)
        {
            for (int j = 1; j < sks.Length; j++)
            {
                if (currSks[i] == sks[j])
                {
                    count++;
                }
            }
        }

        Debug.Log(count+"匹配");
        // The requirement comes from the target's skill list and level, not from the material's.
        int sqCount = getJinJieSkCT(jinjie,xianjiSkill);
        
        // -1 means enough skills are shared; any other value is the number actually found.
        if (count >= sqCount)
        {
            return -1;
        }
        return count;
        
    }

    public void showSelectJiPin()
    {
        this.comSelectUI = (CoMonSelectUI)GameObject.Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        this.comSelectUI.transform.SetParent(this.transform, false);
        // enterSelect receives the picked id, and the cancel delegate only closes this picker.
        this.comSelectUI.showComSelectUI(enterSelect, delegate(){ this.comSelectUI.close();}, "选择生物", "-1");
    }
    /// <summary>
    /// Checks run in this order and stop at the first failure, each with its own message: nothing
    /// picked, equipped, in a battle slot, the target itself, too few shared skills.
    /// </summary>
    private void enterSelect(String id)
    {
        if (id == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("请选择进阶材料！");
            return;
        }
        Monsters monster = UserInfoJH.userMonsters[id];

        //遍历当前装备的生物，如果和当前生物一致，不允许进阶
        Dictionary<string, WupinData>.ValueCollection values = UserInfoJH.userWupinList.Values;
        // A monster counts as equipped when any item in userWupinList has a guaiWuId equal to its
        // userMoId.
        foreach (WupinData temp in values)
        {
            //当前生物的装备id
          
            if (monster.userMoId == temp.guaiWuId)
            {
                AppGlobal.UM.messageRect.showMessage("携带装备的生物不允许当作材料");
                return;
            }
        }
        if (monster.pkPostion > 0)
        {
            AppGlobal.UM.messageRect.showMessage("参战的生物不能当作进阶材料");
            return;
        }
        if (this.userMid == monster.userMoId)
        {
            AppGlobal.UM.messageRect.showMessage("不可选择自己当作进阶材料");
            return;
        }

        int count = this.checkSkillMatch(monster.Skills,UserInfoJH.userMonsters[userMid].Skills,int.Parse(UserInfoJH.userMonsters[userMid].jinJie));

        if (count != -1)
        {
            AppGlobal.UM.messageRect.showMessage("进阶材料和原生物的技能相同数量不匹配，该生物目前技能匹配数：" + count + "个");
            return;
        }

        // The material is stored only after every check passes. The picker then closes and the
        // material's icon is shown in the monInfo slot.
        this.sUserMid = id;
        this.comSelectUI.close();
        Image img_wp = this.transform.Find("bg/monInfo/jinJieCount").GetComponent<Image>();
        img_wp.overrideSprite = JhUtils.getMonseterIcon(monster.mid);

    }

    private void ShowEvolution(string monId, string wpId, string skillId,string msg)
    {
        var gameObject1 = GameObject.Instantiate(Resources.Load<evolution>("dialog/EnhancedAnim"));
        // The animation is parented under Window/dialog rather than under this window, so close()
        // below does not destroy it.
        gameObject1.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        gameObject1.AnimBegin(monId, wpId, skillId,msg);
    }


    public void jinJieIsOk()
    {
        // Blocks the request until enterSelect has accepted a material.
        if (sUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("请选择进阶材料！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm fm = new WWWForm();
        fm.AddField("userMid", JHCodeUtil.Encrypt(userMid, AppGlobal.MMKey));
        fm.AddField("sUserMid", JHCodeUtil.Encrypt(sUserMid, AppGlobal.MMKey));
        hu.resultHandler += this.monAttUp_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.monAttUp, fm, false);
    }

    private void monAttUp_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            Destroy(this.gameObject);
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            Destroy(this.gameObject);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Runs before the removals below because it reads the target's mid from userMonsters.
        this.ShowEvolution(UserInfoJH.userMonsters[this.userMid].mid, this.currentWpId,
            jd["newSkId"].ToString(),jd["remsg"].ToString());
        // Both the target and the material are dropped from the cache, and the server's "newMos"
        // entry is added in their place.
        UserInfoJH.userMonsters.Remove(this.userMid);
        UserInfoJH.userMonsters.Remove(this.sUserMid);
        JHDataTools.addUsMonster(JHJsonUtils.optionJson(jd, "newMos"));
        // The spent items are removed using the count and user item id that the server sends back.
        int count =JHJsonUtils.optionInt(jd, "rCount");
        string wpId = JHJsonUtils.optionString(jd, "rmUsWpId");

        JHDataTools.removeUserWuPin(wpId, count);
       

        // The callback receives the old target id, and then the window closes.
        this.csEvt(this.userMid);

        this.close();
    }

    /// <summary>
    /// Opens a second picker for the devour path; the private string overload of the same name is
    /// its confirm handler.
    /// </summary>
    public void showSelectTunShiSelect()
    {
        this.comSelectTunShiUI = (CoMonSelectUI)GameObject.Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        this.comSelectTunShiUI.transform.SetParent(this.transform, false);
        this.comSelectTunShiUI.showComSelectUI(showSelectTunShiSelect, delegate (){ this.comSelectTunShiUI.close(); }, "选择生物", "-1");
    }

    /// <summary>
    /// Runs the same equipment, battle-slot and self checks as enterSelect, without the skill-count
    /// rule. Once they pass, the request is sent at once with no further confirmation.
    /// </summary>
    private void showSelectTunShiSelect(string sUsMid)
    {
        if (sUsMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("请选择吞噬对象！");
            return;
        }
        Monsters monster = UserInfoJH.userMonsters[sUsMid];
        //遍历当前装备的生物，如果和当前生物一致，不允许进阶
        Dictionary<string, WupinData>.ValueCollection values = UserInfoJH.userWupinList.Values;
        foreach (WupinData temp in values)
        {
            //当前生物的装备id

            if (monster.userMoId == temp.guaiWuId)
            {
                AppGlobal.UM.messageRect.showMessage("携带装备的生物不允许吞噬");
                return;
            }
        }
        if (monster.pkPostion > 0)
        {
            AppGlobal.UM.messageRect.showMessage("参战的生物不能当作吞噬材料");
            return;
        }
        if (this.userMid == monster.userMoId)
        {
            AppGlobal.UM.messageRect.showMessage("不可选择自己当作吞噬材料");
            return;
        }
        // The picker is closed before the request is sent, so a failed reply leaves no picker
        // open.
        this.comSelectTunShiUI.close();
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm fm = new WWWForm();
        fm.AddField("userMid", JHCodeUtil.Encrypt(userMid, AppGlobal.MMKey));
        fm.AddField("sUserMid", JHCodeUtil.Encrypt(sUsMid, AppGlobal.MMKey));
        hu.resultHandler += this.tunShi_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.tunShi, fm, false);
    }


    private void tunShi_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            Destroy(this.gameObject);
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            Destroy(this.gameObject);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        
        String sk = String.Empty;
        // A positive "newSk" is a skill id, and that skill's name is appended in color to the
        // server message.
        int skId = JHJsonUtils.optionInt(jd, "newSk");
        if (skId > 0)
        {
            sk += "<color=#" + JhDataInfo.getMonsterAttColor(3) + ">[" +
                  UserInfoJH.Skills[skId.ToString()].name + "]</color>";
        }
        AppGlobal.UM.dialogisOK.openDialog(jd["msg"].ToString() +sk, "确定");
        // The consumed monster is removed using the id echoed by the server, not the one that was
        // picked.
        UserInfoJH.userMonsters.Remove(jd["sUserMid"].ToString());
        JsonData infos = jd["bData"];
        // The level table is rebuilt from the new bData and the window stays open, unlike on the
        // upgrade path.
        this.initData(infos);

        this.csEvt(this.userMid);
    }
}
