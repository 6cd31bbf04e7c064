/*
 * Serializable UnityEvent with no payload, so Unity can show and wire it in the inspector.
 */
using System;
using UnityEngine.Events;
[Serializable]
public class AdmobOnFailedToReceiveAdInterstitialEvent : UnityEvent
{
}
