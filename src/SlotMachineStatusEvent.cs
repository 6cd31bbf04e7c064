/*
 * Inspector-bindable event carrying the machine state, raised by SlotMachineScript when it sets a
 * state.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class SlotMachineStatusEvent : UnityEvent<SlotMachineScript.StateMachineEnum> {
}
