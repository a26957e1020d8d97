// Stand-in for the Firebase Analytics plug-in and its service: keeps the logged events in order and
// logs each one.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public static List<string> events = new List<string> ();

		public static void LogEvent (string name, string parameterName, long parameterValue)
		{
			string line = name + " " + parameterName + "=" + parameterValue;
			events.Add (line);
			Debug.Log ("FirebaseAnalytics: " + line);
		}
	}
}
