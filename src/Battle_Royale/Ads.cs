/*
 * Wraps Unity Ads playback of two placements: a plain video whose callback fires whether or not it
 * plays, and a rewarded video whose result is routed to a complete or a cancel callback. The
 * rewarded callbacks are stored in fields until HandleShowResult consumes them.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Battle_Royale
{
	public class Ads : BaseObj
	{
		private Action completeCB;
		private Action cancelCB;

		protected override void OnSpawn()
		{
		}

		public void ShowNoSkip(Action callback)
		{
			Debug.Log("!!!!!!! ShowNoSkip");

			// When the placement isn't ready, the callback still runs, so callers continue without
			// the ad.
			if (!Advertisement.IsReady("video"))
			{
				Debug.Log("!!!!!!! Not Ready " + Advertisement.GetPlacementState());
				callback();
				return;
			}

			Debug.Log("!!!!!!! Showing");
			Advertisement.Show("video");
			callback();
		}

		public void ShowRewarded(Action complete, Action cancel)
		{
			Debug.Log("!!!!!!! ShowRewarded");

			if (!Advertisement.IsReady("rewardedVideo"))
			{
				Debug.Log("!!!!!!! Not Ready " + Advertisement.GetPlacementState());
				cancel();
				return;
			}

			// Kept for HandleShowResult; a second rewarded call before a result overwrites the
			// first pair.
			this.completeCB = complete;
			this.cancelCB = cancel;

			Debug.Log("!!!!!!! Showing");
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo", options);
		}

		void HandleShowResult(ShowResult result)
		{
			// Both fields are cleared before invoking, so each stored callback runs at most once
			// per result.
			var complete = completeCB;
			var cancel = cancelCB;
			completeCB = null;
			cancelCB = null;

			switch (result)
			{
				case ShowResult.Finished:
					Debug.Log("The ad was successfully shown.");
					if (complete != null) complete();
					break;
				case ShowResult.Skipped:
					Debug.Log("The ad was skipped before reaching the end.");
					if (cancel != null) cancel();
					break;
				case ShowResult.Failed:
					Debug.LogError("The ad failed to be shown.");
					if (cancel != null) cancel();
					break;
			}
		}
	}
}
