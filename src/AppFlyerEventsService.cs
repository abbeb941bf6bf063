using System.Collections.Generic;
using System.Linq;

/// <summary>
/// AppsFlyer back-end: the launch is tracked at setup, events and purchases as rich events.
/// </summary>
public class AppFlyerEventsService: IEventsService {
	public AppFlyerEventsService() {
	}

	// Public methods
	public IEventsService Setup() {
		AppsFlyer.trackAppLaunch();
		return this;
	}

	public void EndSession() {
	}

	public void LogEvent(string eventName, Dictionary<string, System.Object> parameters = null) {
		AppsFlyer.trackRichEvent(eventName, ToValues(parameters));
	}

	/// <summary>
	/// The purchase's revenue and currency go with the caller's parameters, under AppsFlyer's own keys.
	/// </summary>
	public void LogPurchase(string eventName, float price, string currency = "USD", Dictionary<string, System.Object> parameters = null) {
		Dictionary<string, string> values = ToValues(parameters);
		values["af_revenue"] = price.ToString(System.Globalization.CultureInfo.InvariantCulture);
		values["af_currency"] = currency;
		AppsFlyer.trackRichEvent(eventName, values);
	}

	// AppsFlyer takes text values.
	static Dictionary<string, string> ToValues(Dictionary<string, System.Object> parameters) {
		if (parameters == null) {
			return new Dictionary<string, string>();
		}
		return parameters.ToDictionary(d => d.Key, d => d.Value.ToString());
	}
}
