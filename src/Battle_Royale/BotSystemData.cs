/*
 * Serializable bot tuning values: view and awareness distances, shooting distances, refresh rates,
 * equip timing and accuracy. It also holds the weapon sets and names that bots are given. Targets
 * are ranked by inverse planar distance squared, with a bonus for non-bot enemies.
 * GenerateSpecialValues draws a random name, weapon set and regular skin for a new bot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Battle_Royale
{
    [Serializable]
    public class BotSystemData
    {
        public float botFov;
        public float botViewDistance;
        public float botAwarenessDistance;
        public float botCarViewDistane;
        public float botCarAwarenessDistance;
        public int botFakeViewIdOffset = 20000;
        public float newTargetToZoneMinDist = 10;
        public float shootingCharMinDistance = 6;
        public float shootingCarMinDistance = 14;
        public float targetsRefreshRate = 0.08f;
        public float checkTargetOutOfZoneRefreshRate = 5;
        public float minTimeToEquip = 4.5f;
        public float maxTimeToEquip = 15;
        public LayerMask layersToShoot;
        public float botAccurancy = 0.65f;
        public float botAddPeriod = 3.5f;
        
        public List<BotWeaponSet> WeaponSets;
        public List<string> Names;
        private int[] botSkinRollValues = { 380, 220, 120, 80, 60, 50, 30, 10, 10, 8, 6, 4, 2, 5, 5, 4, 1, 1, 1, 1, 1, 1 };

        /// <summary>
        /// One weapon name with its ammo count, as one entry of a bot's weapon set.
        /// </summary>
        [Serializable]
        public struct BotWeaponCell
        {
            public string Name;
            public int Ammo;
        }

        [Serializable]
        public class BotWeaponSet
        {
            public List<BotWeaponCell> Cells;
        }

        /// <summary>
        /// Randomly drawn identity for a single bot; built by GenerateSpecialValues.
        /// </summary>
        public class BotSpecialValues
        {
            public string Name;
            public BotWeaponSet WeaponSet;
            public string Skin;
        }

        /// <summary>
        /// Nearer enemies score higher. A non-bot gets a 1.4 bonus: at planar distance 10 the score
        /// is 1/100 = 0.01 for a bot and 0.014 for a player, so a player counts as much as a bot
        /// about 0.85 times as far away.
        /// </summary>
        public float CalculatePriorityValue(ITarget me, ITarget enemy)
        {
            var result = 1 / Utils.PlaneDistSquared(me.transform.position, enemy.transform.position);
            if (!enemy.IsBot)
            {
                result *= 1.4f;
            }

            return result;
        }

        public ITarget TargetByPriority(List<ITarget> enemies, ITarget me)
        {
            // Returns the enemy with the highest priority score, so the nearest target wins unless
            // a player is close enough to beat it with the bonus.
            return enemies.MaxBy(a => CalculatePriorityValue(me, a));
        }

        public BotSpecialValues GenerateSpecialValues()
        {
            // The skin comes from the regular skin list only, never from the extended skins, so it
            // always resolves through the skin map.
            return new BotSpecialValues
            {
                Name = Names.RandomElement(),
                WeaponSet = WeaponSets.RandomElement(),
                Skin = Boot.Data.Game.skins.RandomElement().name
            };
        }
    }
}
