using UnityEngine;

/// <summary>
/// Plain data holder for one VIP tier's requirements and reward text.
/// </summary>
public class VipLvInfo {
  
    public int vipLevel { set; get; }	//vip序列
	public int needRmb { set; get; }	//所需钻石
	public string des { set; get; }	    //描述
    public int needzs { set; get; }	    //所需转数
    public  string wpjl { set; get; }	    //物品奖励
}//
