/*
 * Drives the server-select screen. Start plays login music, removes the window background and
 * shows the notice dialog with the static notices; init, called later, fills the server list from
 * the static serversJd and activates the login object.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class LoginInit : MonoBehaviour
{
    /// <summary>
    /// Static, so both must be filled elsewhere before Start and init read them.
    /// </summary>
    public static JsonData serversJd;
    public static JsonData notices;
    public AudioClip loadingAudioDown;
    public AudioClip loadingAudioUp;
    public SelectServer serverRect;
    public GameObject loginGm;
	// Use this for initialization
	void Start ()
	{
		AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_login, 0.6f);
        Destroy(GameObject.Find("Window/bg"));
	    showGG();
	}
    public void init()
    {
        serverRect.initServer(serversJd, loadingAudioUp);
        loginGm.SetActive(true);
    }

    /// <summary>
    /// Plays the up clip when isUp is true, otherwise the down clip.
    /// </summary>
    public void playLodingAudio(bool isUp)
    {
        AudioClip ac = loadingAudioDown;
        if (isUp)
        {
            ac = loadingAudioUp;
        }
        AppGlobal.UM.playAudio(ac, false);
    }


    public void showGG()
    {
        GongGao  gg = Instantiate(Resources.Load<GongGao>("dialog/GongGao"));
        gg.transform.SetParent(transform, false);
        gg.initNotice(notices, this);
    }

}
