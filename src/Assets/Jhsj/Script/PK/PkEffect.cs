/*
 * Plays a sound effect after a delay, using a name list on UM to suppress the same clip name for
 * 0.1 seconds after it starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class PkEffect : MonoBehaviour
{
    public AudioClip ac;
    public float wait;
    private UIUtilManager UM;
    void Start()
    {
        UM = GameObject.Find("MainCameraUM").GetComponent<UIUtilManager>();
    }
    /// <summary>
    /// 显示音效
    /// </summary>
    /// <returns></returns>
    public IEnumerator showAudio()
    {
        yield return new WaitForSeconds(wait);
        // A clip whose name is already listed is skipped; removeAudio clears the name 0.1 s later.
        if (UM.pkEftList.Contains(ac.name))
        {
        }
        else
        {
            UM.pkEftList.Add(ac.name);
            Invoke("removeAudio", 0.1f);
            UM.playAudio(ac, false);
        }




    }
    private void removeAudio()
    {
        UM.pkEftList.Remove(ac.name);
    }

}
