/*
 * Toast message: showMessage sets the text and opens the box with a 0.15 s scale and fade, then
 * the close tweens hide it after a delay that grows with text length.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MessageRect : MonoBehaviour {


	private Animator anim;
	public Text txt;
    private RectTransform Rt;
    private Image img;
    private int textLength;
    void Awake()
    {
        Rt = GetComponent<RectTransform>();
        img = GetComponent<Image>();
    }

    public void showMessage(string msg)
    {

        txt.text = msg;
        OpenMessageAnim();
        // Set after the open tween starts but read only when it completes, so CloseMessage sees
        // this message's length.
        textLength = msg.Length;
      
    }
    private void OpenMessageAnim()
    {

        gameObject.SetActive(true);
        img.DOKill(false);
        Rt.DOKill(false);
        Rt.localScale = new Vector3(0.1f, 1, 1);
       img.DOFade(1, 0.15f);
        Rt.DOScale(new Vector3(1, 1, 1), 0.15f).OnComplete(() =>
        {
            CloseMessage();

        });
     
    }
    private void CloseMessage()
    {

        // Integer division: 60 characters give 60/28 = 2, so shrinking starts after 2.0 s and the
        // fade after 2.1 s.
        Rt.DOScale(new Vector3(0.1f, 1, 1), 0.25f).SetDelay(1 + 0.5f * (textLength / 28)).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
        img.DOFade(0, 0.15f).SetDelay(1.1f + 0.5f * (textLength / 28));
      
    }
}//
