/*
 * Shows needGm while the pointer is held on this element and hides it on release, unless keepUp is
 * set, in which case it stays visible.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnDownScript : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
    public GameObject needGm;
    public bool keepUp;
    public void OnPointerDown(PointerEventData eventData)
    {
        needGm.SetActive(true);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!keepUp)
        {
            needGm.SetActive(false);
        }
    }
}
