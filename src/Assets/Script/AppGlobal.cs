using UnityEngine;

public class AppGlobal
{

    /// <summary>
    /// Used only as a value to compare the app identifier against; nothing in this class reads it.
    /// </summary>
    public static readonly string iosWinPakage = "com.peltenix.cr";

    public static string Single = null;
    /// <summary>
    /// 资源文件夹在服务器的路径
    /// </summary>
    public static readonly string MAIN_RES_IP = System.Environment.GetEnvironmentVariable("MAIN_RES_IP") ?? "http://encr.example/main/";

    /// <summary>
    /// Built once, when the class is first used, by joining the resource root with "CrBack/". The
    /// root must end in "/" or the two join with no separator.
    /// </summary>
    public static readonly string MAIN_SERVER_IP = MAIN_RES_IP + "CrBack/";

    /// <summary>
    /// 服务器路径  通过接口 getServer 获取最新
    /// </summary>
    public static string SERVER_IP = null;
    /// <summary>
    /// 错误信息
    /// </summary>
    public static string ErrorInfo = null;
    public static string COOKIE = string.Empty;
    /// <summary>
    /// 每次请求的sign 密钥  
    /// </summary>
    public static string MMKey = string.Empty;



    /// <summary>
    /// 死登陆的key
    /// </summary>
    public static string TokenKey = string.Empty;

    /// <summary>
    /// "0" means no logged-in user: HttpUtil adds the "sign" field only when this differs from "0".
    /// </summary>
    public static string USER_ID = "0";


    /// <summary>
    /// 登录用 秘钥
    /// </summary>
    public static string RegAndLoginKey = "REG_LOGIN_KEY_16";

    /// <summary>
    /// 发送请求的唯一号以便服务器返回时 区分每次请求 防止重复
    /// </summary>
    public static int key = 1;
    public static UIUtilManager UM;
    public static string usCtime;
    /// <summary>
    /// Used as a folder name for per-user files and sent in reqId, so it must be set before either
    /// is used.
    /// </summary>
    public static string serverId = "-1";
    public static string loginTime;
    /// <summary>
    /// 首充状态 1未领取  2已领取  3 不可领取
    /// </summary>
    public static int shouChongLv = 0;

    public static string serverName = "未选择";

    /// <summary>
    /// 当前 选中的队伍阵型
    /// </summary>
    public static string duiWuType = string.Empty;

    /// <summary>
    /// 只有创建和上架的角色
    /// </summary>
    public static int showAcCode = 0;

    public static bool isDm = true;

    public static float tagTime = 0;
}
