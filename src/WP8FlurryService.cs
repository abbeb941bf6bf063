/*
 * Sends events to Flurry through IWFlurryWrapper, which Setup initialises with an ID from the main
 * workflow's parameters. Purchases are logged as ordinary events, with price and currency added as
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Flurry Service implementation for the WP8 platform
/// </summary>
public class WP8FlurryService: IEventsService {
	public WP8FlurryService() {	
	}
	
	// Public methods	
	public IEventsService Setup() {
		// Setup needs GameService's main workflow to exist already, as the ID is read from it.
		String flurryID = GameService.instance.mainWorkflow.parameters.flurryID;
		IWFlurryWrapper.instance.Init(flurryID);
		
		return this;		
	}
	
	public void EndSession() {
	}
	
	public void LogEvent(string eventName, Dictionary<string, System.Object> parameters = null) {
			
		if(parameters == null) {
			IWFlurryWrapper.instance.LogEvent(eventName);
		} else {
			// The wrapper takes string values, so each value is converted with ToString; a price
			// of 4.99f becomes "4.99".
			IWFlurryWrapper.instance.LogEventWithParams(eventName, parameters.ToDictionary(d => d.Key, d => d.Value.ToString()));
		}
	}
	
	public void LogPurchase(string eventName, float price, string currency = "USD", Dictionary<string, System.Object> parameters = null) {
		if(parameters == null) {
			parameters = new Dictionary<string, System.Object>();
		}
		
		// Add writes into the caller's dictionary when one is given, and throws if it already
		// holds a price or currency key.
		parameters.Add("price", price);
		parameters.Add("currency", currency);
		
		LogEvent(eventName, parameters);
	}
}
