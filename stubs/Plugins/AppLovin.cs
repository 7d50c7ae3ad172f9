// Stand-in for the AppLovin Unity plugin (global class AppLovin): event tracking only prints what it is given.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppLovin
{
	public static void TrackEvent(string eventType, IDictionary<string, string> parameters)
	{
		string given = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
		Debug.Log("[AppLovin stand-in] TrackEvent " + eventType + " {" + given + "}");
	}
}
