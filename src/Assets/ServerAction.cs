/*
 * Maps each client feature to the relative server route it calls, as one public static readonly
 * string per endpoint in the form index.php/Controller/action. The class has no methods, and each
 * value holds only the path part with no scheme or host, so a full request address needs a base in
 * front of it. Fields are grouped by comment into feature areas. Often the controller segment, not
 * the field name, is what separates otherwise alike actions, as with the three TRRoom routes.
 * Being static readonly rather than const, the values are fixed once the type initializes but
 * cannot serve as switch case labels or attribute arguments.
 */
using UnityEngine;

/// <summary>
/// Holds no instance state, so every field is reached through the type, for example
/// ServerAction.tunShi. A field name is free to differ from its route, so search by the path string
/// when tracing a server action.
/// </summary>
public class ServerAction
{

	//烹饪
	public static readonly string tunShi="index.php/Monster2/tunShi";
	
	//遗忘技能
	public static readonly string fogottenSk="index.php/Monster2/fogottenSk";


	//兽栏转生 - 分配作用
	public static readonly string monAttUp="index.php/Monster2/monAttUp";
	
	//精炼-拿数据
	public static readonly string getMonReFineInfo="index.php/Monster2/getMonReFineInfo";
 
 	//精炼-拿数据-进阶
	public static readonly string getMonJinJieInfo="index.php/Monster2/getMonJinJieInfo";
 
	//精炼
  	public static readonly string upReFine="index.php/Monster2/upReFine";
	
	
	//获得妖兽创建信息
	public static readonly string getZSCreateMonsterInfo="index.php/FuLi/GetZSCreateMonsterInfo";
	//获取融合信息
	public static readonly string getFuHuaAggInFo="index.php/FuLi/getFuHuaAggInFo";
	//妖兽创建
	public static readonly string create_monster="index.php/FuLi/Create_monster";
	//节日兑换信息
	public static readonly string getFestivalExchangeInfo="index.php/FuLi/GetFestivalExchangeInfo";
	//节日兑换
	public static readonly string sureFestivalExchange="index.php/FuLi/SureFestivalExchange";
	//获取基金信息
	public static readonly string getJiJinInfo="index.php/FuLi/GetJiJinInfo";
	//领取基金号
	public static readonly string LQJiJin="index.php/FuLi/LQJiJin";
	
	
	
	//公平竞技 - 界面信息
	public static readonly string enterFairPanel="index.php/FairFight/EnterFairPanel";
	//公平竞技 - 选择技能
	public static readonly string chooseSkill="index.php/FairFight/ChooseSkill";
	
	

	//公平竞技 - 开始匹配
	public static readonly string startMatch="index.php/FairFight/StartMatch";
	
	//公平竞技 - 重连
	public static readonly string goReload="index.php/FairFight/GoReload";
	//公平竞技 - 取消匹配
	public static readonly string stopMatch="index.php/FairFight/StopMatch";
	
	//培训 - 预览 
	public static readonly string previewSW="index.php/XunLian/PreviewSW";
	//培训 - 再次遍历数据庫獲取 随机的数据
	public static readonly string XLSWAgain="index.php/XunLian/XunLianAgain";
	//培训 - 再次重置时间 
	public static readonly string resetTime="index.php/XunLian/resetTime";
	//提交建议
	public static readonly string submitAdvice="index.php/MainServer/submitAdvice";
	
	//一键售卖背包所有的宠物---要选中
	public static readonly string sellOutAllForC="index.php/UserInfo/sellOutAllForC";
	
	//个人中心 -- 邀请好友数据
	public static readonly string getInviteInfo="index.php/InviteFriends/getInviteInfo";
	
	//个人中心 -- 邀请好友 - 领取
	public static readonly string lqInvitePrize="index.php/InviteFriends/lqInvitePrize";
	
	//个人中心 -- 邀请好友填写邀请码
	public static readonly string writeCode="index.php/InviteFriends/writeCode";	
	
	//教培信息
	public static readonly string selectJiaoPeiInfo="index.php/XunLian/selectJiaoPeiInfo";

	//挂机诏妖
 	public static readonly string hangUpJPCW="index.php/XunLian/hangUpJPCW";

	//请求/QQ教培
	public static readonly string QQJp="index.php/XunLian/QQJP";
	
	//确定教培
	public static readonly string sureJP="index.php/XunLian/SureJp";
	
	//取消教培
	public static readonly string cancleJP="index.php/XunLian/CancelJP";
	
	//领取师徒
	public static readonly string lQSW="index.php/XunLian/lingQuSW";

	//取回师徒
	public static readonly string getBackSW="index.php/XunLian/getBackSW";



	//商店-动态拍卖塔-拿数据
	public static readonly string getShopMonsterInfo="index.php/Shop/getShopMonsterInfo";
	
	//商店-拿手动拍卖塔-拿数据
	public static readonly string getShopMonsterInfo2="index.php/Shop/getShopMonsterInfo2";
	
	
	//商店-领取拍卖幻兽
	public static readonly string lingQuPaiMaiMonsters="index.php/Shop/lingQuPaiMaiMonsters";

