/*
 * Holds UI references for one shop list entry: texts, icons and its button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemData : MonoBehaviour
{
    public Text nameTxt;
    public Text goumai, zhangfu, pingjia;
    public Image wupinIcon;
    public Image SellType;
    public Image UpOrDown;
    public Button bt;
}
