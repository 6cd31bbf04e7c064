/*
 * Event with no payload that PanelAnchor fires when a forward run begins, or any run when the
 * compatibility flag is set.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class AnimationStartEvent : UnityEvent{}
