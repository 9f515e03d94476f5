// Stand-in for the "Unity Logs Viewer" plug-in's Reporter (an in-game log viewer): it keeps the
// program's log and, when the GUI pass runs (ReporterGUI.OnGUI -> OnGUIDraw), draws its latest
// lines. With no renderer here, drawing prints them to the console and keeps them in lastDrawn.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Reporter : MonoBehaviour
{
	public class Log
	{
		public LogType logType;
		public string condition;
		public string stacktrace;
	}

	// Lines drawn by each OnGUIDraw.
	public int numberOfLinesToDraw = 10;
	// Oldest logs are dropped past this.
	public int maxLogs = 1000;
	public bool show = true;

	// What the last OnGUIDraw drew.
	public string lastDrawn = string.Empty;

	private List<Log> _logs = new List<Log>();
	private bool _listening = false;

	void Awake()
	{
		StartListening();
	}

	void OnEnable()
	{
		StartListening();
	}

	void OnDestroy()
	{
		if (_listening)
		{
			Application.logMessageReceived -= CaptureLog;
			_listening = false;
		}
	}

	private void StartListening()
	{
		if (!_listening)
		{
			Application.logMessageReceived += CaptureLog;
			_listening = true;
		}
	}

	private void CaptureLog(string condition, string stacktrace, LogType type)
	{
		Log log = new Log();
		log.logType = type;
		log.condition = condition;
		log.stacktrace = stacktrace;
		_logs.Add(log);
		if (_logs.Count > maxLogs)
		{
			_logs.RemoveAt(0);
		}
	}

	/// <summary>
	/// Draws the latest lines of the log.
	/// </summary>
	public void OnGUIDraw()
	{
		if (!show)
		{
			return;
		}

		int first = Math.Max(0, _logs.Count - numberOfLinesToDraw);
		StringBuilder builder = new StringBuilder();
		builder.Append("[Reporter] ").Append(_logs.Count).Append(" log(s)");
		for (int i = first; i < _logs.Count; ++i)
		{
			builder.Append('\n');
			if (_logs[i].logType != LogType.Log)
			{
				builder.Append('[').Append(_logs[i].logType).Append("] ");
			}
			builder.Append(_logs[i].condition);
		}
		lastDrawn = builder.ToString();
		Console.WriteLine(lastDrawn);
	}
}