	//其他玩法 -- 玩法
	public static readonly string doGame="index.php/OtherGames/doGame";
	
	//其他玩法 -- 更新分数
	public static readonly string updateLoadScore="index.php/OtherGames/updateLoadScore";



	//红包
	public static readonly string getHongBao="index.php/FuLi/getHongBao";

	//金猪融合
	public static readonly string fuHuaAgg="index.php/FuLi/fuHuaAgg";

	//设置 -- 获得信息
	public static readonly string getNotice="index.php/Option/getNotice";

	//设置 - 提交反馈
	public static readonly string tjBlNotice="index.php/Option/tjNotice";

	//称号 - 领取成就
	public static readonly string lingQuChengJiu="index.php/UserInfo/lingQuChengJiu";

		//称号 - 更换庄族
	public static readonly string jiaoHuanZhongZu="index.php/UserInfo/jiaoHuanZhongZu";


	//月卡信息
	public static readonly string getYueKaInfo="index.php/FuLi/getYueKaInfo";

	//领取月卡
	public static readonly string lingQuYueKa="index.php/FuLi/lingQuYueKa";

	//每日充值
	public static readonly string getDailyCZ="index.php/FuLi/getDailyCZ";

	//累计登陆
	public static readonly string getHdXhzs="index.php/FuLi/getHdXhzs";
	
	//新手
	public static readonly string getSWL="index.php/FuLi/getSWL";
	
	//新手成长促销礼包
	public static readonly string getXSBZ="index.php/FuLi/getXSBZ";

	//每周签到
	public static readonly string getQianDaoJiangLi="index.php/FuLi/getQianDaoJiangLi";

	//每周签到
	public static readonly string getQianDaoList="index.php/FuLi/getQianDaoList";

	//节日礼包
	public static readonly string getMx="index.php/FuLi/getMx";






	//玩法预感
	public static readonly string lqblgz="index.php/Option/lqblgz";

	//返回-- 清除小助手所有请求
	public static readonly string clearAllSq="index.php/Option/clearAllSq";

	//命格强化接口
	public static readonly string upTianFu="index.php/UserInfo/upTianFu";

	//个人中心 -压制成就
	public static readonly string getChengJiuInfo="index.php/UserInfo/getChengJiuInfo";

	//个人中心 -压制头衔
	public static readonly string getTianFuInfo="index.php/UserInfo/getTianFuInfo";

	//升级公会同时升级兑换所需公会等级
	public static readonly string upGongLv="index.php/Option2/upGongLv";

	//公会日志,点赞
	public static readonly string doGood="index.php/Option2/doGood";

	//获取妖兽冒险境界概率信息
	public static readonly string getMaoXianGlvInfo="index.php/Option2/getMaoXianGlvInfo";

	//获取妖兽冒险境界概率
	public static readonly string  getMaoXianGlv="index.php/Option2/getMaoXianGlv";
	
	//	抽取机缘
	public static readonly string chouQuJiYin="index.php/Option2/chouQuJiYin";
	
	//获取抽取机缘
	public static readonly string getChouQuInfo="index.php/Option2/getChouQuInfo";
	
	//兑换cd-key
	public static readonly string exchangeCdKey="index.php/Option2/exchangeCdKey";
	
	//兽典-妖兽图鉴信息
	public static readonly string getMonsterTuJian="index.php/Option2/getMonsterTuJian";
	//兽典 -获得妖兽历史信息
	public static readonly string getMonsterInfo="index.php/Option2/getMonsterInfo";

	//任务系统----获得主线任务信息
	public static readonly string getMainTaskList="index.php/Option2/getMainTaskList";
	

	//兽典 - 解锁妖兽
	public static readonly string unlockMonsterTuJian="index.php/Option2/unlockMonsterTuJian";
	//升级领到兑换奖励
	public static readonly string drawLiBao="index.php/Option2/drawLiBao";

	//每日活跃信息
	public static readonly string getHuoYueList="index.php/Option2/getHuoYueList";
	//领取活跃宝箱
	public static readonly string getHuoYueBaoXiang="index.php/Option2/getHuoYueBaoXiang";
	//点击活跃领取说明
	public static readonly string lqHuoYueSinger="index.php/Option2/lqHuoYueSinger";
	
	//领取主线任务奖励 - 
	public static readonly string lqMainTaskJl="index.php/Option2/lqMainTaskJl";

	//仓库妖兽丢弃
	public static readonly string destroyCkwp="index.php/WpAndMonStore/destroyCkwp";


	//妖兽熔炼
	public static readonly string rongLian="index.php/Option2/rongLian";


	//新的妖兽熔炼
	public static readonly string rongLianJy = "index.php/Option2/rongLianJy";
	
	//服务器-国王之战--购买分数成功
	public static readonly string jhPlayResult="index.php/AlipayJh/jhPlayResult";


	//创建统领副本房间
	public static readonly string createTLRoom="index.php/TongLing/createTLRoom";


