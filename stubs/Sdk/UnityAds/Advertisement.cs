// Stand-in for Unity Ads (UnityEngine.Advertisements): every placement is ready once initialized
// while the network is reachable, and a shown video plays for a few frames, then reports Finished
// to its result callback.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Finished }
	public enum PlacementState { Ready, NotAvailable }

	public class ShowOptions
	{
		public string gamerSid;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		const int playFrames = 3;

		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
		}

		public static bool IsReady(string placementId)
		{
			return isInitialized && Application.internetReachability != NetworkReachability.NotReachable;
		}

		public static PlacementState GetPlacementState(string placementId)
		{
			return IsReady(placementId) ? PlacementState.Ready : PlacementState.NotAvailable;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			Debug.Log("[UnityAds] show " + placementId + " (gamerSid " + options?.gamerSid + ")");
			Play(options, playFrames);
		}

		static void Play(ShowOptions options, int framesLeft)
		{
			Host.AtEndOfFrame(() =>
			{
				if (framesLeft > 0) Play(options, framesLeft - 1);
				else options?.resultCallback?.Invoke(ShowResult.Finished);
			});
		}
	}
}
