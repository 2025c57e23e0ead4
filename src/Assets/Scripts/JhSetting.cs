/*
 * Runs a settings panel that slides in when enabled and slides out before it deactivates itself.
 * On the Windows player it applies fullscreen and window sizes and saves them in PlayerPrefs. It
 * also switches music, effects and voice on or off through AppSetting flags, PlayerPrefs keys and
 * UM audio sources, redeems a gift code through an encrypted server post, and asks for
 * confirmation before logging out. init should run before the panel is used, because it reads the
 * saved settings and shows the matching icons. isFull and currentSceenIndex are shared by
 * toggleIsFull, setPx and setPxOfFull, and setPxOfFull is the only method that changes the screen.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;

public class JhSetting : MonoBehaviour
{
    public UIUtilManager UM;
    public Text isFullTxt;
    /// <summary>
    /// 1 means fullscreen and 0 means windowed; it is saved under "isFull" and read by setPxOfFull.
    /// </summary>
    public int isFull;
    /// <summary>
    /// Index into the windowed size table in setPxOfFull: 0 is 1366x768, 1 is 1024x576, 2 is
    /// 820x461 and 3 is 640x360. Any other value changes nothing while windowed.
    /// </summary>
    public int currentSceenIndex;
    public GameObject setScreenGm;

    public RectTransform panelIn;
    public Button bgClose;
    public Image OpenMusic;
    public Image CloseMusic;
    public Image OpenEffectAudio;
    public Image CloseEffectAudio;
    public Image OpenVoiceAudio;
    public Image CloseVoiceAudio;
    public GameObject AudioSettingPanel;
    public InputField cdInputTxt;
    /// <summary>
    /// On the Windows player, restores the saved size (default index 1, windowed) and applies it
    /// before setting the label. On every platform it then shows one icon of each open/close pair
    /// from the AppSetting flags, where 0 means off.
    /// </summary>
    public void init()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            currentSceenIndex = PlayerPrefs.GetInt("screenIndex", 1);//当前分辨率
            isFull = PlayerPrefs.GetInt("isFull", 0);//是否全屏
            setPxOfFull();
            isFull = PlayerPrefs.GetInt("isFull");
            if (isFull == 0)//设置是否全屏文字
            {
                isFullTxt.text = " 是否全屏:╳";
            }
            else
            {
                isFullTxt.text = "是否全屏:√";     
            }
        }
        if (AppSetting.AUDIO_IS_OPEN == 0)
        {
            CloseMusic.gameObject.SetActive(true);
            OpenMusic.gameObject.SetActive(false);
        }
        else
        {
            OpenMusic.gameObject.SetActive(true);
            CloseMusic.gameObject.SetActive(false);
        }
        if (AppSetting.Effect_AUDIO_IS_OPEN == 0)
        {
            OpenEffectAudio.gameObject.SetActive(false);
            CloseEffectAudio.gameObject.SetActive(true);
        }
        else
        {
            OpenEffectAudio.gameObject.SetActive(true);
            CloseEffectAudio.gameObject.SetActive(false);
        }
        if (AppSetting.Voice_AUDIO_IS_OPEN == 0)
        {
            OpenVoiceAudio.gameObject.SetActive(false);
            CloseVoiceAudio.gameObject.SetActive(true);
        }
        else
        {
            OpenVoiceAudio.gameObject.SetActive(true);
            CloseVoiceAudio.gameObject.SetActive(false);
        }
    }
    void OnEnable()
    {
        ShowAnim();
    }
    private void ShowAnim()
    {
        // Places the panel 800 units up, then tweens it down to y=0 over 0.3 s while the
        // background fades in.
        panelIn.localPosition = new Vector3(panelIn.localPosition.x, 800f, 0);
        panelIn.DOLocalMoveY(0f, 0.3f);
        // A listener is added on each enable and CloseSetting removes all of them, so every
        // show/close cycle leaves the button with no listeners.
        bgClose.onClick.AddListener(CloseSetting);
        bgClose.image.DOFade(0.47058824f, 0.2f);
    }
    public void CloseSetting()
    {
        // Stops a slide-in that may still be running, so it does not compete with the slide-out
        // tween.
        panelIn.DOKill();
        bgClose.onClick.RemoveAllListeners();
        bgClose.image.DOFade(0f, 0.2f);
        // Deactivates only after the slide-out finishes, so the next SetActive(true) runs OnEnable
        // and replays the entry animation.
        panelIn.DOLocalMoveY(800f, 0.2f).OnComplete(delegate ()
        {
            this.gameObject.SetActive(false);
        });
    }


    //是否全屏
    public void toggleIsFull()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Going fullscreen also saves screenIndex 0, the 1366x768 entry, which init loads at
            // the next launch. Going windowed saves only isFull, and setPxOfFull then uses
            // currentSceenIndex as it stands.
            if (isFull == 0)//当前非全屏则切换成全屏，反之切换成非全屏
            {
                isFullTxt.text ="是否全屏:√";
                isFull=1;
                PlayerPrefs.SetInt("isFull", 1);
                PlayerPrefs.SetInt("screenIndex", 0);
            }
            else
            {
                isFullTxt.text = " 是否全屏:╳";
               
                isFull=0;
                PlayerPrefs.SetInt("isFull", 0);
            }
            setPxOfFull();

        }
        else
        {
            // Off the Windows player, hides the size picker and shows a message saying the setting
            // works only on Windows.
            setScreenGm.SetActive(false);
            Debug.Log(RuntimePlatform.WindowsPlayer);
            UM.messageRect.showMessage("该设置只有在Windows上有效果");

        }
    }
    /// <summary>
    /// An index above 0 forces windowed mode. Index 0 leaves isFull as it is. For example, setPx(2)
    /// while fullscreen saves isFull 0 and opens an 820x461 window, while setPx(0) while fullscreen
    /// keeps 1366x768 fullscreen.
    /// </summary>
    public void setPx(int index)//切换屏幕尺寸
    {
       if (Application.platform == RuntimePlatform.WindowsPlayer)//在windows平台下可以选分辨率
        {
            PlayerPrefs.SetInt("screenIndex", index);
            currentSceenIndex = index;
            if (currentSceenIndex > 0)
            {
                isFull = 0;
                PlayerPrefs.SetInt("isFull", 0);
            }
            setPxOfFull();
        }
       else
       {
           setScreenGm.SetActive(false);
           UM.messageRect.showMessage("该设置只有在Windows上有效果");
       }
        
    }
    public void setPxOfFull()
    {
        // Hides the size picker on every call. Fullscreen always uses 1366x768, whatever the
        // index.
        setScreenGm.SetActive(false);
        if (Application.platform == RuntimePlatform.WindowsPlayer)//在windows平台下可以选分辨率
        {
            if (isFull == 1)
            {
                Screen.SetResolution(1366, 768, true);
            }
            else
            {
                switch (currentSceenIndex)
                {
                    case 0:
                        Screen.SetResolution(1366, 768, false);
                        break;
                    case 1:
                        Screen.SetResolution(1024, 576, false);
                        break;
                    case 2:
                        Screen.SetResolution(820, 461, false);
                        break;
                    case 3:
                        Screen.SetResolution(640, 360, false);
                        break;
                }
            }
        }
        else
        {
            UM.messageRect.showMessage("该设置只有在Windows上有效果");
        }
    }
    public void toggleAudio()
    {
        // Only opens the audio sub-panel; the toggles below do the switching.
        AudioSettingPanel.SetActive(true);
    }

    /// <summary>
    /// 音乐设置
    /// </summary>
    public void BGMSetting()
    {
        // The three audio toggles work the same way: each flips its AppSetting flag, swaps its
        // icons, saves the new value under its own PlayerPrefs key and enables or disables the
        // matching AudioSource. init reads the same flags, so icons and sound stay in step.
        if (AppSetting.AUDIO_IS_OPEN == 0)
        {
            CloseMusic.gameObject.SetActive(false);
            OpenMusic.gameObject.SetActive(true);
            AppSetting.AUDIO_IS_OPEN = 1;
            PlayerPrefs.SetInt("canAudio", 1);
            UM.bgAudioSource.enabled = true;
        }
        else
        {
            CloseMusic.gameObject.SetActive(true);
            OpenMusic.gameObject.SetActive(false);
            AppSetting.AUDIO_IS_OPEN = 0;
            PlayerPrefs.SetInt("canAudio", 0);
            UM.bgAudioSource.enabled = false;
        }
    }
    /// <summary>
    /// 音效设置
    /// </summary>
    public void EffectSoundSetting()
    {
        if (AppSetting.Effect_AUDIO_IS_OPEN == 0)
        {
            OpenEffectAudio.gameObject.SetActive(true);
            CloseEffectAudio.gameObject.SetActive(false);
            AppSetting.Effect_AUDIO_IS_OPEN = 1;
            PlayerPrefs.SetInt("canEffectAudio", 1);
            UM.audioSource.enabled = true;
        }
        else
        {
            OpenEffectAudio.gameObject.SetActive(false);
            CloseEffectAudio.gameObject.SetActive(true);
            AppSetting.Effect_AUDIO_IS_OPEN = 0;
            PlayerPrefs.SetInt("canEffectAudio", 0);
            UM.audioSource.enabled = false;
        }
    }
    /// <summary>
    /// 语音设置
    /// </summary>
    public void VoiceSetting()
    {
        if (AppSetting.Voice_AUDIO_IS_OPEN == 0)
        {
            OpenVoiceAudio.gameObject.SetActive(true);
            CloseVoiceAudio.gameObject.SetActive(false);
            AppSetting.Voice_AUDIO_IS_OPEN = 1;
            PlayerPrefs.SetInt("canVoiceAudio", 1);
            // Voice playback uses the newPlayerGuide audio source, not UM's own sources.
            UM.newPlayerGuide.audioSource.enabled = true;
        }
        else
        {
            OpenVoiceAudio.gameObject.SetActive(false);
            CloseVoiceAudio.gameObject.SetActive(true);
            AppSetting.Voice_AUDIO_IS_OPEN = 0;
            PlayerPrefs.SetInt("canVoiceAudio", 0);
            UM.newPlayerGuide.audioSource.enabled = false;
        }
    }
    public void exchangeCdKey()
    {
        // Accepts trimmed codes of 2 to 49 characters. A 1-character or 50-character code is
        // rejected before any request is sent.
        if (cdInputTxt.text.Trim().Length < 2 || cdInputTxt.text.Trim().Length >= 50)
        {
            UM.messageRect.showMessage("请输入正确的礼包码");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        // The code and the main server IP are both encrypted with AppGlobal.MMKey before posting.
        form.AddField("cdKey", JHCodeUtil.Encrypt(cdInputTxt.text.Trim(), AppGlobal.MMKey));
        form.AddField("mainIp",JHCodeUtil.Encrypt(AppGlobal.MAIN_SERVER_IP, AppGlobal.MMKey));
        hu.resultHandler += exchangeCdKey_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.exchangeCdKey, form);
    }

    void exchangeCdKey_resultHandler(WWW www, JsonData jd)
    {
        // The loading overlay opened in exchangeCdKey is closed first, so it closes on every path
        // below.
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // Any state other than "1" shows the server's message and keeps the input, so the user can
        // correct the code.
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // On success the rewarded items in "wps" are shown, and the field is cleared so the same
        // code is not resent.
        AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
        cdInputTxt.text = string.Empty;
    }

    public void loginOut()
    {
        // loginOutOk is passed as the confirm callback, so the SDK logout runs only after the user
        // confirms.
        AppGlobal.UM.dialogisOK.openDialog("确定注销账/切换号?", "确定", "放弃", this.loginOutOk);
    }

    void loginOutOk()
    {
        JhSDKUtils.loginOut();
    }
}
