/*
 * Shows one market listing's monster in a detail panel and keeps its price and timer up to date.
 * getMonsterInfo shows the loading indicator, opens mInfo and posts the encrypted umid. Its
 * handler fills the stats, race sprites and skill slots, then starts updateMsg. That coroutine
 * waits and posts a lighter request, and that request's handler starts the coroutine again while
 * isGetMsg is true. The refresh therefore repeats until OnDisable clears the flag.
 */
using LitJson;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ShopMonsterInfo : MonoBehaviour {
    public Transform sksParent;//技能的父类
    public string currentMid;// 当前宠物的umid
    public Text mosNowTypeBuy;
    private List<Image> skils = new List<Image>();//拿到所有支技能
    /// <summary>
    /// Sized for ten slots. Awake fills one entry per child of sksParent, so that parent can have
    /// at most ten children.
    /// </summary>
    private PKCanMoInfoDown[] skillDes = new PKCanMoInfoDown[10];
	public GameObject mInfo;
    /// <summary>
    /// Lets the refresh handler start the next poll. OnDisable clears it.
    /// </summary>
    private bool isGetMsg = true;
    public Text xinggeTxt;
    public Text lingqi, tegong, nameJh, level, liliang, moli, minji, ack, shengMing, huJia, faKang, speed,
                     mofa, czLv, canXunLian, canRe, pkValueTxt, wuxing,
		baoji,baoshang;
	public Image modelImage;
	public GameObject YiXing;
	public Text moliAdd, minjieAdd, liliangAdd;
    //商店购买额外出现的文本	
    public InputField currentPriceTxt;//当前价格	
    public Text lostTimeTxt;//剩余时间 出价(也就是一口价 或者竞价)
    public Text moInfoZuanshiTxt;
    public Text monsterGouMaiBt;
    //初始化
    void Awake()
    {
        for (int i = 0; i < sksParent.childCount; i++)
        {
            skils.Add(sksParent.GetChild(i).GetChild(0).GetComponent<Image>());
            skillDes[i] = sksParent.GetChild(i).GetComponent<PKCanMoInfoDown>();
        }
    }

    public Sprite[] MosTypeIcon;
    public Sprite[] MosTypeDes;
    public Image showQuality, ShowMosType, ShowMosTypeDes;
    public Text ShowDiamond;
    ////0亡灵,1兽族，2娜迦，3巨岩，4普通，5精灵，6龙族
    public void getMonsterInfo(string umid)
    {
        currentMid = umid;
        AppGlobal.UM.loding.showLoding();
		AppGlobal.UM.setActiveForAnim(mInfo, true, 0, true, true);
        HttpUtil httpInfo = new HttpUtil();
        WWWForm wf = new WWWForm();
        // The umid is encrypted with AppGlobal.MMKey before posting, and updateMsg sends it the
        // same way.
        wf.AddField("umid", JHCodeUtil.Encrypt(umid, AppGlobal.MMKey));
        httpInfo.resultHandler += getMoInfo_resultHandler;
        httpInfo.post(AppGlobal.SERVER_IP + ServerAction.getShopMonsterInfo, wf, false);
    }
    //显示拍卖行每个精灵信息的面板	
    void getMoInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // On a transport error, empty JSON or a state other than "1", the panel is hidden again.
        // For a bad state the server's msg is also shown.
        if (www.error != null)
        {
			mInfo.SetActive(false);
            return;
        }
        if (jd == null)
        {
            mInfo.SetActive(false);
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
			mInfo.SetActive(false);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        Monsters currentMon = JHDataTools.getMonster(jd["mos"]);
        if (currentMon.isBY=="1")
        {
            YiXing.gameObject.SetActive(true);
			JhDataInfo.setByColor(currentMon.byColor, modelImage);
        }
        else
        {
            YiXing.gameObject.SetActive(false);
            modelImage.material =null;
        }

		moInfoZuanshiTxt.text = jd["mos"]["price"].ToString();//钻石数量的变化
        // Suggested bid is price times 1.1 plus 1, truncated. A price of 100 gives 111.
        currentPriceTxt.text = ((int)(int.Parse(jd["mos"]["price"].ToString()) * 1.1f + 1)).ToString();	
		int lostTime = JHJsonUtils. optionInt(jd["mos"], "cTime");
        // A cTime of 0 or less means a fixed-price listing. The field shows the plain price and
        // cannot be edited.
        if (lostTime <= 0)
        {
            currentPriceTxt.text = moInfoZuanshiTxt.text;	
            monsterGouMaiBt.text = "购买";
            lostTimeTxt.text = "可直接购买";
            mosNowTypeBuy.text = "一口价:";
            currentPriceTxt.enabled = false;	
        }
        else
        {
            currentPriceTxt.text = ((int)(int.Parse(jd["mos"]["price"].ToString()) * 1.1f + 1)).ToString();	
            currentPriceTxt.enabled = true;
            monsterGouMaiBt.text = "出价";
            mosNowTypeBuy.text = "当前竞价:";
            // Times above 60 are divided by 60 with integer division, so 150 shows 2. Values of 60
            // or less are shown unchanged.
            if (lostTime > 60)
            {
                lostTimeTxt.text = "剩余时间:" + lostTime / 60 + "小时\n出价次数:" + jd["mos"]["paiCt"];
            }
            else
            {
                lostTimeTxt.text = "剩余时间:" + lostTime + "分钟\n出价次数:" + jd["mos"]["paiCt"];
            }
        }

        // When the listing's csUid matches the current user, the button gets its own label,
        // replacing the buy or bid label.
        if (jd["mos"]["csUid"].ToString() == AppGlobal.USER_ID)
        {
            monsterGouMaiBt.text = "免费取回";
        }

        // Maps race to a 0-based sprite index in the same order as ChatSelectMos. An unlisted race
        // leaves the earlier sprites in place.
        switch (currentMon.zhongzu)
        {
            case "亡灵":
                ShowMosType.overrideSprite = MosTypeIcon[0];
                ShowMosTypeDes.overrideSprite = MosTypeDes[0];
                break;
            case "兽族":
                ShowMosType.overrideSprite = MosTypeIcon[1];
                ShowMosTypeDes.overrideSprite = MosTypeDes[1];
                break;
            case "娜迦":
                ShowMosType.overrideSprite = MosTypeIcon[2];
                ShowMosTypeDes.overrideSprite = MosTypeDes[2];
                break;
            case "巨岩":
                ShowMosType.overrideSprite = MosTypeIcon[3];
                ShowMosTypeDes.overrideSprite = MosTypeDes[3];
                break;
            case "普通":
                ShowMosType.overrideSprite = MosTypeIcon[4];
                ShowMosTypeDes.overrideSprite = MosTypeDes[4];
                break;
            case "精灵":
                ShowMosType.overrideSprite = MosTypeIcon[5];
                ShowMosTypeDes.overrideSprite = MosTypeDes[5];
                break;
            case "龙族":
                ShowMosType.overrideSprite = MosTypeIcon[6];
                ShowMosTypeDes.overrideSprite = MosTypeDes[6];
                break;
                
        }

        level.text = "lv:" + currentMon.level;
        ShowDiamond.text = AppGlobal.UM.zuanShi.text;
        liliang.text = "力量:" + currentMon.liliang + " <color='#"+JhDataInfo.getMonsterAttColor(currentMon.liliangAdd)+"'"+
            ">+" + currentMon.liliangAdd.ToString("f1") + "</color>";
        moli.text = "魔力:" + currentMon.moli + " <color='#" + JhDataInfo.getMonsterAttColor(currentMon.moliAdd) + "'"+
            ">+" + currentMon.moliAdd.ToString("f1") + "</color>";
        minji.text = "敏捷:" + currentMon.minjie + " <color='#" + JhDataInfo.getMonsterAttColor(currentMon.minjieAdd) + "'" +
            ">+" + currentMon.minjieAdd.ToString("f1") + "</color>";
        wuxing.text = "悟性:" + currentMon.akJhValue;
		baoji.text = "暴击:"+currentMon.baoji ;		
		baoshang.text = "暴伤:"+currentMon.baojish ;		
        lingqi.text = "灵气:" + currentMon.lingQi;
        tegong.text = "特攻:" + currentMon.teGong;
        xinggeTxt.text = "性格:" + UserInfoJH.XingGes[currentMon.xingGeId]["xname"];
        shengMing.text = "生命:" + currentMon.shengming;
        huJia.text = "护甲:" + currentMon.sHujia;
        faKang.text = "法抗:" + currentMon.sFakang;
        mofa.text = "魔法:" + currentMon.mofa;
        ack.text = "攻击:" + currentMon.sAttack;
        speed.text = "速度:" + currentMon.speed;
        czLv.text = "成长率:" + currentMon.czLv.ToString("f2");
        canXunLian.text = "可训练数:" + currentMon.canJPCount;
        canRe.text = "可刷新数:" + currentMon.canRest;
        pkValueTxt.text = "战力:" + currentMon.pkValue;
        modelImage.overrideSprite = JhUtils.getMonseterModel(currentMon.mid);
        modelImage.SetNativeSize();
        string[] skids = currentMon.Skills.Split('|');
        nameJh.text = currentMon.name;
        showQuality.overrideSprite = JhDataInfo.getMosPjImg(currentMon.pingJia);
        // Clears icons and skill ids on every slot, so slots left by a previous monster with more
        // skills go blank.
        for (int i = 0; i < skils.Count; i++)
        {
            skils[i].overrideSprite = AppGlobal.UM.defaultSkIcon;
            skillDes[i].skid = null;
        }
        // 技能描述和显示 显示前10个技能
        if (skids.Length > 1)
        {
            for (int i = 1; i < skids.Length; i++)
            {
                if (i > 10)
                {
                    break;
                }
                // Part 0 is skipped and parts 1..10 fill slots 0..9. Each slot also gets the skill
                // id on its PKCanMoInfoDown.
                skils[i - 1].overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[skids[i]].id);
                skillDes[i - 1].skid = UserInfoJH.Skills[skids[i]].id;
            }
        }

        // The refresh loop starts only after the first full load succeeds.
        StartCoroutine(updateMsg());
    }
    IEnumerator updateMsg()
    {
        // At a timeScale of 1 this waits 5 seconds before each refresh request.
        yield return new WaitForSeconds(5f * Time.timeScale);
        isGetMsg = true;
        HttpUtil getShopMonsterInfo = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("umid", JHCodeUtil.Encrypt(currentMid, AppGlobal.MMKey));
        getShopMonsterInfo.resultHandler += getShopMonsterInfo2_resultHandler;
        getShopMonsterInfo.post(AppGlobal.SERVER_IP + ServerAction.getShopMonsterInfo2, wf, false);
    }
    void getShopMonsterInfo2_resultHandler(WWW www, JsonData jd)
    {
        // The next poll is scheduled before the error checks, so a failed request does not end the
        // loop.
        if (isGetMsg)
        {
            StartCoroutine(updateMsg());
        }
        if (www.error != null)
        {
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            mInfo.SetActive(false);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Only the price, button label and timer text are updated. The bid field keeps the value
        // set at the first load.
        moInfoZuanshiTxt.text = jd["mos"]["price"].ToString();
    
        int lostTime = JHJsonUtils. optionInt(jd["mos"], "cTime");
        if (lostTime <= 0)
        {
            monsterGouMaiBt.text = "购买";
            lostTimeTxt.text = "可直接购买";
        }
        else
        {
            monsterGouMaiBt.text = "出价";
            if (lostTime > 60)
            {
                lostTimeTxt.text = "剩余时间:" + lostTime / 60 + "小时\n出价次数:" + jd["mos"]["paiCt"];
            }
            else
            {
                lostTimeTxt.text = "剩余时间:" + lostTime + "分钟\n出价次数:" + jd["mos"]["paiCt"];
            }
        }

        if (jd["mos"]["uid"].ToString() == AppGlobal.USER_ID)
        {
            monsterGouMaiBt.text = "免费取回";
        }
    }
    void OnDisable()
    {
        // Stops the handler from scheduling another poll. A request already sent still calls its
        // handler.
        isGetMsg = false;
    }
}
