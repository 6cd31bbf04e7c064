/*
 * Serializable parameterless UnityEvent subclass, so listeners can be assigned through serialized
 * fields.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class AnimationCompleteEvent : UnityEvent
{
    public AnimationCompleteEvent() : base()
    {
    }
}
