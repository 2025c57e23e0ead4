/*
 * Passes the message string it receives to the shared message panel for display.
 */
using UnityEngine;
//主要处理安卓回调操作
public class JHAndroidCallBack : MonoBehaviour
{

    public void showMeg(string msg)
    {
        AppGlobal.UM.messageRect.showMessage(msg);
    }

}
