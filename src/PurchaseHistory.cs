using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The steps of the store purchases of this run (button click, request, response, reward), each
/// with its time, kept in order and written to the log.
/// </summary>
public class PurchaseHistory
{
	public List<string> events = new List<string>();

	public void LogEvent(string message)
	{
		string line = DateTime.Now.ToString("u") + " " + message;
		events.Add(line);
		Debug.Log("Purchase: " + line);
	}
}
