using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The player's PlayFab account: login, the profile copy on the server, the display name.
	/// </summary>
	public class PlayFabClient
	{
		/// <summary>
		/// Logs in with the profile's guid (the account is made on the first login) and hands the
		/// user data to Data. A new account first gets the local profile, as Data only takes up a
		/// profile the server holds (and only then sends the nick).
		/// </summary>
		public void Login(Profile profile)
		{
			var request = new LoginWithCustomIDRequest { CustomId = profile.guid.ToString(), CreateAccount = true };
			PlayFabClientAPI.LoginWithCustomID(request, result =>
			{
				if (result.NewlyCreated)
				{
					Boot.Data.SavePlayFab();
				}
				PlayFabClientAPI.GetUserData(new GetUserDataRequest(), data => Boot.Data.PlayFabGetDataCallBack(data.Data), OnError);
			}, OnError);
		}

		public void SetUserData(Profile profile)
		{
			var request = new UpdateUserDataRequest { Data = new Dictionary<string, string> { { "Profile", profile.ToJson() } } };
			PlayFabClientAPI.UpdateUserData(request, result => { }, OnError);
		}

		public void SetNick(string nick, string extra)
		{
			var request = new UpdateUserTitleDisplayNameRequest { DisplayName = nick + extra };
			PlayFabClientAPI.UpdateUserTitleDisplayName(request, result => { }, OnError);
		}

		private void OnError(PlayFabError error)
		{
			Debug.LogWarning("PlayFab: " + error.GenerateErrorReport());
		}
	}
}
