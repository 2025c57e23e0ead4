/*
 * Previews a store monster: showMonsInfo fills the model, name, level, rating, race images, stats
 * and skill slots from a Monsters record and keeps the caller's callback; Get later passes "1" to
 * that callback and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店生物信息类
/// </summary>
public class StoreMonsInfo : MonoBehaviour
{

    public Image infoModel;   //生物模型
    public Transform skPrentGm;//生物技能
    public Text infoAtt; //生物属性
    public Text infoName; //生物名称
    public Text infoLevel;//生物等级
    public Image pingjia;//生物评价
    public Image zhongzuImg;//种族图片
    public Image zhongzuName;//种族名称
    public Sprite[] Sp1; //按顺序亡灵，兽族，娜迦，巨岩，普通，精灵图片
    public Sprite[] Sp2; //按顺序亡灵，兽族，娜迦，巨岩，普通，精灵字
    public Sprite mask;
    public GameObject yixing;


    public delegate void storeDialogDelegate(string count);
    public event storeDialogDelegate digClick;

  
    //生物预览
    public void showMonsInfo(Monsters m, storeDialogDelegate result)
    {
        // Plain assignment replaces any earlier subscriber, so only the latest caller is notified.
        digClick = result;
        AppGlobal.UM.setActiveForAnim(this.gameObject, true);
        infoModel.overrideSprite = JhUtils.getMonseterModel(m.mid + "");

        infoModel.SetNativeSize();
        infoName.text = m.name + "";
        infoLevel.text = "等级:" + m.level;
        pingjia.overrideSprite = JhDataInfo.getMosPjImg(m.pingJia);
        // The race index is 1-based: "亡灵" gives 1 and so Sp1[0]. The race must map to at least 1,
        // and both arrays need an entry at that index minus one.
        zhongzuImg.sprite = Sp1[GetZhongZuIndex(m.zhongzu)-1];
        zhongzuName.sprite = Sp2[GetZhongZuIndex(m.zhongzu)-1];
        infoAtt.text = "力量:" + m.liliang + "\n力量成长:" + m.liliangAdd + "\n敏捷：" + m.minjie + "\n敏捷成长" + m.minjieAdd + "\n魔力：" + m.moli + "\n魔力成长:" + m.moliAdd;
        if (m.isBY == "1")
        {  //碧影处理
            JhDataInfo.setByColor(m.byColor, infoModel);
            yixing.SetActive(true);
        }
        else
        {
            yixing.SetActive(false);
            infoModel.material = null;
        }
        // Entry 0 of the split is skipped, because the skill ids start at entry 1.
        string[] skill = m.Skills.Split('|'); 
        // Clears every slot first, so slots beyond this monster's skill count show the mask sprite
        // and carry no skill id.
        for (int i = 0; i < skPrentGm.childCount; i++)
        {
            skPrentGm.GetChild(i).GetChild(0).GetComponent<Image>().overrideSprite = mask;
            skPrentGm.GetChild(i).GetComponent<PKCanMoInfoDown>().skid = null;

        }
        if (skill.Length > 1)
        {
            for (int i = 1; i < skill.Length; i++)
            {
                // Fills at most ten slots, taking entries 1 to 10; each slot i-1 must exist under
                // skPrentGm.
                if (i > 10)
                {
                    break;
                }
                // Negative ids use their absolute value, so "-7" becomes "7", which is the key
                // looked up in UserInfoJH.Skills.
                skill[i] = Mathf.Abs(int.Parse(skill[i])).ToString();

                skPrentGm.GetChild(i - 1).GetChild(0).GetComponent<Image>().overrideSprite =
                    JhUtils.getSkillIcon(UserInfoJH.Skills[skill[i]].id);
                skPrentGm.GetChild(i - 1).GetComponent<PKCanMoInfoDown>().skid = UserInfoJH.Skills[skill[i]].id;
            }
        }
      

    }
    public void Get()
    { 
        if (digClick != null)
        {
            digClick.Invoke("1"); 

        }
        AppGlobal.UM.setActiveForAnim(this.gameObject, false);
    }
    /// <summary>
    /// Maps the seven named races to 1 through 7, and anything else to 0.
    /// </summary>
    public int GetZhongZuIndex(string ZhongZu)
    {
        switch (ZhongZu)
        {
            case "亡灵":
                return 1;
            case "兽族":
                return 2;
            case "娜迦":
                return 3;
            case "巨岩":
                return 4;
            case "普通":
                return 5;
            case "精灵":
                return 6;
            case "龙族":
                return 7;
            default:
                return 0;
        }
    }

	  
}
