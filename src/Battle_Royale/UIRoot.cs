/*
 * Builds the whole in-game and menu UI under one root object, wires the button handlers, and
 * decides which panels are visible. Init creates every panel as a child of this transform and ends
 * in the Black state, so it must run before any Set method, UpdateState or an Escape press; until
 * then the panel fields are null and UpdateState would throw. Three values drive visibility: the
 * main, menu and game states, plus the paused flag. Each Set method writes those values and then
 * calls UpdateState, which recomputes every managed panel from them. ShowSpecialOffer also rotates
 * through the offer types using a turn index stored in Settings.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;

namespace Battle_Royale
{
	public class UIRoot : BaseObj
	{
		private Canvas canvas;
		/// <summary>
		/// Assigned in the inspector rather than in Init, and returned unchanged by
		/// CanvasRectTransform.
		/// </summary>
		[SerializeField]
		private RectTransform _canvasRectTransform;
		private UIRotate rotate;
		private UIHangarRotator hangarRotator;
		private UIChristmasTree christmasTree;
		private UIStick stick;
		private UIMain main;
		private UISkins skins;
		private UIEmodji emodji;
		private UIMenuMoney menuMoney;
		private UIMenuBack menuBack;
		private UIIndicators indicators;
		private UIMatch match;
		private UIPlayer player;
		private UIEquipment equipment;
		private UIBattle battle;
		private UIPause pause;
		private UIMessageBox messageBox;
		private UIMessageConfirmBuy messageConfirmBuy;
		private UIFreeCashMessage messageFreeCash;
		private UIDefeat defeat;
		private UIVictory victory;
		private UIReady ready;
		private UIStats stats;
		private UIBlack black;
		private UIShopTab shopTab;
		private UIWeaponSkins weaponSkins;
		private UICashShop cashShop;
		private UIRadio radioShop;
		private UISettings settings;
		private UIDamageDirection damageDirection;
		private UIUpgradeWeapons upgradeWeapons;
		private UILeaderboard leaderBoard;
		/// <summary>
		/// Created inactive in Init. UpdateState never toggles it, so only outside callers that go
		/// through MenuHack change its visibility.
		/// </summary>
		private UIMenuHack _menuHack;
		private UISniperAim _sniperAim;
		private UIGameModes _gameModes;
		private UIAchievementMenu achievements;
		private UIOperationLoader _operationLoader;
		private UIGrenadesTab _grenadesTab;
		private UIDamageNumbers _damageNumbers;
		private UIKillLog _killLog;
		/// <summary>
		/// Stays null unless the AdOfferShows setting is true when Init runs, which is why
		/// UpdateState checks it before use.
		/// </summary>
		private UIAdOffer _adOffer;
		private UIGrenadeShop _grenadeShop;
		private UIGrenadesBattle _grenadesBattle;
		private UIAdVideo adVideo;
		private UIBlind blind;
        private UIDaily _daily;

		public UIRotate Rotate { get { return rotate; } }
		public UIMain Main { get { return main; } }
		public UIHangarRotator HangarRotator { get { return hangarRotator; } }
		public UIChristmasTree ChristmasTree { get { return christmasTree; } }
		public UIStick Stick { get { return stick; } }
		public UIIndicators Indicators { get { return indicators; } }
		public UIMatch Match { get { return match; } }
		public UIPlayer Player { get { return player; } }
		public UIEquipment Equipment { get { return equipment; } }
		public UIBattle Battle { get { return battle; } }
		public UIDefeat Defeat { get { return defeat; } }
		public UIVictory Victory { get { return victory; } }
		public UIReady Ready { get { return ready; } }
		public UIStats Stats { get { return stats; } }
		public UISkins Skins { get { return skins; } }
		public UIWeaponSkins WeaponSkins { get { return weaponSkins; } }
		public UIEmodji Emodji { get { return emodji; } }
		public UIPause Pause { get { return pause; } }
		public UIMessageBox MessageBox { get { return messageBox; } }
		public UIAchievementMenu AchievementsMenu { get { return achievements; } }
		public UIMessageConfirmBuy MessageConfirmBuy { get { return messageConfirmBuy; } }
		public UIFreeCashMessage MessageFreeCash { get { return messageFreeCash; } }
		public UIDamageDirection DamageDirection { get { return damageDirection; } }
		public UIMenuHack MenuHack { get { return _menuHack; } }
		public UIGameModes GameModes { get { return _gameModes; } }


		public UISniperAim SniperAim { get { return _sniperAim; } }

		public UIDamageNumbers DamageNumbers { get { return _damageNumbers; } }

		public UIUpgradeWeapons UpgradeWeapons { get { return upgradeWeapons; } }
		public UIOperationLoader OperationLoader { get { return _operationLoader; } }
		public UIAdVideo AdVideo { get { return adVideo; } }

		public UIGrenadesBattle GrenadesBattle
		{
			get { return _grenadesBattle; }
		}

		public UIKillLog KillLog
		{
			get { return _killLog; }
		}

		public UIBlind Blind
		{
			get { return blind; }
		}

		public enum MainState
		{
			Unknown,
			Black,
			Menu,
			Game,
			Lobby,
		}
		/// <summary>
		/// Backing field for mainState. Writing through the property is what raises
		/// OnMainStateChanged, so Set methods use the property rather than this field.
		/// </summary>
		private MainState _mainState;
        private bool paused = false;
        /// <summary>
        /// Holds the most recently instantiated offer from ShowSpecialOffer. Each completed load
        /// overwrites it.
        /// </summary>
        public UIOfferBase currentOffer = null;
        /// <summary>
        /// The setter raises OnMainStateChanged on every assignment, even when the new value equals
        /// the old one. Because every Set method assigns mainState, listeners can receive calls
        /// such as (Menu, Menu).
        /// </summary>
        private MainState mainState
		{
			get
			{
				return _mainState;
			}
			set
			{
				var oldState = _mainState;
				_mainState = value;
				if (OnMainStateChanged != null)
				{
					OnMainStateChanged(oldState, _mainState);
				}
			}
		}

        public bool Paused { get { return paused; } }
		public event Action<MainState, MainState> OnMainStateChanged;
		public MainState GetMainState { get { return mainState; } }

		public Canvas Canvas
		{
			get
			{
				return canvas;
			}
		}

		public RectTransform CanvasRectTransform
		{
			get
			{
				return _canvasRectTransform;
			}
		}

		public enum MenuState
		{
			Unknown,
			Main,
			Skins,
			Slots,
			Scene,
			Shop,
			CashShop,
			Settings,
			Radio,
			UpgardeWeapons,
			Leadeboard,
			Achievements,
			GameMode,
			Emodji,
			WeaponSkins,
			GrenadesShop,


		}

		private MenuState _menuState;
		/// <summary>
		/// This public setter changes only the menu state, then calls UpdateState. The main and
		/// game states are left as they are. The private menuState setter, by contrast, does not
		/// refresh any panel.
		/// </summary>
		public MenuState UIMenuState
		{
			get
			{
				return menuState;
			}
			set
			{
				menuState = value;
				UpdateState();
			}
		}
		/// <summary>
		/// Like mainState, this raises OnMenuStateChanged on every write, including unchanged
		/// values. The Set methods write it after mainState, so listeners see the main-state event
		/// first.
		/// </summary>
		private MenuState menuState
		{
			get
			{
				return _menuState;
			}
			set
			{
				var oldState = _menuState;
				_menuState = value;
				if (OnMenuStateChanged != null)
				{
					OnMenuStateChanged(oldState, _menuState);
				}
			}
		}
		public event Action<MenuState, MenuState> OnMenuStateChanged;

		public enum GameState
		{
			Unknown,
			Wait,
			Chopper,
			Drop,
			Parachute,
			Battle,
			Car,
			Observer,
		}
		/// <summary>
		/// Unlike the other two states, changes here raise no event. Listeners only see them
		/// through the UI that UpdateState shows.
		/// </summary>
		private GameState gameState = GameState.Unknown;
		public GameState GetGameState { get { return gameState; } }

		private bool inited = false;
		/// <summary>
		/// Records whether the player was in first-person mode before ShowSniperAim forced first
		/// person. The value is only captured when not in a car.
		/// </summary>
		private bool _isFirstPerson;

		/// <summary>
		/// Passing false for worldPositionStays keeps the child's local position, rotation and
		/// scale relative to this root instead of preserving its world placement.
		/// </summary>
		public void AssignParent(Transform child)
		{
			child.SetParent(transform, false);
		}

		public void Init()
		{
			// This is null if no Canvas sits on the same GameObject.
			canvas = GetComponent<Canvas>();
			
			rotate = Boot.Create<UIRotate>(transform);
			hangarRotator = Boot.Create<UIHangarRotator>(transform);
			
			menuMoney = Boot.Create<UIMenuMoney>(transform);

			stick = Boot.Create<UIStick>(transform);
			
			_grenadesTab = Boot.Create<UIGrenadesTab>(transform);

			
			// The setting is read once here. Changing it later neither creates nor removes the ad
			// offer panel.
			if (Settings.Inst.AdOfferShows.Bool)
			{
				_adOffer = Boot.Create<UIAdOffer>(transform);
			}

			main = Boot.Create<UIMain>(transform);
			
			_grenadeShop = Boot.Create<UIGrenadeShop>(transform);
			
			shopTab = Boot.Create<UIShopTab>(transform);
			weaponSkins = Boot.Create<UIWeaponSkins>(transform);

			cashShop = Boot.Create<UICashShop>(transform);

			skins = Boot.Create<UISkins>(transform);
			emodji = Boot.Create<UIEmodji>(transform);
			

			radioShop = Boot.Create<UIRadio>(transform);
			settings = Boot.Create<UISettings>(transform);
			

			_sniperAim = Boot.Create<UISniperAim>(transform);
			// Sniper aim starts hidden. ShowSniperAim activates it, and UpdateState reads its
			// activeSelf to decide the reticle.
			_sniperAim.gameObject.SetActive(false);

			_damageNumbers = Boot.Create<UIDamageNumbers>(transform);
			indicators = Boot.Create<UIIndicators>(transform);

			Boot.PreSpawn<UIGetIn>();

			player = Boot.Create<UIPlayer>(transform);
			equipment = Boot.Create<UIEquipment>(transform);
			battle = Boot.Create<UIBattle>(transform);
			_grenadesBattle = Boot.Create<UIGrenadesBattle>(transform);

			match = Boot.Create<UIMatch>(transform);
			pause = Boot.Create<UIPause>(transform);
			blind = Boot.Create<UIBlind>(transform);
			_killLog = Boot.Create<UIKillLog>(transform);

			defeat = Boot.Create<UIDefeat>(transform);
			victory = Boot.Create<UIVictory>(transform);
			ready = Boot.Create<UIReady>(transform);
			stats = Boot.Create<UIStats>(transform);
            
            _operationLoader = Boot.Create<UIOperationLoader>(transform);

            _daily = Boot.Create<UIDaily>(transform);
            christmasTree = Boot.Create<UIChristmasTree>(transform);

			// Stats is not managed by UpdateState, so it stays hidden until other code enables it.
			stats.gameObject.SetActive(false);
			black = Boot.Create<UIBlack>(transform);
			upgradeWeapons = Boot.Create<UIUpgradeWeapons>(transform);
			leaderBoard = Boot.Create<UILeaderboard>(transform);

			_menuHack = Boot.Create<UIMenuHack>(transform);
			_menuHack.gameObject.SetActive(false);

			_gameModes = Boot.Create<UIGameModes>(transform);
			// The game modes panel is activated by OnBtnPlay and deactivated by UpdateBack or
			// PlayGame, not by UpdateState.
			_gameModes.gameObject.SetActive(false);

			// Each mode button creates its game mode through Boot.CreateGameMode first and then
			// runs PlayGame.
			_gameModes.BtnBattleGround.OnClick += BtnBattleGroundClick;
			_gameModes.BtnSquad.OnClick += BtnSquadClick;
			_gameModes.BtnZombies.OnClick += BtnZombiesClick;

			achievements = Boot.Create<UIAchievementMenu>(transform);
            paused = false;
            messageConfirmBuy = Boot.Create<UIMessageConfirmBuy>(transform);
            messageFreeCash = Boot.Create<UIFreeCashMessage>(transform);
            messageBox = Boot.Create<UIMessageBox>(transform);
            damageDirection = Boot.Create<UIDamageDirection>(transform);

			main.BtnPlay.OnClick += OnBtnPlay;
			main.BtnSkip.OnClick += OnBtnSkip;
			main.BtnShop.OnClick += OnBtnShop;
			main.BtnSettings.OnClick += OnBtnSettings;
			main.BtnUpgrade.OnClick += OnBtnUpgrade;
			main.BtnBuyRadio.OnClick += (btn) =>
			{
				SetMenuRadio();
			};
			// The Restored preference is set to 1, and the button is hidden right after
			// RestorePurchases is called. No result from that call is checked.
			main.BtnRestorePurchasing.OnClick += (btn) =>
			{
				Boot.Purchaser.RestorePurchases();
				PlayerPrefs.SetInt("Restored", 1);
				main.btnRestorePurchasing.gameObject.SetActive(false);
			};
			main.BtnLeaderBoard.OnClick += OnBtnLeaderboard;
			main.BtnAchievements.OnClick += OnBtnAchievements;
            main.BtnDaily.OnClick += OnBtnDaily;

			radioShop.BtnNo.OnClick += (btn) =>
			{
				SetMenuMain();
			};

			// If the ad is not ready yet, the operation loader gets a readiness condition and
			// ShowRadioAds as its success action, so the ad plays once AdsManager reports ready.
			radioShop.BtnYes.OnClick += (btn) =>
			{
                if (Boot.AdsManager.IsReady())
				{
					ShowRadioAds();
				}
				else
				{
					// This local settings variable shadows the settings panel field inside this
					// lambda. It only configures the loader.
					UIOperationLoader.UIOperationLoaderSettings settings = new UIOperationLoader.UIOperationLoaderSettings();
					settings.nextTryActionCondition = () => Boot.AdsManager.IsReady();
					settings.successAction = () => ShowRadioAds();
					settings.nextTryTime = 1f;
					Boot.UIRoot.OperationLoader.StartTrier(settings);
				}
			};

			battle.BtnRadio.OnClick += (btn) =>
			{
				Boot.Game.RadioSpawn();
			};

			pause.BtnPause.OnClick += OnBtnPause;
			pause.BtnUnpause.OnClick += OnBtnUnpause;
			pause.BtnQuit.OnClick += OnBtnQuit;

			menuMoney.ButtonOpenShop.OnClick += OnClickOpenShop;
			menuMoney.ButtonShop.OnClick += OnBtnShop;

			// Picking a skin or an emoji acts like pressing back. UpdateBack then returns to the
			// main menu, and for emoji it also calls SelectedEmodji.
			skins.OnSkinSelected += () => OnBtnBack(null);
			emodji.OnEmodjiSelected += () => OnBtnBack(null);

			menuBack = Boot.Create<UIMenuBack>(transform);
			menuBack.BtnBack.OnClick += OnBtnBack;


			
			adVideo = Boot.Create<UIAdVideo>(transform);
			
			// Runs last because UpdateState touches nearly every panel field, so all of them must
			// already exist. This leaves the UI in the Black state with menu and game set to
			// Unknown.
			SetBlack();

			inited = true;
		}

		/// <summary>
		/// Both callbacks return to the main menu. Only the first one grants the radio through
		/// Game.TakeRadio before doing so.
		/// </summary>
		private void ShowRadioAds()
		{
            Boot.AdsManager.ShowRewarded(() =>
            {
                Boot.Game.TakeRadio();
                SetMenuMain();
            },
			() => 
			{
				SetMenuMain();
			});
		}
		
		private void OnClickOpenShop(ButtonAdvanced btn)
		{
			SetMenuCashShop();
		}

		/// <summary>
		/// Going offline forces the main menu before the flag reaches the main panel. Going online
		/// only updates the main panel and keeps the current state.
		/// </summary>
		public void SetOffline(bool offline)
		{
			if (offline)
			{
				SetMenuMain();
			}
			main.SetOffline(offline);
		}
		
		
		/// <summary>
		/// Resets the menu and game states to Unknown, so UpdateState hides every menu and battle
		/// panel and shows only the black screen. Hints are shown only when requested.
		/// </summary>
		public void SetBlack(bool hints = false)
		{
			mainState = MainState.Black;
			menuState = MenuState.Unknown;
			gameState = GameState.Unknown;

			if(hints)
			{
				black.ShowHint();
			}
			
			
			UpdateState();
		}
		public void BlackHideHints()
		{
			black.HideHints();
		}

		public void SetMenuMain()
		{
			// Refreshes the lobby character to the profile's skin so the main menu shows the
			// current choice. This is skipped when there is no menu map.
			if(Boot.MapMenu != null)
			{
				Boot.MapMenu.UpdateSkin(Boot.Data.Profile.skin);
			}
			
			mainState = MainState.Menu;
			menuState = MenuState.Main;
			gameState = GameState.Unknown;
			
			UpdateState();
		}
		public void SetUpgradeWeapons()
		{
			mainState = MainState.Menu;
			menuState = MenuState.UpgardeWeapons;
			gameState = GameState.Unknown;
			
			UpdateState();
		}
		
		public void SetLeaderBoard()
		{
			mainState = MainState.Menu;
			menuState = MenuState.Leadeboard;
			gameState = GameState.Unknown;
			
			UpdateState();
			// Messages are requested after UpdateState, and UpdateState has already called
			// leaderBoard.Initialize because this state enables the leaderboard.
			Boot.Data.GetMessages();
		}

		public void SetAchievements()
		{
			mainState = MainState.Menu;
			menuState = MenuState.Achievements;
			gameState = GameState.Unknown;

			UpdateState();
		}
		
		public void SetMenuShop()
		{
			mainState = MainState.Menu;
			menuState = MenuState.Shop;
			gameState = GameState.Unknown;	
			
			UpdateState();
		}
		public void SetMenuCashShop()
		{
			mainState = MainState.Menu;
			menuState = MenuState.CashShop;
			gameState = GameState.Unknown;
			
			UpdateState();
		}

		public void SetMenuGrenadesShop()
		{
			mainState = MainState.Menu;
			menuState = MenuState.GrenadesShop;
			gameState = GameState.Unknown;
			
			UpdateState();
		}

		/// <summary>
		/// Neither this method nor HideSniperAim calls UpdateState. The reticle check there, which
		/// reads the sniper aim's activeSelf, takes effect only at the next state change. In a car
		/// the saved first-person flag keeps its earlier value, but first person is still forced.
		/// </summary>
		public void ShowSniperAim(bool isCar, SniperAimType sniperAimType)
		{
			_sniperAim.Activate();
			_sniperAim.UpdateZoom(true, sniperAimType);
			_sniperAim.SetSniperAimType(sniperAimType);
			battle.SetModeSniper(true);
			if (!isCar) _isFirstPerson = Boot.NetGame.SelfPlayer.IsFirstPersonMode;
			Boot.NetGame.SelfPlayer.SetFirstPerson();
		}

		public void HideSniperAim()
		{
			_sniperAim.UpdateZoom(false, SniperAimType.Acog);
			_sniperAim.Deactivate();
			battle.SetModeSniper(false);
		}

		public void SetMenuSettings()
		{
			mainState = MainState.Menu;
			menuState = MenuState.Settings;
			gameState = GameState.Unknown;

			UpdateState();
		}

		public void SetMenuSkins()
		{
			mainState = MainState.Menu;
			menuState = MenuState.Skins;
			gameState = GameState.Unknown;
			
			UpdateState();
		}

		public void SetMenuWeaponSkins()
		{
			mainState = MainState.Menu;
			menuState = MenuState.WeaponSkins;
			gameState = GameState.Unknown;
			
			UpdateState();
		}

		public void SetMenuEmodji()
		{
			mainState = MainState.Menu;
			menuState = MenuState.Emodji;
			gameState = GameState.Unknown;
			
			UpdateState();
		}
		
		public void SetMenuSlots()
		{
			mainState = MainState.Menu;
			menuState = MenuState.Slots;
			gameState = GameState.Unknown;
			
			UpdateState();
		}
		public void SetMenuRadio()
		{
			mainState = MainState.Menu;
			menuState = MenuState.Radio;
			gameState = GameState.Unknown;
			
			UpdateState();
		}
		public void SetMenuScene()
		{
			mainState = MainState.Menu;
			menuState = MenuState.Scene;
			gameState = GameState.Unknown;
			
			UpdateState();
		}
		
		
		/// <summary>
		/// The game-phase setters all clear the menu state to Unknown. This matters for the Escape
		/// handler, which treats Unknown as the in-game case.
		/// </summary>
		public void SetWait()
		{
			mainState = MainState.Game;
			menuState = MenuState.Unknown;
			gameState = GameState.Wait;
			
			UpdateState();
		}

		public void SetChopper()
		{
			mainState = MainState.Game;
			menuState = MenuState.Unknown;
			gameState = GameState.Chopper;
			
			UpdateState();
		}

		public void SetDrop()
		{
			mainState = MainState.Game;
			menuState = MenuState.Unknown;
			gameState = GameState.Drop;
			
			UpdateState();
		}
		
		public void SetParachute()
		{
			mainState = MainState.Game;
			menuState = MenuState.Unknown;
			gameState = GameState.Parachute;
			
			UpdateState();			
		}
		
		public void SetBattle()
		{
			mainState = MainState.Game;
			menuState = MenuState.Unknown;
			gameState = GameState.Battle;
			
			UpdateState();			
		}

		public void SetCar()
		{
			mainState = MainState.Game;
			menuState = MenuState.Unknown;
			gameState = GameState.Car;
			
			UpdateState();			
		}

		public void SetObserver()
		{
			mainState = MainState.Game;
			menuState = MenuState.Unknown;
			gameState = GameState.Observer;

			UpdateState();
		}

		private void SetPaused()
		{
			paused = true;
			
			UpdateState();			
		}
		
		private void SetUnpaused()
		{
			paused = false;

			UpdateState();
		}
		
		/// <summary>
		/// Pausing turns off rotate and stick input in UpdateState and passes the flag to the pause
		/// panel. The main and game states are left unchanged.
		/// </summary>
		private void OnBtnPause(ButtonAdvanced btn)
		{
			paused = true;
			
			UpdateState();
		}
		
		private void OnBtnUnpause(ButtonAdvanced btn)
		{
			paused = false;

			UpdateState();	
		}
		
		/// <summary>
		/// Only the confirm action is supplied. On confirm it unpauses first, so UpdateState
		/// restores input panels, and then leaves the game.
		/// </summary>
		private void OnBtnQuit(ButtonAdvanced btn)
		{
			messageBox.ShowQuestion(
				Boot.Localization.Get("quitMessage"),
				string.Empty,
				()=>
			{
				OnBtnUnpause(null); 
				LeaveGame();
			},
				null);
		}

		/// <summary>
		/// The common camera is marked to survive scene loads. Outside the lobby, judged by a map
		/// name containing Map_Lobby or by no map at all, the UI switches to Black. NetGame.Leave
		/// then runs 10 frames later. In the lobby only the camera steps run.
		/// </summary>
		public void LeaveGame()
		{
            DontDestroyOnLoad(Boot.CommonCamera.transform);
            if (Boot.CommonCamera != null)
            {
                Boot.CommonCamera.DeactivatePseudoFog();
            }
			if (Boot.Map == null || Boot.Map.name.Contains("Map_Lobby") == false)
			{
				Boot.UIRoot.SetBlack();

				Boot.WaitFrames(10, () =>
						{
                            Boot.NetGame.Leave();
						});
			}
		}
			
		private void OnBtnSkins(ButtonAdvanced btn)
		{
			SetMenuSkins();
		}
		
		private void OnBtnEmodji(ButtonAdvanced btn)
		{
			SetMenuEmodji();
			emodji.OnUpdateInShow();
		}
		
		private void OnBtnSlots(ButtonAdvanced btn)
		{
			SetMenuSlots();
		}
		
		private void OnBtnShop(ButtonAdvanced btn)
		{
			SetMenuShop();
		}
		
		private void OnBtnOpenRace(ButtonAdvanced btn)
		{
			
			
		}
		
		private void OnBtnCashShop(ButtonAdvanced btn)
		{
			SetMenuCashShop();
		}

		private void OnBtnSettings(ButtonAdvanced btn)
		{
			SetMenuSettings();
		}

		private void OnBtnRadioShop(ButtonAdvanced btn)
		{
			SetMenuSettings();
		}

		private void OnBtnUpgrade(ButtonAdvanced btn)
		{
			SetUpgradeWeapons();
		}

		private void OnBtnLeaderboard(ButtonAdvanced btn)
		{
			SetLeaderBoard();
		}

		private void OnBtnAchievements(ButtonAdvanced btn)
		{
			SetAchievements();
		}

        /// <summary>
        /// The daily panel is enabled directly. UpdateState never touches _daily, so later state
        /// changes neither show nor hide it.
        /// </summary>
        private void OnBtnDaily(ButtonAdvanced btn)
        {
            _daily.SetEnabled(true);
        }



		private void OnBtnBack(ButtonAdvanced btn)
		{
			UpdateBack();			
		}

		/// <summary>
		/// Any open message box or buy confirmation closes first. Every submenu state returns to
		/// the main menu. GameMode also deactivates the game modes panel, because UpdateState does
		/// not manage it. Main, Scene and Unknown fall to the default branch, which logs an error
		/// and changes no state.
		/// </summary>
		private void UpdateBack()
		{
			messageBox.Close();
			messageConfirmBuy.Close();
			switch (menuState)
			{
				case MenuState.Skins:
					SetMenuMain();
					break;
				
				case MenuState.Emodji:
					SetMenuMain();
					// SelectedEmodji is called after SetMenuMain, so the lobby map reacts with the
					// main menu already restored.
					Boot.MapMenu.SelectedEmodji();
					break;
				
				case MenuState.Slots:
					SetMenuMain();
					break;
				
				case MenuState.Shop:
					SetMenuMain();
					break;
				
				case MenuState.CashShop:
					SetMenuMain();
					break;
				
				case MenuState.Settings:
					SetMenuMain();
					break;
			
				case MenuState.Radio:
					SetMenuMain();
					break;
				
				case MenuState.UpgardeWeapons:
					SetMenuMain();
					break;
				
				case MenuState.Leadeboard:
					SetMenuMain();
					break;

				case MenuState.Achievements:
					SetMenuMain();
					break;
					
				case MenuState.GameMode:
					_gameModes.Deactivate();
					SetMenuMain();
					break;
					
				case MenuState.WeaponSkins:
					SetMenuMain();
					break;
				
				case MenuState.GrenadesShop:
					SetMenuMain();
					break;
				
				default:
					Debug.LogError("Unsupported Menu Back State " + menuState);
					break;
			}
		}

		private void BtnBattleGroundClick(ButtonAdvanced btn)
		{
			Boot.CreateGameMode(GameMode.PlayAlone);
			PlayGame();
		}

		private void BtnSquadClick(ButtonAdvanced btn)
		{
			Boot.CreateGameMode(GameMode.Group);
			PlayGame();
		}

		private void BtnZombiesClick(ButtonAdvanced btn)
		{
			Boot.CreateGameMode(GameMode.Zombies);
			PlayGame();	
		}

		/// <summary>
		/// If MapMenu is not a MapLobby, the as cast yields null and StartRandomScene throws. The
		/// catch then only logs the message, leaving the UI in the Scene state set just before.
		/// When it succeeds, NetGame.StartGame runs as the callback once the random scene is
		/// started.
		/// </summary>
		private void PlayGame()
		{
			try
			{
				if(Boot.AdsManager != null)
				{
					Boot.AdsManager.HideBanner();
				}
				menuBack.SetEnabled(false);
				_gameModes.Deactivate();
				
				MapLobby mapLobby = Boot.MapMenu as MapLobby;
				
				// In the Scene state, UpdateState keeps the main panel visible with its skip
				// button, and hides the money, back and grenade tabs.
				Boot.UIRoot.SetMenuScene();
				
				mapLobby.StartRandomScene(() => Boot.NetGame.StartGame());
			}
			catch (Exception ex)
			{
				Debug.LogError("## " + ex.Message);
			}
		}

		/// <summary>
		/// Assigning the private menuState raises OnMenuStateChanged but skips UpdateState. The
		/// main menu panels stay as they were, and only the game modes panel and back button are
		/// switched on here. Back or Escape later goes through the GameMode case of UpdateBack.
		/// </summary>
		private void OnBtnPlay(ButtonAdvanced btn)
		{
			menuState = MenuState.GameMode;
			_gameModes.Activate();
			menuBack.SetEnabled(true);
		}

		/// <summary>
		/// Time of the last skip press, used to ignore presses less than 0.5 seconds apart. It
		/// starts at 0, so a press in the first half second after startup is also ignored.
		/// </summary>
		private float timeLastSkip = 0f;
		private void OnBtnSkip(ButtonAdvanced btn)
		{
			if(Time.time - timeLastSkip > 0.5f)
			{
				Boot.NetGame.StartGame();
			}
			// Updated on every press, ignored ones included, so rapid tapping keeps blocking.
			// Presses at 10.0, 10.3, 10.7 and 11.3 start the game at 10.0, ignore 10.3 (gap 0.3)
			// and 10.7 (gap 0.4), and start it again at 11.3 (gap 0.6).
			timeLastSkip = Time.time;
		}

		/// <summary>
		/// Recomputes the visibility of every managed panel from the current states and paused
		/// flag. Calling it twice in a row gives the same panel state, though some calls repeat
		/// side effects such as leaderboard initialization and quality updates.
		/// </summary>
		private void UpdateState()
		{
			rotate.SetEnabled(mainState == MainState.Game && !paused);
			stick.SetEnabled(mainState == MainState.Game && !paused);

			// && binds tighter than ||, so the main panel is enabled for (Menu and Main) or for
			// Scene under any main state.
			main.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Main || menuState == MenuState.Scene);
			main.SetSkip(mainState == MainState.Menu && menuState == MenuState.Scene);
			
			if(_adOffer != null)
			{
				_adOffer.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Main);
			}

			// By the same precedence, the shop tab shows for (Menu and Shop) or whenever the menu
			// state is Skins, WeaponSkins, CashShop, Emodji or GrenadesShop, whatever the main
			// state.
			shopTab.SetEnabled(		mainState == MainState.Menu
			                        && menuState == MenuState.Shop
			                        ||	(
															menuState == MenuState.Skins
														||	menuState == MenuState.WeaponSkins
														||	menuState == MenuState.CashShop
														||  menuState == MenuState.Emodji)
														||  menuState == MenuState.GrenadesShop);
			skins.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Skins);
			weaponSkins.SetEnabled(mainState == MainState.Menu && menuState == MenuState.WeaponSkins);
			_grenadeShop.SetEnabled(mainState == MainState.Menu && menuState == MenuState.GrenadesShop);
			emodji.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Emodji);

			menuMoney.SetEnabled(mainState == MainState.Menu && !(menuState == MenuState.Scene));
			// In the menu the grenades tab is hidden only for Scene, Emodji, WeaponSkins, Skins
			// and CashShop. It stays visible on Main, Shop, GrenadesShop, Settings and the other
			// submenus.
			_grenadesTab.SetEnabled(mainState == MainState.Menu && !(menuState == MenuState.Scene) && !(menuState == MenuState.Emodji) && !(menuState == MenuState.WeaponSkins) && !(menuState == MenuState.Skins) && !(menuState == MenuState.CashShop));
			menuBack.SetEnabled(mainState == MainState.Menu && !(menuState == MenuState.Main) && !(menuState == MenuState.Scene));

			indicators.SetEnabled(mainState == MainState.Game);
			match.SetEnabled(mainState == MainState.Game);

			player.SetEnabled(mainState == MainState.Game && !(gameState == GameState.Observer));
			hangarRotator.SetEnabled(mainState == MainState.Menu && (menuState == MenuState.Main || menuState == MenuState.Emodji || menuState == MenuState.Skins || menuState == MenuState.Shop || menuState == MenuState.WeaponSkins));
			
			// Defaults to true when there is no net game, self player or character, so equipment
			// and battle grenades can show before a character exists. A zombie character hides
			// both.
			bool selfIsHuman = true;
			if(Boot.NetGame != null && Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character != null)
			{
				selfIsHuman = !Boot.NetGame.SelfPlayer.Character.IsZombi;
			}
			equipment.SetEnabled(mainState == MainState.Game && gameState == GameState.Battle && selfIsHuman);
			
			_killLog.SetEnabled(mainState == MainState.Game && (gameState == GameState.Battle ||gameState == GameState.Car ||gameState == GameState.Observer));
			_damageNumbers.SetEnabled(mainState == MainState.Game && (gameState == GameState.Battle ||gameState == GameState.Car ||gameState == GameState.Observer));
			_grenadesBattle.SetEnabled(mainState == MainState.Game && gameState == GameState.Battle && selfIsHuman);

			// Depends only on the game state. Since every non-game setter resets gameState to
			// Unknown, this is effectively Game plus Battle.
			damageDirection.SetEnabled(gameState == GameState.Battle);


			battle.SetEnabled(mainState == MainState.Game);
			battle.SetBattle(gameState == GameState.Battle);
			battle.SetParachute(gameState == GameState.Parachute);
			battle.SetCar(gameState == GameState.Car);
			battle.SetEmodji(gameState == GameState.Wait || gameState == GameState.Battle);

			// Inside a vehicle the vehicle's own IsShowReticle decides. On foot the reticle shows
			// only in Battle while the sniper aim is inactive. With no net game, self player or
			// character it stays false.
			bool isShowReticle = false;
			if(
				Boot.NetGame != null && 
				Boot.NetGame.SelfPlayer != null && 
				Boot.NetGame.SelfPlayer.Character != null && 
				Boot.NetGame.SelfPlayer.Character.ActiveVehicle != null
			)
			{
				isShowReticle = Boot.NetGame.SelfPlayer.Character.ActiveVehicle.IsShowReticle;
			}
			
			if(
				Boot.NetGame != null && 
				Boot.NetGame.SelfPlayer != null && 
				Boot.NetGame.SelfPlayer.Character != null && 
				Boot.NetGame.SelfPlayer.Character.ActiveVehicle == null
			)
				{
					isShowReticle = (gameState == GameState.Battle && !_sniperAim.gameObject.activeSelf);
				}


            battle.ShowReticle(isShowReticle);
            pause.SetEnabled(mainState == MainState.Game);
            pause.SetPaused(paused);

			cashShop.SetEnabled(mainState == MainState.Menu && menuState == MenuState.CashShop);
			
			black.SetEnabled(mainState == MainState.Black);
			settings.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Settings);
			radioShop.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Radio);
			upgradeWeapons.SetEnabled(mainState == MainState.Menu && menuState == MenuState.UpgardeWeapons);
			var leaderBoardEnabled = mainState == MainState.Menu && menuState == MenuState.Leadeboard;
			leaderBoard.SetEnabled(leaderBoardEnabled);
			blind.SetEnabled(mainState == MainState.Game && gameState == GameState.Battle);
			achievements.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Achievements);

			// Initialize runs on every UpdateState call while the leaderboard menu is active, not
			// only on entry.
			if(leaderBoardEnabled)
			{
				leaderBoard.Initialize();
			}

			if(Boot.QualityManager != null)
			{
				Boot.QualityManager.UpdateQuality();
			}
			
			// The exact type comparison excludes subclasses of MapLobby. Outside the menu the
			// lobby view is left unchanged.
			if(Boot.Map != null && Boot.Map.GetType() == typeof(MapLobby))
			{
				if(mainState == MainState.Menu && menuState == MenuState.WeaponSkins)
				{
					((MapLobby)Boot.Map).SetWeaponView();
				}
				else if(mainState == MainState.Menu)
				{
					((MapLobby)Boot.Map).SetCharacterView();
				}
			}
		}

        /// <summary>
        /// Returns true if the profile grants access to at least one offer type. All types are
        /// checked without stopping early.
        /// </summary>
        private bool AnyOfferAccessible()
        {
            bool anyAccessible = false;
            foreach (UIOfferBase.OfferType offerType in Enum.GetValues(typeof(UIOfferBase.OfferType)))
            {
                if (Boot.Data.Profile.GetOfferAccess(offerType))
                {
                    anyAccessible = true;
                }
                
            }
            return anyAccessible;
        }

        /// <summary>
        /// Probes offer types by position, starting at index and wrapping once by subtracting the
        /// count. With 4 types and index 3, the probes are 3, 0, 1 and 2. Every probe stores its
        /// position as the current turn, so when none is accessible the stored turn is left at the
        /// last probed one and SpecialOffer is returned. Index must be non-negative and below twice
        /// the count, or GetValue is out of range.
        /// </summary>
        private UIOfferBase.OfferType GetFirstEnabledOfferTurn(int index)
        {
            int offerCount = Enum.GetNames(typeof(UIOfferBase.OfferType)).Length;
            UIOfferBase.OfferType returnOffer = UIOfferBase.OfferType.SpecialOffer;
            for (int i = 0; i < offerCount; i++)
            {
                int offerIndex = i + index;
                if (offerIndex >= offerCount)
                    offerIndex -= offerCount;
                
                    // GetValues lists the enum members ordered by underlying value, so offerIndex
                    // is a position in that list, not the enum value itself.
                    UIOfferBase.OfferType offer = (UIOfferBase.OfferType)Enum.GetValues(typeof(UIOfferBase.OfferType)).GetValue(offerIndex);

                    Settings.Inst.CurrentOfferTurn.SetInt(offerIndex);
                    if (Boot.Data.Profile.GetOfferAccess(offer))
                    {
                        return offer;
                    }
            }
            return returnOffer;
        }
        
        public void ShowSpecialOffer()
        {
            // Offer actuality is refreshed before any access check, so both checks below see
            // current data.
            UIOfferBase.UpdateOffersActuality();
            
            if (!AnyOfferAccessible())
            {
                return;
            }
            // An inaccessible or non-actual pick returns without advancing the turn. The probe
            // loop may still have rewritten the stored turn.
            UIOfferBase.OfferType offerType = GetFirstEnabledOfferTurn(Settings.Inst.CurrentOfferTurn.Int);
            if (!UIOfferBase.offers[offerType].IsActualOffer())
            {
                return;
            }

            // The prefab path is built from the enum member's name, for example
            // Offers/UISpecialOffer for SpecialOffer. The load is asynchronous, so two quick calls
            // can each instantiate an offer, and the later completion wins currentOffer.
            var resourceRequest = Resources.LoadAsync<UIOfferBase>("Offers/UI" + offerType);
            resourceRequest.completed += operation =>
            {
                // Passing false keeps the prefab's local layout under the UI root instead of its
                // world placement.
                var offer = (UIOfferBase)GameObject.Instantiate(resourceRequest.asset, Boot.UIRoot.transform, false);
                offer.Spawn();
                // Advances past the offer just shown, but only once the prefab has loaded. The
                // stored value can reach the type count, and GetFirstEnabledOfferTurn wraps that
                // back to 0.
                Settings.Inst.CurrentOfferTurn.SetInt(Settings.Inst.CurrentOfferTurn.Int + 1);
                
                this.currentOffer = offer;
            };
        }



        /// <summary>
        /// Escape is handled on key release. The main menu or an unpaused game asks before
        /// quitting. The Scene state acts as skip, with the same 0.5 second debounce. Unknown,
        /// which covers a paused game and the Black state, unpauses and forces the pause panel on.
        /// Any other submenu goes back to the main menu.
        /// </summary>
        private void Update()
		{
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				if(menuState == MenuState.Main || (!paused && mainState == MainState.Game))
				{
					messageBox.ShowQuestion(
						Boot.Localization.Get("backBtnDlgCaption"), 
						Boot.Localization.Get("backBtnDlgMessage"),
						() => {Application.Quit();},
						() => {});
				}
				else if(menuState == MenuState.Scene)
				{
					OnBtnSkip(null);
				}
				else if(menuState == MenuState.Unknown)
				{
					// With menuState Unknown, UpdateBack only closes the message boxes and logs
					// its unsupported-state error. Clearing paused and calling UpdateState is what
					// actually restores input.
					paused = false;
					UpdateBack();
					UpdateState();
					// These run after UpdateState, so they override it. The pause panel is enabled
					// even when the main state is Black.
					pause.SetEnabled(true);
					pause.SetPaused(false);
				}
				else
				{
					// For submenu states UpdateBack has already called SetMenuMain, which
					// refreshes the panels. For GameMode it also deactivates the game modes panel
					// first.
					UpdateBack();
					UpdateState();
				}
			}
		}
	}
}
