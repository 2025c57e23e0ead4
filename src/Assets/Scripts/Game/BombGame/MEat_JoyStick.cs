using System;
using UnityEngine;

// The bomber game's joystick: while held (touchMove) it raises OnJoyStickTouchMove every frame; touchEnd lets it go.
public class MEat_JoyStick : MonoBehaviour
{
    public event Action<Vector2> OnJoyStickTouchMove;

    private bool isTouching;
    private Vector2 touchVec;

    public void touchMove(Vector2 vec)
    {
        isTouching = true;
        touchVec = vec;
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
