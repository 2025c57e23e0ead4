/*
 * Holds the fields of one item entry: ids tying a user-owned record to an item definition, display
 * text, a type code, stat bonuses, price, count, star level and a few extra attributes. It has no
 * behaviour. Every member is a public auto-property that callers fill and read directly, so
 * nothing checks ranges or whether the fields agree with each other.
 */
using UnityEngine;

public class WupinData
{
    /// <summary>
    /// The empty constructor leaves every string null and every number zero until a caller sets
    /// them, so readers must handle unset fields.
    /// </summary>
    public WupinData()
    {

    }

    //User_Wupin表中的Id 
    public string uWpId
    {
        get;
        set;
    }
    //物品Id（Wupin表中）用这个来关联物品的档案数据
    public string wpId
    {
        get;
        set;
    }
    //图标Id
    public string iconId
    {
        get;
        set;
    }
    //物品名称
    public string name
    {
        get;
        set;
    }
    //描述
    public string description
    {
        get;
        set;
    }
    //物品类型（装备/道具）
    // d 道具 z 装备 k 卡片 m 魔药
    public string type
    {
        // The code is a plain string compared by value, so an unset type is null and matches none
        // of the listed codes.
        get;
        set;
    }
    //力量（装备能提供属性，道具8.22默认填0）
    public int liliang
    {
        get;
        set;
    }
    //魔力
    public int moli
    {
        get;
        set;
    }
    //敏捷
    public int minjie
    {
        get;
        set;
    }
    //生命
    public int shengming
    {
        get;
        set;
    }
    //暴击
    public int baoji
    {
        get;
        set;
    }
    //魔法
    public int mofa
    {
        get;
        set;
    }
    //物理攻击（We）
    public int attack
    {
        get;
        set;
    }
    //护甲
    public int hujia
    {
        get;
        set;
    }
    //抗物（fw）
    public int fakang
    {
        get;
        set;
    }
    //速度
    public int speed
    {
        get;
        set;
    }

    //技能（暂时技能暂时发一个技能ID）
    public string skils
    {
        get;
        set;
    }

    //怪物ID（表明当前物品为掉落物对应的怪物类型）
    public string guaiWuId
    {
        get;
        set;
    }

    //物品购买钻石价（装备为必填项，当receive返回gouMaiGod）
    public int gouMaiGod
    {
        get;
        set;
    }
    //数量
    public int count
    {
        get;
        set;
    }
    //星级（只当装备用）
    public int wpLevel
    {
        get;
        set;
    }
    //特攻
    public int teGong { get; set; }
    //吸血
    public float xixue { get; set; }
    //暴击伤害
    public float baojish
    {
        get;
        set;
    }
    //摆件，激活属性（1攻击加成%，充能技加成%百分比(2充能缩短时间/2充能时间显示），3最大充能加成/5充能满显示）4生命
    public int akJhValue { get; set; }
    //灵气（可以获得的灵气）
    public int lingQi
    {
        get;
        set;
    }
    //暗器物品ID ,N为和卡片对应的ID,表示当前卡片值对应的克制物品ID。
    public string gwIdJh { get; set; }
}
