/*
 * Serializable parameterless Unity event; the Simon manager invokes it after the last round is
 * matched.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class OnGameComplete : UnityEvent
{
}
