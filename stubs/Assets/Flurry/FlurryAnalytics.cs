// Stand-in for the Flurry analytics plug-in: nothing is sent; each call is recorded in Events (the
// host can read it) and logged.
using System.Collections.Generic;
using Shared;

public static class FlurryAnalytics
{
	public class Event
	{
		/// <summary>"StartSession", "LogEvent", "LogTimedEvent" or "EndTimedEvent".</summary>
		public string Kind;
		public string Name;
		public Dictionary<string, string> Parameters = new Dictionary<string, string>();

		public override string ToString()
		{
			var pairs = new List<string>();
			foreach (KeyValuePair<string, string> pair in Parameters) pairs.Add(pair.Key + "=" + pair.Value);
			return "Flurry " + Kind + ": " + Name + (pairs.Count > 0 ? " {" + string.Join(", ", pairs) + "}" : string.Empty);
		}
	}

	public static readonly List<Event> Events = new List<Event>();

	public static void StartSession(string apiKey, bool isCrashReportingEnabled)
	{
		Event e = new Event();
		e.Kind = "StartSession";
		e.Name = apiKey;
		e.Parameters["CrashReporting"] = isCrashReportingEnabled.ToString();
		record(e);
	}

	/// <summary>Parameters come as name, value pairs.</summary>
	public static void LogEvent(AppText eventName, params object[] parameters)
	{
		record(create("LogEvent", eventName, parameters));
	}

	public static void LogTimedEvent(AppText eventName, params object[] parameters)
	{
		record(create("LogTimedEvent", eventName, parameters));
	}

	public static void EndTimedEvent(AppText eventName, params object[] parameters)
	{
		record(create("EndTimedEvent", eventName, parameters));
	}

	static Event create(string kind, AppText eventName, object[] parameters)
	{
		Event e = new Event();
		e.Kind = kind;
		e.Name = eventName.ToString();
		for (int i = 0; i + 1 < parameters.Length; i += 2)
			e.Parameters[parameters[i].ToString()] = parameters[i + 1] == null ? string.Empty : parameters[i + 1].ToString();
		return e;
	}

	static void record(Event e)
	{
		Events.Add(e);
		UnityEngine.Debug.Log(e.ToString());
	}
}
