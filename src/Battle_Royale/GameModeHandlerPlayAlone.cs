/*
 * Solo mode: map 0 and 10 per kill. The round reward adds a place bonus to the kill reward.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class GameModeHandlerPlayAlone : GameModeHandlerBase
    {
        public override int MapIndex => 0;
        public override int RewardForKill => 10;

        public override GameMode GameMode => GameMode.PlayAlone;

        public override void AddUser(Character character)
        {
        }

        public override void Initialize()
        {
        }

        /// <summary>
        /// The remaining target count is used as the index, so 0 targets reads 100. Any count past
        /// the table end uses its last entry: 45 targets read index 29, which gives 10. With 2
        /// kills that total is 30.
        /// </summary>
        public override int GetReward(int targets, int allies, int kills)
        {
            var rewardForKill = GetRewardByKill(kills);

            var rewardByRatePlace = targets >= _placeReward.Count ? _placeReward.Count - 1 : targets;

            var placeBonus = _placeReward[rewardByRatePlace];
            return rewardForKill + placeBonus;
        }

        /// <summary>
        /// Place bonuses for places 1 to 30.
        /// </summary>
        private List<int> _placeReward = new List<int>
        {
            //1  2   3   4   5   6   7   8   9   10
            100, 60, 45, 35, 30, 25, 25, 20, 20, 20, //10
            15 , 15, 15, 15, 15, 10, 10, 10, 10, 10, //20
            10 , 10, 10, 10, 10, 10, 10, 10, 10, 10  //30
        };
    }
}
