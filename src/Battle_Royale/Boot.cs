using System;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The game's entry on the start object: it holds the services, the pools and the timers the
	/// code reaches as Boot.X, and starts the game.
	/// </summary>
	public class Boot : MonoBehaviour
	{
		public static Boot Instance { get; private set; }
		public static Transform Transform { get; private set; }
		public static bool NotOk { get; private set; }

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

		/// <summary>
		/// Creates one object (not pooled) from the prefab named after the type, spawned, and
		/// found by Get afterwards.
		/// </summary>
		public static T Create<T>(Transform parent = null) where T : BaseObj
		{
			return default(T); // TODO(issue 3)
		}

		/// <summary>
		/// The object Create made, created on demand.
		/// </summary>
		public static T Get<T>(Transform parent = null) where T : BaseObj
		{
			return default(T); // TODO(issue 3)
		}

		public static T Spawn<T>(Transform parent = null) where T : BaseObj
		{
			return default(T); // TODO(issue 3)
		}

		public static T Spawn<T>(string path) where T : BaseObj
		{
			return default(T); // TODO(issue 3)
		}

		public static void PreSpawn<T>() where T : BaseObj
		{
			// TODO(issue 3)
		}

		public static void PreSpawn<T>(string path) where T : BaseObj
		{
			// TODO(issue 3)
		}

		public static GameObject Spawn(GameObject prefab)
		{
			return null; // TODO(issue 3)
		}

		public static GameObject Spawn(Transform parent, GameObject prefab)
		{
			return null; // TODO(issue 3)
		}

		public static GameObject Spawn(string name)
		{
			return null; // TODO(issue 3)
		}

		public static void PreSpawn(GameObject prefab)
		{
			// TODO(issue 3)
		}

		public static void Despawn(GameObject obj)
		{
			// TODO(issue 3)
		}

		public static bool CanDespawn(GameObject obj)
		{
			return false; // TODO(issue 3)
		}

		public TypedPool GetTypedPool(Type type, string name)
		{
			return null; // TODO(issue 3)
		}

		public bool IsInizializedPool(string name)
		{
			return false; // TODO(issue 3)
		}

		public static Coroutine WaitTime(float seconds, Action callback)
		{
			return null; // TODO(issue 3)
		}

		public static Coroutine WaitFrames(int frames, Action callback)
		{
			return null; // TODO(issue 3)
		}

		public static void CameraSetTarget(Transform target, ICameraConfig config)
		{
			// TODO(issue 3)
		}

		public static void LoadMapMenu(Action<MapMenu> onLoaded)
		{
			// TODO(issue 3)
		}

		public static void LoadMapBattle(Action<MapBattle> onLoaded)
		{
			// TODO(issue 6)
		}

		public static void CreateGameMode(GameMode mode)
		{
			// TODO(issue 6)
		}
	}
}
