/*
 * Victory screen that shows the reward, kill count and rating points, and offers to multiply the
 * reward by watching a rewarded ad. Show activates the screen and starts a three-second freeze
 * during which the lower button ignores clicks; the leave button works at once. Both close buttons
 * leave the game only when the UI root's main state is Game.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIVictory : BaseUI
    {
        [SerializeField] Transform container;
        [SerializeField] Text textReward;
        [SerializeField] Text textMulti;
        [SerializeField] ButtonAdvanced btnUnder;
        [SerializeField] ButtonAdvanced btnDouble;
        [SerializeField] ButtonAdvanced btnLeave;
        [SerializeField] Text ratingPoints;
        [SerializeField] Text killsCounts;

        [Header("Localization")]
        [SerializeField] Text TextTitle;
        [SerializeField] Text TextCollect;
        [SerializeField] Text addRatingTxt;
        [SerializeField] Text killRatingTxt;

        Localization localization;
        int currentReward;
        /// <summary>
        /// False while CountCloseFreeze is waiting; only BtnUnder_OnClick reads it.
        /// </summary>
        bool canClose;


        protected override void OnSpawn()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;


            // The container and the whole object stay hidden until Show runs.
            container.gameObject.SetActive(false);

            btnUnder.OnClick += BtnUnder_OnClick;
            btnDouble.OnClick += BtnDouble_OnClick;
            btnLeave.OnClick += BtnLeave_OnClick;

            gameObject.SetActive(false);
        }

        public void InitLocalization()
        {
            TextTitle.text = localization.Get("youWin");
            TextCollect.text = localization.Get("collect");
            addRatingTxt.text = localization.Get("youGetPoints");
            killRatingTxt.text = localization.Get("youKilled");
        }

        void BtnUnder_OnClick(ButtonAdvanced button)
        {
            if (!canClose)
                return;

            // Hides only the container; the screen object itself stays active.
            container.gameObject.SetActive(false);
            Debug.Log(Boot.UIRoot.GetMainState + " BtnUnder_OnClick");

            if (Boot.UIRoot.GetMainState == UIRoot.MainState.Game)
            {
                Boot.UIRoot.LeaveGame();
            }
        }


        void BtnLeave_OnClick(ButtonAdvanced button)
        {
            gameObject.SetActive(false);
            container.gameObject.SetActive(false);
            Debug.Log(Boot.UIRoot.GetMainState);

            if (Boot.UIRoot.GetMainState == UIRoot.MainState.Game)
            {
                Boot.UIRoot.LeaveGame();
            }
        }

        public void Show(int reward, int kills, int points)
        {
            gameObject.SetActive(true);
            container.gameObject.SetActive(true);
            currentReward = reward;
            textReward.text = currentReward.ToString();
            textMulti.text = "x" + Boot.Data.Game.adRewardMultiplier;
            killsCounts.text = kills.ToString();
            ratingPoints.text = "+" + points.ToString();
            // The double offer appears only if an ad is ready at the moment Show runs.
            btnDouble.gameObject.SetActive(Boot.AdsManager.IsReady());
            btnLeave.gameObject.SetActive(true);

            StartCoroutine(CountCloseFreeze());
        }

        void BtnDouble_OnClick(ButtonAdvanced button)
        {
            // The first callback applies the multiplied reward; the second is empty, so any other
            // outcome changes nothing.
            Boot.AdsManager.ShowRewarded(() =>
            {
                RectTransform rt = btnLeave.gameObject.GetComponent<RectTransform>();
                // Only the extra amount is added. With a reward of 100 and a multiplier of 3, the
                // text shows 300 and AddMoney receives 200. currentReward itself is not updated.
                int reward = currentReward * Boot.Data.Game.adRewardMultiplier;
                Boot.Data.AddMoney(reward - currentReward);
                textReward.text = reward.ToString();
                btnDouble.gameObject.SetActive(false);
                btnLeave.gameObject.SetActive(true);
                // With the double button hidden, the leave button is re-anchored and moved to x =
                // 0.
                rt.anchorMin = new Vector2(0.5f, 0.5f);
                rt.anchorMax = new Vector2(1f, 1f);
                rt.position = new Vector3(0, rt.position.y, rt.position.z);
            },
            () =>
            {
            });
        }

        private IEnumerator CountCloseFreeze()
        {
            canClose = false;
            // WaitForSeconds uses scaled time, so a reduced time scale lengthens the freeze.
            yield return new WaitForSeconds(3);
            canClose = true;
        }

    }

}
