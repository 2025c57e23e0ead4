/*
 * A single-use dialog: Awake caches its children, wires the close button and turns map touches
 * off, and each show method fills in the message, an optional item image and the buttons. Every
 * button press, the close button included, goes through closeLayer, which turns map touches back
 * on and destroys the whole object, so each dialog needs a new instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 探索模式的对话框(dialog/dialogOkLayer):确认/取消、道具使用、多项选择
/// </summary>
public class EXDialogLayer : MonoBehaviour
{
    private Text msg;
    private Image propImage;
    private Transform buttonGroup;
    private Button btn1;
    private Button btn2;
    private Button closeBt;

    private void Awake()
    {
        msg = transform.Find("msg").GetComponent<Text>();
        propImage = transform.Find("propImage").GetComponent<Image>();
        buttonGroup = transform.Find("ButtonGroup");
        btn1 = buttonGroup.Find("btn1").GetComponent<Button>();
        btn2 = buttonGroup.Find("btn2").GetComponent<Button>();
        closeBt = transform.Find("closeBt").GetComponent<Button>();
        closeBt.onClick.RemoveAllListeners();
        closeBt.onClick.AddListener(closeLayer);
        if (Explore.Instance != null && Explore.Instance.mapInfo != null)
        {
            Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        }
    }

    public void showDialogYesOrNo(string text, Action yes, Action no, string yesWord, string noWord, string wpid)
    {
        setMsg(text, wpid);
        bindBt(btn1, yesWord, yes);
        bindBt(btn2, noWord, no);
        // The close button is hidden, so a yes/no dialog can only end through one of its two
        // buttons.
        closeBt.gameObject.SetActive(false);
    }

    /// <summary>
    /// 道具说明:使用(有方向的道具先选方向)、丢弃
    /// </summary>
    public void showDialog(string des, Action<int> act, Action sure2, Action tip, string wpid)
    {
        setMsg(des, wpid);
        // With a direction callback, use hands it and the item id to Explore.Instance.showAtkFw;
        // without one, sure2 runs; with neither, the press only closes the dialog.
        bindBt(btn1, "使用", delegate ()
        {
            if (act != null)
            {
                Explore.Instance.showAtkFw(act, wpid);
            }
            else if (sure2 != null)
            {
                sure2();
            }
        });
        bindBt(btn2, "丢弃", tip);
        closeBt.gameObject.SetActive(true);
    }

    public void showManyChoice(string text, List<Action> actions, List<string> words, bool canClose)
    {
        setMsg(text, "0");
        btn2.gameObject.SetActive(false);
        for (int i = 0; i < actions.Count; i++)
        {
            // The first choice reuses btn1, and each further choice is a clone of it under
            // ButtonGroup named btn2, btn3 and so on; words must hold at least as many entries as
            // actions.
            Button bt = i == 0 ? btn1 : Instantiate(btn1, buttonGroup, false);
            bt.name = "btn" + (i + 1);
            bindBt(bt, words[i], actions[i]);
        }
        closeBt.gameObject.SetActive(canClose);
    }

    private void setMsg(string text, string wpid)
    {
        msg.text = text;
        // A null, empty or "0" item id hides the image, so showManyChoice never shows one.
        bool showProp = !string.IsNullOrEmpty(wpid) && wpid != "0";
        propImage.gameObject.SetActive(showProp);
        if (showProp)
        {
            propImage.overrideSprite = Resources.Load<Sprite>("propImage/" + wpid);
        }
    }

    private void bindBt(Button bt, string word, Action act)
    {
        bt.gameObject.SetActive(true);
        bt.transform.Find("Text").GetComponent<Text>().text = word;
        bt.onClick.RemoveAllListeners();
        bt.onClick.AddListener(delegate ()
        {
            // closeLayer runs before the action, so touches are reopened first and an action that
            // closes them again stays in effect; Destroy only takes effect at frame end, so the
            // action still runs.
            closeLayer();
            if (act != null)
            {
                act();
            }
        });
    }

    public void closeLayer()
    {
        if (Explore.Instance != null && Explore.Instance.mapInfo != null)
        {
            Explore.Instance.mapInfo.getExtouchLayer.openTouch();
        }
        Destroy(gameObject);
    }
}
