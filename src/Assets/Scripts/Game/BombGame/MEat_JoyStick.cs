using UnityEngine;

// The bomber game's joystick: touchMove points the player's walk along the touch's main axis (dirKey 1 up, 2 right,
// 3 down, 4 left); touchEnd stops it.
public class MEat_JoyStick : MonoBehaviour
{
    public void touchMove(float x, float y)
    {
        int key = Mathf.Abs(x) > Mathf.Abs(y) ? (x > 0 ? 2 : 4) : (y > 0 ? 1 : 3);
        BombGameCtrl.instance.player.dirKey = x == 0 && y == 0 ? 0 : key;
    }

    public void touchEnd()
    {
        BombGameCtrl.instance.player.dirKey = 0;
    }
}
