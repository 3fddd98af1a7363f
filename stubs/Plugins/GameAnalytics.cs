// Stand-in for GameAnalytics: each event is printed and recorded in memory (GA.Events, the event names in order).
using System.Collections.Generic;
using UnityEngine;

public static class GA {
	public static readonly GA_API API = new GA_API();
	public static readonly List<string> Events = new List<string>();

	internal static void Record(string eventName, string detail) {
		Events.Add(eventName);
		Debug.Log("[GA] " + eventName + detail);
	}
}

public class GA_API {
	public readonly GA_Design Design = new GA_Design();
	public readonly GA_User User = new GA_User();
}

public class GA_Design {
	public void NewEvent(string eventName) { GA.Record(eventName, ""); }
	public void NewEvent(string eventName, float eventValue) { GA.Record(eventName, " " + eventValue); }
}

public class GA_User {
	public enum Gender { Unknown, Male, Female }

	public void NewUser(Gender gender, int? birthYear, int? friendCount, string iosId, string androidId, string platform,
		string device, string os, string osVersion, string sdk, string installPublisher) {
		// Only gender and platform are printed here; the other arguments are ignored.
		GA.Record("User:New", " " + gender + " " + platform);
	}
}
