/*
 * Parameterless Inspector-bindable event raised by SlotMoneyScript when money is inserted.
 */
using UnityEngine;

[System.Serializable]
public class SlotMoneyInsertEvent : UnityEngine.Events.UnityEvent {
}
