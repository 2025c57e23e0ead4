using UnityEngine;

/// <summary>
/// Holds clips assigned in the Inspector. HttpUtil plays b_Hint through AppGlobal.UM.audioManager
/// whenever a response carries chengJiuJh entries.
/// </summary>
public class AudioManager : MonoBehaviour
{

    /// <summary>
    /// 按银开
    /// </summary>
    public AudioClip b_OPEN;
    /// <summary>
    /// 按银关
    /// </summary>
    public AudioClip b_CLOSE;
    /// <summary>
    /// 按银提示
    /// </summary>
    public AudioClip b_Hint;

    /// <summary>
    /// 叮咚
    /// </summary>
    public AudioClip b_ding;

    /// <summary>
    /// 神秘
    /// </summary>
    public AudioClip b_god;

    /// <summary>
    /// 奖励
    /// </summary>
    public AudioClip b_jiangLi;
    /// <summary>
    /// PK
    /// </summary>
    public AudioClip bg_pk;
    /// <summary>
    /// 实物练
    /// </summary>
    public AudioClip bg_shiWuLian;
    /// <summary>
    /// 竞技场
    /// </summary>
    public AudioClip bg_jingJiChang;
    /// <summary>
    /// 同灵
    /// </summary>
    public AudioClip bg_tongLing;
    /// <summary>
    /// 开场
    /// </summary>
    public AudioClip bg_Default;

    /// <summary>
    /// 开场
    /// </summary>
    public AudioClip bg_login;

    /// <summary>
    /// 活动
    /// </summary>
    public AudioClip bg_huodong;

    /// <summary>
    /// 欢乐休闲
    /// </summary>
    public AudioClip bg_smallgame;

}
