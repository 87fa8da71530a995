/*
 * One daily reward entry and the saved daily progress. Get credits the reward as radios or money,
 * advances the profile's daily day index, wrapping to zero after the last configured reward, and
 * stores the time of the next claim. It then requests a profile save. DailyData is the
 * serializable record kept in the profile.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Battle_Royale
{
    [Serializable]
    public class DailyReward
    {
        public RewardType type;
        public ObscuredInt value;
        public ObscuredInt day;
        private DateTime _timeCollect;

        private readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The day advanced here is read from the profile, not from this entry's own day field.
        /// </summary>
        public void Get()
        {
            if (type == RewardType.Radios)
            {
                Boot.Data.AddRadios(value);
            }
            else if (type == RewardType.Money)
            {
                Boot.Data.AddMoney(value);
            }

            // Wraps the day index: with 7 configured rewards, day 6 gives 7, which is at least 7,
            // so the next day becomes 0.
            int nextDay = Boot.Data.Profile.daily.day + 1;
            Debug.Log($"nextReward {nextDay} ## {Boot.Data.Game.dailyRewards.Count}");
            if (nextDay >= Boot.Data.Game.dailyRewards.Count)
            {
                nextDay = 0;
            }

            DailyData data = new DailyData
            {
                day = nextDay,
            };

            // Seconds from the epoch to one day after now; this is the stored time of the next
            // claim.
            var timestamp = DateTime.Now + TimeSpan.FromDays(1) - Epoch;
            // Invariant culture keeps the decimal separator the same on every device, so the
            // string parses back the same way.
            data.time = timestamp.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
            Boot.Data.Profile.daily = data;
            Boot.Data.Profile.SaveRequest();
        }

        public enum RewardType
        {
            Radios,
            Money,
        }
    }

    /// <summary>
    /// Saved daily state: the index of the next reward and the next claim time as seconds in text
    /// form.
    /// </summary>
    [Serializable]
    public class DailyData
    {
        [SerializeField]
        public int day;

        [SerializeField]
        public string time;
    }
}
