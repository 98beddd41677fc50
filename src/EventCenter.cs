/*
 * Keeps one multicast delegate per event type in a static table, so a listener added anywhere
 * receives every later broadcast of that type until it is removed. Adding combines the callback
 * into the stored delegate and removing takes it out again. Broadcasting calls the stored delegate
 * only when its type matches the shape of the broadcast, no argument or one argument of type T.
 */
using System;
using System.Collections.Generic;

public class EventCenter
{
    private static Dictionary<EventType, Delegate> m_EventTable = new Dictionary<EventType, Delegate>();

    //添加监听
    public static void AddListener(EventType eventType, CallBack callBack)
    {
        OnListenerAdding(eventType, callBack);
    }
    public static void AddListener<T>(EventType eventType, CallBack<T> callBack)
    {
        OnListenerAdding(eventType, callBack);
    }
    //移除监听
    public static void RemoveListener(EventType eventType, CallBack callBack)
    {
        OnListenerRemoving(eventType, callBack);
    }
    public static void RemoveListener<T>(EventType eventType, CallBack<T> callBack)
    {
        OnListenerRemoving(eventType, callBack);
    }
    //广播
    public static void Broadcast(EventType eventType)
    {
        Delegate d;
        // If the stored delegate was built from listeners of another shape, for example
        // CallBack<bool>, the type test fails and the broadcast is dropped without any error.
        if (m_EventTable.TryGetValue(eventType, out d) && d is CallBack callBack)
        {
            callBack();
        }
    }
    public static void Broadcast<T>(EventType eventType, T arg)
    {
        Delegate d;
        if (m_EventTable.TryGetValue(eventType, out d) && d is CallBack<T> callBack)
        {
            callBack(arg);
        }
    }

    private static void OnListenerAdding(EventType eventType, Delegate callBack)
    {
        Delegate d;
        m_EventTable.TryGetValue(eventType, out d);
        // Combining with a missing (null) entry returns the callback itself, so the first listener
        // needs no special case; Delegate.Combine throws if the new callback's delegate type
        // differs from the one already stored.
        m_EventTable[eventType] = Delegate.Combine(d, callBack);
    }
    private static void OnListenerRemoving(EventType eventType, Delegate callBack)
    {
        Delegate d;
        if (m_EventTable.TryGetValue(eventType, out d))
        {
            // Removing the last listener stores null rather than removing the key, so later
            // broadcasts find null and do nothing; removing a callback that was never added leaves
            // the entry unchanged.
            m_EventTable[eventType] = Delegate.Remove(d, callBack);
        }
    }
}
