/*
 * Plays a queued dialogue one line at a time. startTk stores the lines and the end callback, then
 * shows the first line. Each nextTk call shows the next line on the left or right panel and starts
 * that side's breathing tween and voice clip. A 0.2 second lock after each call ignores rapid
 * repeats, and once the list runs out the object hides, the callback runs and both tweens pause.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class Talk : MonoBehaviour
{
    List<TalkContentModel> talks;
    /// <summary>
    /// Index of the next line to show; at talks.Count, the next call ends the dialogue.
    /// </summary>
    int tkIndex;
    public delegate void mHandle();
    public event mHandle tkOver;
    public TalkModel leftModel;
    public TalkModel rightModel;

    public UIUtilManager UM;

    Tween leftTween;
    Tween rightTween;
    bool canNext = true;//是否下一句

    void Awake()
    {
        // An endless yoyo between the current Y scale and 1.02, created once and paused so that
        // nextTk only resumes it.
        leftTween = leftModel.imgModel.transform.DOScaleY(1.02f, 1).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        leftTween.Pause();

        rightTween = rightModel.imgModel.transform.DOScaleY(1.02f, 0.9f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        rightTween.Pause();
    }

    public void startTk(List<TalkContentModel> tk, mHandle tag = null)
    {
        // Resetting the lock lets the first line show even if a previous dialogue ended less than
        // 0.2 seconds ago.
        canNext = true;
        if (tk == null)
        {
            tag();
            return;
        }
        gameObject.SetActive(true);

        leftModel.gameObject.SetActive(false);
        rightModel.gameObject.SetActive(false);

        // Replaces any earlier end callback rather than adding to it.
        tkOver = null;
        tkOver = tag;
        tkIndex = 0;
        talks = tk;
        nextTk();
    }

    public void nextTk()
    {
        if (!canNext) {
            return;
        }

        VoiceManager.Instance.StopVoice();

        canNext = false;//当前回合是否结束
        float tkTime = 0.2f;//对话框打开的时间
        // setNextTrue reopens the lock after 0.2 seconds; calls made in between return at once.
        Invoke("setNextTrue", tkTime);
        if (tkIndex >= talks.Count)
        {
            gameObject.SetActive(false);
            if (tkOver != null)
            {
                // The object is already hidden when the callback runs.
                tkOver();
            }

            leftTween.Pause();
            rightTween.Pause();
            return;
        }
        TalkContentModel tkm = talks[tkIndex];
        if (tkm.isLeft)
        {
            leftModel.gameObject.SetActive(true);
            rightModel.gameObject.SetActive(false);
            // Only left-side lines fall back to the player's head id when none is given, and that
            // fallback is written back into the line.
            if (tkm.headId == null)
            {
                tkm.headId = UM.HeadId;
            }
            leftModel.imgModel.overrideSprite = JhUtils.getMonseterModel(tkm.headId);
            leftModel.imgModel.SetNativeSize();
            leftTween.Play();

            leftModel.content.text = tkm.content;
            leftModel.nickName.text = tkm.nickName;
        }
        else
        {
            leftModel.gameObject.SetActive(false);
            rightModel.gameObject.SetActive(true);
            rightModel.imgModel.overrideSprite = JhUtils.getMonseterModel(tkm.headId);
            rightModel.imgModel.SetNativeSize();
            rightTween.Play();

            rightModel.content.text = tkm.content;
            rightModel.nickName.text = tkm.nickName;
        }

        VoiceManager.Instance.ShowVoice(tkm.Dubbing);
        // Advanced after the line is displayed, so the next call shows the following line.
        tkIndex++;
    }

    private void setNextTrue() {
        canNext = true;
    }
}

/// <summary>
/// One dialogue line: speaker name, text, portrait id, side and voice clip key.
/// </summary>
public class TalkContentModel
{
    public string headId;
    public string nickName;
    public string content;
    public bool isLeft;
    public string Dubbing;
}
