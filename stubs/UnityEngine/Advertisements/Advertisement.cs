// Stand-in for UnityEngine.Advertisements (Unity Ads SDK): every placement is ready once initialized; a shown ad is logged and finishes on the next frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public enum PlacementState
	{
		Ready,
		NotAvailable,
		Disabled,
		Waiting,
		NoFill
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static Advertisement()
		{
			EngineHost.Resetting += () => isInitialized = false;
		}

		public static bool isInitialized { get; private set; }

		/// <summary>
		/// The game id and the test-mode flag are ignored in this stub.
		/// </summary>
		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
		}

		public static bool IsReady(string placementId)
		{
			return isInitialized;
		}

		public static PlacementState GetPlacementState()
		{
			return isInitialized ? PlacementState.Ready : PlacementState.NotAvailable;
		}

		public static void Show(string placementId)
		{
			Show(placementId, null);
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			var result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
			Debug.Log("Ads: show " + placementId + ": " + result);
			if (showOptions != null && showOptions.resultCallback != null)
				NextFrame.Add(() => showOptions.resultCallback(result));
		}
	}
}
