/*
 * Holds the player's HP and MP for the exploration screen and mirrors them on two sliders with
 * percent labels. The values are kept only as JHCodeUtil-encrypted strings behind Hp, Mp, MaxHp
 * and MaxMp. addHp and addMp clamp each change between zero and the maximum and refresh the UI,
 * and HP reaching zero ends the run through Explore.ExitGame. The same component shows the chosen
 * companion monster's icon and runs the selection dialog. Map touch is disabled while the dialog
 * is open and re-enabled when a valid monster is picked or the dialog closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class playerMzgInfo : MonoBehaviour
{
    private string _Hp;

    private string _Mp;

    private string _MaxHp;

    private string _MaxMp;
    public Slider hpSliser;
    public Slider mpSlider;

    public Text playerPos;

    public string userMonId = "-1";

    public Image image;

    public Text hpText;

    public Text mpText;

    public string Hp
    {
        get
        {
            return JHCodeUtil.Decrypt(this._Hp, "PLACEHOLDER_KEY1");
        }
        set
        {
            this._Hp = JHCodeUtil.Encrypt(value, "PLACEHOLDER_KEY1");
        }
    }

    public string Mp
    {
        get
        {
            return JHCodeUtil.Decrypt(this._Mp, "PLACEHOLDER_KEY1");
        }
        set
        {
            this._Mp = JHCodeUtil.Encrypt(value, "PLACEHOLDER_KEY1");
        }
    }

    public string MaxHp
    {
        get
        {
            return JHCodeUtil.Decrypt(this._MaxHp, "PLACEHOLDER_KEY1");
        }
        set
        {
            this._MaxHp = JHCodeUtil.Encrypt(value, "PLACEHOLDER_KEY1");
        }
    }

    public string MaxMp
    {
        get
        {
            return JHCodeUtil.Decrypt(this._MaxMp, "PLACEHOLDER_KEY1");
        }
        set
        {
            this._MaxMp = JHCodeUtil.Encrypt(value, "PLACEHOLDER_KEY1");
        }
    }
    /// <summary>
    /// Starts at full HP and MP, with each maximum equal to the given value. A non-positive hp is
    /// logged and leaves everything unchanged.
    /// </summary>
    public void initHpAndMp(int hp, int mp)
    {
        if (hp <= 0)
        {
            Debug.Log("生命不能小于等于0");
            return;
        }
        this.Hp = hp.ToString();
        this.MaxHp = hp.ToString();
        this.Mp = mp.ToString();
        this.MaxMp = mp.ToString();
        this.hpSliser.maxValue = hp;
        this.hpSliser.value = hp;
        this.mpSlider.maxValue = mp;
        this.mpSlider.value = mp;
    }

    public void addHp(int hp)
    {
        int valueByStr = getValueByStr(this.MaxHp);
        int valueByStr2 = getValueByStr(this.Hp);
        valueByStr2 += hp;
        // Clamped to [0, MaxHp]. For example, Hp 90 with MaxHp 100 and +30 gives 100, and -120
        // gives 0, which calls ExitGame(false) after the slider update.
        valueByStr2 = Mathf.Min(Mathf.Max(0, valueByStr2), valueByStr);
        this.Hp = valueByStr2.ToString();
        this.updateSlider();
        if (valueByStr2 <= 0)
        {
            Explore.Instance.ExitGame(false);
        }
    }

    public void addMp(int mp)
    {
        int valueByStr = getValueByStr(this.MaxMp);
        int valueByStr2 = getValueByStr(this.Mp);
        valueByStr2 += mp;
        valueByStr2 = Mathf.Min(Mathf.Max(0, valueByStr2), valueByStr);
        this.Mp = valueByStr2.ToString();
        this.updateSlider();
    }

    public static int getValueByStr(string v)
    {
        // Uses int.TryParse, so null or non-numeric text gives 0 instead of throwing. PropItem's
        // potion checks read values through this.
        int result = 0;
        int.TryParse(v, out result);
        return result;
    }

    public void updateSlider()
    {
        this.hpSliser.value = (float)getValueByStr(this.Hp);
        // The labels append % to the raw value, so they read as percentages only when the maximum
        // is 100.
        this.hpText.text = getValueByStr(this.Hp) + "%";
        this.mpSlider.value = (float)getValueByStr(this.Mp);
        this.mpText.text = getValueByStr(this.Mp) + "%";
    }

    /// <summary>
    /// Sets current and maximum values separately, so play can start below full. The sliders take
    /// mhp and mmp as their maximum.
    /// </summary>
    public void initHpAndMp(int hp, int mhp, int mp, int mmp)
    {
        if (hp <= 0)
        {
            Debug.Log("生命不能小于等于0");
            return;
        }
        this.Hp = hp.ToString();
        this.MaxHp = mhp.ToString();
        this.Mp = mp.ToString();
        this.MaxMp = mmp.ToString();
        this.hpSliser.maxValue = mhp;
        this.hpSliser.value = hp;
        this.mpSlider.maxValue = mmp;
        this.mpSlider.value = mp;
    }

    private CoMonSelectUI comSelectUI;
    public void setMonId(string monid)
    {
        // The id is stored even when UserInfoJH has no such monster. The icon and colour change
        // only for a known monster, and byColor "0" clears any material.
        this.userMonId = monid;
        Monsters monster = null;
        UserInfoJH.userMonsters.TryGetValue(this.userMonId, out monster);
        if (monster != null)
        {
            image.overrideSprite = JhUtils.getMonseterIcon(monster.mid);
            if (monster.byColor != "0")
            {
                JhDataInfo.setByColor(monster.byColor, image);
            }
            else
            {
                image.material = null;
            }
        }
    }

    public void showSelectUI()
    {
        // Touch is closed first; enterSelect reopens it on success and closeSelect reopens it on
        // close.
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        comSelectUI = UnityEngine.Object.Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(this.transform.parent, false);
        comSelectUI.showComSelectUI(enterSelect, closeSelect, "选择生物", "-1");
    }
    private void enterSelect(string id)
    {
        if (id == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("请先选择生物!");
            return;
        }
        if (!UserInfoJH.userMonsters.ContainsKey(id))
        {
            AppGlobal.UM.messageRect.showMessage("怪物数据异常,请重新登录!");
            return;
        }
        else
        {
            Monsters monster = UserInfoJH.userMonsters[id];
            // Level cap: a monster may be at most twice the player's level, which is parsed from
            // the level Text. For example, level 5 allows up to level 10.
            if (2 * int.Parse(AppGlobal.UM.level.text) < monster.level)
            {
                AppGlobal.UM.messageRect.showMessage("你最多只能上阵" + 2 * int.Parse(AppGlobal.UM.level.text) + "级的生物");
                return;
            }
            setMonId(id);

        }
        comSelectUI.noClick();
        Explore.Instance.mapInfo.getExtouchLayer.openTouch();
    }
    private void closeSelect()
    {
        Explore.Instance.mapInfo.getExtouchLayer.openTouch();
    }
}