	//统领-挑战
	public static readonly string tlPk="index.php/TongLing/tlPk";


	//开妖兽宝箱
	public static readonly string openBaoXiang="index.php/TongLing/openBaoXiang";

	//开中级妖兽宝箱
	public static readonly string openZhongJiBaoXiang="index.php/TongLing/openZhongJiBaoXiang";


	//统领-准备
	public static readonly string tlReady="index.php/TongLing/tlReady";


	//3s的同步准备数据
	public static readonly string tlTRRoom="index.php/TongLing/TRRoom";


	//宝子商店

	//获取宝箱信息
	public static readonly string getMonBaoZi="index.php/Monster/getMonBaoZi";

		//添加宝箱数据
	public static readonly string addBaoZi="index.php/Monster/addBaoZi";
	/// <summary>
	/// Route under the Monster controller, next to reloadAtt further down. The two differ only by
	/// the ToOk suffix of the action, so they are separate server actions and not interchangeable.
	/// </summary>
	public static readonly string reloadAttToOk="index.php/Monster/reloadAttToOk";


	//妖兽缘分submit
	//获取妖兽缘分信息
	public static readonly string selectYuanFenInfo="index.php/Monster/selectYuanFenInfo";

	/// <summary>
	/// Same Monster controller as selectYuanFenInfo just above. The field name matches the action
	/// segment exactly, so a rename on either side has to be mirrored on the other by hand.
	/// </summary>
	public static readonly string reloadYuanFen="index.php/Monster/reloadYuanFen";

/// <summary>
/// Monster route whose action segment must be kept character for character. The string is the route
/// itself and is not derived from the field name.
/// </summary>
public static readonly string checkMonSkilIsBd="index.php/Monster/checkMonSkilIsBd";


//炼化信息宝子信息处理
public static readonly string upBaoZi="index.php/Monster/upBaoZi";
//炼化
public static readonly string reloadAtt="index.php/Monster/reloadAtt";
//妖兽变色
public static readonly string bianSe="index.php/Monster/bianSe";

//删除宝箱
public static readonly string deleteBaoZi="index.php/Monster/deleteBaoZi";



//统领
//--退出房间
public static readonly string exitTLRoom="index.php/TongLing/exitTLRoom";
//-- 获得房间数据
public static readonly string selectTLRoom="index.php/TongLing/selectTLRoom";
//-- 申请加入房间
public static readonly string inTLRoom="index.php/TongLing/inTLRoom";
//--获得统领战斗数据
public static readonly string tlBattle="index.php/TongLing/tlBattle";
//重连
public static readonly string tlReLoad="index.php/TongLing/tlReLoad";

//星宿登陆
public static readonly  string xingLogin="index.php/Command/xingLogin";

//星宿登陆2 Guid校验的
public static readonly  string xingLogin2="index.php/Command/xingLogin2";

//批量注册
public static readonly  string login="index.php/Command/login";

//获得服务器列表
public static readonly  string getServers="index.php/Command/getServers";


//星宿注册
public static readonly  string xingRegister="index.php/Command/xingRegister";


//获得装备
public static readonly  string zhuangbei="index.php/Monster/zhuangBei";

//强化装备
public static readonly  string zhuangBeiUp="index.php/Monster/zhuangBeiUp";

//修改昵称
public static readonly  string setNickName="index.php/UserInfo/setNickName";


//创建妖兽
public static readonly  string createMonster="index.php/Monster/createMonster";


//使用物品
public static readonly  string useWuPin="index.php/Shop/useWuPin";

//洗练
public static readonly  string xiLian="index.php/UserInfo/xiLian";


//获取装备信息
public static readonly  string getZhuangBeiInfo="index.php/Shop/getZhuangBeiInfo";

//获取装备信息
public static readonly  string getRealZhuangBeiInfo="index.php/Shop/getRealZhuangBeiInfo";

//师武练
public static readonly  string shiwulianStudy="index.php/PkInfo/shiwulianStudy";

//队列添加一个位置
public static readonly  string addPkPostion="index.php/PkInfo/addPkPostion";


//队列移除一个位置
public static readonly  string removePkPostion="index.php/PkInfo/removePkPostion";

//师武练 - 妖兽冒险

public static readonly  string maoxian="index.php/PkInfo/maoxian";




//商店商品
public static readonly  string getShopList="index.php/Shop/getShopList";
//购买
public static readonly  string gouMaiForZuanShi="index.php/Shop/gouMaiForZuanShi";


//出售物品
public static readonly  string chuShou="index.php/Shop/chuShou";


/// <summary>
/// Shop route beside gouMaiForZuanShi. Both buy actions share the Shop controller and differ only
/// in the last segment, so picking the wrong field sends the purchase to the other action.
/// </summary>
public static readonly  string gouMaiForJinBi="index.php/Shop/gouMaiForJinBi";


//聊天

