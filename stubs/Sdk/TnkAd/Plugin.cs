// Stand-in for the Tnk Factory offerwall ad SDK (TnkAd.Plugin): it keeps the user name the game
// sets for reward callbacks and logs it; no offerwall is shown.
using UnityEngine;

namespace TnkAd
{
	public class Plugin
	{
		static readonly Plugin instance = new Plugin();
		public static Plugin Instance { get { return instance; } }

		public string userName { get; private set; }

		public void setUserName(string name)
		{
			userName = name;
			Debug.Log("[TnkAd] setUserName " + name);
		}
	}
}
