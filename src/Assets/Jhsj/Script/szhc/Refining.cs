/*
 * Refine panel for one user pet: open hides the panel, fills the name and material counts and asks
 * the server for refine data, and only a state "1" reply shows the panel and draws three stat
 * rows. upReFine posts a refine request. On success its handler replaces the pet in
 * UserInfoJH.userMonsters, notifies the calSelect callback, deducts used items and redraws rows
 * and counts. Both requests send ids encrypted with JHCodeUtil.Encrypt.
 */
using UnityEngine;
using UnityEngine.UI;

public class Refining : MonoBehaviour {
    Text yinziTxt1;//精炼石数量
    Text yinziTxt2;//精炼粉数量 
    calSelect csEvt;
    public Text monName;
    string userMid = "-1";//用户宠物mid
    /// <summary>
    /// Refine points needed to leave each level, indexed by current level; a level at or past its
    /// length (12) counts as top.
    /// </summary>
    int[] expArr = new int[] { 60, 170, 350, 600,1000,1500,2000,3500,4800,6200 ,8200,10000};
    public void open(string userMid, calSelect csEvt)
    {
        // The panel stays hidden until hu_resultHandler gets a state "1" reply; a failed or empty
        // reply destroys it instead.
        gameObject.SetActive(false);
        this.csEvt = csEvt;
        this.userMid = userMid;
        monName.text = UserInfoJH.userMonsters[userMid].name;
		reLaod ();
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("userMid", JHCodeUtil.Encrypt(userMid, AppGlobal.MMKey));
        hu.resultHandler += new HttpUtil.ResultEvent(hu_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getMonReFineInfo, form, false);       
       
    }
    /// <summary>
    /// 刷新物品
    /// </summary>
	private void reLaod()//钨坯物品
	{
		{
			Image im = transform.Find ("bg/yinziCount").GetComponent<Image> ();//精炼石数量
			
			im.overrideSprite=JhUtils.getWuPiIcon("30001",true);
			yinziTxt1=im.transform.Find("ct").GetComponent<Text>();
			WupinData wpd=JHDataTools.getWuPinData("30001",1);//丹药分组
			// A missing item record shows as ×0.
			if(wpd!=null)
			{
				yinziTxt1.text="×"+wpd.count;
			}else
			{
				yinziTxt1.text="×0";
			}
            im = transform.Find("bg/yinziCount2").GetComponent<Image>();//精炼粉数量

            im.overrideSprite = JhUtils.getWuPiIcon("30002", true);
            yinziTxt2 = im.transform.Find("ct").GetComponent<Text>();
            wpd = JHDataTools.getWuPinData("30002", 1);//丹药分组
            if (wpd != null)
            {
                yinziTxt2.text = "×" + wpd.count;
            }
            else
            {
                yinziTxt2.text = "×0";
            }
		}

	}
    public void close()
    {
        GameObject.Destroy(gameObject);
    }
 
