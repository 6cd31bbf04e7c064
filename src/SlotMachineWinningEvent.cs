/*
 * Parameterless Inspector-bindable event raised by SlotMachineScript after the reels stop on a
 * win.
 */
using UnityEngine;

[System.Serializable]
public class SlotMachineWinningEvent : UnityEngine.Events.UnityEvent {
}
