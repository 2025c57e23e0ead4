/*
 * Forwards a hideWp call to the linked KaoGu, which hides the items on undug slots.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Bao : MonoBehaviour
{
    public KaoGu dm;
    /// <summary>
    /// 隐藏物品
    /// </summary>
    public void hideWp()
    {
        dm.hideWp();
    }
}
