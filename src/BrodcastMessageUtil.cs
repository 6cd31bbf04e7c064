/*
 * Send does the work for all three entry points. It walks every MonoBehaviour under target, skips
 * those under an excluded object, finds the method by reflection and invokes it. Exceptions are
 * logged, so one failing receiver does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Calls a method by name on every script of a GameObject and its children, inactive ones included
/// (the engine's BroadcastMessage skips them). A method with no parameter is called without the
/// value; a receiver is not required.
/// </summary>
public static class BrodcastMessageUtil
{
    public static void BroadcastToAll(GameObject target, string methodName, object parameters)
    {
        // No exclusions; the value goes to any one-parameter receiver.
        Send(target, methodName, null, true, parameters);
    }

    /// <summary>
    /// Skips the objects in exclude and everything under them.
    /// </summary>
    public static void SendMessageToAll(GameObject target, string methodName, List<GameObject> exclude, object parameters)
    {
        Send(target, methodName, exclude, true, parameters);
    }

    public static void SendMessageToAll(GameObject target, string methodName, List<GameObject> exclude)
    {
        // With withValue false, only parameterless methods match, and a one-parameter method of
        // that name is skipped.
        Send(target, methodName, exclude, false, null);
    }

    private static void Send(GameObject target, string methodName, List<GameObject> exclude, bool withValue, object value)
    {
        if (target == null)
        {
            return;
        }
        foreach (MonoBehaviour script in target.GetComponentsInChildren<MonoBehaviour>(true))
        {
            // A null entry is skipped.
            if (script == null || IsExcluded(script.transform, target.transform, exclude))
            {
                continue;
            }
            MethodInfo method = FindMethod(script.GetType(), methodName, withValue);
            if (method == null)
            {
                continue;
            }
            try
            {
                // A one-parameter method gets value even when it is null; a value of the wrong
                // type throws, and the catch below logs it.
                method.Invoke(script, method.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (Exception e)
            {
                // Unwraps TargetInvocationException, so the log shows the receiver's own
                // exception.
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
        }
    }

    private static bool IsExcluded(Transform t, Transform root, List<GameObject> exclude)
    {
        if (exclude == null)
        {
            return false;
        }
        // Climbs from the script up to root only. For example, with exclude holding A and a script
        // on R/A/B under root R, the climb reaches A and the script is excluded; an excluded
        // object above R never counts.
        for (; t != null; t = t.parent)
        {
            if (exclude.Contains(t.gameObject))
            {
                return true;
            }
            if (t == root)
            {
                break;
            }
        }
        return false;
    }

    private static MethodInfo FindMethod(Type type, string methodName, bool withValue)
    {
        // Stops before MonoBehaviour, so engine methods never match. The first match in the
        // most-derived type wins, and the parameter type is not checked.
        for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                int count = method.GetParameters().Length;
                if (method.Name == methodName && (count == 0 || (withValue && count == 1)))
                {
                    return method;
                }
            }
        }
        return null;
    }
}
