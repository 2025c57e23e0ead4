/*
 * Fills the item-drop row of a reward panel: setWp shows the row's parent container, sets the item
 * icon from its id and writes the name×count text.
 */
using UnityEngine;
using UnityEngine.UI;

// 战斗奖励面板：战斗结束时显示经验、金币(或魔票、资源等)、附加消息和掉落的物品
public class JiangLi : MonoBehaviour
{
    public Image wpImg;
    public Text msgTxt;
    public Text wpTxt;
    public Text expTxt;
    public Text jinbiTxt;

    /// <summary>
    /// 显示掉落物品
    /// </summary>
    public void setWp(string id, string name, string count)
    {
        wpImg.transform.parent.gameObject.SetActive(true);
        wpImg.overrideSprite = JhUtils.getWuPiIcon(id, false);
        wpTxt.text = name + "×" + count;
    }
}
