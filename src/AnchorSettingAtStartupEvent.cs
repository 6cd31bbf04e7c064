/*
 * Event with no payload that PanelAnchor fires once StartAnchors has applied the start anchors.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class AnchorSettingAtStartupEvent : UnityEvent{}
