/*
 * Shows a paged picker of the player's monsters with a detail panel, and reports the chosen
 * monster's id to a caller. showComSelectUI builds the working list from UserInfoJH.userMonsters,
 * optionally keeping only one mid, and then draws the current page. Each entry's button fills the
 * right-hand panel with skills, race, growth stats and rating, and stores the entry's userMoId as
 * the selection. okClick passes that id to the ok callback, and noClick runs the cancel callback
 * and then destroys the window through close.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CoMonSelectUI : MonoBehaviour
{
    public delegate void coMonSelcttOk(string id);
    public event coMonSelcttOk clickOk;
    public event UnityAction clickNo;

    public Text titleText;
    /// <summary>
    /// The value "-1" means nothing is picked yet. okClick refuses to continue while it holds this
    /// value.
    /// </summary>
    string selectId = "-1";
    public PaiWeiModel seleItem;
    public Transform seleParent;
    Image currentMon;
    public Image SkillDescription;
    public Sprite defaultSkIcon;
    /// <summary>
    /// Holds skill ids for the skill slots, one id per slot under skillParent. ShowMonSkill clears
    /// one entry for each child, so there can be at most 11 slots.
    /// </summary>
    string[] skillIds = new string[11];
    public Image zhongzuIconView;
    public GameObject rightObj;
    public Image pingjia;
    public Image ZhongzuImg;
    public Image ZhongzuName;
    public Sprite[] ZhongZuSP1;
    public Sprite[] ZhongZuSP2;

    public Text shuxing;
    public Sprite overrImg;
    /// <summary>
    /// Holds the monsters that passed the mid filter, in dictionary order. Pages read from this
    /// list, and close empties it.
    /// </summary>
    List<Monsters> tempUserMonsters = new List<Monsters>();
    int currentPage = 1;
    int allPage = 1;
    /// <summary>
    /// Remembers the mid filter from the last refresh, so that page changes redraw with the same
    /// filter.
    /// </summary>
    string tempMid;
    public Transform skillParent;
    public Text showPageTxt;

    private void Awake()
    {
        // Keeps the detail panel hidden until an entry is clicked.
        rightObj.SetActive(false);
    }

    public void showComSelectUI(coMonSelcttOk ok = null, UnityAction no = null, string title = "选择生物",string mid="-1")
    {
        // The list is built before refreshUI, because refreshUI reads its pages from it.
        // DicChangeList only appends, so the list is emptied only by close.
        DicChangeList(mid);
        selectId = "-1";
        titleText.text = title;       
        // Direct assignment replaces any earlier handlers, so each opening of the window has
        // exactly one ok handler and one cancel handler.
        clickOk = ok;
        clickNo = no;
        refreshUI(mid);
    }

    public void okClick()
    {
        // Choosing ok does not close the window. Closing is left to the ok callback.
        if (selectId == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("请先选择一只生物！");
            return;
        }
        if (clickOk != null)
        {
            clickOk(selectId);
        }
    }

    public void noClick()
    {
        if (clickNo != null)
        {
            clickNo();
        }
        // The window is destroyed whether or not a cancel callback was given.
        close();
    }
    static Dictionary<string, int> um;

    /// <summary>
    /// 字典转换为列表
    /// </summary>
    public List<Monsters> DicChangeList(string tMid="-1")
    {
        // The value "-1" disables the filter. Any other value keeps only monsters whose mid
        // matches it.
        foreach (Monsters mos in UserInfoJH.userMonsters.Values)
        {
            if (tMid != "-1")
            {
                if (tMid != mos.mid)
                {
                    continue;
                }
            }
            tempUserMonsters.Add(mos);
        }
        Debug.Log(tempUserMonsters.Count + "怪物总数量");
        // The page count is the item count divided by ten, rounded up. For example, 23 monsters
        // gives 2 with a remainder, so there are 3 pages. With zero monsters, allPage stays 0.
        allPage = tempUserMonsters.Count / 10;
        if (tempUserMonsters.Count % 10 != 0 && tempUserMonsters.Count != 0)
        {
            allPage += 1;
        }
        return tempUserMonsters;
    }

    /// <summary>
    /// 展示怪物
    /// </summary>
    public List<Monsters> ShowMosPage()
    {
        List<Monsters> temMos = new List<Monsters>();
        int count = 0;
        // Starts at the first index of the current page and takes at most ten items. For example,
        // page 3 of 23 yields indices 20 to 22.
        for (int i = (currentPage - 1) * 10; i < tempUserMonsters.Count; i++)
        {
            if (count > 9)
            {
                break;
            }
            count++;
            temMos.Add(tempUserMonsters[i]);
        }
        return temMos;
    }
    public void nextPage()
    {
        if (currentPage >= allPage)
        {
            return;
        }
        currentPage++;
        refreshUI(tempMid);
        showPageTxt.text = currentPage + "/" + allPage;
    }
    public void LastPage()
    {
        if (currentPage < 2)
        {
            return;
        }
        currentPage--;
        refreshUI(tempMid);
        showPageTxt.text = currentPage + "/" + allPage;

    }

    public void close()
    {
        tempUserMonsters.Clear();
        AppGlobal.UM.destroyGm(gameObject);
    }

    public void ShowMonsterMsg(List<Monsters> userMos, string mid = "-1")
    {
        Debug.Log(userMos.Count + "--------------------------------------");
        foreach (Monsters mo in userMos)
        {
            if (mid != "-1")
            {
                if (mo.mid != mid)
                {
                    continue;
                }
            }
            // Each entry is a copy of the seleItem template, placed under seleParent. The false
            // argument keeps its local layout values.
            var pm = Instantiate(seleItem);
            pm.transform.SetParent(seleParent, false);
            pm.modelButtn.image.overrideSprite = JhUtils.getMonseterIcon(mo.mid);
            if (mo.isBY == "1")
            {
                JhDataInfo.setByColor(mo.byColor, pm.modelButtn.image);
            }
            pm.moName.text = mo.name+ "\n<size=17>评分:"+mo.pingJia+"</size>";
            pm.lv.text = "LV." + mo.level;
            // The selection uses userMoId, which identifies this particular owned monster, and not
            // its shared mid.
            var usmid = mo.userMoId;
            pm.modelButtn.onClick.AddListener(() =>
            {
                if(!rightObj.activeSelf)
                {
                    rightObj.SetActive(true);
                }
                // Only one highlight shadow is visible at a time. The previous one is hidden
                // before this entry's shadow is shown.
                if (currentMon!=null)
                {
                    currentMon.gameObject.SetActive(false);
                }
                currentMon = pm.shadow;
                pm.shadow.gameObject.SetActive(true);
                selectId = usmid;
                ShowMonSkill(mo.Skills);
                 // GetZhongZuIndex counts from 1, so race 1 uses element 0 of both sprite arrays.
                 ZhongzuImg.overrideSprite = ZhongZuSP1[GetZhongZuIndex(mo.zhongzu)-1];
                 ZhongzuName.overrideSprite = ZhongZuSP2[GetZhongZuIndex(mo.zhongzu)-1];                
                 string mstr = string.Empty;
                 mstr = "力量:" + mo.liliang;
                mstr += "\n力量成长: <color='#" + JhDataInfo.getMonsterAttColor(mo.liliangAdd) + "'>" + mo.liliangAdd.ToString("f1") + "</color>";
                mstr += "\n敏捷:" + mo.minjie;
                 mstr += "\n敏捷成长: <color='#" + JhDataInfo.getMonsterAttColor(mo.minjieAdd) + "'>" + mo.minjieAdd.ToString("f1") + "</color>";
                 mstr += "\n魔力:" + mo.moli;
                 mstr += "\n魔力成长: <color='#" + JhDataInfo.getMonsterAttColor(mo.moliAdd) + "'>" + mo.moliAdd.ToString("f1") + "</color>";
                shuxing.text =mstr;
                pingjia.overrideSprite = JhDataInfo.getMosPjImg(mo.pingJia);
            });
        }
        
    }
    
    public void refreshUI(string mid)
    {
        // Destroy takes effect at the end of the frame, so the old entries remain until then while
        // the new ones are added.
        for (int i = 0; i < seleParent.childCount; i++)
        {
            Destroy(seleParent.GetChild(i).gameObject);
        }
        tempMid = mid;
        ShowMonsterMsg(ShowMosPage(), mid);
        showPageTxt.text = currentPage + "/" + allPage;
    }

   private void ShowMonSkill(string monSk)
    {
        // Element 0 of the split string is skipped. Elements 1 to 10 go into slots 0 to 9. For
        // example, "x|a|b" puts a in slot 0 and b in slot 1.
        string[] skills = monSk.Split('|');
        for (int j = 0; j < skillParent.childCount; j++)
        {
            // Every slot is reset to the placeholder sprite and loses its skill id first, so slots
            // left over from a monster with more skills are cleared.
            skillParent.GetChild(j).Find("Image").GetComponent<Image>().overrideSprite =overrImg;
            skillParent.GetChild(j).Find("Image").GetComponent<PKCanMoInfoDown>().skid = null;
            skillIds[j] = string.Empty;
        }
        if (skills.Length > 1)
        {
            for (int i = 1; i < skills.Length; i++)
            {
                if (i < 11)
                {
                    // Each slot child must have a child named "Image" that carries both an Image
                    // component and a PKCanMoInfoDown component.
                    skillParent.GetChild(i - 1).Find("Image").GetComponent<Image>().overrideSprite =
                    JhUtils.getSkillIcon(skills[i]);
                    skillParent.GetChild(i - 1).Find("Image").GetComponent<PKCanMoInfoDown>().skid = skills[i];
                    skillIds[i - 1] = skills[i];
                }
            }
        }
    }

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
                // Known races map to 1 through 7, and any other text maps to 0.
                return 0;
        }
    }
}
