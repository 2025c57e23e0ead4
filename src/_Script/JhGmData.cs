/*
 * Forwards requests to show or close a given window object to the shared UI manager on AppGlobal.
 */
using UnityEngine;

public class JhGmData : MonoBehaviour {

    /// <summary>
    ///  精灵验约中关闭 活动窗口
    /// </summary>
    /// <param name="gm"></param>
    public void closeGm(GameObject gm)
    {

        AppGlobal.UM.closeGmScritp.closeGM(gm);

    }

    public void showGm(GameObject gm)
    {

        AppGlobal.UM.showGmScritp.showGM(gm);  
    }
}
