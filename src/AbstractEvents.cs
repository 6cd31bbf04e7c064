/*
 * Keeps a set of callbacks on T, and FireEvent calls each of them with the given value; an equal
 * delegate added twice is stored only once.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// Abstract events.
/// </summary>
public abstract class AbstractEvents<T> : MonoBehaviour
{
	private HashSet<UnityAction<T>> actionDelegateSet;

	public AbstractEvents()
	{
		actionDelegateSet = new HashSet<UnityAction<T>>();
	}
	
	public void AddListener(UnityAction<T> actionDelegate)
	{
		actionDelegateSet.Add(actionDelegate);
	}
	
	public void RemoveListener(UnityAction<T> actionDelegate)
	{
		actionDelegateSet.Remove(actionDelegate);
	}
	
	public void RemoveAllListerner()
	{
		actionDelegateSet.Clear();
	}
	
	public void FireEvent(T _event)
	{
		// A callback must not add or remove listeners here, because a HashSet cannot be changed
		// while it is being enumerated.
		foreach (UnityAction<T> actionDelegate in actionDelegateSet)
		{
			actionDelegate(_event);
		}
	}
}
