using System.Collections.Generic;

/// <summary>
/// An analytics back-end: EventsService dispatches to a list of these, and is one itself.
/// </summary>
public interface IEventsService {
	IEventsService Setup();

	void EndSession();

	void LogEvent(string eventName, Dictionary<string, System.Object> parameters = null);

	void LogPurchase(string eventName, float price, string currency = "USD", Dictionary<string, System.Object> parameters = null);
}
