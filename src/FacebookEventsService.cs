/*
 * Sends events and purchases to FBWrapper. Setup and EndSession do nothing, so this sink is ready
 * as soon as it is built.
 */
using System.Collections.Generic;

/// <summary>
/// Events service used for analytics purpouces
/// </summary>
public class FacebookEventsService: IEventsService {
	// Constructors
	public FacebookEventsService() {
		
	}
	
	// Public methods	
	public IEventsService Setup() {
		return this;	
	}
	
	public void EndSession() {
	}
	
	public void LogEvent(string eventName, Dictionary<string, System.Object> parameters = null) {
		// Every event is fired with the constant 1f as its third argument.
		FBWrapper.Instance.FireEvent(eventName, parameters, 1f);
	}
	
	public void LogPurchase(string eventName, float price, string currency = "USD", Dictionary<string, System.Object> parameters = null) {
		// The event name is not passed on; only price, currency and parameters reach the wrapper.
		FBWrapper.Instance.LogPurchase(price, currency, parameters);
	}
}