 // 请求消息列表世界
public static readonly string getMessage="index.php/Chat/getMessage";

// 发送消息世界
public static readonly string sendMessage="index.php/Chat/sendMessage";

// 请求未处理好友私聊信息
public static readonly string getNotFityMessage="index.php/Chat/getNotFityMessage";

//道木
public static readonly string getDaoMuData="index.php/Option/getDaoMuData";

//道木-开启道木
public static readonly string DaoMuing="index.php/Option/DaoMuing";

//道木-刷新道木
public static readonly string reloadDaoMu="index.php/Option/reloadDaoMu";

/// <summary>
/// Monster controller route. Skill forgetting, fogottenSk, lives under Monster2 instead, so the two
/// skill fields reach different controllers.
/// </summary>
public static readonly string studySk="index.php/Monster/studySk";

//获得妖兽界面信息
public static readonly string getSingerMonsterInfo="index.php/Monster/getSingerMonsterInfo";


//好友私聊
public static readonly string sendFirendMsg = "index.php/Chat/sendFirendMsg";
/// <summary>
/// Friend chat read route under Chat. It is separate from getMessage and getNotFityMessage, which
/// are other Chat actions.
/// </summary>
public static readonly string getFirendMessage = "index.php/Chat/getFirendMessage";
/// <summary>
/// Friend management sits under the Chat controller, so this path starts with index.php/Chat rather
/// than index.php/UserInfo.
/// </summary>
public static readonly string addFirend = "index.php/Chat/addFirend";
/// <summary>
/// Chat route whose action segment is deFirend. It pairs with addFirend above, and both share the
/// Chat prefix.
/// </summary>
public static readonly string deFirend = "index.php/Chat/deFirend";
/// <summary>
/// Chat/getMsgWp. Field name and action segment are identical here, as they are for every field in
/// this friend chat block.
/// </summary>
public static readonly string getMsgWp = "index.php/Chat/getMsgWp";
/// <summary>
/// Chat/canUsInfo, the last route of this block. getRedPointMsg, declared much further down, is
/// another Chat route outside it.
/// </summary>
public static readonly string canUsInfo = "index.php/Chat/canUsInfo";

//竞技场
public static readonly string getJinJiChangInfo="index.php/PkInfo/getJinJiChangInfo";


/// <summary>
/// PkInfo route for an arena fight, paired with getJinJiChangInfo above. The fight routes on the
/// next lines use the same PkInfo controller.
/// </summary>
public static readonly string jinJiChangPk="index.php/PkInfo/jinJiChangPk";

/// <summary>
/// PkInfo route whose action is written shiWuLianPk, while shiwulianStudy uses lower case for the
/// same stem. Each string keeps its own casing because each value is its own route.
/// </summary>
public static readonly string shiWuLianPk="index.php/PkInfo/shiWuLianPk";

/// <summary>
/// One of two friend fight routes. friendPk and attackFriend on the next line are separate PkInfo
/// actions, and neither value depends on the other.
/// </summary>
public static readonly string friendPk = "index.php/PkInfo/friendPk";
/// <summary>
/// PkInfo/attackFriend. Only the shared controller links it to friendPk, so changing one route
/// leaves the other untouched.
/// </summary>
public static readonly string attackFriend = "index.php/PkInfo/attackFriend";

//分配属性
public static readonly string fenPeiShuXing="index.php/Monster/fenPeiShuXing";


//繁殖
public static readonly string fanzhiMonster="index.php/Monster/fanzhiMonster";

//星格转换
public static readonly string xingGeConver="index.php/Monster/xingGeConver";

//绑定妖兽技能
public static readonly string monSkBangDing="index.php/Monster/monSkBangDing";


//玩家更改头像
public static readonly string changeHead="index.php/UserInfo/changeHead";
	

//出售幻兽
public static readonly string chuShouMons="index.php/Shop/chuShouMons";

//购买幻兽
public static readonly string getShopMonList="index.php/Shop/getShopMonList";

//购买幻兽
public static readonly string gouMaiMons="index.php/Shop/gouMaiMons";

//修改宝子名字
public static readonly string changeMonName="index.php/Monster/changeMonName";

//获取宝子的钻石价格
public static readonly string getPriceZuanShi="index.php/Shop/getPriceZuanShi";

//创建订单 

public static readonly  string createOrder="index.php/AlipayJh/createOrder";

//获取今天题目
public static readonly string getToDayTiMus="index.php/JhActivitys/getToDayTiMus";

//答题
public static readonly string daTiMu="index.php/JhActivitys/daTiMu";

//获取单挑信息
public static readonly string getDanTiaoZhiWangInfo="index.php/JhActivitys/getDanTiaoZhiWangInfo";

//单挑盟主PK
public static readonly string danTiaoPk="index.php/JhActivitys/danTiaoPk";

//获得兑换数据
public static readonly string getDantiaoShopList="index.php/JhActivitys/getDantiaoShopList";

//单挑兑换
public static readonly string exchangeDantiao="index.php/JhActivitys/exchangeDantiao";

//单挑冲上
public static readonly string topMonsterForDanTiao="index.php/JhActivitys/topMonsterForDanTiao";



//千层梯

//获得千层信息
public static readonly string getQianChengInfo="index.php/QianCengTa/getQianChengInfo";

//千层梯冲榜
public static readonly string topMonsterForQianCeng="index.php/QianCengTa/topMonsterForQianCeng";

//千层梯领取奖励
public static readonly string getQianCengJiangLi="index.php/QianCengTa/getQianCengJiangLi";



//千层梯万战
public static readonly string qianCengPk="index.php/QianCengTa/qianCengPk";

//排行榜
public static readonly string getPaiHangData = "index.php/Option/getPaiHangData";


/////////////部落系统///////////////

//查看部落列表
public static readonly string buLuoList = "index.php/Option/buLuoList";

//抢夺
public static readonly string blQiangDuo = "index.php/Option/blQiangDuo";

//可领取功勋
public static readonly string selectCanGongXian = "index.php/Option/selectCanGongXian";

//商店买战魂
public static readonly string buyGoods = "index.php/Option/buyGoods";

//查看抢夺List
public static readonly string getQiangDuoList = "index.php/Option/getQiangDuoList";

//申请部落
public static readonly string shenQingBuLuo = "index.php/Option/shenQingBuLuo";

//创立部落
public static readonly string createBl = "index.php/Option/createBl";

//查看部落成员
public static readonly string buLuoChengYuan = "index.php/Option/buLuoChengYuan";

//踢出部落
public static readonly string tiChuBuLuo = "index.php/Option/tiChuBuLuo";

//部落申请处理
public static readonly string buLuoShenQing = "index.php/Option/buLuoShenQing";

//最近加入成员的信息
public static readonly string buLuoInfo = "index.php/Option/buLuoInfo";

//申请建设部落
public static readonly string jianShe = "index.php/Option/jianShe";

//同意 | 拒绝 部落申请
public static readonly string optShenQing = "index.php/Option/optShenQing";

//退出部落
public static readonly string exitBuLuo = "index.php/Option/exitBuLuo";

//任命部落角色
public static readonly string renMingBuLuo = "index.php/Option/renMingBuLuo";

//修改昵称
public static readonly string updateNickName = "index.php/UserInfo/updateNickName";

//第一次登陆的logo
public static readonly string getFirstPkLogo = "index.php/UserInfo/getFirstPkLogo";

//不抓妖兽
public static readonly string buZhuaMons = "index.php/Monster/buZhuaMons";

//获得限时
public static readonly string xianjiMos = "index.php/Monster/xianjiMos";

//妖兽转生
public static readonly string zhuanSheng = "index.php/Monster/zhuanSheng";


////////////分兵抢夺//////////////////
//获得抢夺信息
public static readonly string getRanShaoJunTuan = "index.php/JhActivitys/getRanShaoJunTuan";
//抢夺
public static readonly string ranShaoJunTuanPk = "index.php/JhActivitys/ranShaoJunTuanPk";




////////////同行均可战斗丝路////////////

//获得丝路信息
public static readonly string getHuSongList = "index.php/JhActivitys/getHuSongList";

//添加丝路
public static readonly string huSong="index.php/JhActivitys/huSong";

//领取说明
public static readonly string getHuSongJL = "index.php/JhActivitys/getHuSongJL";

//抢夺说明
public static readonly string qiangDuoHuSong = "index.php/JhActivitys/qiangDuoHuSong";




////////////排位系统/////////////

//获得排位信息
public static readonly string getPaiWeiUpInfo = "index.php/JhActivitys/getPaiWeiUpInfo";

//领取段位奖励
public static readonly string LqDuanWeiJl = "index.php/JhActivitys/LqDuanWeiJl";

//段位冲榜
public static readonly string upPaiweMons = "index.php/JhActivitys/upPaiweMons";

//限时巅峰
public static readonly string paiWeiPk = "index.php/JhActivitys/paiWeiPk";



////////// 领地//////////////
//占领领地
public static readonly string occupyLingDi = "index.php/LingDi/occupyLingDi";

//获得领地列表
public static readonly string getLingDiList = "index.php/LingDi/getLingDiList";

//领取领地奖励
public static readonly string getLingDiReword = "index.php/LingDi/getLingDiReword";


////////周年活动///////
//获得活动
public static readonly string getActivity = "index.php/FuLi/getFuLiList";

// 2016 领取每日充值练级
public static readonly string getDailyCZLq = "index.php/FuLi/getDailyCZLq";

// 2016 领取累计登陆赛
public static readonly string getHdXhzsLq = "index.php/FuLi/getHdXhzsLq";

// 2016 领取新手周礼包
public static readonly string getSWLLq = "index.php/FuLi/getSWLLq";

// 2016 领取节假日礼包
public static readonly string getMxLq = "index.php/FuLi/getMxLq";

// 2016 领取限时充值
public static readonly string getXianShiChongZhiLQ = "index.php/FuLi/getXianShiChongZhiLQ";

// 2016 查询限时充值
public static readonly string getXianShiChongZhi = "index.php/FuLi/getXianShiChongZhi";

// 2016 查询累计充值
public static readonly string getLJCZActivity = "index.php/FuLi/getSumChongZhi";

// 领取累计充值
public static readonly string getLqLJCZ = "index.php/FuLi/getSumChongZhiJl";

// 2016 查询兑换信息
public static readonly string getExchangeActivity = "index.php/FuLi/fuli_duiHuan";

// 兑换
public static readonly string getExchangeUrl = "index.php/FuLi/fuli_duiHuan_gouMai";


//2016- 中秋节
//吃月饼
public static readonly string getLunchInfoUrl = "index.php/FuLi/getFoodInfo";

//吃月饼
public static readonly string getLunch = "index.php/FuLi/eatFood";

//猜灯谜奖励
public static readonly string getWishInfoUrl = "index.php/FuLi/getWishInfo";

//猜灯谜
public static readonly string getWishImgsUrl = "index.php/FuLi/doWish";

//猜灯谜奖励
public static readonly string getWishPrize = "index.php/FuLi/getWishWp";

//////////////领地地图///////////////
//部落归属
//1.退出房间
public static readonly string blExitRoom = "index.php/FactionFight/exitRoom";//退出
/// <summary>
/// Creates a room in the FactionFight controller. The action segment is createFactionRoom, so the
/// field's bl prefix exists only in the client name.
/// </summary>
public static readonly string blCreateFactionRoom = "index.php/FactionFight/createFactionRoom";//创建房间
/// <summary>
/// FactionFight/Battle. The action starts with a capital B, like TRRoom and ReLoad in this block,
/// and the string has to keep that casing.
/// </summary>
public static readonly string blBattle = "index.php/FactionFight/Battle";//战斗
/// <summary>
/// Shares the TRRoom action name with tlTRRoom under TongLing and jtTRRoom under JunTuan. Only the
/// controller segment tells the three apart, so copying one path for another would reach the wrong
/// feature.
/// </summary>
public static readonly string blTRRoom = "index.php/FactionFight/TRRoom";//实时请求
/// <summary>
/// The field name adds a bl prefix to the action selectRoom. Compare selectTLRoom and selectJTRoom,
/// which carry their feature in the action itself.
/// </summary>
public static readonly string blselectRoom = "index.php/FactionFight/selectRoom";//首次选择房间
/// <summary>
/// FactionFight/inRoom. The TongLing and JunTuan counterparts are inTLRoom and jtInRoom, each under
/// its own controller.
/// </summary>
public static readonly string blinRoom = "index.php/FactionFight/inRoom";//加入房间
/// <summary>
/// FactionFight/ReLoad with a capital L. tlReLoad and jtReLoad point to actions named tlReLoad and
/// jtReLoad, so the reconnect routes do not share one action name.
/// </summary>
public static readonly string blReLoad = "index.php/FactionFight/ReLoad";//重连
/// <summary>
/// Here the bl prefix is part of the action itself, FactionFight/blReady, unlike exitRoom or inRoom
/// in the same block.
/// </summary>
public static readonly string blReady = "index.php/FactionFight/blReady";//准备
/// <summary>
/// FactionFight/blOpenMap. jtOpenMap in the JunTuan group is the matching route for that feature,
/// under its own controller.
/// </summary>
public static readonly string blOpenMap = "index.php/FactionFight/blOpenMap";//领取地图战力的
/// <summary>
/// FactionFight/blCloseMap, the counterpart of blOpenMap. They are separate routes, so opening and
/// closing are two distinct requests.
/// </summary>
public static readonly string blCloseMap = "index.php/FactionFight/blCloseMap";//关闭
/// <summary>
/// FactionFight/goBlPK. The JunTuan group has goJTPK with the same shape, and the two differ in
/// both controller and action.
/// </summary>
public static readonly string goBlPK = "index.php/FactionFight/goBlPK";//开战



//仓库
public static readonly string wupinCK = "index.php/WpAndMonStore/getWpInfo";//物品仓库
/// <summary>
/// WpAndMonStore/getMonInfo. The field name monCK does not appear in the route, so look it up by
/// path when matching client and server.
/// </summary>
public static readonly string monCK = "index.php/WpAndMonStore/getMonInfo";//宝子仓库
/// <summary>
/// The action segment is StoreThings with a capital S, while the field starts lower case. The
/// string, not the field name, is the route.
/// </summary>
public static readonly string storeThings = "index.php/WpAndMonStore/StoreThings";//存储物品到公会
/// <summary>
/// getStoreThings keeps a lower-case action, unlike StoreThings above, so no simple casing rule
/// covers the pair. Copy each path exactly.
/// </summary>
public static readonly string getStoreThings = "index.php/WpAndMonStore/getStoreThings";//取出物品到公会
/// <summary>
/// WpCkSj under WpAndMonStore. Its sibling swCkSj below follows the same capitalised pattern,
/// SwCkSj.
/// </summary>
public static readonly string wpCkSj = "index.php/WpAndMonStore/WpCkSj";//仓库物品升级
/// <summary>
/// WpAndMonStore/SwCkSj. Together with wpCkSj these are the two upgrade routes in the store group,
/// one per store kind named in the trailing comments.
/// </summary>
public static readonly string swCkSj = "index.php/WpAndMonStore/SwCkSj";//仓库宝子升级

/// <summary>
/// Field name and action segment match exactly, unlike wupinCK and monCK above, whose names do not
/// appear in their routes.
/// </summary>
public static readonly string getBlCkInfo = "index.php/WpAndMonStore/getBlCkInfo";

/// <summary>
/// WpAndMonStore/hGChengYuan sits in the store controller group, next to zengSongTCY below, which
/// is another WpAndMonStore route.
/// </summary>
public static readonly string hGChengYuan = "index.php/WpAndMonStore/hGChengYuan";//外贸



//增加赠送公会成员资格
public static readonly string zengSongTCY = "index.php/WpAndMonStore/zengSongTCY";


//领地防守
public static readonly string defendBattle = "index.php/PkInfo/defendBattle";
/// <summary>
/// PkInfo/getDefendInfo. The field drops the Info suffix, so a text search for getDefendInfo finds
/// only this string.
/// </summary>
public static readonly string getDefend="index.php/PkInfo/getDefendInfo";//领地防守取出数据
/// <summary>
/// PkInfo/downBattle, beside defendBattle above. All three defence routes in this group share the
/// PkInfo controller.
/// </summary>
public static readonly string downBattle = "index.php/PkInfo/downBattle";//领地防守，被击败人的缓冲时间

//小游戏新接口



public static readonly string getYXInfo="index.php/XiaoYouXi/getYXInfo";//小游戏接口

/// <summary>
/// XiaoYouXi/riskGame. These mini game routes are separate from doGame and updateLoadScore, which
/// use the OtherGames controller.
/// </summary>
public static readonly string riskGame="index.php/XiaoYouXi/riskGame";//小游戏接口

/// <summary>
/// XiaoYouXi/postYXScore is a score route distinct from OtherGames/updateLoadScore, so the two
/// score paths reach different controllers.
/// </summary>
public static readonly string postYXScore="index.php/XiaoYouXi/postYXScore";//小游戏接口

//称号系统
public static readonly string getUserCh="index.php/ChenHao/getUserCh";//获得称号列表

/// <summary>
/// The action is getCHInfo with capital CH, while the field is getChInfo. Keep the casing of the
/// path as written.
/// </summary>
public static readonly string getChInfo="index.php/ChenHao/getCHInfo";//称谓系统查看称呼信息

/// <summary>
/// ChenHao/useCh, paired with cancelCh two fields below. Field and action segment are identical for
/// both.
/// </summary>
public static readonly string useCh="index.php/ChenHao/useCh";//称谓系统使用称号

/// <summary>
/// ChenHao/cancelCh, the last field of the title group. All four routes in that group share the
/// ChenHao prefix.
/// </summary>
public static readonly string cancelCh="index.php/ChenHao/cancelCh";//称谓系统取消佩戴称号

//军团BOSS战


//创建军团房间
public static readonly string createJTRoom = "index.php/JunTuan/createJTRoom";

//退出房间
public static readonly string jtExitRoom = "index.php/JunTuan/jtExitRoom";

//获得房间数据
public static readonly string selectJTRoom = "index.php/JunTuan/selectJTRoom";

//	申请加入房间
public static readonly string jtinRoom = "index.php/JunTuan/jtInRoom";

//	军团战斗数据
public static readonly string jtBattle = "index.php/JunTuan/jtBattle";

//军团战-准备
public static readonly string jtReady = "index.php/JunTuan/jtReady";

//军团战-准备时的实时请求
public static readonly string jtTRRoom = "index.php/JunTuan/TRRoom";

//	重连
public static readonly string jtReLoad = "index.php/JunTuan/jtReLoad";

//领取说明 - 打开界面
public static readonly string jtOpenMap = "index.php/JunTuan/jtOpenMap";

//	关闭
public static readonly string jtCloseMap = "index.php/JunTuan/jtCloseMap";
/// <summary>
/// JunTuan/goJTPK matches its field exactly. Elsewhere in this group, jtinRoom maps to jtInRoom
/// with a capital I.
/// </summary>
public static readonly string goJTPK = "index.php/JunTuan/goJTPK";//开战

//返回开服奖励
public static readonly string getKaiFuQianDaoList = "index.php/FuLi/getKaiFuQianDaoList";

//领取开服奖励
public static readonly string getKaiFuQianDaoJiangLi = "index.php/FuLi/getKaiFuQianDaoJiangLi";

//获得全部开服数据信息
public static readonly string getKaiFuAllInfo = "index.php/FuLi/getKaiFuAllInfo";


//仙缘系统


//可领取的仙缘奖励信息
public static readonly string getMapStarJlInfo = "index.php/MapStarJl/getMapStarJlInfo";

//确定领取仙缘
public static readonly string sureStarLq = "index.php/MapStarJl/sureStarLq";

//返回-战斗宝典
public static readonly string getBzdhInfo = "index.php/FuLi/getBzdhInfo";

//确认兑换物品
public static readonly string sureBzdh = "index.php/FuLi/sureBzdh";

		

//- 请求未处理请求条数
public static readonly string getRedPointMsg="index.php/Chat/getRedPointMsg";





//御逆对抗

//获得御
public static readonly string getYiYuInfo="index.php/PkInfo/getYiYuInfo";

//pk御
public static readonly string pkWithYiYu="index.php/PkInfo/pkWithYiYu";



///跨服战
public static readonly string getKofInfo="index.php/Kof/getKofInfo";

/// <summary>
/// Kof/kofBattle, beside getKofInfo. The Kof group has four routes in all, the other two being
/// startKoftMatch and kofReLoad.
/// </summary>
public static readonly string kofBattle="index.php/Kof/kofBattle";

/// <summary>
/// Kof/startKoftMatch. Do not confuse it with FairFight/StartMatch, a match route under a different
/// controller.
/// </summary>
public static readonly string startKoftMatch="index.php/Kof/startKoftMatch";

/// <summary>
/// Kof/kofReLoad uses the same ReLoad casing as tlReLoad and jtReLoad, but under its own
/// controller.
/// </summary>
public static readonly string kofReLoad="index.php/Kof/kofReLoad";

//获得战宝套装信息
public static readonly string getZBTJ = "index.php/Option2/getZBTJ";

//获得部落PK信息
public static readonly string getBuLuoBossInfo = "index.php/Option/getBuLuoBossInfo";

//部落资源PK
public static readonly string pkBlBoss = "index.php/Option/pkBlBoss";

//获得御的位置
public static readonly string getYiYuPos = "index.php/Option2/getYiYuPos";

//挑战阵法
public static readonly string getZfInfo = "index.php/PkInfo/getZfInfo";

//使用阵法
public static readonly string userZf = "index.php/PkInfo/userZf";

//阵法变换

public static readonly string capChangeZf = "index.php/PkInfo/capChangeZf";

//获取阵法信息
public static readonly string getcapZfInfo = "index.php/PkInfo/getcapZfInfo";






//福利活动

//卡牌领取
public static readonly string getKaPaiZhuangBei = "index.php/FuLi/getLv20Wp";

//卡牌检测
public static readonly string checkLv20Wp = "index.php/FuLi/checkLv20Wp";


//每天研究
public static readonly string everyDayResearch = "index.php/FuLi/everyDayResearch";

//挂机奖励
public static readonly string getGuaJiJl = "index.php/FuLi/getGuaJiJl";
//挂机奖励-挂机数据
public static readonly string getGuaJiData = "index.php/FuLi/getGuaJiData";


//跨服水晶宫     王座之战

//开战
public static readonly string startWorldPk = "index.php/WorldSynPk/startWorldPk";

//获得前5的排名信息
public static readonly string mian_GetWorldFirst5Data = "index.php/WorldSynPk/mian_GetWorldFirst5Data";

//主界面-返回挑战次数战斗，每次锦标赛战斗的时候的数据
public static readonly string getWorldPkInfo = "index.php/WorldSynPk/getWorldPkInfo";

		

//咱们的误服军团-献寿星捉妖

//伸手拿-按钮
public static readonly string selectMonsterRaiders = "index.php/Option2/selectMonsterRaiders";

//领取-按钮
public static readonly string upMonsterRaiders = "index.php/Option2/upMonsterRaiders";

//给点赞
public static readonly string monsterGivelike = "index.php/Option2/monsterGivelike";



//大灵猫召回
public static readonly string getMonsterHuiShou = "index.php/FuLi/getMonsterHuiShou";

//再召回 - 找回
public static readonly string reMonsterHuiShou = "index.php/FuLi/reMonsterHuiShou";

//领取召回宠物
public static readonly string receiveMonsterHuiShou = "index.php/FuLi/receiveMonsterHuiShou";

//获得VIP成长礼包

public static readonly string getVipBagInfo = "index.php/FuLi/GetVipBagInfo";

/// <summary>
/// FuLi/BuyVipBag with a capital B, as is GetVipBagInfo above. The fields start lower case, but the
/// strings keep the server's casing.
/// </summary>
public static readonly string buyVipBag = "index.php/FuLi/BuyVipBag";

//妖兽融合

public static readonly string mxFuHuaAgg="index.php/Monster/mxFuHuaAgg";//妖兽冒险的融合

//师武炼的获得最大等级

public static readonly string getShiWuLianMaxLv="index.php/PkInfo/getShiWuLianMaxLv";


//获得限购列表
public static readonly string getXianGouList = "index.php/FuLi/getXianGouList";

//购买限购
public static readonly string buyXianGou = "index.php/FuLi/buyXianGou";

//发红包
public static readonly string sendRedEnvelope = "index.php/FuLi/sendRedEnvelope";


}
