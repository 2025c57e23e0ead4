/*
 * Hides a panel, either at once or after its Animator's close trigger with a 0.2 s wait; closeGM
 * also plays the close sound.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
public class CloseGameObject : MonoBehaviour {
    public UIUtilManager UM;
   
    IEnumerator WaitAndPrint(float waitTime,GameObject gm)
    {
        yield return new WaitForSeconds(waitTime);
        gm.SetActive(false);
    }

    public void closeGmNotAnim(GameObject gm)
    {

        gm.SetActive(false);
    }
    public void closeGmDotAudio(GameObject gm)
    {
        
        Animator anim = gm.GetComponent<Animator>();
        if (anim != null)
        {
            Debug.Log("11");
            anim.SetTrigger("close");
            // The delayed hide runs as a coroutine on UM, so it keeps running even if this
            // component's own object is inactive.
            UM.StartCoroutine(WaitAndPrint(0.2f, gm));
        }else
        {
            gm.SetActive(false);
        }
    }

    public void closeGM(GameObject gm)
    {
        UM.playAudio(UM.audioManager.b_CLOSE, false);
        Animator anim = gm.GetComponent<Animator>();
        if (anim != null)
        {
            anim.SetTrigger("close");
            UM.StartCoroutine(WaitAndPrint(0.2f, gm));
        }
        else
        {
            gm.SetActive(false);
        }
    }

}//
