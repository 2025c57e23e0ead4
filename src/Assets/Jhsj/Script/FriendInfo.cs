/*
 * Property-only record of one user: id, nickname, friend flag, avatar id, level and VIP level.
 */
using UnityEngine;

public class FriendInfo{
	
   public string userId { set; get; }       
   public string nickName { set; get; }       
   public bool isFriend { set; get; }    
   public string headId { set; get; }    //头像Id
   public string level { set; get; }
   public string vipLevel { set; get; } //Vip等级
}
