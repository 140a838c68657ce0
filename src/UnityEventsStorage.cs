/*
 * Groups UnityEvent listeners by the exact wrapper type, so that all listeners taking the same
 * argument type share one event. AddEvent looks up a wrapper of that exact type and creates one
 * only when none is found, while RemoveEvent does nothing when none exists. ExecuteEvents with no
 * argument fires only the parameterless wrappers, and ExecuteEvents<T> fires those plus the ones
 * whose type is ObjectUnityEvent<T>.
 */
using UnityEngine.Events;
using System;

public class ObjectUnityEvent<T> : UnityEvent<T>
{
    public ObjectUnityEvent(UnityAction<T> listener)
    {
        this.AddListener(listener);
    }
}

public class ObjectUnityEvent : UnityEvent
{
    public ObjectUnityEvent(UnityAction listener)
    {
        this.AddListener(listener);
    }
}

public class UnityEventsList
{
    System.Collections.Generic.List<UnityEventBase> UnityEvents;

    public UnityEventsList()
    {
        UnityEvents = new System.Collections.Generic.List<UnityEventBase>();
    }
    /// <summary>
    /// A wrapper added here is found by GetEventOfType only if its runtime type exactly matches the
    /// type being looked up.
    /// </summary>
    public UnityEventsList(UnityEventBase obj)
    {
        UnityEvents = new System.Collections.Generic.List<UnityEventBase>();
        UnityEvents.Add(obj);
    }

    public UnityEventBase GetEventOfType(Type t)
    {
        // Compares exact runtime types, not assignability: a lookup for ObjectUnityEvent<int> does
        // not match ObjectUnityEvent<long>. Returns null when nothing matches.
        return UnityEvents.Find(x => x.GetType().Equals(t));
    }

    public void AddEvent(UnityAction listener)
    {
        UnityEventBase unityEvent = GetEventOfType(typeof(ObjectUnityEvent));
        if (unityEvent != null)
        {
            (unityEvent as ObjectUnityEvent).AddListener(listener);
        }
        else
        {
            UnityEvents.Add(new ObjectUnityEvent(listener));
        }
    }

    public void AddEvent<T>(UnityAction<T> listener)
    {
        UnityEventBase unityEvent = GetEventOfType(typeof(ObjectUnityEvent<T>));
        if(unityEvent != null)
        {
            (unityEvent as ObjectUnityEvent<T>).AddListener(listener);
        }
        else
        {
            UnityEvents.Add(new ObjectUnityEvent<T>(listener));
        }
    }

    public void RemoveEvent(UnityAction listener)
    {
        UnityEventBase unityEvent = GetEventOfType(typeof(ObjectUnityEvent));
        if (unityEvent != null)
        {
            (unityEvent as ObjectUnityEvent).RemoveListener(listener);
        }
    }

    public void RemoveEvent<T>(UnityAction<T> listener)
    {
        UnityEventBase unityEvent = GetEventOfType(typeof(ObjectUnityEvent<T>));
        if (unityEvent != null)
        {
            (unityEvent as ObjectUnityEvent<T>).RemoveListener(listener);
        }
    }

    public void ExecuteEvents()
    {
        foreach (var t in UnityEvents)
        {
            // Typed wrappers are skipped because they need an argument to invoke.
            if (t.GetType().Equals(typeof(ObjectUnityEvent)))
            {
                (t as ObjectUnityEvent).Invoke();
            }
        }
    }

    public void ExecuteEvents<T>(T arg)
    {
        foreach(var t in UnityEvents)
        {
            // With ExecuteEvents(5), T is int, so the parameterless wrappers and
            // ObjectUnityEvent<int> fire while ObjectUnityEvent<string> is skipped. The typed
            // branch uses "is", so it also matches subclasses, unlike GetEventOfType.
            if (t.GetType().Equals(typeof(ObjectUnityEvent)))
            {
                (t as ObjectUnityEvent).Invoke();
            }
            else if (t is ObjectUnityEvent<T>)
            {
                (t as ObjectUnityEvent<T>).Invoke(arg);
            }
        }
    }
}
