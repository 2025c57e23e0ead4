using System;
using UnityEngine;

// The tank game's joystick: while held (touchMove) it raises OnJoyStickTouchMove every frame; touchEnd lets it go.
public class Eat_JoyStick : MonoBehaviour
{
    public event Action<Vector2> OnJoyStickTouchMove;

    private bool isTouching;
    private Vector2 touchVec;

    public void touchMove(float x, float y)
    {
        isTouching = true;
        touchVec = new Vector2(x, y);
        if (OnJoyStickTouchMove != null)
        {
            OnJoyStickTouchMove(touchVec);
        }
    }

    public void touchEnd()
    {
        isTouching = false;
        touchVec = Vector2.zero;
    }

    void Update()
    {
        if (isTouching && OnJoyStickTouchMove != null)
        {
            OnJoyStickTouchMove(touchVec);
        }
    }
}
