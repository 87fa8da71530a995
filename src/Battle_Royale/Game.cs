/*
 * Runs the main-menu game flow: starting analytics and the network game, answering connection or
 * version failures with message boxes, and buying or spending radios and other items with in-game
 * money. OnSpawn caches references from Boot, so it must run after Boot.Data is initialised. The
 * cached message texts stay null until InitLocalization runs, and it reruns on every language
 * change. Purchases check money when the prompt opens and take it only when the confirm dialog is
 * accepted, through Data's setters, so the profile saves and listeners update.
 */
namespace Battle_Royale {
	using System;
	using System.IO;
	using UnityEngine.UI;
	using PlayFab;
	using PlayFab.ClientModels;

	public class Game : BaseObj {
		Data data;
		Profile profile;
		GameData gameData;
		UIRoot uiRoot;
		UIMessageBox messageBox;
		UIMessageConfirmBuy messageConfirmBuy;
		NetGame netGame;
		Analytics analytics;

		string radioTextNotEnough;
		string radioHeaderEnough;
		string tryBuyHeader;
		string tryBuyTextNotEnough;
		string tryBuyHeaderNotEnough;
		string updateText;
		string versionOld;
		string connectionError;
		string checkInternet;
		HttpConnection http;

		Localization localization;
		protected override void OnSpawn() {
			localization = Boot.Localization;
			localization.OnLanguageChanged += InitLocalization;
			data = Boot.Data;
			profile = data.Profile;
			gameData = data.Game;
			uiRoot = Boot.UIRoot;
			messageBox = uiRoot.MessageBox;
			messageConfirmBuy = uiRoot.MessageConfirmBuy;
			netGame = Boot.NetGame;
			analytics = Boot.Analytics;

			http = new HttpConnection("http://203.0.113.10/api/");
		}

		public void InitLocalization() {
			radioTextNotEnough = localization.Get("radioTextNotEnough");
			radioHeaderEnough = localization.Get("radioHeaderEnough");
			tryBuyHeaderNotEnough = localization.Get("tryBuyHeaderNotEnough");
			tryBuyTextNotEnough = localization.Get("tryBuyTextNotEnough");
			tryBuyHeader = localization.Get("tryBuyHeader");
			updateText = localization.Get("update");
			versionOld = localization.Get("vesrionOld");
			connectionError = localization.Get("connectionError");
			checkInternet = localization.Get("technicalWork");
		}

		/// <summary>
		/// Registers both analytics services, then waits five frames before netGame.Go.
		/// </summary>
		public void StartGame() {
			analytics.Init();
			analytics.AddService(Boot.Create<UnityAnalyticsService>());
			analytics.AddService(Boot.Create<AppsFlyerAnalyticsService>());

			Boot.WaitFrames(5, () => {
				netGame.Go();
			});
		}

		public void OldVersion() {
			Boot.UIRoot.MessageBox.ShowMessage(updateText, versionOld, () => {
				UnityEngine.Application.OpenURL("https://play.google.com/store/apps/details?id=com.zalrarel.BattleGroundRoyale");
			});
		}

		/// <summary>
		/// Accepting the error box restarts the flow through Go(false).
		/// </summary>
		public void FailConnection() {
			Boot.UIRoot.MessageBox.ShowMessage(connectionError, checkInternet, () => {
				Go(false);
			});
		}

		/// <summary>
		/// With checkVersion false this does the same as StartGame; with true it does nothing.
		/// </summary>
		public void Go(bool checkVersion) {
			if(checkVersion == false) {
				analytics.Init();
				analytics.AddService(Boot.Create<UnityAnalyticsService>());
				analytics.AddService(Boot.Create<AppsFlyerAnalyticsService>());

				Boot.WaitFrames(5, () => {
					netGame.Go();
				});
			}
		}

		/// <summary>
		/// Compares the major, minor and patch numbers in order. 1.2.3 against 1.3.0 fails on the
		/// minor number, and 2.0.0 against 1.9.9 passes on the major number. Both strings need at
		/// least three numeric parts, or int.Parse or the indexing throws; any extra parts are
		/// ignored.
		/// </summary>
		private bool IsVersionAllowed(string minAllowed) {
			var curParts = UnityEngine.Application.version.Split('.');
			var minAllowedParts = minAllowed.Split('.');

			int[] numCur = new int[3] { int.Parse(curParts[0]), int.Parse(curParts[1]), int.Parse(curParts[2]) };
			int[] numMinAllowed = new int[3] { int.Parse(minAllowedParts[0]), int.Parse(minAllowedParts[1]), int.Parse(minAllowedParts[2]) };

			if(numCur[0] < numMinAllowed[0]) {
				return false;
			}

			if(numCur[0] == numMinAllowed[0]) {
				if(numCur[1] < numMinAllowed[1]) {
					return false;
				}
				if(numCur[1] == numMinAllowed[1]) {
					if(numCur[2] < numMinAllowed[2]) {
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Money is checked when the prompt opens, but the price is taken from profile.money as it
		/// stands when the purchase is confirmed.
		/// </summary>
		public void TryBuyRadio() {
			if(profile.money < gameData.radioPrice)
				messageBox.ShowMessage(tryBuyHeaderNotEnough, string.Format(radioTextNotEnough, gameData.radioPrice));
			else
				messageConfirmBuy.ShowQuestion(radioHeaderEnough, gameData.radioPrice, () => {
					data.SetMoney(profile.money - gameData.radioPrice);
					TakeRadio();
					Boot.UIRoot.SetMenuMain();
				});
		}

		public void TakeRadio() {
			data.SetRadios(profile.radios + 1);
		}

		/// <summary>
		/// The name is appended to the not-enough text and shown upper-cased in the confirm header.
		/// The callback runs only after the price is taken.
		/// </summary>
		public void TryBuy(int price, string name, Action callback) {
			if(profile.money < price)
				messageBox.ShowMessage(tryBuyHeaderNotEnough, string.Format(tryBuyTextNotEnough + " " + name, price));
			else
				messageConfirmBuy.ShowQuestion(tryBuyHeader + " " + name.ToUpper() + "?", price, () => {
					data.SetMoney(profile.money - price);
					callback.Invoke();
				});
		}

		/// <summary>
		/// With no radios this does nothing. Otherwise one radio is spent before the player's
		/// character drops it over the network.
		/// </summary>
		public void RadioSpawn() {
			if(profile.radios <= 0) {
				return;
			}
			data.SetRadios(profile.radios - 1);
			netGame.SelfPlayer.Character.NetRadioDrop();
		}
	}
}