    void hu_resultHandler(WWW www, LitJson.JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            GameObject.Destroy(gameObject);
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            GameObject.Destroy(gameObject); 
            return;
        }
        // A non-"1" state shows the server message and leaves the panel hidden.
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        gameObject.SetActive(true);
        initData(jd["mData"]);
    }
    /// <summary>
    /// Parallel to nameList: row i reads key typeList[i-1] for its level and typeList[i-1]+"Val"
    /// for its progress.
    /// </summary>
    string[] typeList = new string[] { "li", "min", "mo"};
    string[] nameList = new string[] { "力量", "敏捷", "魔力" };
    /// <summary>
    /// 显示精炼等级
    /// </summary>
    /// <param name="mData"></param>
    private void initData(LitJson.JsonData mData)
    {
        
        Transform t = transform.Find("bg");
        Monsters m=UserInfoJH.userMonsters[userMid];
        for (int i = 1; i < 4; i++)
        {
            Transform c = t.Find("i" + i);
            int lv = int.Parse(mData[typeList[i - 1]].ToString());
            c.Find("lv").GetComponent<Text>().text = "Lv:" + lv;
            float addOn=0;
            // Row order matches typeList: row 1 uses liliangAdd, row 2 minjieAdd, row 3 moliAdd.
            if(i==1)
            {
               addOn= m.liliangAdd;
            }
            if (i == 2)
            {
                addOn = m.minjieAdd;
            }
            if (i == 3)
            {
                addOn = m.moliAdd;
            }
            c.Find("add").GetComponent<Text>().text = "额外" + nameList[i - 1] + "+" + caRefineValSum(lv,addOn);
            c.Find("text").GetComponent<Text>().text = nameList[i - 1];
            // Example: lv 0 shows val/60 with the slider max 60; lv 12 or more shows the top label
            // with a full slider.
            if (lv >= expArr.Length)
            {
                c.Find("s").GetComponent<Text>().text = "<color=#FF6767FF>已经顶级</color>";
                c.Find("slider").GetComponent<Slider>().maxValue =1;
                c.Find("slider").GetComponent<Slider>().value = 1;
            }
            else
            {
             
                int val = int.Parse(mData[typeList[i - 1] + "Val"].ToString());
                c.Find("s").GetComponent<Text>().text = val + "/" + expArr[lv];
                c.Find("slider").GetComponent<Slider>().maxValue = expArr[lv];
                c.Find("slider").GetComponent<Slider>().value = val;
                // Cap from pet level by integer division: level 44 gives 2, so a row at lv 3 or
                // more shows the full label instead of progress.
                int ss=m.level / 15;
                if (lv > ss)
                {
                    c.Find("s").GetComponent<Text>().text = "<color=#FFB769FF>已经满级</color>";
                }
            }
        }
    }
    /// <summary>
    /// 计算精炼属性
    /// </summary>
    /// <returns></returns>
    private int caRefineVal(int lv, float czVal)
    {
        // Gain of one refine level: (10 + 5 × czVal) × (1 + 0.1 × lv), truncated; czVal 2 gives 20
        // at lv 0, 22 at lv 1 and 24 at lv 2.
        float val1 = 10 + czVal * 5;
        float val2 = 1 + lv * 0.1f;
        return (int)(val1 * val2);
    }
    private int caRefineValSum(int lv, float czVal)
    {
        int val = 0;
        // Sums the gains of levels 0 to lv-1, so lv 3 with czVal 2 gives 20+22+24 = 66 and lv 0
        // gives 0.
        for (int i = 0; i <lv; i++)
        {
            val += caRefineVal(i, czVal);
        }
        return val;
    }
    /// <summary>
    /// 点击精炼类型
    /// </summary>
    /// <param name="type"></param>
    public void upReFine(int type)
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("userMid", JHCodeUtil.Encrypt(userMid, AppGlobal.MMKey));
        // type is sent as its decimal string before encryption.
        form.AddField("type", JHCodeUtil.Encrypt(type + "", AppGlobal.MMKey));
        hu.resultHandler += new HttpUtil.ResultEvent(upReFine_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.upReFine, form, false);       
 
    }
    void upReFine_resultHandler(WWW www, LitJson.JsonData jd)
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
        // The server message is shown for success and failure alike.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        Monsters m = JHDataTools.getMonster(jd["newMons"]);
        // The refreshed pet replaces the cached entry before csEvt runs, so the callback reads the
        // new data.
        UserInfoJH.userMonsters[userMid] = m;
        if (csEvt != null)
        {
            csEvt(userMid);
        }
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding, false);
        // Items are removed before reLaod so the counts shown reflect the deduction.
        JHDataTools.removeUserWuPin(jd["rmWuPinId"].ToString(), int.Parse(jd["rmCt"].ToString()));
        initData(jd["mData"]);
        reLaod();//刷新物品
    }
    /// <summary>
    /// 计算事件
    /// </summary>
    /// <param name="usMid"></param>
    public delegate void calSelect(string usMid);
    
}//end class
