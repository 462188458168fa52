// A plain stand-in for the analytics service, written for headless runs: each event is written to the console.
using System.Collections.Generic;
using UnityEngine;

namespace AlleTro {
	public static class Bridge {
		public static void logEventGoogleAnalytics(string category, string action, string label, List<string> extra) {
			string more = extra != null && extra.Count > 0 ? " / " + string.Join(", ", extra) : "";
			Debug.Log("Analytics: " + category + " / " + action + " / " + label + more);
		}
	}
}
