/*
 * Plays or stops voice clips on the AudioSource held by AppGlobal.UM.newPlayerGuide, and does
 * nothing when that chain is missing.
 */
using UnityEngine;

// 配音管理：对话(Talk)和开场动画按配音名播放/停止人物配音，走设置里“语音”开关控制的音源
public class VoiceManager
{
    public static readonly VoiceManager Instance = new VoiceManager();

    /// <summary>
    /// 播放配音，配音名为空时不播放
    /// </summary>
    public void ShowVoice(string voiceName)
    {
        AudioSource source = getSource();
        // A disabled source means voice is off, so no clip is loaded.
        if (string.IsNullOrEmpty(voiceName) || source == null || !source.enabled)
        {
            return;
        }
        // Stopping first makes a new line cut off the previous one instead of overlapping it.
        source.Stop();
        source.clip = Resources.Load<AudioClip>("voice/" + voiceName);
        source.Play();
    }

    public void StopVoice()
    {
        AudioSource source = getSource();
        if (source != null)
        {
            source.Stop();
        }
    }

    private AudioSource getSource()
    {
        if (AppGlobal.UM == null || AppGlobal.UM.newPlayerGuide == null)
        {
            return null;
        }
        return AppGlobal.UM.newPlayerGuide.audioSource;
    }
}
