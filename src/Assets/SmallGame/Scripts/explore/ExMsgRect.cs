/*
 * Shows one message for 1.5 seconds and runs its optional callback when it hides. When a newer
 * message replaces it, the old callback runs at once instead, so a replaced message still gets its
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 探索模式的提示条
/// </summary>
public class ExMsgRect : MonoBehaviour
{
    public Text msg;
    private Action callBack;

    private void Awake()
    {
        if (string.IsNullOrEmpty(msg.text))
        {
            gameObject.SetActive(false);
        }
    }

    public void showMessage(string message, Action act = null)
    {
        CancelInvoke("hideMessage");
        doCallBack();
        callBack = act;
        msg.text = message;
        gameObject.SetActive(true);
        Invoke("hideMessage", 1.5f);
    }

    private void hideMessage()
    {
        gameObject.SetActive(false);
        doCallBack();
    }

    private void doCallBack()
    {
        Action act = callBack;
        // Cleared before the call, so a callback that shows a new message is not run a second
        // time.
        callBack = null;
        if (act != null)
        {
            act();
        }
    }
}
