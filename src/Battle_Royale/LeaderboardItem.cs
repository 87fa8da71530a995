/*
 * Shows one leaderboard row. SetData copies a LeaderboardData's name, rate and position into three
 * text labels, and Reset blanks those same three labels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class LeaderboardItem : MonoBehaviour
    {
        [SerializeField]
        private Text playerName;
        [SerializeField]
        private Text delimeter;
        [SerializeField]
        private Text playerRate;
        [SerializeField]
        private Text playerPosition;

        public void SetData(LeaderboardData data)
        {
            if (data != null)
            {
                // An empty name is replaced inside the data object itself, so the caller's
                // LeaderboardData keeps the placeholder too; null data leaves the labels as they
                // were.
                if (string.IsNullOrEmpty(data.name))
                {
                    data.name = "Name";
                }
                playerName.text = data.name;
                playerRate.text = data.rate;
                playerPosition.text = data.position;
            }
        }

        public void Reset()
        {
            playerName.text =
                playerRate.text =
                playerPosition.text = string.Empty;
        }
    }
}
