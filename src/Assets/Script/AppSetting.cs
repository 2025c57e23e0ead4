using UnityEngine;

public class AppSetting
{
 
    /// <summary>
    /// 声音开关  背景
    /// </summary>
    public static int AUDIO_IS_OPEN = 1;
    /// <summary>
    /// /音效
    /// </summary>
    public static int Effect_AUDIO_IS_OPEN = 1;////音效
    /// <summary>
    /// 声音开关  背景
    /// </summary>
    public static int Voice_AUDIO_IS_OPEN = 1; //声音开关  背景

    
}
