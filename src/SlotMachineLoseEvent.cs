/*
 * Parameterless Inspector-bindable event that SlotMachineScript raises after the reels stop on a
 * loss.
 */
using UnityEngine;

[System.Serializable]
public class SlotMachineLoseEvent : UnityEngine.Events.UnityEvent {
}
