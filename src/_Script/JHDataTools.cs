/*
 * Turns server JSON records into game objects and keeps the shared dictionaries on UserInfoJH
 * (monsters, items, skills, personalities) up to date. getMonster reads a monster's raw stats and
 * scales its three primary attributes by level and czLv. It then derives the secondary stats from
 * those attributes, adds race and personality bonuses, and scores the result with getPkValue.
 * Items go through getWuPinObj and addUserWuPin, which merges counts by user item id. Call
 * initXingGe before building any monster, because getMonster looks up its personality there. Call
 * initSkills before getZhuangBeiShuXing, which resolves skill names.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;   
using System.Reflection;
/// <summary>
/// 精灵有约 
/// </summary>
public class JHDataTools 
{

    static Dictionary<string, int> palCalcBonus;

    /// <summary>
    /// 添加一个用户主角色怪兽
    /// </summary>
    /// <param name="jd"></param>
    public static void addUsMonster(JsonData jd)
    {
        
        // Dictionary.Add throws if userMoId is already present, so this only suits monsters not
        // yet held; updateMonExp replaces existing entries instead.
        Monsters mos = getMonster(jd);
        UserInfoJH.userMonsters.Add(mos.userMoId,mos); 
    }

    public static Monsters getMonster(JsonData jd)
    {
        
        Monsters mon = new Monsters();
        mon.userMoId = jd["id"].ToString();
        mon.mid = jd["mid"].ToString();//子ID
        mon.name = jd["name"].ToString();
        mon.liliang = int.Parse(jd["liliang"].ToString());
        mon.minjie = int.Parse(jd["minjie"].ToString());
        mon.sAttack = int.Parse(jd["sAttack"].ToString());
        mon.sHujia = int.Parse(jd["sHujia"].ToString());
        mon.sFakang = int.Parse(jd["sFakang"].ToString());
        mon.Skills = jd["Skills"].ToString();
        mon.liliangAdd = float.Parse(jd["liliangAdd"].ToString());
        mon.minjieAdd = float.Parse(jd["minjieAdd"].ToString());
        mon.moli = int.Parse(jd["moli"].ToString());
        mon.moliAdd = float.Parse(jd["moliAdd"].ToString());
        mon.speed = int.Parse(jd["speed"].ToString());
        mon.zhongzu = JhDataInfo.getZhongzu(jd["zhongzu"].ToString());
        mon.level = int.Parse(jd["level"].ToString());
        mon.byColor = jd["byColor"].ToString();
        mon.shengming = int.Parse(jd["shengming"].ToString());
        mon.exp = int.Parse(jd["exp"].ToString());
        mon.needExp = int.Parse(jd["needExp"].ToString());
        mon.mofa = int.Parse(jd["mofa"].ToString());
        mon.isBY = jd["isBY"].ToString();
        mon.baoji = int.Parse(jd["baoji"].ToString());

        mon.pkPostion = int.Parse(jd["pkPostion"].ToString());
        mon.lingQi = int.Parse(jd["lingQi"].ToString());

        mon.teGong = int.Parse(jd["teGong"].ToString());
        mon.huiGen = int.Parse(jd["huiGen"].ToString());

        mon.akJhValue = int.Parse(jd["akJhValue"].ToString());

        mon.xingGeId = jd["xingGeId"].ToString();
        mon.pingJia = float.Parse(jd["pingJia"].ToString());
        mon.czLv = float.Parse(jd["czLv"].ToString());
        mon.baojish = float.Parse(jd["baojish"].ToString());

        // Stored as 3 minus the server value, so a server value of 1 gives 2.
        mon.canJPCount = 3-JHJsonUtils.optionInt(jd, "canJPCount");
        mon.canJY = JHJsonUtils.optionInt(jd, "canJY");
        mon.canRest = jd["canRest"].ToString();

        mon.jinJie = jd["jinJie"].ToString();

        // Level growth is base + level + level*growth, truncated to int: liliang 10, level 5,
        // liliangAdd 1.5 gives 10+5+7.5 = 22.5, stored as 22.
        mon.liliang =    (int)((mon.liliang + mon.level) + (mon.level * mon.liliangAdd));
        mon.moli =       (int)((mon.moli +   mon.level) + (mon.level * mon.moliAdd));
        mon.minjie =     (int)((mon.minjie +   mon.level) + (mon.level * mon.minjieAdd));

        // czLv adds half of its excess over 1 and must run after level growth: czLv 1.2 gives addv
        // 0.2, so 22 becomes 22 + 22*0.1 = 24.2, stored as 24; czLv 1 changes nothing and values
        // below 1 reduce the attributes.
        float addv = mon.czLv-1;
        mon.liliang = (int)(mon.liliang + mon.liliang * addv/2);
        mon.moli =    (int)(mon.moli + mon.moli * addv/2);
        mon.minjie =  (int)(mon.minjie + mon.minjie * addv/2);

        // ================== 体质  生命
        mon.shengming = mon.shengming + (mon.liliang * 5);
        // Secondary stats come from the final primary attributes; moli 40 adds 2 to mofa, 44 to
        // sFakang and 52 to teGong.
        mon.mofa = mon.mofa + (int)(mon.moli*0.05f);
        mon.sFakang = mon.sFakang + (int)(mon.moli * 1.1f);
        mon.teGong = mon.teGong + (int)(mon.moli*1.3f);
    
        mon.speed = mon.speed + (int)(mon.minjie*0.2f);
        mon.sHujia = mon.sHujia + (int)(mon.minjie * 0.8f);
        mon.sAttack = mon.sAttack + (int)(mon.minjie * 0.3f);
        // Adds 10% of the sum of the three primaries, so 24+30+40 = 94 gives +9.
        mon.lingQi = mon.lingQi + (int)(((float)(mon.minjie + mon.liliang + mon.moli)) * 0.1f);

        // The highest primary gives extra attack and life: with 24, 30 and 40 the max is 40,
        // adding 48 to sAttack and 16 to shengming.
        int maxSh = mon.liliang;
        if (mon.minjie> maxSh) { maxSh = mon.minjie; };
        if (mon.moli > maxSh) { maxSh = mon.moli; };

        mon.sAttack = mon.sAttack + (int)(maxSh*1.2f);
        mon.shengming = mon.shengming + (int)(maxSh*0.4f);

        //获得种族属性.
        switch (jd["zhongzu"].ToString()) {
            case "wangling":
                mon.mofa = mon.mofa + 15;
                break;
            case "shouzu":
                mon.baoji = mon.baoji + 5;
                break;
            case "najia":
                mon.teGong = (int)(((float)mon.teGong) * 1.05);
                break;
            case "juyan":
                mon.shengming = (int)(((float)mon.shengming) * 1.1);
                break;
            case "putong":
                mon.sAttack = (int)(((float)mon.sAttack) * 1.05);
                break;
            case "jingling":
                break;
            case "longzu":
                mon.lingQi = (int)(((float)mon.lingQi) * 1.08);
                break;
        }



        // 加性格属性
        Dictionary<string,string > xg = UserInfoJH.XingGes[mon.xingGeId];
        // i takes the values 1 and 2, one for each ziduanN/valN pair in the personality entry.
        for(int i=1;i<3;i++){
            string zd = xg["ziduan"+i];
            // Looks up a public instance property named by the personality field; when no such
            // property exists, pr is null and the pair is skipped.
            PropertyInfo pr = mon.GetType().GetProperty(zd, BindingFlags.Public | BindingFlags.Instance); 
            if(pr!=null){

                float dqz = float.Parse(pr.GetValue(mon, null).ToString());
                float val =  float.Parse(xg["val"+i]);
                // Values below 1 are ratios, others flat: with 100, val 0.1 gives 110, val 5 gives
                // 105, and val -0.1 gives 90.
                if(val<1){
                    dqz = dqz+(dqz*val);
                }else{
                    dqz = dqz+val;
                }

                // The value is written back as an int, so only int-typed properties accept it.
                pr.SetValue(mon, (int)dqz, null);
            }
        }

        // Scored last, so the score includes every bonus above.
        mon.pkValue = JHDataTools.getPkValue(mon);

        return mon;
    }

    /// <summary>
    /// Weighted sum of combat stats used as a single strength score.
    /// </summary>
    public static int getPkValue(Monsters m) {
        int val = 0;
        //攻速*2 生命/10 法术*5 暴击*40 攻击/特攻*0.91
        val = m.speed * 2;
        val = val + (m.shengming / 10);
        val = val + (m.mofa * 5);
        val = val + (m.baoji *40);
        // Uses the larger of sAttack and 91% of teGong: sAttack 100 and teGong 120 give 109, so
        // 109 is added.
        if (m.sAttack > (int)(((float)m.teGong)*0.91f)) {
            val = val + (m.sAttack);
        } else {
            val = val + (int)(((float)m.teGong) * 0.91f);
        }
        val = val + m.lingQi * 2;
        val = val + (m.akJhValue*30);
        val = val + (int)(m.baojish*120.0f);

        // Splitting an empty string still yields one element, so every monster scores at least 150
        // here.
        val = val + (m.Skills.Split('|').Length*150); //技能*150
        
        // speed is added again, so it counts three times in total.
        val = val +  m.speed;
        val = val +  (m.sHujia);
        val = val +  (m.sFakang);

        return val;
    }

    /// <summary>
    /// initAllMonsters
    /// </summary>
    public static void initAllMonsters(JsonData jd){

        // Rebuilds the whole collection; duplicate ids in jd make Add throw.
        UserInfoJH.userMonsters.Clear();

        for(int i =0;i<jd.Count;i++)
        {

            Monsters mon = getMonster(jd[i]); 
            UserInfoJH.userMonsters.Add(mon.userMoId, mon);
        }
   } 

    public static void initUserWuPins(JsonData jd){


       // Clears first, unlike addUserWuPins, which merges into the existing list.
       UserInfoJH.userWupinList.Clear();
       for(int i =0;i<jd.Count;i++)
       {
           addUserWuPin(jd[i]);
       }
    }


    public static void addUserWuPins(JsonData jd)
    {
        for (int i = 0; i < jd.Count; i++)
        {
            addUserWuPin(jd[i]);
        }
    }

    /// <summary>
    /// 添加一个物品，userWuPin
    /// </summary>
    /// <param name="jd"></param>
    public static int addUserWuPin(JsonData jd)
    {
        // Returns how many units this record adds compared with what was held before.
        int newadd = 0;
        string uwpId = jd["id"].ToString();
        int ctwp = int.Parse(jd["count"].ToString()); 
        

        if (UserInfoJH.userWupinList.ContainsKey(uwpId))
        {
            // The server count is absolute: holding 3 and receiving 5 returns 2, and a lower count
            // returns a negative number. Existing entries only refresh count and gouMaiGod; their
            // other fields stay as they were.
            newadd = ctwp - UserInfoJH.userWupinList[uwpId].count;
            UserInfoJH.userWupinList[uwpId].count = ctwp;
            UserInfoJH.userWupinList[uwpId].gouMaiGod = int.Parse(jd["gouMaiGod"].ToString());
            
        }
        else
        {

            // New entries combine template fields from getWuPinObj with the user-specific id,
            // owner, price and count.
            WupinData wd = getWuPinObj(jd);
            wd.uWpId = uwpId;
            wd.guaiWuId = jd["guaiWuId"].ToString();
            wd.gouMaiGod = int.Parse(jd["gouMaiGod"].ToString());
            wd.count = ctwp;
            newadd = ctwp;
            UserInfoJH.userWupinList.Add(wd.uWpId, wd);
        }
        return newadd;
    }

    /// <summary>
    /// 构建wupinObj对象
    /// </summary>
    /// <param name="jd"></param>
    /// <returns></returns>
    public static WupinData getWuPinObj(JsonData jd)
    {
        // Fills only the item template fields; uWpId, guaiWuId, gouMaiGod and count are left for
        // the caller, and type is read from "zname".
        WupinData twd = new WupinData();
        twd.wpId = jd["wupinId"].ToString();
        twd.iconId = jd["iconId"].ToString();
        twd.attack = int.Parse(jd["sAttack"].ToString());
        twd.description = jd["description"].ToString();
        twd.fakang = int.Parse(jd["sFakang"].ToString());
        twd.hujia = int.Parse(jd["sHujia"].ToString());
        twd.liliang = int.Parse(jd["liliang"].ToString());
        twd.minjie = int.Parse(jd["minjie"].ToString());
        twd.moli = int.Parse(jd["moli"].ToString());
        twd.name = jd["name"].ToString();
        twd.skils = jd["skils"].ToString();
        twd.speed = int.Parse(jd["speed"].ToString());
        twd.shengming = int.Parse(jd["shengming"].ToString());
        twd.mofa = int.Parse(jd["mofa"].ToString());
        twd.baoji = int.Parse(jd["baoji"].ToString());
        twd.type = jd["zname"].ToString();
        twd.akJhValue = int.Parse(jd["akJhValue"].ToString());
        twd.teGong = int.Parse(jd["teGong"].ToString());
        twd.xixue = float.Parse(jd["xixue"].ToString());
        twd.wpLevel = int.Parse(jd["wpLevel"].ToString());

        twd.lingQi = int.Parse(jd["lingQi"].ToString());
        twd.baojish = float.Parse(jd["baojish"].ToString());
        twd.gwIdJh = jd["gwIdJh"].ToString();

        return twd;
        
    }

    public static void removeUserWuPin(string wuId , int count = 1){

        if(UserInfoJH.userWupinList.ContainsKey(wuId))
        {

            // Removes the entry when the held count does not exceed the amount: holding 3,
            // removing 2 leaves 1 and removing 3 deletes it. Unknown ids are ignored.
            if( UserInfoJH.userWupinList[wuId].count > count)
            {
                UserInfoJH.userWupinList[wuId].count = UserInfoJH.userWupinList[wuId].count-count;

            }else{

                UserInfoJH.userWupinList.Remove(wuId);
            }
            
        }
    
    }

    /// <summary>
    /// Builds rich-text lines for each nonzero stat; positive values get a "+" prefix, and negative
    /// ones are wrapped in a red color tag and keep their own minus sign.
    /// </summary>
    public static string getZhuangBeiShuXing(WupinData wdd,bool isShowSkill = true) {

        string wuPinMis = "";
        string v1 = string.Empty;
        string v2 = string.Empty;
        if(wdd.attack!=0){
            v1 ="+";v2 = string.Empty;
            if(wdd.attack<0){ 
                v1 = "<color=#EC5463FF>";v2 ="</color>"; 
            }
            wuPinMis = wuPinMis +"攻击力"+v1+ wdd.attack+v2+"\n";
        }
        if(wdd.fakang!=0){
            v2 = string.Empty;v1 ="+";if(wdd.fakang<0){v1 = "<color=#EC5463FF>";v2 ="</color>" ;}
            wuPinMis = wuPinMis +"法抗"+v1+ wdd.fakang+v2+"\n";
        }
        if(wdd.hujia!=0){
            v2 = string.Empty;v1 ="+";if(wdd.hujia<0){v1 = "<color=#EC5463FF>";v2 ="</color>" ;}
            wuPinMis = wuPinMis +"护甲"+v1+ wdd.hujia+v2+"\n";
        }
        if(wdd.liliang!=0){
            v2 = string.Empty;v1 ="+";if(wdd.liliang<0){v1 = "<color=#EC5463FF>";v2 ="</color>" ;}
            wuPinMis = wuPinMis +"力量"+v1+ wdd.liliang+v2+"\n";
        }
        if(wdd.minjie!=0){
            v2 = string.Empty;v1 ="+";if(wdd.minjie<0){v1 = "<color=#EC5463FF>";v2 ="</color>" ;}
            wuPinMis = wuPinMis +"敏捷"+v1+ wdd.minjie+v2+"\n";
        }
        if(wdd.moli!=0){
            v2 = string.Empty;v1 ="+";if(wdd.moli<0){v1 = "<color=#EC5463FF>";v2 ="</color>" ;}
            wuPinMis = wuPinMis +"魔力"+v1+ wdd.moli+v2+"\n";
        }
        if(wdd.speed!=0){
            v2 = string.Empty;v1 ="+";if(wdd.speed<0){v1 = "<color=#EC5463FF>";v2 ="</color>" ;}
            wuPinMis = wuPinMis +"速度"+v1+ wdd.speed+v2+"\n";
        }
        if(wdd.baoji!=0){
            v2 = string.Empty;v1 ="+";if(wdd.baoji<0){v1 = "<color=#EC5463FF>";v2 ="</color>" ;}
            wuPinMis = wuPinMis +"暴击"+v1+ wdd.baoji+v2+"%\n";
        }
        if(wdd.mofa!=0){
            v2 = string.Empty;v1 ="+";if(wdd.mofa<0){v1 = "<color=#EC5463FF>";v2 ="</color>" ;}
            wuPinMis = wuPinMis +"魔法"+v1+ wdd.mofa+v2+"\n";
        }
        if(wdd.shengming!=0){
            v2 = string.Empty;v1 ="+";if(wdd.shengming<0){v1 = "<color=#EC5463FF>";v2 ="</color>" ;}
            wuPinMis = wuPinMis +"生命"+v1+ wdd.shengming+v2+"\n";
        }
        if(wdd.akJhValue!=0){
            v2 = string.Empty;v1 ="+";if(wdd.akJhValue<0){v1 = "<color=#EC5463FF>";v2 ="</color>" ;}
            wuPinMis = wuPinMis +"悟性"+v1+ wdd.akJhValue+v2+"\n";
        }
        // Lifesteal is a fraction shown as a percent: 0.15 displays as 15%.
        if(wdd.xixue!=0.0f){
            v2 = string.Empty;v1 ="+";if(wdd.xixue<0.0f){v1 = "<color=#EC5463FF>";v2 ="</color>" ;}
            wuPinMis = wuPinMis +"吸血"+v1+ wdd.xixue*100+v2+"%\n";
        }
        if(wdd.teGong!=0){
            v2 = string.Empty;v1 ="+";if(wdd.teGong<0){v1 = "<color=#EC5463FF>";v2 ="</color>" ;}
            wuPinMis = wuPinMis +"特攻"+v1+ wdd.teGong+v2+"\n";
        }
        if(wdd.lingQi!=0){
            v2 = string.Empty;v1 ="+";if(wdd.lingQi<0){v1 = "<color=#EC5463FF>";v2 ="</color>" ;}
            wuPinMis = wuPinMis +"灵气:"+v1+ wdd.lingQi+v2+"\n";
        }
        if(wdd.baojish!=0){
            v2 = string.Empty;v1 ="+";if(wdd.baojish<0){v1 = "<color=#EC5463FF>";v2 ="</color>" ;}
            wuPinMis = wuPinMis +"暴击伤害:"+v1+ wdd.baojish+v2+"\n";
        }   

        // Skipped when skils is empty or the caller turns skill display off.
        if(wdd.skils!=string.Empty && isShowSkill){
            Debug.Log(wdd.skils);          

            // Element 0 is never shown, and "-1" at index 1 means no skills; the string needs at
            // least one '|' for index 1 to exist. Names resolve through UserInfoJH.Skills, so
            // initSkills must run first.
            string[]  zbSks = wdd.skils.Split('|');
            if(zbSks[1]!="-1"){
                wuPinMis+="<color=#CCF6FFFF>附带技能:</color><color=#00AAFFFF>";
                for(int i =1;i<zbSks.Length;i++){
                    wuPinMis = wuPinMis + "【"+UserInfoJH.Skills[zbSks[i]].name+"】";
                }
                wuPinMis = wuPinMis + "</color>";
            }
        }

        return wuPinMis;
    }


    /// <summary>
    /// 技能加载<精灵有约>
    /// </summary>
    /// <param name="jd"></param>
    public static void initSkills(JsonData jd) {

        UserInfoJH.Skills.Clear();

        for(int i=0;i<jd.Count;i++)
        {
            string isZd = "主动";
            // Only "1" is labelled active; every other value is labelled passive.
            if(jd[i]["isZhuDong"].ToString() !="1") 
            { 
                isZd = "被动"; 
            }

            SkilsData sd  = new SkilsData();
            sd.id = jd[i]["id"].ToString();
            sd.name = jd[i]["name"].ToString();
            sd.description = jd[i]["description"].ToString();
            sd.mp = jd[i]["mp"].ToString();
            sd.race =  jd[i]["race"].ToString();
            sd.jiLv = jd[i]["jilv"].ToString();
            sd.shiji = jd[i]["shiji"].ToString();
            // The race field fills both race and zhongzu.
            sd.zhongzu = jd[i]["race"].ToString();
            sd.isZhuDong = isZd;
            // Keyed by the JSON id as a string, matching the ids stored in item skill lists.
            UserInfoJH.Skills.Add(jd[i]["id"] + "", sd);          
        }
    }



    /// <summary>
    /// 性格加载<精灵有约>
    /// </summary>
    /// <param name="jd"></param>
    public static void initXingGe(JsonData jd){
        // Each personality is flattened into a string dictionary whose fixed keys getMonster
        // reads.
        UserInfoJH.XingGes.Clear();
        for(int i =0;i<jd.Count;i++){
            Dictionary<string,string> xge = new Dictionary<string, string>(); 

            xge.Add("id",jd[i]["id"].ToString());
            xge.Add("xname",jd[i]["xname"].ToString());
            xge.Add("des",jd[i]["des"].ToString());
            xge.Add("val1",jd[i]["val1"].ToString());
            xge.Add("val2",jd[i]["val2"].ToString());

            xge.Add("ziduan2",jd[i]["ziduan2"].ToString());
            xge.Add("ziduan1",jd[i]["ziduan1"].ToString());

            UserInfoJH.XingGes.Add(jd[i]["id"].ToString(),xge);
       }
    }

    /// <summary>
    /// 经验更新到对象中
    /// </summary>
    /// <param name="jd"></param>
    public static void updateMonExp(JsonData jd){
        for(int i =0;i<jd.Count;i++){
            // Rebuilds the whole monster with getMonster instead of patching exp; the indexer
            // replaces existing ids and adds new ones.
            UserInfoJH.userMonsters[jd[i]["id"].ToString()] = getMonster(jd[i]); 
        }
    }

    /// <summary>
    /// Matches on the template wpId, not the user item id, and is true only if one single stack
    /// holds enough; counts are not summed across stacks.
    /// </summary>
    public static bool checkWuPin(string wpId , int needCt =1 ){
        bool ist =false;
        Debug.Log(needCt);
        foreach(WupinData wp in UserInfoJH.userWupinList.Values){
            if(wp.wpId ==wpId && wp.count>=needCt){
                ist = true;
                break;
            }
        }
        return ist;
    }  

    /// <summary>
    /// 获得物品ID对象
    /// </summary>
    /// <param name="wpId"></param>
    /// <param name="needCt"></param>
    /// <returns></returns>
    public static WupinData getWuPinData(string wpId, int needCt=1) {
        // Returns the first matching stack in dictionary enumeration order, or null when no stack
        // has at least needCt units.
        foreach (WupinData wp in UserInfoJH.userWupinList.Values) {
            if (wp.wpId == wpId && wp.count >= needCt) {
                return wp;
            }
        }
        return null;
    }

}
