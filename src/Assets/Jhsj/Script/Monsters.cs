using UnityEngine;

/// <summary>
/// Plain data holder for one pet's stats; every property is a settable auto-property with no
/// validation of its own.
/// </summary>
public class Monsters{

	
	 
	public int shengming { set; get; }     //生命值          
	public int mofa { set; get; }       //魔法值          
	/// <summary>
	/// Refining divides this by 15 to get the highest refine level that still shows progress.
	/// </summary>
	public int level { set; get; }       //等级          
	public string userMoId{ set; get; }
    public string name { set; get; }       //名字
	public int liliang { set; get; }       //力量
	public int moli { set; get; }       //魔力
	public int minjie { set; get; }       //敏捷
	public int sAttack { set; get; }       // 攻击
	public int sHujia { set; get; }       //护甲
	public int sFakang { set; get; }       //法抗
	public int speed { set; get; }       //速度
	public string Skills { set; get; }
	/// <summary>
	/// Per-stat growth values; Refining feeds liliangAdd, minjieAdd and moliAdd into its refine
	/// bonus formula.
	/// </summary>
	public float liliangAdd { set; get; }
	public float moliAdd { set; get; }
	public float minjieAdd { set; get; }
	public string mid { set; get; }
	public string zhongzu { set; get; }	//种族
	public int exp { set; get; }       //经验
	public int needExp { set; get; }       //升级所需的经验值
	public  int baoji { set; get; }  //暴击
	public string isBY { set; get; }    //是否是变异
    public int pkPostion { set; get; } //宠物的出战位置
    public int lingQi { set; get; }      // 灵气
    public int teGong { set; get; }       //特攻
    public string byColor { set; get; }	//变异颜色
    public int huiGen { set; get; } //故事再现使用的属性 表示第几关
    public string xingGeId { set; get; } //性格id
    public int akJhValue { set; get; }    //悟性
    public float pingJia { set; get; }    //评价
    public float czLv { set; get; }       //成长率
    public float baojish { set; get; } //爆伤
    public int canJPCount { set; get; }
    public string canRest { set; get; } //宠物是否可重修
    public string jinJie { set; get; }//进阶
    public int  pkValue { set; get; }//过关斩将 PK 数值
    public int canJY { set; get; }
}//
