/*
 * Moves an on-screen joystick knob and turns its offset into movement for a ThirdPersonController.
 * The knob is driven either by this object's own UI press events or, when the MoveJoyToTouch in
 * MJT reports a press, by the latest touch on the left half of the screen. Each frame the knob's
 * local offset is clamped to a 100-unit box around its start position. Past a 10-unit dead zone
 * the offset sets the controller's direction and speed. The shared animator's "Run" flag is also
 * updated each frame. Start requires parentWidget to be assigned.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class MoveDragScript : MonoBehaviour
{

    public Transform CharacterTarget;
    public Vector3 CenterPosition;
    public Vector3 CurrentPosition;
    public UIRect parentWidget;
    public UISprite parentSprite;
    public UIDragObject _dragObj;
    public ThirdPersonController TPC;
    [HideInInspector]
    public MoveJoyToTouch MJT;
    [HideInInspector]
    public Camera _camera;

    Vector3 lastpos;
    UIRect.AnchorPoint t, b, l, r;
    bool lastpress;
    Transform _myTransform;
    public bool run;
    void OnEnable()
    {
        // Caches the transform here because OnEnable runs before Start, which reads _myTransform
        // straight away.
        _myTransform = transform;
    }

    void Start()
    {
        // The knob's local position at Start becomes the rest point; the clamp box and the dead
        // zone are both measured from it.
        CenterPosition = _myTransform.localPosition;
        t = parentWidget.topAnchor;
        b = parentWidget.bottomAnchor;
        l = parentWidget.leftAnchor;
        r = parentWidget.rightAnchor;
        // Clearing the four anchor targets detaches the parent widget from its anchors, so it no
        // longer repositions itself from them.
        parentWidget.topAnchor.target = null;
        parentWidget.bottomAnchor.target = null;
        parentWidget.leftAnchor.target = null;
        parentWidget.rightAnchor.target = null;
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {

        }
        else
        {
            // On release the knob snaps to local origin; Update then keeps it there until a new
            // press arrives.
            _myTransform.localPosition = Vector3.zero;
        }
        lastpress = isPressed;
    }


    void Update()
    {
        CurrentPosition = _myTransform.localPosition;

        // Each touch that is still active and lies left of mid-screen overwrites lastpos, so a
        // later touch in the array wins. With no such touch, lastpos keeps its old value.
        foreach (Touch touch in Input.touches)
        {
            lastpos = (touch.phase != TouchPhase.Ended
                && touch.phase != TouchPhase.Canceled
                && touch.position.x < Screen.width * 0.5f) 
                        ? new Vector3(touch.position.x, touch.position.y, 0) : lastpos;           
        }



        // In touch mode the offset is the touch's screen point minus the parent's screen point, so
        // the knob follows the finger relative to the parent.
        if (MJT.lastpressed)
            CurrentPosition = lastpos - _camera.WorldToScreenPoint(transform.parent.position);

        float dist = 0;


        if (lastpress || MJT.lastpressed)
        {

            // Example: center (0,0) and current (150,-30) clamp to (100,-30); z is forced to 0.
            CurrentPosition = new Vector3(Mathf.Clamp(CurrentPosition.x, CenterPosition.x - 100, CenterPosition.x + 100),
                                                            Mathf.Clamp(CurrentPosition.y, CenterPosition.y - 100, CenterPosition.y + 100),
                                                             0);

            _myTransform.localPosition = CurrentPosition;

                   dist = Vector3.Distance(CurrentPosition, CenterPosition);

            // Offsets of 10 units or less are a dead zone that stops the character.
            if (dist > 10)
            {
                float x = CurrentPosition.x - CenterPosition.x;
                float y = CurrentPosition.y - CenterPosition.y;

                // Screen y maps to world z, and normalizing keeps only the direction. Example:
                // offset (30,40) becomes (0.6,0,0.8).
                Vector3 dir = new Vector3(x, 0, y);
                dir.Normalize();

                TPC.moveDirection = dir;
                // Speed doubles from 5 to 10 while prm.cofe is positive.
                TPC.moveSpeed = prm.cofe > 0 ? 10 : 5;
            }
            else
            {
                TPC.moveSpeed = 0;
            }


        }
        else
        {
            _myTransform.localPosition = Vector3.zero;
        }

        // dist stays 0 when nothing is pressed, so run is false then; beyond the dead zone it
        // needs an axis button or an active press.
        run = dist > 10 ? Input.GetButton("Vertical") || Input.GetButton("Horizontal") || lastpress || MJT.lastpressed : false;

        Singleton<Smash>.Instance.animator.SetBool("Run", run);
    }
}
