/*
 * End-of-run result panel. Its background slides in each time it is enabled, and it then shows
 * either a success list of rewards or a failure layout with a second button. showWps clears the
 * old rows, registers each reward through JHDataTools.addUserWuPin and creates a RewardItem whose
 * click opens that item's details. ShowBoxTips reports the collected boxes as a fraction on a
 * slider and as text.
 */
using DG.Tweening;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettleMent : MonoBehaviour
{
    public Transform parent;

    public RewardItem rewardItem;

    public Text hasBox;

    public Slider boxSlider;

    public Animator bgAnim;

    public RectTransform exitBtn;
    public RectTransform loadLastBtn;

    private void OnEnable()
    {
        // Bg is reset above the view and tweened down over 0.5 s, so the entrance plays on every
        // activation.
        base.transform.Find("Bg").localPosition = new Vector3(0f, 700f, 0f);
        base.transform.Find("Bg").DOLocalMoveY(-43f, 0.5f, false).SetEase(Ease.InOutBack);
    }

    public void showWps(JsonData wpDatas)
    {
        base.gameObject.SetActive(true);
        base.transform.Find("Bg/PanelName/Name").GetComponent<Text>().text = "完成";
        exitBtn.anchoredPosition = new Vector2(0f, exitBtn.anchoredPosition.y);
        loadLastBtn.gameObject.SetActive(false);
        foreach (Transform child in this.parent)
        {
            // Unity defers Destroy to the end of the frame, so old rows still exist during this
            // loop but are gone before the panel is drawn.
            UnityEngine.Object.Destroy(child.gameObject);
        }
        for (int i = 0; i < wpDatas.Count; i++)
        {
            string usWpId = wpDatas[i]["id"].ToString();
            // The count displayed comes from the return value of addUserWuPin, not from a field of
            // the reward data.
            int count = JHDataTools.addUserWuPin(wpDatas[i]);
            RewardItem item = UnityEngine.Object.Instantiate<RewardItem>(this.rewardItem, this.parent, false);
            string wpId = wpDatas[i]["wupinId"].ToString();
            item.wpImage.overrideSprite = JhUtils.getWuPiIcon(wpId, false);
            item.wpName.text = wpDatas[i]["name"].ToString();
            item.count.text = count.ToString();
            // usWpId is declared inside the loop, so each listener keeps its own row's id.
            item.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                AppGlobal.UM.zhuangBeiDes.openRealZbInfo(usWpId);
            });
        }
    }

    public void ShowBoxTips(int titleBoxNum, int getBoxNum)
    {
        // A zero or negative total shows a full bar instead of dividing; for example, 3 of 4 gives
        // 0.75 and the text 3/4.
        if (titleBoxNum <= 0)
        {
            this.boxSlider.value = 1f;
        }
        else
        {
            this.boxSlider.value = (float)getBoxNum / (float)titleBoxNum;
        }
        this.hasBox.text = string.Concat(new object[]
        {
            getBoxNum,
            "/",
            titleBoxNum
        });
    }

    public void showFail()
    {
        base.gameObject.SetActive(true);
        base.transform.Find("Bg/PanelName/Name").GetComponent<Text>().text = "失败";
        // On failure the exit button moves left to make room for the second button on the right.
        exitBtn.anchoredPosition = new Vector2(-185f, exitBtn.anchoredPosition.y);
        loadLastBtn.gameObject.SetActive(true);
        loadLastBtn.anchoredPosition = new Vector2(185f, exitBtn.anchoredPosition.y);
    }
}
