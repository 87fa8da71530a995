/*
 * Group mode: map 0 and 10 per kill. The round reward is the kill reward plus a share taken from a
 * place-based table.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class GameModeHandlerGroup : GameModeHandlerBase
    {
        public override int MapIndex => 0;
        public override int RewardForKill => 10;

        public override GameMode GameMode => GameMode.Group;

        public override void AddUser(Character character)
        {
        }

        public override void Initialize()
        {
        }

        /// <summary>
        /// The table is indexed by place minus one. With targets 0 the group shares the top
        /// alliesCount places evenly, using integer division: 3 allies get (100+50+45)/3 = 65 each.
        /// Otherwise the place is targets + alliesCount, so 2 targets and 3 allies read index 4,
        /// which is 39. An index outside the table gives 0 and logs an error. Three kills add 30.
        /// </summary>
        public override int GetReward(int targets, int alliesCount, int kills)
        {
            var rewardForKill = GetRewardByKill(kills);

            var bank = 0;
            var bankPerUser = 0;

            if (targets == 0)
            {
                for (var i = 0; i < alliesCount; i++)
                {
                    bank += _rewardByRate[i];
                }

                if (alliesCount > 0)
                {
                    bankPerUser = bank / alliesCount;
                }
            }
            else
            {
                var rewardByRatePlace = targets + alliesCount - 1;

                if (rewardByRatePlace < 0 || rewardByRatePlace >= _rewardByRate.Count)
                {
                    bankPerUser = 0;
                    Debug.LogError("Error Index reward");
                }
                else
                {
                    bankPerUser = _rewardByRate[rewardByRatePlace];
                }
            }

            var total = rewardForKill + bankPerUser;

            Debug.Log($"allies {alliesCount} bank {bank} bankperuser {bankPerUser} forkill {rewardForKill} total: {total}");

            return total;
        }

        /// <summary>
        /// Place rewards for places 1 to 27; places beyond 10 all give 10.
        /// </summary>
        private List<int> _rewardByRate = new List<int>
        {
            //1  2   3   4   5   6   7   8   9   10
            100,50 ,45 ,41 ,39 ,37 ,31 ,25 ,19 ,13,//10
            10 ,10 ,10 ,10 ,10 ,10 ,10 ,10 ,10 ,10,//20
            10 ,10 ,10 ,10 ,10 ,10 ,10               //27
        };
    }
}
