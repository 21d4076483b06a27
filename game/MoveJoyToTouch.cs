/*
 * Records whether its object is currently pressed, for MoveDragScript to poll.
 */
using UnityEngine;

public class MoveJoyToTouch : MonoBehaviour
{
    public bool lastpressed;
    void OnPress(bool isPressed)
    {
        lastpressed = isPressed;
    }
}
