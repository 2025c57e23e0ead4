/*
 * Shared UI hub for the scene: Awake registers it as AppGlobal.UM, restores the three audio
 * switches from PlayerPrefs and calls JS.init, and other scripts then reach it through that
 * global. It plays music, effect and click sounds, keeps top-bar values such as diamonds, head
 * icon, fight value and stamina in step with their widgets, and opens or closes objects with
 * optional sound, animation and the animPingBi overlay. It also spawns prefab copies under a
 * parent given earlier to setParent, destroys them after a delay, and adds or removes one tips
 * copy under a given parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIUtilManager : MonoBehaviour
{
    public CanMonsterInfo canMonsterInfo;
    public DiamondExchangeUICtrl diamondExchangeUICtrl;
    public WPJiangLi wuPinJLDig;
    public JhSetting JS;
    public ChengJiuDg chengJiuDg;
    public ShowGameObject showGmScritp;
    public CloseGameObject closeGmScritp;
    public DialogisOK dialogisOK;
    public PKControl PC;
    public Talk TK;
    public SeeUserInfo SUI;
    public BaoXiang baoXiang;
    public GameObject newChengJiuImg;
    public NewPlayerGuide newPlayerGuide;
    public ZhuangBeiDes zhuangBeiDes;
    public ChatGetMessage CGM;
    public Transform newPlayerView;
    public RectTransform selectTf;//聊天select界面
    public AudioSource audioSource;
    public AudioSource bgAudioSource;
    public AudioManager audioManager;
    public LodingUtil loding;
    public MessageRect messageRect;
    public Text zuanShi, nickName, jinBi, level;
    public Image headImg;
    public System.Collections.Generic.List<string> pkEftList = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.Dictionary<string, Texture> openActivitiesImageDic = new System.Collections.Generic.Dictionary<string, Texture>();
    public string blId = "0";
    [HideInInspector]
    public string headIdColor = "0";
    private string headId = "0";
    public string mingWang = "0", jinState = "0|";
    private string tiLi = "0";
    public string maxTiLi = "0";
    private string canFignt = "0";
    public GameObject pingBi, animPingBi;
    public Sprite defaultSkIcon;
    public string maxShangZhen;
    public Text canFigntTxt;
    [HideInInspector]
    public int chongzhiRMB;//提交订单传的
    [HideInInspector]
    public int vipLevel;
    public Image ShowVIPNum1, ShowVIPNum2;
    public string _selfChenHao = string.Empty;
    #region 实例化副本UI
    /// <summary>
    /// This stays null until setParent is called, and while it is null instenceGm puts copies at
    /// the scene root.
    /// </summary>
    private Transform parentGgInsence;
    [HideInInspector]
    public int maoxianLevel = 1;
    public Transform tipsHas;
    #endregion
    void Awake()
    {
        Application.targetFrameRate = 30;

        #region 积分方法封装
        UserInfoJH.addSkillCanShu();
        UserInfoJH.restart();
        #endregion
        // It is assigned before the audio checks and JS.init, so code run from JS.init can already
        // reach this instance through AppGlobal.UM.
        AppGlobal.UM = this;
        // A saved key overrides the AppSetting value, and a value of 0 disables the matching
        // AudioSource, which the play methods below check before playing.
        if (PlayerPrefs.HasKey("canAudio"))
        {
            AppSetting.AUDIO_IS_OPEN = PlayerPrefs.GetInt("canAudio");
        }
        if (AppSetting.AUDIO_IS_OPEN == 0)
        {
            bgAudioSource.enabled = false;
        }
        if (PlayerPrefs.HasKey("canEffectAudio"))
        {
            AppSetting.Effect_AUDIO_IS_OPEN = PlayerPrefs.GetInt("canEffectAudio");
        }
        if (AppSetting.Effect_AUDIO_IS_OPEN == 0)
        {
            audioSource.enabled = false;
        }
        if (PlayerPrefs.HasKey("canVoiceAudio"))
        {
            AppSetting.Voice_AUDIO_IS_OPEN = PlayerPrefs.GetInt("canVoiceAudio");
        }
        if (AppSetting.Voice_AUDIO_IS_OPEN == 0)
        {
            // The voice switch mutes the guide's own source, not the two sources held here.
            newPlayerGuide.audioSource.enabled = false;
        }
        JS.init();
    }
    //本地数据用完扣去Text上的就好
    public void reduceZuan(int reduceN)
    {
        // The diamond Text is the only copy of the count here: "120" with reduceN 30 becomes "90",
        // and text that is not an integer makes int.Parse throw.
        AppGlobal.UM.zuanShi.text = (int.Parse(AppGlobal.UM.zuanShi.text) - reduceN) + "";
    }

    public void playBackMusic(AudioClip bgMusic,float volume=0.5f)
    {
        // The clip is stored before the enabled check, so a muted source still holds the latest
        // music.
        bgAudioSource.clip = bgMusic;
        if (!bgAudioSource.enabled)
        {
            return;
        }
        // Stop then Play restarts from the beginning even when the same clip is already playing.
        bgAudioSource.Stop();
        bgAudioSource.Play();
        bgAudioSource.volume = volume;
    }
    public void playAudio(AudioClip ap,bool isStop=false)
    {
        if (!audioSource.enabled)
        {
            return;
        }
        if (isStop)
        {
            audioSource.Stop();
        }
        // PlayOneShot layers over sounds already playing unless isStop cut them first.
        audioSource.PlayOneShot(ap);
    }

    public void playBtClickAudio(string type="click")
    {
        // Any type other than "hint" or "ding" keeps the open sound.
        AudioClip ap = audioManager.b_OPEN;
        if (type == "hint")
        {
            ap = audioManager.b_Hint;
        }
        if (type == "ding")
        {
            ap = audioManager.b_ding;
        }
        playAudio(ap);
    }
    public string HeadId
    {
        get { return headId; }
        set
        {
            this.headId = value;
            // The icon is always replaced and then headIdColor decides the material, so set
            // headIdColor before HeadId for the colour to apply; "0" clears any material.
            this.headImg.overrideSprite = JhUtils.getMonseterIcon(this.headId);
            if (headIdColor != "0")
            {
                JhDataInfo.setByColor(headIdColor, headImg);
            }
            else
            {
                this.headImg.material = null;
            }
            
        }
    }
    public string CanFignt
    {
        get { return canFignt; }
        set
        {
            this.canFignt = value;
            this.canFigntTxt.text = ":  " + canFignt;
        }
    }
    public string TiLi
    {
        get { return tiLi; }
        set
        {
            this.tiLi = value;
            // The event is raised after the value is stored, so handlers read the new TiLi, and it
            // fires even when the value is unchanged.
            if (updateTiLiEvt != null)
            {
                updateTiLiEvt();
            }
        }
    }

    public event Action updateTiLiEvt;

    public void PlayAnim(Animator anim)
    {
        anim.SetTrigger("Pressed");
    }
    public void exitGm()
    {
        JhSDKUtils.exit();
    }
    #region 设置gameObject的方法
    public void setActiveForAnim(GameObject gm, bool b = true, float delay = 0, bool isAudio = true, bool animPingBi = true )
    {
        // The change happens in a coroutine after the delay, not during this call.
        StartCoroutine(WaitAndPrint(delay, gm, b, isAudio, animPingBi));
    }
    void closePb()
    {
        animPingBi.SetActive(false);
    }
    IEnumerator WaitAndPrint(float waitTime, GameObject gm, bool b, bool isAudio ,bool pinbi)
    {
        yield return new WaitForSeconds(waitTime);
        if (pinbi)
        {
            animPingBi.SetActive(true);
        }
        // This is scheduled even when pinbi is false, so 0.15 s later animPingBi is hidden whoever
        // showed it; Invoke finds closePb by name.
        Invoke("closePb", 0.15f);
        Animator anim = gm.GetComponent<Animator>();
        if (anim != null)
        {
            if (b)
            {
                gm.SetActive(true);
                if (isAudio)
                {
                    playAudio(audioManager.b_OPEN);
                }
                anim.SetTrigger("open");
            }
            else
            {
                // Closing an object that is already inactive does nothing, not even the close
                // sound.
                if (gm.activeSelf)
                {
                    if (isAudio)
                    {
                        playAudio(audioManager.b_CLOSE);
                    }
                    anim.SetTrigger("close");
                    // It waits for the close animation before deactivating, since an inactive
                    // object stops animating.
                    yield return new WaitForSeconds(0.2f);
                    gm.SetActive(false);
                }
            }
        }
        else
        {
            if (isAudio)
            {
                if (b)
                {
                    playAudio(audioManager.b_OPEN);
                }
                else
                {
                    playAudio(audioManager.b_CLOSE);
                }
            }
            // Without an Animator the object switches at once after the sound.
            gm.SetActive(b);
        }
    }
    #endregion

    #region 实例化副本UI
    //设置parent
    public void setParent(Transform pt)
    {
        parentGgInsence = pt;
    }
    //实例化gameobj
    public void instenceGm(string path)
    {
        // The path is relative to a Resources folder, and if nothing loads there, Instantiate
        // receives null and throws.
        GameObject GM=Instantiate(Resources.Load<GameObject>(path));
        GM.transform.SetParent(parentGgInsence, false);
    }
    //销毁gm
    public void destroyGm(GameObject gm)
    {
        // pingBi stays shown for the 0.5 s until the object is destroyed.
        pingBi.SetActive(true);
        AppGlobal.UM.closeGmScritp.closeGM(gm);
        StartCoroutine(dojhDestroy(gm));
    }
    IEnumerator dojhDestroy(GameObject gm)
    {
        yield return new WaitForSeconds(0.5f);
        Destroy(gm);
        Resources.UnloadUnusedAssets();//释放未使用的资源
        System.GC.Collect();//垃圾回收
        pingBi.SetActive(false);
    }
    #endregion
    IEnumerator waitDo(UnityEngine.Events.UnityAction evt, float t)
    {
        yield return new WaitForSeconds(t);
        evt();
    }

    /// <summary>
    /// 显示提示
    /// </summary>
    /// <param name="parent">挂载的父对象</param>
    /// <param name="pac">卡片产生本地位置</param>
    /// <param name="scale">卡片产生的放大倍数</param>
    public void ShowTipsHas(Transform parent, Vector3 pac, Vector3 scale) {
        // Find checks direct children by name, and Instantiate names the copy after tipsHas plus
        // "(Clone)", so this keeps at most one copy per parent only while tipsHas is named
        // "tipsHas".
        if (parent.Find("tipsHas(Clone)") == null)
        {
            Transform tips = GameObject.Instantiate(tipsHas) as Transform;
            tips.SetParent(parent, false);
            tips.localPosition = pac;
            tips.localScale = scale;
        }
    }
    /// <summary>
    /// 取消提示
    /// </summary>
    /// <param name="parent">取消提示的父对象</param>
    public void DestoryTipsHas(Transform parent) {
        if (parent.Find("tipsHas(Clone)") != null)
        {
            Destroy(parent.Find("tipsHas(Clone)").gameObject);
        }
    }
}
