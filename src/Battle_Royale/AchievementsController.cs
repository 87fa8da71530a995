/*
 * Tracks three kinds of achievement progress (wins, kills and rounds), using step tables from the
 * game data and counters kept in the player profile. Init must run first: it fills the parallel
 * step, limit and type lists in Wins, Kills, Rounds order and registers a social achievement
 * object for every step id. IncrementAchievement then bumps the profile counter for a type, saves
 * it and pushes the new count to the achievements menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;




namespace Battle_Royale
{
    public class AchievementsController : SocialController
    {
        /// <summary>
        /// One step list per type, in the same order as _types, so an index from _types.IndexOf
        /// selects the matching steps and profile counter.
        /// </summary>
        private List<List<AchievementData>> _steps;
        private List<int> _limits;
        private List<AchievementType> _types;
        private IDictionary<string, IAchievement> achievement = new Dictionary<string, IAchievement>();


        public AchievementsController() {
        }

        public override void Init()
        {
            base.Init();
            var stepKills = Boot.Data.Game.killAchievementSteps;
            var stepWins = Boot.Data.Game.winsAchievementSteps;
            var stepRounds = Boot.Data.Game.roundsAchievementSteps;

            // Each limit is the value of the last step of its type, in Wins, Kills, Rounds order.
            this._limits = new List<int> {
                stepWins[stepWins.Count - 1].value,
                stepKills[stepKills.Count - 1].value,
                stepRounds[stepRounds.Count - 1].value
            };


            this._steps = new List<List<AchievementData>> { stepWins, stepKills, stepRounds };
            this._types = new List<AchievementType> {AchievementType.Wins, AchievementType.Kills, AchievementType.Rounds};

            
            for (int i = 0; i < _steps.Count; i++)
            {
                for (int j = 0; j < _steps[i].Count; j++) {
                    IAchievement socialAchievement = Social.CreateAchievement();
                    socialAchievement.id = _steps[i][j].id;
                    // Dictionary.Add throws on a repeated key, so step ids must be unique across
                    // all three types.
                    achievement.Add(socialAchievement.id, socialAchievement);
                }
            }
        }

        private AchievementData AchievementLevel(AchievementType type, int val)
        {
            var typeIndex = this._types.IndexOf(type);
            // Returns the first step whose value is at least val, so steps are expected in
            // ascending order; with values 10, 50, 100, a val of 30 returns the 50 step and a val
            // of 150 falls through to null.
            for (int i = 0; i < this._steps[typeIndex].Count; i++) {
                if (val <= this._steps[typeIndex][i].value) {
                    return this._steps[typeIndex][i];
                }
            }
            return null;
        }

        public void IncrementAchievement(AchievementType type)
        {
            // The profile counter list is indexed by the type's position in _types (Wins 0, Kills
            // 1, Rounds 2), and the new count is saved before the menu shows it.
            int cur = Boot.Data.Profile.achievements[this._types.IndexOf(type)];
            Boot.Data.Profile.achievements[this._types.IndexOf(type)] = cur + 1;
            Boot.Data.Profile.SaveRequest();

            Boot.Get<UIAchievementMenu>().SetProgress(type, cur + 1);
        }

        private void Result(bool success)
        {

        }

        private IAchievement getAchievement(string id)
        {
            // The indexer throws for an id that Init did not register.
            return this.achievement[id];
        }

        void onReportProgressComplete(bool success)
        {
            Debug.Log("onProcessAuthentication: " + success);
        }
    }
}
