// Stand-in for the OneSignal push SDK: tags sent for this device are kept and logged.
using System.Collections.Generic;
using UnityEngine;

public static class OneSignal
{
	public static readonly Dictionary<string, string> tags = new Dictionary<string, string>();

	public static void SendTag(string key, string value)
	{
		tags[key] = value;
		Debug.Log("[OneSignal] tag " + key + " = " + value);
	}
}
