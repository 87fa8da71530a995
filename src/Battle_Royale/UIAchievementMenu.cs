/*
 * Shows achievement progress through a menu that owns a list of line widgets and forwards point
 * totals to them, either by achievement type or by list index. Each line loads the threshold
 * values for its type from game data when Init runs. For a point total it works out the reached
 * level, lights one image per reached level and fills a bar toward the next threshold. It also
 * writes a localized title that has the threshold inserted. The menu and every line subscribe to
 * the language-changed event to refresh their text. Init must run before SetProgress, because the
 * thresholds are loaded there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIAchievementMenu : BaseUI
    {
        [SerializeField] private List<UIAchievementsLine> _lines;
        [SerializeField] private Text _title;

        private Localization localization;

        protected override void OnSpawn()
        {
            base.OnSpawn();

            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            // Loads thresholds and subscribes each line; any later SetProgress call depends on
            // this.
            for (int i = 0; i < _lines.Count; i++)
            {
                _lines[i].Init();
            }
        }

        private void InitLocalization()
        {
            _title.text = localization.Get("achievements");
        }

        /// <summary>
        /// Updates every line whose type matches, so two lines with the same type both change.
        /// </summary>
        public void SetProgress(AchievementType type, int points)
        {
            for (int i = 0; i < _lines.Count; i++)
            {
                if(_lines[i].type == type)
                    _lines[i].SetProgress(points);
            }
        }
        
        public void SetProgress(int index, int points)
        {
            _lines[index].SetProgress(points);
        }

        /// <summary>
        /// Pairs profile achievement i with line i, so the profile list must follow the line order
        /// and hold no more entries than there are lines.
        /// </summary>
        public void UpdateAchievements()
        {
            for (int i = 0; i < Boot.Data.Profile.achievements.Count; i++)
            {
                SetProgress(i, Boot.Data.Profile.achievements[i]);
            }
        }

        /// <summary>
        /// Hides the ad banner whenever the menu becomes active, if an ad manager exists.
        /// </summary>
        private void OnEnable()
        {
            if (Boot.AdsManager != null)
            {
                Boot.AdsManager.HideBanner();
            }
        }
    }

    public class UIAchievementsLine : MonoBehaviour
    {
        [Serializable]
        private class UIAchievementsLvl
        {
            public Image image;
            public Text points;
            public string achievementTitleLocId;
        }

        public AchievementType type;

        [SerializeField]
        private List<UIAchievementsLvl> _lvls;

        [SerializeField]
        private Image _progress;

        [SerializeField]
        private Text _progressText;

        [SerializeField]
        private Text _achievementTitle;

        private List<AchievementData> _data;
        private Localization localization;
        private int _lvl;

        /// <summary>
        /// Writes each threshold into the level widget with the same index, so _lvls needs at least
        /// as many entries as the threshold list.
        /// </summary>
        public void Init()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            _data = Boot.Data.Game.AchievementsData[type];

            for (int i = 0; i < _data.Count; i++)
            {
                _lvls[i].points.text = _data[i].value.ToString();
            }
        }

        private void InitLocalization()
        {
            SetAchievementUiData(_lvl);
        }

        /// <summary>
        /// Example with thresholds 10, 50 and 100 and 60 points: the level is 2, images 0 and 1
        /// turn white and image 2 turns black, the fill is 60/100 = 0.6 and the text is "60/100".
        /// </summary>
        public void SetProgress(int points)
        {
            var currentLvl = GetLvl(points);

            Debug.Log(type + " // " + currentLvl);

            for (int i = 0; i < _lvls.Count; i++)
            {
                if (currentLvl > i)
                {
                    _lvls[i].image.color = Color.white;
                }
                else
                {
                    _lvls[i].image.color = Color.black;
                }
            }
            
            // With all thresholds passed, the level equals the count; it is stepped back to the
            // last threshold so the index stays in range. For example, 150 points gives "150/100".
            if(currentLvl==_data.Count)
                currentLvl--;

            _lvl = currentLvl;
            _progress.fillAmount = (float) points / _data[currentLvl].value;

            _progressText.text = points + "/" + _data[currentLvl].value;
        }

        /// <summary>
        /// Returns the index of the first threshold above the points, or the count when none is. A
        /// total equal to a threshold counts as reached: 50 points with thresholds 10, 50 and 100
        /// gives 2. The title is also refreshed as a side effect.
        /// </summary>
        private int GetLvl(int points)
        {
            for (int i = 0; i < _data.Count; i++)
            {
                if (points < _data[i].value)
                {
                    SetAchievementUiData(i);
                    return i;
                }
            }

            SetAchievementUiData(_data.Count);
            return _data.Count;
        }

        private void SetAchievementUiData(int lvl)
        {
            // Clamps the past-the-end level onto the last threshold. The localized title is a
            // format string that receives the threshold value as its first argument.
            if(lvl == _data.Count)
                lvl--;
            _achievementTitle.text = string.Format(localization.Get(_lvls[lvl].achievementTitleLocId),_data[lvl].value.ToString());
        }
    }
}
