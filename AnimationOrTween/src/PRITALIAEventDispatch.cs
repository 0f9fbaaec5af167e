/*
 * Static publish-subscribe hub that maps event names to multicast delegates. RegisterEvent appends
 * a handler, and UnregisterEvent removes it and drops the name once no handlers remain.
 * BroardcastEvent first prunes handlers whose target is a destroyed Unity object and then invokes
 * the rest with the given payload. The dictionary is shared by all callers and has no locking.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PRITALIAEventDispatch
{
    public delegate void DelegateEvent(object data);

    static Dictionary<string, DelegateEvent> dictEvents = new Dictionary<string, DelegateEvent>();

    public static void RegisterEvent(string event_name, DelegateEvent d)
    {
        if (dictEvents.ContainsKey(event_name))
        {
            // Combine appends, so registering the same handler twice makes it run twice per
            // broadcast.
            dictEvents[event_name] = (DelegateEvent)DelegateEvent.Combine(dictEvents[event_name], d);
        }
        else
        {
            dictEvents[event_name] = d;
        }
    }

    public static void UnregisterEvent(string event_name, DelegateEvent d)
    {
        if (dictEvents.ContainsKey(event_name))
        {
            // One Remove runs per matching entry, so a handler registered twice is removed fully.
            foreach (var dt in dictEvents[event_name].GetInvocationList())
            {
                if (dt.Equals(d))
                {
                    dictEvents[event_name] = (DelegateEvent)DelegateEvent.Remove(dictEvents[event_name], d);
                }
            }

            // Removing the last handler leaves null, and the name is then dropped.
            if (dictEvents[event_name] == null)
            {
                dictEvents.Remove(event_name);
            }
        }
    }

    public static void BroardcastEvent(string event_name, object ob = null)
    {
        if (dictEvents.ContainsKey(event_name))
        {
            if (dictEvents[event_name] != null)
            {
                foreach (var dt in dictEvents[event_name].GetInvocationList())
                {
                    // Unity's equality makes a destroyed object equal null while the reference is
                    // still set; such handlers are removed before invoking.
                    if (dt.Target != null && dt.Target.Equals(null))
                    {
                        dictEvents[event_name] = (DelegateEvent)DelegateEvent.Remove(dictEvents[event_name], (DelegateEvent)dt);
                    }
                }
            }

            if (dictEvents[event_name] == null)
            {
                dictEvents.Remove(event_name);
            }
            else
            {
                dictEvents[event_name](ob);
            }
        }
    }
}
