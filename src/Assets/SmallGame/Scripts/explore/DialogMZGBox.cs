/*
 * Shows a list of talk lines one at a time over the speaker's transform while map touches are off.
 * startTk stores the lines, the end callback and the two transforms, then shows the first line.
 * Each nextTk call shows the next line; the call after the last line hides the box, turns map
 * touches back on and runs the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 探索地图上的对话框:逐句显示在说话者头上,点击下一句
/// </summary>
public class DialogMZGBox : MonoBehaviour
{
    public RectTransform box;
    public Text nickName;
    public Text content;

    private List<TalkContentModel> talks;
    private int tkIndex;
    private Action tkOver;
    private Transform leftTf;
    private Transform rightTf;
    private bool canNext = true;

    private void Awake()
    {
        // startTk may activate an inactive box, and Awake then runs after talks is already set;
        // this check keeps that box visible and hides it only when no dialog is in progress.
        if (talks == null)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 开始对话,left为玩家一方(isLeft),right为对方
    /// </summary>
    public void startTk(List<TalkContentModel> tk, Action tag, Transform left, Transform right)
    {
        // With no lines the callback runs at once, and map touches are never turned off.
        if (tk == null || tk.Count == 0)
        {
            if (tag != null)
            {
                tag();
            }
            return;
        }
        talks = tk;
        tkOver = tag;
        leftTf = left;
        rightTf = right;
        tkIndex = 0;
        canNext = true;
        gameObject.SetActive(true);
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        nextTk();
    }

    public void nextTk()
    {
        if (!canNext || talks == null)
        {
            return;
        }
        canNext = false;
        // Further taps are ignored for 0.2 s, so a single tap cannot skip a line; startTk resets
        // this so a new dialog opens at once.
        Invoke("setNextTrue", 0.2f);
        if (tkIndex >= talks.Count)
        {
            talks = null;
            gameObject.SetActive(false);
            Explore.Instance.mapInfo.getExtouchLayer.openTouch();
            // The callback is taken out before it runs, so a callback that starts a new dialog
            // keeps the new callback it sets.
            Action over = tkOver;
            tkOver = null;
            if (over != null)
            {
                over();
            }
            return;
        }
        TalkContentModel tkm = talks[tkIndex];
        nickName.text = tkm.nickName ?? string.Empty;
        content.text = tkm.content;
        Transform speaker = tkm.isLeft ? leftTf : rightTf;
        if (speaker != null && Camera.main != null)
        {
            // The speaker's world point goes through the map camera to screen space and back
            // through Camera.main to place the box.
            Vector3 screenPos = Explore.Instance.mapInfo.mapsCamera.WorldToScreenPoint(speaker.position);
            box.position = Camera.main.ScreenToWorldPoint(screenPos);
        }
        else
        {
            box.anchoredPosition = Vector2.zero;
        }
        tkIndex++;
    }

    private void setNextTrue()
    {
        canNext = true;
    }
}
