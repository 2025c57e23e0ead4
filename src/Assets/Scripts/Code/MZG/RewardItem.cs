/*
 * Holds the icon, name and count UI references for one settlement reward row.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardItem : MonoBehaviour
{
    public Image wpImage;

    public Text wpName;

    public Text count;
}
