using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the game's analytics events, each with its parameters, to the analytics backend.
/// </summary>
public class AnalyticsManager : Manager<AnalyticsManager>
{
	public void RegisterWithParameters(string eventName, params KeyValuePair<string, string>[] parameters)
	{
		Dictionary<string, string> eventParameters = new Dictionary<string, string>();
		if (parameters != null)
		{
			for (int i = 0; i < parameters.Length; i++)
			{
				eventParameters[parameters[i].Key] = parameters[i].Value;
			}
		}
		AnalyticsBackend.LogEvent(eventName, eventParameters);
	}
}
