/*
 * Shows a skill name and icon as a floating popup that fades in, rises and fades out, then
 * destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class SKillName : MonoBehaviour
{

    public Text skName;
    Image img;
    public Image skIcon;
    public delegate void overHandler();

    public void showSkNmae(string name, string skId)
    {
        skName.text = name;
        skIcon.overrideSprite = JhUtils.getSkillIcon(skId);
        img = GetComponent<Image>();
        // Timeline: fade in over 0.3 s, rise 1.5 units starting at 0.6 s, fade out from 0.8 s to
        // 1.2 s, and the name fade's completion destroys the object at about 1.2 s.
        img.DOColor(new Color(1, 1, 1, 1), 0.3f);
        skName.DOColor(new Color(1, 0.9f, 0, 1), 0.3f);
        skIcon.DOColor(new Color(1, 1, 1, 1), 0.3f);
        transform.DOMove(new Vector3(transform.position.x, transform.position.y + 1.5f, transform.position.z), 1f).SetDelay(0.6f);
        img.DOColor(new Color(1, 1, 1, 0), 0.4f).SetDelay(0.8f);
        skIcon.DOColor(new Color(1, 1, 1, 0), 0.4f).SetDelay(0.8f);
        skName.DOColor(new Color(1, 0.9f, 0, 0), 0.4f).SetDelay(0.8f).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }


}//
