/*
 * Delivers state changes to listeners registered by zone and tag. route splits the change's
 * newState back into the zone and tag that StateId.createState packed into it. It then calls every
 * listener under that pair, in the order they were registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class handles communication between
/// 2D elements.
/// </summary>
public class StateRouter
{
    /// <summary>
    /// Indexed first by zone, then by tag; unused slots may hold null.
    /// </summary>
    List<List<List<StateListener>>> newState = new List<List<List<StateListener>>>();

    /// <summary>
    /// Gets element in the object. If not found -
    /// adds empty element to the list, and retrieves it.
    /// </summary>
    T getOrCreateListItem<T>(List<T> list, int id) where T : class, new()
    {
        //If missing, creates collection
        if (list.Count <= id)
        {
            // Pads the list with nulls up to id, so registering zone 3 on an empty list creates
            // slots 0 to 3.
            if (list.Capacity <= id)
            {
                list.Capacity = id+1;
            }
            while (list.Count < id + 1)
            {
                list.Add(null);
            }
        }

        //If the items are missing, they are also created
        if (list[id] == null)
        {
            list[id] = new T();
        }

        return list[id];
    }

    void register(List<List<List<StateListener>>> list, int zone, int tag, StateListener listener)
    {
        if (listener != null)
        {
            var zone_handlers = getOrCreateListItem<List<List<StateListener>>>(list, zone);
            var tag_handlers = getOrCreateListItem<List<StateListener>>(zone_handlers, tag);
            // Adding the same listener twice makes it run twice per change; null listeners are
            // ignored.
            tag_handlers.Add(listener);
        }
    }

    public void registerNewStateListener(int zone, int tag, StateListener listener)
    {
        register(this.newState, zone, tag, listener);
    }

    void redirect(List<List<List<StateListener>>> list, int state, StateChange change)
    {
        int zone = state / 10000;
        // State 20305 goes to zone 2, tag 3; a state with no registered listeners is dropped
        // without notice.
        int tag = (state % 10000) / 100;
        if (zone < list.Count && list[zone] != null) {
            if (tag < list[zone].Count) {
                var listeners = list[zone][tag];
                if (listeners != null) {
                    foreach (StateListener listener in listeners)
                    {
                        listener(change);
                    }
                }
            }
        }
    }

    /**
     * Redirects to one or several
     * items the current state.
     */
    public void route(StateChange change)
    {
        this.redirect(this.newState, change.newState, change);
    }

    public void destroy()
    {
        // Drops every registration.
        this.newState.Clear();
    }
}
