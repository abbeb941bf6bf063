/*
 * Fans analytics calls out to a fixed list of sink services behind one lazily created shared
 * instance. The Instance getter builds the object and runs Setup, which creates and sets up each
 * sink in order. EndSession, LogEvent and LogPurchase then forward their arguments to every sink
 * in that order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Events service singleton dispataches event to all underlyign services
/// </summary>
public class EventsService: IEventsService {
	// Consts
	private const string TAG = "Unity:Deadlands:EventsService: ";
	
	// Members
	private static IEventsService instance;

	private List<IEventsService> eventsServices;
	
	public EventsService() {
		
	}

	public static IEventsService Instance {
		get {
			if (instance == null)
				instance = new EventsService().Setup();
			return instance;
		}
	}
	
	/// <summary>
	/// Builds a new list each call, so calling Setup again drops earlier sinks. The forwarding
	/// methods rely on this list existing.
	/// </summary>
	public IEventsService Setup() {
		eventsServices = new List<IEventsService>();

		// If a sink's Setup throws, the shared instance is left unset and later sinks are not
		// added.
		eventsServices.Add(new AppFlyerEventsService().Setup());
		eventsServices.Add(new WP8FlurryService().Setup());
		eventsServices.Add(new FacebookEventsService().Setup());
		Debug.Log(TAG + "Registered event services: " + eventsServices.Count);
		return this;
	}
	
	public void EndSession() {
		foreach(IEventsService service in eventsServices) {
			service.EndSession();
		}
	}
	
	public void LogEvent(string eventName, Dictionary<string, System.Object> parameters = null) {
		Debug.Log(TAG + "LogEvent: " + eventName);
		foreach (IEventsService service in eventsServices) {
			service.LogEvent(eventName, parameters);
		}

		Debug.Log(TAG + "LogEvent: DONE");
	}
	
	public void LogPurchase(string eventName, float price, string currency = "USD", Dictionary<string, System.Object> parameters = null) {
		// The same dictionary goes to each sink in turn, so keys the Flurry sink adds are seen by
		// the Facebook sink after it.
		foreach (IEventsService service in eventsServices) {
			service.LogPurchase(eventName, price, currency, parameters);
		}
	}
}
