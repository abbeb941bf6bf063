/*
 * Shared registry, created on first use, that maps event types to lists of handlers: one map for
 * handlers with no argument, one for handlers taking an object. Code subscribes a handler per
 * event type, and a handler already in the list is not added again. FireEvent calls that type's
 * handlers from last to first. ClearAll drops every subscription, but unless forced it keeps the
 * handlers of ClearAll itself and then fires them.
 */
using UnityEngine;
using System.Collections.Generic;

class EventDispatcher
{
	public delegate void EventDelegate();
	public delegate void ParamEventDelegate(object par);

	private static EventDispatcher _instance;
	Dictionary<EventTypes, List<EventDelegate>> events = new Dictionary<EventTypes, List<EventDelegate>>();
	Dictionary<EventTypes, List<ParamEventDelegate>> paramEvents = new Dictionary<EventTypes, List<ParamEventDelegate>>();

	public EventDispatcher()
	{
	}

	public static EventDispatcher instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new EventDispatcher();
			}
			return _instance;
		}
	}

	public void Subscribe(EventTypes type, EventDelegate handler)
	{
		if (!events.ContainsKey(type))
		{
			events.Add(type, new List<EventDelegate>{handler});
		}
		else
		{
			// Delegates are equal when they share target and method, so subscribing the same
			// method twice still gives one call per fire.
			foreach (var item in events[type])
			{
				if(item != null && item.Equals(handler))
				{
					return;
				}
			}

			events[type].Add(handler);
		}
	}

	public void Unsubscribe(EventTypes type, EventDelegate handler)
	{
		if (events.ContainsKey(type))
		{
			events[type].Remove(handler);
		}
	}

	public void Subscribe(EventTypes type, ParamEventDelegate handler)
	{
		if (!paramEvents.ContainsKey(type))
		{
			paramEvents.Add(type, new List<ParamEventDelegate>{handler});
		}
		else
		{
			foreach (var item in paramEvents[type])
			{
				if(item != null && item.Equals(handler))
				{
					return;
				}
			}

			paramEvents[type].Add(handler);
		}
	}

	public void Unsubscribe(EventTypes type, ParamEventDelegate handler)
	{
		if (paramEvents.ContainsKey(type))
		{
			paramEvents[type].Remove(handler);
		}
	}

	public void FireEvent(EventTypes type)
	{
		if (events.ContainsKey(type))
		{
			// Walking from the end and rechecking Count each step means a handler that
			// unsubscribes during its call does not push the index out of range.
			for(int i = events[type].Count - 1; i >= 0; i--)
			{
				if(i < events[type].Count && events[type][i] != null)
				{
					events[type][i]();
				}
			}
		}
	}

	public void FireEvent(EventTypes type, object par)
	{
		if (paramEvents.ContainsKey(type))
		{
			for(int i = paramEvents[type].Count - 1; i >= 0; i--)
			{
				if(i < paramEvents[type].Count && paramEvents[type][i] != null)
				{
					paramEvents[type][i](par);
				}
			}
		}
	}

	public void ClearAll(bool forceAll = false)
	{
		var saved = new List<EventDelegate>();
		if(!forceAll && events.ContainsKey(EventTypes.ClearAll))
		{
			// This keeps the list object itself, so it outlives events.Clear() and is put back
			// under ClearAll afterwards.
			saved = events[EventTypes.ClearAll];
		}

		events.Clear();
		paramEvents.Clear();

		if(!forceAll)
		{
			events.Add(EventTypes.ClearAll, saved);
			FireEvent(EventTypes.ClearAll);
		}
	}
}
