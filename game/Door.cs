/*
 * A breakable door that sits in a Wall, which in turn sits in a Room. It keeps itself clamped
 * inside the wall's length and sizes its collider to its width. When its health drops to zero or
 * below, it opens: it hides its mesh, updates the parent wall's solid state and spawns a door
 * effect on the floor. Start records the initial health and state, and OnDisable restores them,
 * but only for doors that began closed.
 */
using UnityEngine;
using Assets.Scripts;

[RequireComponent(typeof(BoxCollider))]
[ExecuteInEditMode]
public class Door : MonoBehaviour, IPlayerHitMe {
    public float width = 1f;
    public float health = 100f;
    public bool doorstate;
    public bool Enter;
    public bool Exit;
    public Wall parentWall;
    public Room parentRoom;
    public BoxCollider bc;
    private float inihealth;
    private bool inidoorstate;
    private MeshRenderer doormesh;
    private Transform _myTransform;
    void Start() {
        inihealth = health;
        inidoorstate = doorstate;
        doormesh = GetComponentInChildren<MeshRenderer>();
    }
    void OnDisable() {
        if (inidoorstate && Application.isPlaying) {
            health = inihealth;
            SetDoorState(doorstate = inidoorstate);
        }
    }
    void OnEnable() {
        _myTransform = transform;
        if (!bc) bc = gameObject.GetComponent<BoxCollider>();
        parentWall = _myTransform.parent.gameObject.GetComponent<Wall>();
        parentRoom = parentWall.transform.parent.gameObject.GetComponent<Room>();
        checkPosition();
    }
    public void checkPosition() {
        // Keeps the door fully within the wall: with wall length 5 and width 1, local x is clamped
        // to the range -2 to 2, and y and z are reset to 0.
        _myTransform.localPosition = new Vector3(Mathf.Clamp(_myTransform.localPosition.x, -((-width + parentWall.length) / 2), ((-width + parentWall.length) / 2)), 0, 0);
        bc.size = new Vector3(width, bc.size.y, .6f);
    }
    void Update() {
        // If both Enter and Exit are set, Exit is cleared, so a door can't be both.
        Exit = (Exit) && (Enter) ? !Exit : Exit;
        if (!Application.isPlaying) {
            if (!bc) bc = gameObject.GetComponent<BoxCollider>();
            checkPosition();
            parentWall = _myTransform.parent.gameObject.GetComponent<Wall>();
            parentRoom = parentWall.transform.parent.gameObject.GetComponent<Room>();
        }
        else if (doorstate != health > 0) {
            SetDoorState(doorstate = health > 0);
        }
    }
    public void SetDoorState(bool state) {
        parentWall.CheckWallState(parentWall.solidstate = state);
        doormesh.enabled = state;
        // Opening spawns the door effect at the door's position with y set to 0.
        if (!state) { Singleton<Smash>.Instance.GetEffect(prm.EffectType.door).transform.position = _myTransform.position - Vector3.up * _myTransform.position.y; }
    }
    public void GetDamage(float dps) {
        if (doorstate) Singleton<Smash>.Instance.GetEffect(prm.EffectType.woodhit).transform.position = _myTransform.position - Vector3.up * _myTransform.position.y;
        if (health > 0) {
            // Subtracts dps and stores whether health is still positive. SetDoorState(false) runs
            // only on the hit that crosses to zero; the health > 0 check stops any later hits.
            if (!(doorstate = (health -= dps) > 0)) {
                SetDoorState(false);
            }
        }
    }

    void OnTriggerStay(Collider other) {
    }

    void OnTriggerExit(Collider other) {
    }

    public void PlayerHitMe(float dps) {
        // Player hits count only while the disco timer is positive or a tap is active.
        if (IsDisco() || IsPressed()) {
            if (doorstate) Singleton<Smash>.Instance.GetEffect(prm.EffectType.woodhit).transform.position = _myTransform.position - Vector3.up * _myTransform.position.y;
            if (health > 0) {
                if (!(doorstate = (health -= dps) > 0)) {
                    SetDoorState(false);
                }
            }
        }
    }
    /// <summary>
    /// Same damage rule as PlayerHitMe, but without spawning the wood-hit effect.
    /// </summary>
    public void PlayerHitMeWithoutSound(float dps) {
        if (IsDisco() || IsPressed()) {
            if (health > 0) {
                if (!(doorstate = (health -= dps) > 0)) {
                    SetDoorState(false);
                }
            }
        }
    }
    private bool IsDisco() {
        return prm.disco > 0;
    }
    private bool IsPressed() {
        return tap.lastcond || tap.lastcondf > 0;
    }
    private bool IsAnimated() {
        return Singleton<Smash>.Instance.animator.GetBool("Smash1") || Singleton<Smash>.Instance.animator.GetBool("Smash2") || Singleton<Smash>.Instance.animator.GetBool("Smash3");
    }
}
