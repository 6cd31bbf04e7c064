/*
 * Drives all reels as one machine with a four-state status raised through slotMachineStatusEvent.
 * StartScroll sets Started and starts the reels one by one. The stop coroutines halt them one per
 * second, on the winning sprite name or on distinct random names, then set Stopped and raise the
 * win or lose event before the optional callback. StopScrollStopImmediatly instead halts every
 * reel at once and ends in Error, and Update pushes velocity changes to the reels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlotMachineScript : MonoBehaviour {

    [Header("UI")]
    public PanelSlotItemScrollViewScriptN[] slotItemsScrollView;

    [Header("Sprite array")]
    public List<string> spriteNames = new List<string>();

    [Header("Config")]
    public int velocity = 10;
    public bool autostart = true;
    public string stopSpriteNameWIN = "cash";

    [Header("Events")]
    public SlotMachineStatusEvent slotMachineStatusEvent;
    public SlotMachineWinningEvent slotMachineWinningEvent;
    public SlotMachineLoseEvent slotMachineLoseEvent;
    public SlotMoneyScript slotMoneyScript;
    private int currentVelocity;
    private StateMachineEnum stateMachine;
    /// <summary>
    /// Names not yet used in the current stop. RandomSprite removes what it returns, so reels in
    /// the same stop get different names, and the list is refilled after each losing or immediate
    /// stop.
    /// </summary>
    private List<string> spriteNamesCopy;

    public enum StateMachineEnum {
        Idle = 0,
        Started = 1,
        Stopped = 2,
        Error = 3
    };

	void Start () {
        stateMachine = StateMachineEnum.Idle;
        spriteNamesCopy = new List<string>();
        spriteNamesCopy.AddRange(spriteNames);
        // Start sets Idle without raising the status event; the first event comes from SetState or
        // StartScroll.
        if (autostart) {
            Invoke("StartScroll", 0.5f);
        }
	}
	
    public void SetState(StateMachineEnum status) {
        stateMachine = status;
        slotMachineStatusEvent.Invoke(stateMachine);
    }

    public void StartScroll() {
        stateMachine = StateMachineEnum.Started;
        slotMachineStatusEvent.Invoke(stateMachine);
        StartCoroutine(StartScrollCoroutine());
    }

    public void StopScrollWin() {
        StartCoroutine(StopScrollWinCoroutine(null));
    }

    public void StopScrollLose(UnityEngine.Events.UnityAction callback) {
        StartCoroutine(StopScrollLoseCoroutine(callback));
    }

    public void StopScrollWin(UnityEngine.Events.UnityAction callback) {
        StartCoroutine(StopScrollWinCoroutine(callback));
    }

    public void StopScrollLose() {
        StartCoroutine(StopScrollLoseCoroutine(null));
    }

    public void StopScrollStopImmediatly() {
        StartCoroutine(StopScrollStopImmediatlyCoroutine());
    }

    public IEnumerator StopScrollStopImmediatlyCoroutine() {
        // After a one-second pause all reels get their stop names in the same frame, unlike the
        // one-per-second win and lose stops.
        yield return new WaitForSeconds(1f);
        foreach (PanelSlotItemScrollViewScriptN slotItemScrollView in slotItemsScrollView) {
            slotItemScrollView.StopScrollWithSpriteName(RandomSprite());
        }
        ResetSpriteNamesCopy();
        stateMachine = StateMachineEnum.Error;
        slotMachineStatusEvent.Invoke(stateMachine);
        slotMoneyScript.ResetStartPosition();
    }

    private IEnumerator StartScrollCoroutine() {
        // Reels start 0.3 seconds after the call and 0.1 seconds apart, so with three reels the
        // last one starts at 0.5 seconds.
        yield return new WaitForSeconds(0.3f);

        foreach (PanelSlotItemScrollViewScriptN slotItemScrollView in slotItemsScrollView) {
            slotItemScrollView.StartScroll();
            yield return new WaitForSeconds(0.1f);
        }
    }

    private IEnumerator StopScrollWinCoroutine(UnityEngine.Events.UnityAction callback) {
        foreach (PanelSlotItemScrollViewScriptN slotItemScrollView in slotItemsScrollView) {
            // The wait comes before each stop, so with three reels the stops are requested at 1, 2
            // and 3 seconds. A request only takes effect at the end of that reel's current pass,
            // so the events below fire before the last reel has settled.
            yield return new WaitForSeconds(1);
            slotItemScrollView.StopScrollWithSpriteName(stopSpriteNameWIN);
        }
        stateMachine = StateMachineEnum.Stopped;
        slotMachineStatusEvent.Invoke(stateMachine);
        slotMachineWinningEvent.Invoke();
        if (callback != null) {
            callback();
        }
    }

    private IEnumerator StopScrollLoseCoroutine(UnityEngine.Events.UnityAction callback) {
        foreach (PanelSlotItemScrollViewScriptN slotItemScrollView in slotItemsScrollView) {
            yield return new WaitForSeconds(1);
            // spriteNames needs at least as many names as there are reels, because drawing from an
            // empty list throws.
            slotItemScrollView.StopScrollWithSpriteName(RandomSprite());
        }
        ResetSpriteNamesCopy();
        stateMachine = StateMachineEnum.Stopped;
        slotMachineStatusEvent.Invoke(stateMachine);
        slotMachineLoseEvent.Invoke();
        if (callback != null) {
            callback();
        }
    }

    private void ResetSpriteNamesCopy() {
        spriteNamesCopy.RemoveRange(0, spriteNamesCopy.Count);
        spriteNamesCopy.AddRange(spriteNames);
    }

    public StateMachineEnum GetState() {
        return stateMachine;
    }

    public string RandomSprite() {
        int randomSpriteNameIndex = Random.Range(0, spriteNamesCopy.Count);
        string randomSpriteName = spriteNamesCopy[randomSpriteNameIndex];
        // Removes only the first equal entry, so a name listed twice can still be drawn twice.
        spriteNamesCopy.Remove(randomSpriteName);
        return randomSpriteName;
    }

    private void Update() {
        // currentVelocity starts at 0, so the first Update pushes velocity (10 by default) to
        // every reel, and later changes are pushed the same way.
        if (currentVelocity != velocity) {
            currentVelocity = velocity;
            foreach (PanelSlotItemScrollViewScriptN slotItemScrollView in slotItemsScrollView) {
                slotItemScrollView.SetVelocity(velocity);
            }
        }
    }
}
