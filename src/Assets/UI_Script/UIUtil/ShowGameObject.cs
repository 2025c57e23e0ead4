/*
 * Activates objects for UI callers, either plainly or with the click sound, an "open" trigger, and
 * UM.animPingBi shown for 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowGameObject : MonoBehaviour {

    public UIUtilManager UM;

    public void ShowGmNotAnim(GameObject gm)
    {
        gm.SetActive(true);
    }

    public void showGM(GameObject gm)
    {
        UM.playBtClickAudio();
        gm.SetActive(true);
        Animator anim = gm.GetComponent<Animator>();
        if (anim != null)
        {
            anim.SetTrigger("open");
        }
        UM.animPingBi.SetActive(true);
        // Invoke finds closePb by its name, so renaming that method means animPingBi is never
        // hidden.
        Invoke("closePb", 0.2f);
    }

    void closePb()
    {
        UM.animPingBi.SetActive(false);
    }
}
