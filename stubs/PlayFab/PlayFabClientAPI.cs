// Stand-in for PlayFab.PlayFabClientAPI (PlayFab client SDK): a title server whose accounts (user data, display name,
// statistics) are kept in one file of the data folder, PlayFab.json; every answer arrives through the callbacks on the
// next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	public class PlayFabError
	{
		public string ErrorMessage;

		public string GenerateErrorReport()
		{
			return ErrorMessage;
		}
	}

	public static class PlayFabClientAPI
	{
		private class Account
		{
			public string PlayFabId;
			public string DisplayName;
			public Dictionary<string, string> Data = new Dictionary<string, string>();
			public Dictionary<string, int> Statistics = new Dictionary<string, int>();
		}

		// By custom id; null till the first call reads the file.
		private static Dictionary<string, Account> accounts;
		private static string file;
		private static Account session;

		static PlayFabClientAPI()
		{
			EngineHost.Resetting += () =>
			{
				accounts = null;
				session = null;
			};
		}

		private static Dictionary<string, Account> Accounts
		{
			get
			{
				if (accounts == null)
				{
					file = Path.Combine(Application.persistentDataPath, "PlayFab.json");
					accounts = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, Account>>(File.ReadAllText(file)) : new Dictionary<string, Account>();
				}
				return accounts;
			}
		}

		private static void Save()
		{
			File.WriteAllText(file, JsonConvert.SerializeObject(accounts, Formatting.Indented));
		}

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			Answer(false, errorCallback, () =>
			{
				Account account;
				bool created = !Accounts.TryGetValue(request.CustomId, out account);
				if (created)
				{
					if (request.CreateAccount != true)
						return "User not found";
					// The id is the new account count in 16 hex digits, so the first account gets
					// 0000000000000001, where the real service assigns its own ids.
					account = new Account { PlayFabId = (accounts.Count + 1).ToString("X16") };
					accounts.Add(request.CustomId, account);
					Save();
				}
				session = account;
				Result(resultCallback, new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created });
				return null;
			});
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			Answer(true, errorCallback, () =>
			{
				var data = session.Data.Where(pair => request.Keys == null || request.Keys.Contains(pair.Key))
					.ToDictionary(pair => pair.Key, pair => new UserDataRecord { Value = pair.Value });
				Result(resultCallback, new GetUserDataResult { Data = data });
				return null;
			});
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			var sent = request.Data.ToList();
			Answer(true, errorCallback, () =>
			{
				foreach (var pair in sent)
					session.Data[pair.Key] = pair.Value;
				Save();
				Result(resultCallback, new UpdateUserDataResult());
				return null;
			});
		}

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			string name = request.DisplayName;
			Answer(true, errorCallback, () =>
			{
				// Any name is taken, even one already in use or outside 3 to 25 characters, which
				// the real service refuses.
				session.DisplayName = name;
				Save();
				Result(resultCallback, new UpdateUserTitleDisplayNameResult { DisplayName = name });
				return null;
			});
		}

		// The title's statistics add up what is sent, as the game's one-per-kill and one-per-win updates need.
		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			var sent = request.Statistics.Select(s => new KeyValuePair<string, int>(s.StatisticName, s.Value)).ToList();
			Answer(true, errorCallback, () =>
			{
				foreach (var pair in sent)
				{
					int value;
					session.Statistics.TryGetValue(pair.Key, out value);
					session.Statistics[pair.Key] = value + pair.Value;
				}
				Save();
				Result(resultCallback, new UpdatePlayerStatisticsResult());
				return null;
			});
		}

		// Highest value first; Position counts from 0.
		public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			Answer(true, errorCallback, () =>
			{
				var board = Accounts.Values.Where(a => a.Statistics.ContainsKey(request.StatisticName))
					.OrderByDescending(a => a.Statistics[request.StatisticName])
					.Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, Position = i, StatValue = a.Statistics[request.StatisticName] })
					.Skip(request.StartPosition).Take(request.MaxResultsCount ?? 100).ToList();
				Result(resultCallback, new GetLeaderboardResult { Leaderboard = board });
				return null;
			});
		}

		// serve runs on the next frame and returns an error message, or null after answering.
		private static void Answer(bool needsLogin, Action<PlayFabError> errorCallback, Func<string> serve)
		{
			NextFrame.Add(() =>
			{
				// Calling without a login reaches errorCallback a frame later, where the SDK
				// throws a PlayFabException at the call.
				string error = needsLogin && session == null ? "Must be logged in to call this method" : serve();
				if (error != null && errorCallback != null)
					errorCallback(new PlayFabError { ErrorMessage = error });
			});
		}

		private static void Result<T>(Action<T> resultCallback, T result)
		{
			if (resultCallback != null)
				resultCallback(result);
		}
	}
}
