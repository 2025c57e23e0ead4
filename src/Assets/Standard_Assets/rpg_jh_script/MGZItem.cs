/*
 * UI slot that turns pointer events into three callbacks: a click, a press held for 0.5 seconds,
 * and a release. Each pointer-down increments count and starts opend with that value. A hold
 * therefore fires only if no newer press has begun and the pointer is still down. Setting skillId
 * looks the id up in UserInfoJH.Skills to set the label.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class MGZItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    //选中标记
    public GameObject selected;
    public Image showSprite;
    public Text skillName;
    int _skillid;
	private bool isOpen;
	private int count;
	/// <summary>
	/// Setting 0 clears the label, while a nonzero id missing from UserInfoJH.Skills leaves the old
	/// label unchanged.
	/// </summary>
	public int skillId
    {
        get { return _skillid; }
        set
        {
            _skillid = value;
            if (_skillid != 0)
            {
                if (UserInfoJH.Skills.ContainsKey(_skillid.ToString()))
                {
                    //初始化皮肤显示
                    SkilsData sd = UserInfoJH.Skills[_skillid.ToString()];
                    setName(sd.name);
                }
            }
            else
            {
                setName(string.Empty);
            }
        }
    }
    /// <summary>
    /// This and the other add methods replace the stored handler instead of adding to it, so only
    /// the last registration fires.
    /// </summary>
    public void AddEvent(UnityAction a)
    {
        normalClick = a;
    }
    public void showImgSp(Sprite s)
    {
        showSprite.sprite = s;
    }
    public void setName(string name)
    {
        skillName.text = name;
    }
    event UnityAction normalClick;
	event UnityAction<MGZItem> longClick;
	event UnityAction closeClick;
	public void addLongClick(UnityAction<MGZItem> a)
    {
        longClick = a;
    }
	public void addCloseClick(UnityAction a)
	{
		closeClick = a;
	}

	public void OnPointerClick(PointerEventData eventData)
    {
        if (normalClick != null)
        {
            normalClick();
        }
    }

    /// <summary>
    /// Clearing isOpen cancels any pending hold; closeClick fires on every release, including after
    /// a hold.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        isOpen = false;
		if (closeClick != null)
        {
            closeClick();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isOpen = true;
		count++;
        StartCoroutine(opend(count));
    }

    /// <summary>
    /// Example: press (count 1), release, then press again (count 2) within 0.5 seconds. The first
    /// coroutine sees count 2 ≠ 1 and does nothing, so only the second can fire.
    /// </summary>
    IEnumerator opend(int num)
    {
		yield return new WaitForSeconds(0.5f);
        if (count==num && isOpen && longClick != null)
        {
            longClick(this);
        }
		
    }
}
