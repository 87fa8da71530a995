/*
 * Game-wide configuration: rewards, prices, effects, skins, emodjis, daily rewards, start profile
 * and player, bot settings and achievement steps. Init must run first. It fills the lookup maps,
 * validates the start data against the weapons, pre-spawns skin prefabs and effects, and builds
 * AchievementsData. Until it runs, GetSkin and GetEmodji find nothing and AchievementsData is
 * null. Effect spawning draws a random name from the matching list and places the pooled effect
 * facing along the surface normal. It is skipped when the device reports 1024 MB of memory or
 * less.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Boot = Battle_Royale.Boot;

namespace Battle_Royale
{
    public class GameData : BaseObj
    {
        public int killReward;
        public List<int> placeReward;
        public int jacketMaxHP = 1000;
        public int radioPrice;
        public int adRewardMultiplier = 2;
        public int adRewardMoney = 10;
        
        public List<string> fleshEffects;
        public List<string> impactEffects;
        public List<string> explosionEffects;
        public string defaultSkin;
        public int defaultEmodji;
        public List<int> defaultSlots;

        public List<int> slotPrices;
        public List<ObscuredInt> slotUpgradeWeaponsPrices;
        public List<ObscuredInt> slotUpgradeVehiclesPrices;

        public List<SkinData> skins;
        public List<EmodjiData> emodjis;
        public List<SkinData> skinsExtended;
        public List<EmodjiData> emodjisExtended;
        public List<DailyReward> dailyRewards;
        public ProfileData startProfile;
        public PlayerData startPlayer;
        public List<ItemData> radioDrop;
        public BotSystemData botSystem;
        
        public List<AchievementData> killAchievementSteps;
        public List<AchievementData> winsAchievementSteps;
        public List<AchievementData> roundsAchievementSteps;

        public float enemyBarTime = 1f;
        public float enemyBarBias = 0.5f;

        /// <summary>
        /// Lookup maps filled only by Init; the regular and extended sets are kept apart so regular
        /// entries take precedence.
        /// </summary>
        private Dictionary<int, EmodjiData> emodjiMap = new Dictionary<int, EmodjiData>();
        private Dictionary<int, EmodjiData> emodjiExtendedMap = new Dictionary<int, EmodjiData>();

        private Dictionary<string, SkinData> skinMap = new Dictionary<string, SkinData>();
        private Dictionary<string, SkinData> skinExtendedMap = new Dictionary<string, SkinData>();

        public List<AdVideo> adVideos;
        
        public AnimationClip illuminatorAnimation;

        public CharacterBodyCollidersConfig StandartBodyColliders;
        private bool inited;

        /// <summary>
        /// Maps each achievement type to its step list; assigned in Init.
        /// </summary>
        public Dictionary<AchievementType,List<AchievementData>> AchievementsData;

        /// <summary>
        /// Linear scan over the regular skins only; returns a new list, which is empty if no skin
        /// has that group.
        /// </summary>
        public List<SkinData> GetSkinGroup(SkinData.SkinGroupType type)
        {
            return skins.FindAll(g => g.groupType == type);
        }  
        
        /// <summary>
        /// Looks up the regular skins first, so a name present in both sets resolves to the regular
        /// skin; returns null if the name is in neither.
        /// </summary>
        public SkinData GetSkin(string name)
        {
            if (skinMap.ContainsKey(name))
            {
                return skinMap[name];
            }

            //Only if normal skin is not found try extended one
            if (skinExtendedMap.ContainsKey(name))
            {
                return skinExtendedMap[name];
            }

            return null;
        }
        
        /// <summary>
        /// Same lookup order as GetSkin: regular emodjis first, then extended, otherwise null.
        /// </summary>
        public EmodjiData GetEmodji(int id)
        {
            if (emodjiMap.ContainsKey(id))
            {
                return emodjiMap[id];
            }
            
            if (emodjiExtendedMap.ContainsKey(id))
            {
                return emodjiExtendedMap[id];
            }

            return null;
        }

        public string GetRandomExtendedSkinName()
        {
            // The integer Random.Range excludes its upper bound, so the index stays within the
            // list; an empty list makes the indexer throw.
            var i = Random.Range(0, skinsExtended.Count);
            return skinsExtended[i].name;
        }

        public string GetRandomFleshEffect()
        {
            // Picks uniformly from the list; an empty list makes the indexer throw. The same holds
            // for the impact and explosion variants.
            return fleshEffects[Random.Range(0, fleshEffects.Count)];
        }

        public string GetRandomImpactEffect()
        {
            return impactEffects[Random.Range(0, impactEffects.Count)];
        }

        public string GetRandomExplosionEffect()
        {
            return explosionEffects[Random.Range(0, explosionEffects.Count)];
        }

        public void SpawnFlesh(Vector3 pos, Vector3 normal)
        {
            // Unity reports this size in megabytes, so devices with 1024 MB or less get no hit
            // effects at all.
            if (SystemInfo.systemMemorySize > 1024)
            {
                var fx = Boot.Spawn<BaseEffect>(GetRandomFleshEffect());
                fx.transform.SetPositionAndRotation(pos, Quaternion.LookRotation(normal));
            }
        }

        public void SpawnImpact(Vector3 pos, Vector3 normal)
        {
            if (SystemInfo.systemMemorySize > 1024)
            {
                var fx = Boot.Spawn<BaseEffect>(GetRandomImpactEffect());
                fx.transform.SetPositionAndRotation(pos, Quaternion.LookRotation(normal));
            }
        }

        public void SpawnExplosion(Vector3 pos, Vector3 normal)
        {
            if (SystemInfo.systemMemorySize > 1024)
            {
                var fx = Boot.Spawn<BaseEffect>(GetRandomExplosionEffect());
                fx.transform.SetPositionAndRotation(pos, Quaternion.LookRotation(normal));
            }
        }

        /// <summary>
        /// Spawns the effect named by the caller rather than a random one from the lists; the name
        /// is not checked here.
        /// </summary>
        public void SpawnExplosionByName(string name, Vector3 pos, Vector3 normal)
        {
            if (SystemInfo.systemMemorySize > 1024)
            {
                var fx = Boot.Spawn<BaseEffect>(name);
                fx.transform.SetPositionAndRotation(pos, Quaternion.LookRotation(normal));
            }
        }

        /// <summary>
        /// Any invalid config throws a UnityException and stops the rest of Init, leaving the maps
        /// partly filled.
        /// </summary>
        public void Init(WeaponsData weapons)
        {
            foreach (var skin in skins)
            {
                // Skin names are the map keys, so empty and duplicate names are rejected before
                // they are added.
                if (string.IsNullOrEmpty(skin.name))
                {
                    throw new UnityException(string.Format("Skin Name Is Empty"));
                }

                if (skinMap.ContainsKey(skin.name))
                {
                    throw new UnityException(string.Format("Duplicate Skin Name \"{0}\"", skin.name));
                }

                skinMap.Add(skin.name, skin);
                // Each skin prefab is pre-spawned once so later spawns can reuse it.
                Boot.PreSpawn(skin.prefab);
            }

            foreach (var skin in skinsExtended)
            {
                if (string.IsNullOrEmpty(skin.name))
                {
                    throw new UnityException(string.Format("Extended Skin Name Is Empty"));
                }

                if (skinExtendedMap.ContainsKey(skin.name))
                {
                    throw new UnityException(string.Format("Extended Duplicate Skin Name \"{0}\"", skin.name));
                }

                skinExtendedMap.Add(skin.name, skin);
                Boot.PreSpawn(skin.prefab);
            }

            // Emodjis are keyed by id, not name. A duplicate id throws, and the message shows that
            // entry's name.
            foreach (var emodji in emodjis)
            {
                if (emodjiMap.ContainsKey(emodji.id))
                {
                    throw new UnityException(string.Format("Duplicate Skin Emodji \"{0}\"", emodji.name));
                }

                emodjiMap.Add(emodji.id, emodji);
            }

            foreach (var emodji in emodjisExtended)
            {
                if (emodjiExtendedMap.ContainsKey(emodji.id))
                {
                    throw new UnityException(string.Format("Extended Duplicate Skin Name \"{0}\"", emodji.name));
                }

                emodjiExtendedMap.Add(emodji.id, emodji);
            }

            // The default skin and the start profile skin must both be regular skins; extended
            // skins are not accepted here.
            if (string.IsNullOrEmpty(defaultSkin) || !skinMap.ContainsKey(defaultSkin))
            {
                throw new UnityException(string.Format("Default Skin \"{0}\" Not Found", defaultSkin));
            }

            if (string.IsNullOrEmpty(startProfile.skin) || !skinMap.ContainsKey(startProfile.skin))
            {
                throw new UnityException(string.Format("Start Data Skin \"{0}\" Not Found", startProfile.skin));
            }

            if (startPlayer.maxHealth <= 0)
            {
                throw new UnityException(string.Format("Start Player Health \"{0}\" Must Be Greater Than 0", startPlayer.maxHealth));
            }

            // The start player must have exactly 10 slots, one per slot type.
            if (startPlayer.slots.Count != 10)
            {
                throw new UnityException(string.Format("Start Player Slots \"{0}\" Must Be Equal \"{1}\"", startPlayer.slots.Count, 10));
            }

            // Slot i must have type value i and a name equal to that type's name. So the list is
            // ordered by slot type, and an index into it gives the matching slot.
            for (var i = 0; i < startPlayer.slots.Count; i++)
            {
                var slot = startPlayer.slots[i];

                if (slot.name != slot.type.ToString())
                {
                    throw new UnityException(string.Format("Invalid Start Player Slot Name \"{0}\" Expected \"{1}\"", slot.name, slot.type));
                }

                if ((int)slot.type != i)
                {
                    throw new UnityException(string.Format("Invalid Start Player Slot Type \"{0}\" Expected \"{1}\"", slot.type, (SlotType)i));
                }

                // A slot's weapon must exist, and its own slot must match the slot it is placed
                // in.
                if (slot.HasWeapon)
                {
                    if (!weapons.HasWeapon(slot.weapon))
                    {
                        throw new UnityException(string.Format("Start Slot Weapon \"{0}\" For Not Found For Slot \"{1}\"", slot.weapon, slot.type));
                    }

                    var weapon = weapons.GetWeapon(slot.weapon);

                    if (weapon.slot != slot.type)
                    {
                        throw new UnityException(string.Format("Invalid Start Weapon \"{0}\" For Slot \"{1}\"", weapon.name, slot.type));
                    }
                }
            }

            // Holds references to the serialized step lists, not copies.
            AchievementsData = new Dictionary<AchievementType, List<AchievementData>>
            {
                {AchievementType.Kills, killAchievementSteps},
                {AchievementType.Wins, winsAchievementSteps},
                {AchievementType.Rounds, roundsAchievementSteps}
            };

            // Effects are pre-spawned here so the random spawn helpers can reuse them.
            foreach (var effect in fleshEffects)
            {
                Boot.PreSpawn<BaseEffect>(effect);
            }

            foreach (var effect in impactEffects)
            {
                Boot.PreSpawn<BaseEffect>(effect);
            }

            foreach (var effect in explosionEffects)
            {
                Boot.PreSpawn<BaseEffect>(effect);
            }

            inited = true;
        }
    }
}
