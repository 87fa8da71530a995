/*
 * Sets up the game and then serves it through static members. Awake publishes the instance and
 * copies the start and camera settings from the Boot prefab in Resources. Start then builds the
 * services in an order where later steps read earlier ones, and calls Game.StartGame last. The
 * remaining members are shared helpers: one object per type, pools keyed by type and path or by
 * prefab name, coroutine timers run on this component, and map loading that replaces the current
 * map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The game's entry on the start object: it holds the services, the pools and the timers the
	/// code reaches as Boot.X, and starts the game.
	/// </summary>
	public class Boot : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake; every static helper below goes through it, so calling one before any Boot
		/// has woken throws a NullReferenceException.
		/// </summary>
		public static Boot Instance { get; private set; }
		public static Transform Transform { get; private set; }
		/// <summary>
		/// Uses Unity's object truth test, so it is true both before Awake and after the Boot
		/// object has been destroyed.
		/// </summary>
		public static bool NotOk { get { return !Instance; } }

		/// <summary>
		/// A layer mask with the Player layer's bit set, not a layer index. For example, with
		/// Player at layer 8 it is 256, and LayersAllButPlayer has every bit but bit 8.
		/// </summary>
		public static int LayerPlayer { get; private set; }
		public static int LayersAllButPlayer { get; private set; }

		public static StartDesc Starter { get; private set; }
		public static UIRoot UIRoot { get; private set; }
		public static Data Data { get; private set; }
		public static NetGame NetGame { get; private set; }
		public static Game Game { get; private set; }
		public static Localization Localization { get; private set; }
		public static QualityManager QualityManager { get; private set; }
		public static Analytics Analytics { get; private set; }
		public static AchievementsController Achievements { get; private set; }
		public static IVibrator Vibrator { get; private set; }
		public static IAds AdsManager { get; private set; }
		public static Purchaser Purchaser { get; private set; }
		public static PlayFabClient PlayFabClient { get; private set; }
		public static LeaderboardManager LeaderboardManager { get; private set; }
		public static ResourcesManager ResourcesManager { get; private set; }
		public static IBrakerManager BrakeManager { get; private set; }

		public static CameraMain CamMain { get; private set; }
		public static CommonCamera CommonCamera { get; private set; }
		public static ICameraConfig CameraCharConfig { get; private set; }
		public static ICameraConfig CameraFPConfig { get; private set; }
		public static ICameraConfig CameraFPMeleeConfig { get; private set; }
		public static ICameraConfig CameraHeliConfig { get; private set; }
		public static ICameraConfig CameraCarConfig { get; private set; }

		public static BaseMap Map { get; private set; }
		public static MapMenu MapMenu { get; private set; }
		public static MapBattle MapBattle { get; private set; }

		public static IGameModeHandler GameModeHandler { get; private set; }
		public static IGroupIDCreator IDCreator { get; private set; }
		public static Stager Stager { get; private set; }

		[SerializeField] private StartDesc starter;
		[SerializeField] private CameraConfig cameraCharConfig;
		[SerializeField] private CameraConfig cameraFPConfig;
		[SerializeField] private CameraConfig cameraFPMeleeConfig;
		[SerializeField] private CameraConfig cameraHeliConfig;
		[SerializeField] private CameraConfig cameraCarConfig;

		/// <summary>
		/// One object per type, filled by Create; a second Create of the same type overwrites the
		/// entry without destroying the earlier object.
		/// </summary>
		private readonly Dictionary<Type, BaseObj> created = new Dictionary<Type, BaseObj>();
		/// <summary>
		/// Keyed by the type's full name, a bar and the Resources path, so one path loaded as two
		/// types gives two separate pools.
		/// </summary>
		private readonly Dictionary<string, TypedPool> typedPools = new Dictionary<string, TypedPool>();
		/// <summary>
		/// Keyed by prefab name; Despawn and CanDespawn look objects up by their own name, so a
		/// spawned copy that gets renamed can no longer be returned.
		/// </summary>
		private readonly Dictionary<string, GameObjectPool> pools = new Dictionary<string, GameObjectPool>();

		private void Awake()
		{
			Instance = this;
			Transform = transform;
			gameObject.AddComponent<CustomEvents.EventDispatcher>();

			// The player makes the start object bare; the settings are those of Boot's prefab.
			Boot settings = Resources.Load<Boot>("Boot");
			Starter = settings.starter;
			CameraCharConfig = settings.cameraCharConfig;
			CameraFPConfig = settings.cameraFPConfig;
			CameraFPMeleeConfig = settings.cameraFPMeleeConfig;
			CameraHeliConfig = settings.cameraHeliConfig;
			CameraCarConfig = settings.cameraCarConfig;

			LayerPlayer = LayerMask.GetMask("Player");
			LayersAllButPlayer = ~LayerPlayer;
		}

		private void Start()
		{
			PhotonNetwork.PrefabPool = Create<PhotonPrefabPool>();
			ResourcesManager = new ResourcesManager();

			// Data is created and initialized before anything reads Data.Profile; InitLang and
			// Login further down depend on it.
			Data = Create<Data>();
			Data.Init();

			Localization = new Localization();

			CommonCamera = Instantiate(Resources.Load<CommonCamera>("CommonCamera"));
			CommonCamera.name = "CommonCamera";
			CamMain = CommonCamera.GetComponentInChildren<CameraMain>();

			AdsManager = new UnityAds();
			AdsManager.Initialize();
			Purchaser = new Purchaser();
			PlayFabClient = new PlayFabClient();
			LeaderboardManager = new LeaderboardManager();
			BrakeManager = new BrakeManager();

			UIRoot = Create<UIRoot>();
			UIRoot.Init();

			QualityManager = Create<QualityManager>();
			NetGame = Create<NetGame>();
			Analytics = new Analytics();

			Achievements = new AchievementsController();
			Achievements.Init();

			// Any platform other than Android and iOS, the editor included, gets
			// OtherPlatformsVibrator.
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
					Vibrator = new AndroidVibrator();
					break;
				case RuntimePlatform.IPhonePlayer:
					Vibrator = new IOSVibrator();
					break;
				default:
					Vibrator = new OtherPlatformsVibrator();
					break;
			}

			Game = Create<Game>();

			// Every screen fills its texts now, in the language kept in the profile.
			Localization.InitLang(Data.Profile.lang);
			PlayFabClient.Login(Data.Profile);

			// Called last, so every static service above is already set when the game starts.
			Game.StartGame();
		}

		/// <summary>
		/// Creates one object (not pooled) from the prefab named after the type, spawned, and
		/// found by Get afterwards.
		/// </summary>
		public static T Create<T>(Transform parent = null) where T : BaseObj
		{
			// The prefab must sit in Resources under the type's bare name, or Instantiate gets
			// null and throws. Passing false keeps the prefab's local position, rotation and scale
			// under the parent.
			T obj = Instantiate(Resources.Load<T>(typeof(T).Name), parent, false);
			obj.name = typeof(T).Name;
			Instance.created[typeof(T)] = obj;
			obj.Spawn();
			return obj;
		}

		/// <summary>
		/// The object Create made, created on demand.
		/// </summary>
		public static T Get<T>(Transform parent = null) where T : BaseObj
		{
			BaseObj obj;
			// The obj check uses Unity's destroyed-object test, so an entry whose object was
			// destroyed is replaced by a fresh Create instead of being returned.
			if (Instance.created.TryGetValue(typeof(T), out obj) && obj)
			{
				return (T)obj;
			}
			return Create<T>(parent);
		}

		public static T Spawn<T>(Transform parent = null) where T : BaseObj
		{
			// Uses the type's name as the Resources path, so it shares a pool with
			// Spawn<T>(typeof(T).Name).
			return (T)Instance.GetTypedPool(typeof(T), typeof(T).Name).Spawn(parent);
		}

		public static T Spawn<T>(string path) where T : BaseObj
		{
			return (T)Instance.GetTypedPool(typeof(T), path).Spawn(null);
		}

		public static void PreSpawn<T>() where T : BaseObj
		{
			PreSpawn<T>(typeof(T).Name);
		}

		public static void PreSpawn<T>(string path) where T : BaseObj
		{
			TypedPool pool = Instance.GetTypedPool(typeof(T), path);
			pool.PreSpawn(Resources.Load<T>(path).PreSpawn);
		}

		/// <summary>
		/// The GameObject pools are keyed by the prefab's name, and their copies carry that name.
		/// </summary>
		public static GameObject Spawn(GameObject prefab)
		{
			return Spawn(null, prefab);
		}

		public static GameObject Spawn(Transform parent, GameObject prefab)
		{
			return Instance.GetPool(prefab).Spawn(parent);
		}

		/// <summary>
		/// Uses a pool already keyed by this string; otherwise it loads the prefab from this path
		/// and pools it under the prefab's own name. For example, with "Fx/Spark" the pool key is
		/// "Spark", so later calls with the full path miss here, load again and then find that pool
		/// in GetPool.
		/// </summary>
		public static GameObject Spawn(string name)
		{
			GameObjectPool pool;
			if (Instance.pools.TryGetValue(name, out pool))
			{
				return pool.Spawn(null);
			}
			return Spawn(Resources.Load<GameObject>(name));
		}

		/// <summary>
		/// Only creates the empty pool, which is enough for IsInitializedPool to report it.
		/// </summary>
		public static void PreSpawn(GameObject prefab)
		{
			Instance.GetPool(prefab);
		}

		public static void Despawn(GameObject obj)
		{
			// Throws KeyNotFoundException when no pool carries the object's name; CanDespawn is
			// the form that checks first.
			Instance.pools[obj.name].Despawn(obj);
		}

		public static bool CanDespawn(GameObject obj)
		{
			GameObjectPool pool;
			return Instance.pools.TryGetValue(obj.name, out pool) && pool.CanDespawn(obj);
		}

		public TypedPool GetTypedPool(Type type, string name)
		{
			string key = type.FullName + "|" + name;
			TypedPool pool;
			if (!typedPools.TryGetValue(key, out pool))
			{
				// The prefab is loaded once per key, on first use.
				pool = new TypedPool((BaseObj)Resources.Load(name, type));
				typedPools.Add(key, pool);
			}
			return pool;
		}

		public bool IsInitializedPool(string name)
		{
			return pools.ContainsKey(name);
		}

		private GameObjectPool GetPool(GameObject prefab)
		{
			GameObjectPool pool;
			if (!pools.TryGetValue(prefab.name, out pool))
			{
				pool = new GameObject("Pool " + prefab.name).AddComponent<GameObjectPool>();
				// The pool objects sit under Boot's transform, so they live and die with it.
				pool.transform.SetParent(transform, false);
				pool.Init(prefab, prefab.name);
				pools.Add(prefab.name, pool);
			}
			return pool;
		}

		/// <summary>
		/// The coroutines run on this component, so they end if Boot's object is deactivated or
		/// destroyed. WaitForSeconds counts time scaled by Time.timeScale.
		/// </summary>
		public static Coroutine WaitTime(float seconds, Action callback)
		{
			return Instance.StartCoroutine(WaitTimeRoutine(seconds, callback));
		}

		public static Coroutine WaitFrames(int frames, Action callback)
		{
			return Instance.StartCoroutine(WaitFramesRoutine(frames, callback));
		}

		private static IEnumerator WaitTimeRoutine(float seconds, Action callback)
		{
			yield return new WaitForSeconds(seconds);
			callback();
		}

		/// <summary>
		/// With frames 0 the loop never yields, so the callback runs inside the StartCoroutine
		/// call, before WaitFrames returns.
		/// </summary>
		private static IEnumerator WaitFramesRoutine(int frames, Action callback)
		{
			for (int i = 0; i < frames; i++)
			{
				yield return null;
			}
			callback();
		}

		public static void CameraSetTarget(Transform target, ICameraConfig config)
		{
			// CommonCamera is assigned in Start, so calls made before that are dropped.
			if (CommonCamera != null)
			{
				CommonCamera.SetTarget(target, config);
			}
		}

		/// <summary>
		/// Loads the lobby map in place of the current map; the camera looks from the map's slot.
		/// </summary>
		public static void LoadMapMenu(Action<MapMenu> onLoaded)
		{
			UnloadMap();

			MapMenu = Instantiate(Resources.Load<MapMenu>("Map_Lobby"));
			MapMenu.name = "Map_Lobby";
			Map = MapMenu;
			MapMenu.Load();
			CameraSetTarget(MapMenu.CamSlot, null);

			// The callback runs synchronously, right after the map's Load.
			onLoaded(MapMenu);
		}

		private static void UnloadMap()
		{
			if (Map != null)
			{
				Map.Unload();
				// Destroy takes effect at the end of the frame, so the old map still exists while
				// the new one is instantiated in the same frame.
				Destroy(Map.gameObject);
			}
			Map = null;
			MapMenu = null;
			MapBattle = null;
		}

		/// <summary>
		/// Loaded and initialized on the first battle load, then kept for the rest of the run.
		/// </summary>
		private static MapsConfig maps;

		/// <summary>
		/// Loads the battle map of the mode in place of the current map, with the map's values in
		/// Starter; the map holds the stager of the match.
		/// </summary>
		public static void LoadMapBattle(Action<MapBattle> onLoaded)
		{
			UnloadMap();

			if (maps == null)
			{
				maps = Resources.Load<MapsConfig>("MapsConfig");
				maps.Initialize();
			}
			// CreateGameMode must have run first; with no handler the cast gives null and the next
			// line throws.
			GameModeHandlerBase mode = (GameModeHandlerBase)GameModeHandler;
			if (mode.CanUseRandomMap())
			{
				// Fills Starter with the chosen map's values, including the mapBattleName read
				// below.
				maps.FillMap(Starter, mode.MapIndex);
			}
			else
			{
				maps.FillDefaultMap(Starter);
			}

			MapBattle = Instantiate(Resources.Load<MapBattle>(Starter.mapBattleName));
			MapBattle.name = Starter.mapBattleName;
			Map = MapBattle;
			// The stager is taken from inside the new map.
			Stager = MapBattle.GetComponentInChildren<Stager>();
			MapBattle.Load();

			onLoaded(MapBattle);
		}

		/// <summary>
		/// The rules and the team ids of the mode.
		/// </summary>
		public static void CreateGameMode(GameMode mode)
		{
			GameModeHandlerBase handler;
			switch (mode)
			{
				case GameMode.Group:
					handler = new GameModeHandlerGroup();
					IDCreator = new GroupIDCreatorSquad(2);
					break;
				case GameMode.Zombies:
					handler = new GameModeHandlerZombies();
					IDCreator = new GroupIDCreatorZombi(2);
					break;
				default:
					handler = new GameModeHandlerPlayAlone();
					IDCreator = new GroupIDCreatorAgainstEveryone();
					break;
			}
			// Initialized before it is published, so GameModeHandler only ever holds an
			// initialized handler.
			handler.Initialize();
			GameModeHandler = handler;
		}
	}
}
