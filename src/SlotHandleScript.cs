/*
 * Controls whether the slot handle can be pulled. Its 2D collider and the swipe script's handle
 * flag are turned on together only by enableHandleWithDelay, after 0.8 seconds. Every machine
 * status event turns both off again, and Started also plays the handle-down animation.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(Animator))]
public class SlotHandleScript : MonoBehaviour {

    private const string ANIMATOR_TRIGGER_HANDLE_DOWN = "handleDown";

    private BoxCollider2D boxCollider;
    private Animator animator;
    public SwipeInstantWinScript swipeInstantWin;
    
    private void Awake() {
        SetBoxCollider();
        animator = GetComponent<Animator>();
    }

    public void enableHandleWithDelay() {
        // Invoke calls enableHandle by its name string, so the method must keep that name.
        Invoke("enableHandle", 0.8f);
    }

    private void enableHandle() {
        boxCollider.enabled = true;
        swipeInstantWin.swipeHandle = true;
    }

    public void disableHandle() {
        boxCollider.enabled = false;
        swipeInstantWin.swipeHandle = false;
    }

    private void SetBoxCollider() {
        // Looks the collider up once; RequireComponent ensures it exists on the object.
        if (boxCollider == null) {
            boxCollider = GetComponent<BoxCollider2D>();
        }
    }

    public void SlotMachineEvent(SlotMachineScript.StateMachineEnum eventType) {
        switch (eventType) {
            case SlotMachineScript.StateMachineEnum.Idle:
                disableHandle();
                break;
            case SlotMachineScript.StateMachineEnum.Started:
                animator.SetTrigger(ANIMATOR_TRIGGER_HANDLE_DOWN);
                disableHandle();
                break;
            case SlotMachineScript.StateMachineEnum.Stopped:
                disableHandle();
                break;
            case SlotMachineScript.StateMachineEnum.Error:
                disableHandle();
                break;
        }
    }
}
