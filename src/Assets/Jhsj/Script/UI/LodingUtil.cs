/*
 * Loading overlay: the background shows at once, the animation only after 0.5 s, so short waits
 * never show it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class LodingUtil : MonoBehaviour
{
    Coroutine c;
    public GameObject ldBg;
    public GameObject ldAn;
    public void showLoding()
    {
        ldBg.SetActive(true);
        if (c != null)
        {
            // Stopping the pending coroutine keeps a repeated call from stacking delayed shows.
            AppGlobal.UM.StopCoroutine(c);
        }
        c = AppGlobal.UM.StartCoroutine(DelayShow());
    }
    public void closeLoding()
    {
        ldBg.SetActive(false);
        // Stops a pending delayed show so the animation can't appear after closing.
        if (c != null)
        {
            AppGlobal.UM.StopCoroutine(c);
        }
        ldAn.SetActive(false);
    }
    IEnumerator DelayShow()
    {

        yield return new WaitForSeconds(0.5f);
        ldAn.SetActive(true);
    }
    
}
