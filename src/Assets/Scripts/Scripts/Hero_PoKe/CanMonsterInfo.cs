/*
 * Shows a monster detail panel. getMonsterInfo opens the panel with a loading indicator and posts
 * the encrypted monster id. The result handler fills the labels, images and skill slots from the
 * parsed Monsters object, or hides the panel on any failure. Awake gathers one skill icon and one
 * PKCanMoInfoDown per child of sksParent, and ShowMosThreeNumber lays out up to three characters
 * of a quality string as sprites.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class CanMonsterInfo : MonoBehaviour
{
    public Transform sksParent;
    /// <summary>
    /// Parallel to skillDes: entry i of both comes from child i of sksParent.
    /// </summary>
    List<Image> skils = new List<Image>();
    PKCanMoInfoDown[] skillDes = new PKCanMoInfoDown[10];
    public string currentMid;
    public GameObject mInfo;
    public Text xinggeTxt;
    public Text lingqi;
    public Text tegong;
    public Text nameJh;
    public Text level;
    public Text liliang;
    public Text moli;
    public Text minji;
    public Text ack;
    public Text shengMing;
    public Text huJia;
    public Text faKang;
    public Text speed;
    public Text mofa;
    public Text czLv;
    public Text pkValueTxt;
    public Text wuxing;
    public Text baoji;
    public Text baoshang;
    public Text canXunLian;
    public Text canRe;
    public Image modelImage;
    public Image ShowMosType;
    public Image ShowMosTypeDes;
    public Image showQuality;
    void Awake()
    {
        for (int i = 0; i < sksParent.childCount; i++)
        {
            // Each child's first child holds the skill icon, and the child itself holds the
            // description component.
            skils.Add(sksParent.GetChild(i).GetChild(0).GetComponent<Image>());
            skillDes[i] = sksParent.GetChild(i).GetComponent<PKCanMoInfoDown>();
        }
    }

    public void getMonsterInfo(string umid)
    {
        currentMid = umid;
        AppGlobal.UM.loding.showLoding();
        // The panel is shown before the reply arrives; each failure path in the handler hides it
        // again.
        AppGlobal.UM.setActiveForAnim(mInfo, true, 0, true, true);
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("umid", JHCodeUtil.Encrypt(umid, AppGlobal.MMKey));
        hu.resultHandler += new HttpUtil.ResultEvent(getMoInfo_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getSingerMonsterInfo, wf, false);
    }

    void getMoInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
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
        // Only state "1" counts as success; any other state shows the server's msg text.
        if (jd["state"].ToString() != "1")
        {
            mInfo.SetActive(false);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        Monsters mo = JHDataTools.getMonster(jd["mos"]);
        // isBY "1" shows the marker under the name and tints the model with byColor; otherwise the
        // model material is cleared.
        if (mo.isBY == "1")
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(true);
            JhDataInfo.setByColor(mo.byColor, modelImage);
        }
        else
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(false); //判定这个精灵非变异....
            modelImage.material = null;
        }
        Sprite tsp = Resources.Load<Sprite>("zhongzu/" + mo.zhongzu);
        ShowMosType.overrideSprite = tsp;
        ShowMosTypeDes.overrideSprite = Resources.Load<Sprite>("ZhongZuFT/" + JhDataInfo.ShowZhongZuFount(mo.zhongzu));
        level.text = "lv:" + mo.level;
        // Bonus values are shown with one decimal and colored by getMonsterAttColor.
        liliang.text = "力量:" + mo.liliang + " (<color='#" + JhDataInfo.getMonsterAttColor(mo.liliangAdd) + "'>+" + mo.liliangAdd.ToString("f1") + "</color>)";
        moli.text = "魔力:" + mo.moli + " (<color='#" + JhDataInfo.getMonsterAttColor(mo.moliAdd) + "'>+" + mo.moliAdd.ToString("f1") + "</color>)";
        minji.text = "敏捷:" + mo.minjie + " (<color='#" + JhDataInfo.getMonsterAttColor(mo.minjieAdd) + "'>+" + mo.minjieAdd.ToString("f1") + "</color>)";
        lingqi.text = "灵气:    " + mo.lingQi.ToString();
        tegong.text = "特攻:    " + mo.teGong.ToString();
        xinggeTxt.text = "性格:    " + UserInfoJH.XingGes[mo.xingGeId]["xname"];
        shengMing.text = "生命:    " + mo.shengming.ToString();
        huJia.text = "护甲:    " + mo.sHujia.ToString();
        faKang.text = "法抗:    " + mo.sFakang.ToString();
        mofa.text = "魔法:    " + mo.mofa.ToString();
        ack.text = "攻击:    " + mo.sAttack.ToString();
        speed.text = "速度:    " + mo.speed.ToString();
        czLv.text = "成长率:    " + mo.czLv.ToString("f2");
        wuxing.text = "悟性:    " + mo.akJhValue;
        baoji.text = "暴击:    " + mo.baoji;
        baoshang.text = "暴伤:    "+mo.baojish;
        canXunLian.text = "可训练数:    " + mo.canJPCount;
        canRe.text = "可刷新数:    " + mo.canRest;
        pkValueTxt.text = "战力:" + mo.pkValue;
        modelImage.overrideSprite = JhUtils.getMonseterModel(mo.mid);
        modelImage.SetNativeSize();

        // Skills is '|'-separated and entry 0 is skipped: "x|a|b" fills slots 0 and 1 with skills
        // a and b.
        string[] jinengs = mo.Skills.Split('|');
        nameJh.text = mo.name;
        showQuality.overrideSprite = JhDataInfo.getMosPjImg(mo.pingJia);
		// Every slot is first reset to the default icon and a null skid, so skills of a previously
		// shown monster do not remain.
		for (int i = 0; i < skils.Count; i++)
		{
			skils[i].overrideSprite = AppGlobal.UM.defaultSkIcon;
			skillDes[i].skid = null;
		}
		if (jinengs.Length > 1) {
			for (int i = 1; i < jinengs.Length; i++) {
				// Entries 1 to 10 fill at most slots 0 to 9.
				if (i > 10)
					break;
				skils [i - 1].overrideSprite = JhUtils.getSkillIcon (UserInfoJH.Skills [jinengs [i] ].id);
				skillDes [i - 1].skid = UserInfoJH.Skills [jinengs [i] ].id;
			}
		}
    }

    /// <summary>
    /// Hides every image, then places one character in slot 1, two characters in slots 3 and 4, or
    /// the first three in slots 0–2. Each character loads PrefabPath/char; for example "AB" loads
    /// PinZhi/A and PinZhi/B.
    /// </summary>
    void ShowMosThreeNumber(string MosQuality, Image[] ShowImage, string PrefabPath = "PinZhi")
    {
        foreach (Image image in ShowImage)
        {
            image.gameObject.SetActive(false);
        }
        if (MosQuality.Length == 1)
        {
            string quality = MosQuality.Substring(0, 1);
            ShowImage[1].sprite = Resources.Load<Sprite>(PrefabPath + "/" + quality);
            ShowImage[1].gameObject.SetActive(true);
        }
        else if (MosQuality.Length == 2)
        {
            string quality = MosQuality.Substring(0, 1);
            ShowImage[3].sprite = Resources.Load<Sprite>(PrefabPath + "/" + quality);
            string quality1 = MosQuality.Substring(1, 1);
            ShowImage[4].sprite = Resources.Load<Sprite>(PrefabPath + "/" + quality1);
            ShowImage[3].gameObject.SetActive(true);
            ShowImage[4].gameObject.SetActive(true);
        }
        else
        {
            string quality = MosQuality.Substring(0, 1);
            ShowImage[0].sprite = Resources.Load<Sprite>(PrefabPath + "/" + quality);
            string quality1 = MosQuality.Substring(1, 1);
            ShowImage[1].sprite = Resources.Load<Sprite>(PrefabPath + "/" + quality1);
            string quality2 = MosQuality.Substring(2, 1);
            ShowImage[2].sprite = Resources.Load<Sprite>(PrefabPath + "/" + quality2);
            ShowImage[0].gameObject.SetActive(true);
            ShowImage[1].gameObject.SetActive(true);
            ShowImage[2].gameObject.SetActive(true);
        }
    }
}
