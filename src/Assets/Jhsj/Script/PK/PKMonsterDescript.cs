/*
 * Fills a monster detail panel from a JSON object. Awake caches the image and PKCanMoInfoDown of
 * the first ten children of sksParent, so that parent needs at least ten children, each with a
 * child Image. setData then writes the stat texts, model, race icons and name. It also resets all
 * ten skill slots and refills them from the optional sk array.
 */
using UnityEngine;
using UnityEngine.UI;

public class PKMonsterDescript : MonoBehaviour
{

    public Image model;//模型
    public Image zhongzu;//种族图
    public Image zhongZuFount;
    //攻击
    public Text xixue;
    public Text lingqi;
    public Text tegong;
    //基础属性
    public Text nameTxt;
    public Text lv;
    public Text liliang;
    public Text moli;
    public Text minjie;
    public Text attack;
    public Text hp;
    public Text mp;
    public Text hujia;
    public Text fakang;
    public Text speed;
    public Text baoji;
    public Text jh;
    public Text baoshang;
    public Transform sksParent;
    public GameObject qiangHuaItem;//强化位置

    /// <summary>
    /// Parallel to skViews: slot i of both comes from child i of sksParent.
    /// </summary>
    private PKCanMoInfoDown[] pkDwons = new PKCanMoInfoDown[10];
    private Image[] skViews = new Image[10];
    public Sprite defaultSkIcon;
    void Awake()
    {
        for (int i = 0; i < 10; i++)
        {
            skViews[i] = sksParent.GetChild(i).GetChild(0).GetComponent<Image>();
            pkDwons[i] = sksParent.GetChild(i).GetComponent<PKCanMoInfoDown>();
        }
    }

    public void setData(LitJson.JsonData jd)
    {
        // Only the string "1" counts as mutated; it shows the first child of lv and applies the
        // byColor tint, otherwise the material is cleared so a tint from an earlier call doesn't
        // remain.
        if (jd["isBY"].ToString() == "1")
        {
            lv.transform.GetChild(0).gameObject.SetActive(true);
            JhDataInfo.setByColor(jd["byColor"].ToString(), model);
        }
        else
        {
            lv.transform.GetChild(0).gameObject.SetActive(false);
            model.material = null;
        }
        lv.text = "等级:" + jd["level"].ToString();
        liliang.text = "力量:" + jd["liliang"].ToString();
        moli.text = "魔力:" + jd["moli"].ToString();
        minjie.text = "敏捷:" + jd["minjie"].ToString();
        attack.text = "攻击:" + jd["sAttack"].ToString();
        hp.text = "生命:" + jd["shengming"].ToString();
        mp.text = "魔法:" + jd["mofa"].ToString();
        hujia.text = "护甲:" + jd["sHujia"].ToString();
        fakang.text = "法抗:" + jd["sFakang"].ToString();
        speed.text = "速度:" + jd["speed"].ToString();
        baoji.text = "暴击:" + jd["baoji"].ToString() + "%";
        jh.text = "悟性:" + jd["akJhValue"].ToString();
        lingqi.text = "灵气:" + jd["lingQi"].ToString();//灵气
        tegong.text = "特攻:" + jd["teGong"].ToString();//特攻
        baoshang.text = "暴伤:" + jd["baojish"].ToString();//暴伤
        // xixue arrives as a fraction, e.g. "0.15" becomes 0.15 × 100 and shows 吸血:15%.
        xixue.text = "吸血:" + (float.Parse(jd["xixue"].ToString())) * 100 + "%";//吸血
        model.overrideSprite = JhUtils.getMonseterModel(jd["mid"].ToString());
        model.SetNativeSize();
        zhongZuFount.overrideSprite = Resources.Load<Sprite>("ZhongZuFT/" + JhDataInfo.ShowZhongZuFount(JhDataInfo.getZhongzu(jd["zhongzu"].ToString())));
        zhongzu.overrideSprite = Resources.Load<Sprite>("zhongzu/" + JhDataInfo.getZhongzu(jd["zhongzu"].ToString()));
        zhongzu.SetNativeSize();
        // Shrinks the race icon to 80% of its native size, e.g. 100×50 becomes 80×40.
        zhongzu.rectTransform.sizeDelta = new Vector2(zhongzu.rectTransform.sizeDelta.x * 0.8f, zhongzu.rectTransform.sizeDelta.y * 0.8f);
        LitJson.JsonData sk = JHJsonUtils.optionJson(jd, "sk");
        nameTxt.text = jd["name"] + "  <color=red>" + JhDataInfo.getMonPingJiaTxt(float.Parse(jd["pingJia"].ToString())) + "</color>";//设置名字
        // Every slot is reset to the default icon, null skid and qiangHua "-1" before filling, so
        // slots past the new skill count don't keep data from a previous monster.
        for (int i = 0; i < 10; i++)
        {
            skViews[i].overrideSprite = defaultSkIcon;
            pkDwons[i].skid = null;
            pkDwons[i].qiangHua = "-1";
            JhDataInfo.clearAllGm(skViews[i].transform);
        }
        if (sk != null)
        {
            for (int i = 0; i < sk.Count; i++)
            {
                // Skills beyond the tenth are skipped because only ten slots exist.
                if (i < 10)
                {
                    int skId = int.Parse(sk[i]["id"].ToString());
                    string des = JHJsonUtils.optionString(sk[i], "des");
                    // A negative id is flipped to its absolute value, e.g. -205 becomes 205,
                    // before looking up the icon and storing skid.
                    if (skId < 0)
                    {
                        skId *= -1;
                    }
                    skViews[i].overrideSprite = JhUtils.getSkillIcon(skId.ToString());

                    pkDwons[i].skid = skId.ToString();
                    // Only skills with a des field get a qiangHua text and a qiangHuaItem instance
                    // parented under their icon.
                    if (des != null)
                    {
                        pkDwons[i].qiangHua = des;
                        GameObject g = Instantiate(qiangHuaItem) as GameObject;
                        g.transform.SetParent(skViews[i].transform, false);

                    }
                }

            }
        }

    }




}//end class
