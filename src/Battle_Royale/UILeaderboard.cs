using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	/// <summary>
	/// The leaderboard screen: the best killers and the best winners, a row each.
	/// </summary>
	public class UILeaderboard : BaseUI
	{
		[SerializeField] private Text killsTitle;
		[SerializeField] private List<LeaderboardItem> kills;
		[SerializeField] private Text winnersTitle;
		[SerializeField] private List<LeaderboardItem> winners;

		protected override void OnSpawn()
		{
			base.OnSpawn();
			Boot.Localization.OnLanguageChanged += InitLocalization;
		}

		private void InitLocalization()
		{
			killsTitle.text = Boot.Localization.Get("tops_kills");
			winnersTitle.text = Boot.Localization.Get("tops_winners");
		}

		public void Initialize()
		{
			Fill("kills", kills);
			Fill("winners", winners);
		}

		/// <summary>
		/// Rows past the end of the board are hidden.
		/// </summary>
		private void Fill(string statisticName, List<LeaderboardItem> rows)
		{
			Boot.LeaderboardManager.GetLeaderboard(statisticName, rows.Count, board =>
			{
				for (int i = 0; i < rows.Count; i++)
				{
					rows[i].gameObject.SetActive(i < board.Count);
					rows[i].SetData(i < board.Count ? board[i] : null);
				}
			});
		}
	}
}
