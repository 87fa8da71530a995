/*
 * Provides two IAds implementations through which the game shows skippable and rewarded video ads.
 * FyberAds does nothing: every method is empty and IsReady always reports false. UnityAds wraps
 * the Unity Advertisements API, initializing through a coroutine on Boot.Instance and showing the
 * "video" placement for ShowNoSkip and the "rewardedVideo" placement for rewarded ads. A rewarded
 * show keeps the caller's complete and cancel callbacks in fields until HandleShowResult invokes
 * one of them, so only one rewarded request is tracked at a time.
 */
namespace Battle_Royale
{
    using Battle_Royale;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Advertisements;


    public class FyberAds : IAds
    {
        private Action _callBackCancel;
        private Action _callBack;
        private int _counter;
        
        public FyberAds()
        {
        }

        public void Initialize()
        {
        }
        
        public void ShowNoSkip(Action callback)
        {
        }

        public void ShowRewarded(Action complete, Action cancel)
        {
        }
        
        public bool IsReady()
        {
            return false;
        }

        public void ShowBanner() { }

        public void HideBanner() { }

        public void SetBannerWidth(int w) { }

        public void SetBannerPosition(float x, float y) { }

        private void RequestVideo()
        {
        }

        public void RequestRewardVideo()
        {
            this.RequestVideo();
        }
    }


    public class UnityAds : IAds
    {
        private Action completeCB;
        private Action cancelCB;

        public UnityAds()
        {
        }

        public bool IsReady()
        {
            // Readiness checks only the rewarded placement, not the "video" placement that
            // ShowNoSkip uses.
            return Advertisement.IsReady("rewardedVideo");
        }

        public void Initialize() { Boot.Instance.StartCoroutine(InitialiseAds()); }
        
        IEnumerator InitialiseAds()
        {
            // Calls Initialize again every two seconds until the SDK reports it is initialized, so
            // a slow start is retried rather than abandoned.
            while (!Advertisement.isInitialized)
            {
                Debug.Log("InitializeAds");
                Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);

                yield return new WaitForSeconds(2f);
            }
        }


        public void ShowNoSkip(Action callback)
        {
            Debug.Log("!!!!!!! ShowNoSkip");
            
            // When the placement is not ready the callback still runs at once, so callers carry on
            // whether or not an ad appears.
            if (!Advertisement.IsReady("video"))
            {
                Debug.Log("!!!!!!! Not Ready " + Advertisement.GetPlacementState());
                callback();
                return;
            }

            Debug.Log("!!!!!!! Showing");
            
            Advertisement.Show("video");
            // The callback runs as soon as Show returns, without waiting for a show result.
            callback();
        }

        public void ShowRewarded(Action complete, Action cancel)
        {
            Debug.Log("!!!!!!! ShowRewarded");
            
            if (!Advertisement.IsReady("rewardedVideo"))
            {
                Debug.Log("!!!!!!! Not Ready " + Advertisement.GetPlacementState());
                // Cancel runs synchronously here, and any stored callbacks are left as they were.
                cancel();
                return;
            }

            // A second ShowRewarded before the first result arrives overwrites these, so only the
            // latest caller's callbacks are invoked.
            this.completeCB = complete;
            this.cancelCB = cancel;

            Debug.Log("!!!!!!! Showing");
            
            Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = HandleShowResult });
        }

        public void RequestRewardVideo() { }





        public void ShowBanner() { }

        public void HideBanner() { }

        public void SetBannerWidth(int w) { }

        public void SetBannerPosition(float x, float y) { }




        private void HandleShowResult(ShowResult result)
        {
            // Copies and clears the callbacks before invoking, so a callback that starts another
            // rewarded ad keeps its newly stored callbacks, and each result fires at most one
            // callback once.
            var complete = completeCB;
            var cancel = cancelCB;
            completeCB = null;
            cancelCB = null;

            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown.");
                    complete?.Invoke();
                    break;
                // Skipped and failed results both count as cancellation, so the reward goes only
                // with a finished ad.
                case ShowResult.Skipped:
                    Debug.Log("The ad was skipped before reaching the end.");
                    cancel?.Invoke();
                    break;
                case ShowResult.Failed:
                    Debug.LogError("The ad failed to be shown.");
                    cancel?.Invoke();
                    break;
            }
        }
    }
}
