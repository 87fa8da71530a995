using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The player's statistics on the PlayFab leaderboards, and the boards themselves.
	/// </summary>
	public class LeaderboardManager
	{
		/// <summary>
		/// The server adds value to the player's statistic.
		/// </summary>
		public void UpdatePlayerStatistics(int value, string statisticName)
		{
			var request = new UpdatePlayerStatisticsRequest { Statistics = new List<StatisticUpdate> { new StatisticUpdate { StatisticName = statisticName, Value = value } } };
			PlayFabClientAPI.UpdatePlayerStatistics(request, result => { }, OnError);
		}

		/// <summary>
		/// The first count rows of the board, highest first; positions count from 1.
		/// </summary>
		public void GetLeaderboard(string statisticName, int count, Action<List<LeaderboardData>> onResult)
		{
			var request = new GetLeaderboardRequest { StatisticName = statisticName, MaxResultsCount = count };
			PlayFabClientAPI.GetLeaderboard(request, result => onResult(result.Leaderboard.ConvertAll(entry => new LeaderboardData
			{
				name = entry.DisplayName,
				rate = entry.StatValue.ToString(),
				position = (entry.Position + 1).ToString()
			})), OnError);
		}

		private void OnError(PlayFabError error)
		{
			Debug.LogWarning("PlayFab: " + error.GenerateErrorReport());
		}
	}
}
