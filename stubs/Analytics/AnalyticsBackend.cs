// Stand-in for the analytics backend (the service the game's analytics events were sent to):
// each event is recorded in Events, in order, and logged.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class AnalyticsEvent
{
	public string name;
	public Dictionary<string, string> parameters;
}

public static class AnalyticsBackend
{
	public static readonly List<AnalyticsEvent> Events = new List<AnalyticsEvent>();

	public static void LogEvent(string name, Dictionary<string, string> parameters)
	{
		AnalyticsEvent analyticsEvent = new AnalyticsEvent();
		analyticsEvent.name = name;
		analyticsEvent.parameters = parameters;
		Events.Add(analyticsEvent);

		StringBuilder line = new StringBuilder("[Analytics] " + name);
		foreach (KeyValuePair<string, string> parameter in parameters)
		{
			line.Append(" " + parameter.Key + "=" + parameter.Value);
		}
		Debug.Log(line.ToString());
	}
}
