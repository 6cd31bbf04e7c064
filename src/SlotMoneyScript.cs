/*
 * Controls the money item the player inserts into the slot. InsertMoneyInSlot hides the panel's
 * back and info buttons, disables the money, plays the insert animation, asks for an interstitial
 * ad and raises the insert event. Machine status events then turn the money back on for Idle and
 * Stopped and keep it off for Error. PlayAnim and ResetStartPosition record and restore the
 * money's position around its tween.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(BoxCollider2D))]
public class SlotMoneyScript : MonoBehaviour {

    public AdsActivePanelsManager adsActivePanelsManager;

    public PanelInstantWinScript panelInstantWinScript;

    public SwipeInstantWinScript swipeInstantWin;
    public SlotMoneyInsertEvent slotMoneyInsertEvent;

    public iTweenEvent eventStart;

    private const string ANIMATOR_TRIGGER_MONEY_INSERT = "moneyInsert";
    private const string ANIMATOR_BOOL_MONEY_SLOT_IDLE = "moneySlotIdle";

    private Animator animator;
    private BoxCollider2D boxCollider;
    private Vector3 startPosition;

    public void PlayAnim() {
        startPosition = transform.position;
        eventStart.Play();
    }

    public void ResetStartPosition() {
        // Vector3.zero marks that no position is stored, so the position is restored at most once
        // per PlayAnim; StopScrollStopImmediatlyCoroutine calls this.
        if (startPosition != Vector3.zero) {
            transform.position = startPosition;
            startPosition = Vector3.zero;
        }
    }

    private void Awake() {
        animator = GetComponent<Animator>();
        boxCollider = GetComponent<BoxCollider2D>();
    }

    public void InsertMoneyInSlot() {
        panelInstantWinScript.ShowOrHideBtBack(false);
        panelInstantWinScript.ShowOrHideBtInfo(false);
        EnableMoney(false);
        animator.SetTrigger(ANIMATOR_TRIGGER_MONEY_INSERT);
        animator.SetBool(ANIMATOR_BOOL_MONEY_SLOT_IDLE, false);
        adsActivePanelsManager.ShowInterstitialAfterSlotShoot();
        slotMoneyInsertEvent.Invoke();
    }

    public void EnableMoney(bool value) {
        // The collider and the swipe flag always change together, so the two stay in step.
        boxCollider.enabled = value;
        swipeInstantWin.swipeMoney = value;
    }

    public void SlotMachineEvent(SlotMachineScript.StateMachineEnum eventType) {
        switch (eventType) {
            case SlotMachineScript.StateMachineEnum.Idle:
                SetAnimationIdle(true);
                EnableMoney(true);
                break;
            case SlotMachineScript.StateMachineEnum.Started:
                // Started only stops the idle animation; the money stays disabled, as
                // InsertMoneyInSlot left it.
                SetAnimationIdle(false);
                break;
            case SlotMachineScript.StateMachineEnum.Stopped:
                SetAnimationIdle(true);
                EnableMoney(true);
                break;
            case SlotMachineScript.StateMachineEnum.Error:
                SetAnimationIdle(true);
                EnableMoney(false);
                break;
        }
    }

    private void SetAnimationIdle(bool value) {
        animator.SetBool(ANIMATOR_BOOL_MONEY_SLOT_IDLE, value);
    }
}
