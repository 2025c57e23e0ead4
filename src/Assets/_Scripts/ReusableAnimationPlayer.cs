/*
 * Slides a side panel in from the left or right with DOTween and shows a close button that slides
 * it back. RT remembers the last opened panel and is shared by the close and bobbing methods, so
 * OnPlayAnimClick must run before any of them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AnimationPlayer : MonoBehaviour
{
    public RectTransform leftRT;
    public RectTransform rightRT;

    public Button closeBtn;
    private RectTransform RT;
    public bool isLeftOrRightArrows = true;
    public bool isTopOrBellowArrows = true;
    public float timer = 0.3f;

    void Start()
    {
    }

    /// <summary>
    /// false picks leftRT and moves it to x -520; true picks rightRT and moves it to 520. Each
    /// opening replaces the close button's listeners, so only the current panel's close tween
    /// fires.
    /// </summary>
    public void OnPlayAnimClick(bool isLeftOrRightPanel)
    {
        if (!isLeftOrRightPanel)
            {
                RT = leftRT;
                RT.DOAnchorPosX(-520, timer).SetEase(Ease.InSine).OnStart(() =>
                {
                    closeBtn.gameObject.SetActive(true);
                    closeBtn.onClick.RemoveAllListeners();
                    closeBtn.onClick.AddListener(() =>
                    {
                        // Moves the panel to -845 and hides the button as the tween starts; the
                        // right side mirrors this at 845.
                        RT.DOAnchorPosX(-845, timer).SetEase(Ease.Linear).OnStart(() => { closeBtn.gameObject.SetActive(false); }).SetAutoKill();
                    });
                }).SetAutoKill();
            }
            else
            {
                RT = rightRT;
                RT.DOAnchorPosX(520, timer).SetEase(Ease.InSine).OnStart(() =>
                {
                    closeBtn.gameObject.SetActive(true);
                    closeBtn.onClick.RemoveAllListeners();
                    closeBtn.onClick.AddListener(() =>
                    {
                        RT.DOAnchorPosX(845, timer).SetEase(Ease.Linear).OnStart(() => { closeBtn.gameObject.SetActive(false); }).SetAutoKill();
                    });
                }).SetAutoKill();
            }
        
    }

    public void closeAnimClick()
    {
        // Nothing has been opened yet, so there is no panel to close.
        if(RT == null) return;
        if (RT == leftRT)
        {
            RT.DOAnchorPosX(-845, timer).SetEase(Ease.Linear).OnStart(() => { closeBtn.gameObject.SetActive(false); }).SetAutoKill();
        }
        else
        {
            RT.DOAnchorPosX(845, timer).SetEase(Ease.Linear).OnStart(() => { closeBtn.gameObject.SetActive(false); }).SetAutoKill();
        }
    }


    /// <summary>
    /// Loops forever with Yoyo, moving RT 2 units and back. For example, starting from x 520 with
    /// the flag true, it moves between 520 and 518.
    /// </summary>
    public void LeftOrRightMoveTween()
    {
        if (isLeftOrRightArrows)
        {
            float posx = -2;
            RT.DOAnchorPosX(RT.anchoredPosition.x + posx, timer).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            return;
        }

        float xr = 2f;

        RT.DOAnchorPosX(RT.anchoredPosition.x + xr, timer).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// Same as LeftOrRightMoveTween but on y: true moves up 2, false moves down 2.
    /// </summary>
    public void TopOrBellowMoveTween()
    {
        if (isTopOrBellowArrows)
        {
            float pos = 2;
            RT.DOAnchorPosY(RT.anchoredPosition.y + pos, timer).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            return;
        }

        float r = -2;

        RT.DOAnchorPosY(RT.anchoredPosition.y + r, timer).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }
}
