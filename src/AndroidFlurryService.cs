using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Flurry Service implementation for the Android platform
/// </summary>
public class AndroidFlurryService: IEventsService {
	public AndroidFlurryService() {
	}

	// Public methods
	public IEventsService Setup() {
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
			// Flurry takes text values: each value is sent as its ToString().
			IWFlurryWrapper.instance.LogEventWithParams(eventName, parameters.ToDictionary(d => d.Key, d => d.Value.ToString()));
		}
	}

	/// <summary>
	/// A purchase is an event of its own name with the price and currency among its parameters.
	/// </summary>
	public void LogPurchase(string eventName, float price, string currency = "USD", Dictionary<string, System.Object> parameters = null) {
		Dictionary<string, System.Object> purchase = parameters == null ? new Dictionary<string, System.Object>() : new Dictionary<string, System.Object>(parameters);
		purchase["price"] = price;
		purchase["currency"] = currency;

		LogEvent(eventName, purchase);
	}
}
