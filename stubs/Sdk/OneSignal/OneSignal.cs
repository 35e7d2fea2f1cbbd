// Stand-in for the OneSignal push SDK: tags sent for this device are logged.
using UnityEngine;

public static class OneSignal
{
	public static void SendTag(string key, string value)
	{
		Debug.Log("[OneSignal] tag " + key + " = " + value);
	}
}
