/*
 * Zombies mode. It uses the same shared place reward as the group mode, and the map index becomes
 * 1 once Initialize runs. Characters with an odd group id are turned into zombies with a random
 * extended skin. A death with an attacker is sent to the reincarnation callback rather than the
 * death callback. This mode allows a random map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class GameModeHandlerZombies : GameModeHandlerBase
    {
        private int _mapIndex;
        /// <summary>
        /// Stays 0 until Initialize sets it to 1.
        /// </summary>
        public override int MapIndex => _mapIndex;
        public override int RewardForKill => 10;

        public override GameMode GameMode => GameMode.Zombies;

        public override void AddUser(Character character)
        {
        }

        public override void Initialize()
        {
            _mapIndex = 1;
        }

        /// <summary>
        /// Same formula as the group mode. With targets 0 the top alliesCount table entries are
        /// averaged with integer division: 2 allies get (100+50)/2 = 75. Otherwise the entry at
        /// targets + alliesCount - 1 is used, and an index outside the table gives 0 with an error
        /// log.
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

        public override void UpdateSkin(Character character)
        {
            // Odd group ids are the zombie side. The IsZombi check makes this run once per
            // character, so repeated calls do not reroll the skin.
            if (character.GroupID % 2 != 0 && !character.IsZombi)
            {
                var skinName = Boot.Data.Game.GetRandomExtendedSkinName();
                character.UpdateSkin(skinName);
                character.SetZombi();
            }
        }

        /// <summary>
        /// Only a death with no attacker counts as a real death. Any kill with an attacker
        /// reincarnates the victim instead. A callback that was never set is skipped.
        /// </summary>
        public override void HandleDeath(IAttacker attacker, PlayerData data)
        {
            if (attacker == null)
            {
                if (_handleDead != null)
                {
                    _handleDead(attacker, data);
                }
                return;
            }
            if (_handleReincarnation != null)
            {
                _handleReincarnation(attacker, data);
            }
        }

        public override bool CanUseRandomMap()
        {
            return true;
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
