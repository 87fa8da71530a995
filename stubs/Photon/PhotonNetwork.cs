// Stand-in for PhotonNetwork and NetworkingPeer (Photon PUN classic 1.x): an offline local server with this client as its only player and master client. Server answers and the IPunCallbacks messages come on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public class NetworkingPeer
{
	private readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();

	/// <summary>
	/// These three are only stored and nothing here reads them, while on the real peer they set the
	/// timeout and resend behaviour.
	/// </summary>
	public int DisconnectTimeout { get; set; }
	public byte QuickResendAttempts { get; set; }
	public int SentCountAllowance { get; set; }

	public PhotonView GetPhotonView(int viewID)
	{
		PhotonView view;
		return views.TryGetValue(viewID, out view) ? view : null;
	}

	public void LocalCleanPhotonView(PhotonView view)
	{
		Unregister(view);
	}

	internal void Register(PhotonView view)
	{
		if (view.viewID != 0)
			views[view.viewID] = view;
	}

	internal void Unregister(PhotonView view)
	{
		if (GetPhotonView(view.viewID) == view)
			views.Remove(view.viewID);
	}

	internal PhotonView[] Views
	{
		get { return views.Values.ToArray(); }
	}
}

public static class PhotonNetwork
{
	internal const int MAX_VIEW_IDS = 1000;

	public delegate void EventCallback(byte eventCode, object content, int senderId);

	private enum State
	{
		Disconnected,
		ConnectingToMaster,
		OnMaster,
		Joining,
		InRoom,
		Leaving
	}

	private static State state;
	private static bool inLobby;
	private static int roomsCreated;
	private static readonly List<int> allocatedViewIds = new List<int>();

	static PhotonNetwork()
	{
		Clear();
		EngineHost.Resetting += Clear;
	}

	private static void Clear()
	{
		state = State.Disconnected;
		inLobby = false;
		roomsCreated = 0;
		allocatedViewIds.Clear();
		room = null;
		player = new PhotonPlayer { ID = -1, NickName = "" };
		networkingPeer = new NetworkingPeer();
		autoJoinLobby = true;
		PrefabPool = null;
		OnEventCall = null;
	}

	public static EventCallback OnEventCall;
	public static IPunPrefabPool PrefabPool { get; set; }
	public static bool autoJoinLobby { get; set; }
	public static NetworkingPeer networkingPeer { get; private set; }
	public static PhotonPlayer player { get; private set; }
	public static Room room { get; private set; }
	/// <summary>
	/// True even outside a room, where real PUN gives false until this client is the master client
	/// of a room.
	/// </summary>
	public static bool isMasterClient { get { return true; } }
	public static CloudRegionCode CloudRegion { get { return CloudRegionCode.none; } }

	// Server time in seconds.
	public static double time { get { return Time.realtimeSinceStartup; } }

	public static string playerName
	{
		get { return player.NickName; }
		set { player.NickName = value; }
	}

	public static PhotonPlayer[] playerList
	{
		get { return room != null ? new[] { player } : new PhotonPlayer[0]; }
	}

	/// <summary>
	/// The gameVersion and the settings asset are ignored and connecting cannot fail, so
	/// OnFailedToConnectToPhoton never arrives.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (state != State.Disconnected)
		{
			Debug.LogWarning("ConnectUsingSettings() failed: already connected (" + state + ")");
			return false;
		}
		state = State.ConnectingToMaster;
		NextFrame.Add(() =>
		{
			SendMessage("OnConnectedToPhoton");
			ReachMaster();
		});
		return true;
	}

	// On the master server: OnConnectedToMaster, or into the lobby when autoJoinLobby is set.
	private static void ReachMaster()
	{
		state = State.OnMaster;
		if (autoJoinLobby)
			EnterLobby();
		else
			SendMessage("OnConnectedToMaster");
	}

	private static void EnterLobby()
	{
		inLobby = true;
		SendMessage("OnJoinedLobby");
		SendMessage("OnReceivedRoomListUpdate");
	}

	public static bool JoinLobby()
	{
		if (state != State.OnMaster || inLobby)
		{
			Debug.LogWarning("JoinLobby() failed: not on the master server or already in the lobby (" + state + ")");
			return false;
		}
		NextFrame.Add(() =>
		{
			if (state == State.OnMaster && !inLobby)
				EnterLobby();
		});
		return true;
	}

	public static bool LeaveLobby()
	{
		if (!inLobby)
			return false;
		NextFrame.Add(() =>
		{
			if (!inLobby)
				return;
			inLobby = false;
			SendMessage("OnLeftLobby");
		});
		return true;
	}

	// The only room on this server is the one this client is in, and a client in a room is not in the lobby.
	public static RoomInfo[] GetRoomList()
	{
		return new RoomInfo[0];
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (state != State.OnMaster)
		{
			Debug.LogError("CreateRoom() failed: client is not on the master server (" + state + ")");
			return false;
		}
		state = State.Joining;
		var options = roomOptions ?? new RoomOptions();
		// A null name becomes room-1, room-2 and so on, counted since the last reset, where the
		// real server picks a GUID; the lobby and the TTL options are ignored.
		var newRoom = new Room { Name = roomName ?? "room-" + (++roomsCreated), IsOpen = true, IsVisible = true, MaxPlayers = options.MaxPlayers, PlayerCount = 1 };
		if (options.CustomRoomProperties != null)
			foreach (var pair in options.CustomRoomProperties)
				newRoom.CustomProperties[pair.Key] = pair.Value;
		NextFrame.Add(() =>
		{
			inLobby = false;
			room = newRoom;
			player.ID = 1;
			state = State.InRoom;
			SendMessage("OnCreatedRoom");
			SendMessage("OnJoinedRoom");
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (state != State.OnMaster)
		{
			Debug.LogError("JoinRoom() failed: client is not on the master server (" + state + ")");
			return false;
		}
		state = State.Joining;
		NextFrame.Add(() =>
		{
			state = State.OnMaster;
			SendMessage("OnPhotonJoinRoomFailed", (object)new object[] { (short)32758, "Game does not exist" });
		});
		return true;
	}

	// Leaving cleans up every object PhotonNetwork made in the room, then the client goes back to the master server a frame later.
	public static bool LeaveRoom()
	{
		if (state != State.InRoom)
		{
			Debug.LogWarning("LeaveRoom() failed: not in a room (" + state + ")");
			return false;
		}
		state = State.Leaving;
		NextFrame.Add(() =>
		{
			foreach (var go in networkingPeer.Views.Where(v => v.instantiatedAs != null).Select(v => v.instantiatedAs).Distinct().ToList())
				RemoveInstantiated(go);
			allocatedViewIds.Clear();
			room = null;
			player.ID = -1;
			state = State.ConnectingToMaster;
			SendMessage("OnLeftRoom");
			NextFrame.Add(ReachMaster);
		});
		return true;
	}

	// No other player is ever connected.
	public static bool CloseConnection(PhotonPlayer kickPlayer)
	{
		return false;
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return Spawn(prefabName, position, rotation, player.ID);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		// The data and the group are dropped, where real PUN keeps the data on each new view as
		// instantiationData.
		return Spawn(prefabName, position, rotation, 0);
	}

	// Through PrefabPool when the game set one, else Resources.Load and Object.Instantiate.
	private static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int ownerId)
	{
		if (state != State.InRoom)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room (" + state + ")");
			return null;
		}
		GameObject go;
		if (PrefabPool != null)
		{
			go = PrefabPool.Instantiate(prefabName, position, rotation);
		}
		else
		{
			var prefab = Resources.Load<GameObject>(prefabName);
			if (prefab == null)
			{
				Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". It is not in Resources");
				return null;
			}
			go = Object.Instantiate(prefab, position, rotation);
		}
		if (go == null)
			return null;
		foreach (var view in go.GetComponentsInChildren<PhotonView>(true))
		{
			view.viewID = AllocateViewID(ownerId);
			view.instantiatedAs = go;
		}
		var info = new PhotonMessageInfo(player, go.GetComponent<PhotonView>());
		foreach (var behaviour in go.GetComponents<MonoBehaviour>())
			Call(behaviour, "OnPhotonInstantiate", info);
		return go;
	}

	public static void Destroy(PhotonView targetView)
	{
		Destroy(targetView != null ? targetView.gameObject : null);
	}

	public static void Destroy(GameObject targetGo)
	{
		var view = targetGo != null ? targetGo.GetComponent<PhotonView>() : null;
		if (view == null || view.instantiatedAs != targetGo)
		{
			Debug.LogError("Failed to network-remove GameObject " + (targetGo != null ? targetGo.name : "null") + ": it was not made by PhotonNetwork.Instantiate, or is already removed");
			return;
		}
		RemoveInstantiated(targetGo);
	}

	private static void RemoveInstantiated(GameObject go)
	{
		foreach (var view in go.GetComponentsInChildren<PhotonView>(true))
		{
			if (view.instantiatedAs != go)
				continue;
			view.instantiatedAs = null;
			networkingPeer.LocalCleanPhotonView(view);
		}
		if (PrefabPool != null)
			PrefabPool.Destroy(go);
		else
			Object.Destroy(go);
	}

	public static int AllocateSceneViewID()
	{
		int id = AllocateViewID(0);
		allocatedViewIds.Add(id);
		return id;
	}

	public static void UnAllocateViewID(int viewID)
	{
		allocatedViewIds.Remove(viewID);
	}

	private static int AllocateViewID(int ownerId)
	{
		for (int id = ownerId * MAX_VIEW_IDS + 1; id < (ownerId + 1) * MAX_VIEW_IDS; id++)
		{
			if (networkingPeer.GetPhotonView(id) == null && !allocatedViewIds.Contains(id))
				return id;
		}
		throw new InvalidOperationException("AllocateViewID() failed: actor " + ownerId + " is out of view ids");
	}

	// All and MasterClient (this client) run at once, the ViaServer targets on the next frame; Others reach nobody.
	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		if (state != State.InRoom && state != State.Leaving)
		{
			Debug.LogWarning("RPC " + methodName + " not sent: RPCs can only be sent in rooms");
			return;
		}
		switch (target)
		{
			case PhotonTargets.All:
			case PhotonTargets.AllBuffered:
			case PhotonTargets.MasterClient:
				ExecuteRpc(view, methodName, parameters);
				break;
			case PhotonTargets.AllViaServer:
			case PhotonTargets.AllBufferedViaServer:
				int id = view.viewID;
				NextFrame.Add(() =>
				{
					if (view && (id == 0 || networkingPeer.GetPhotonView(id) == view))
						ExecuteRpc(view, methodName, parameters);
					else
						Debug.LogWarning("RPC " + methodName + " dropped: view " + id + " no longer exists");
				});
				break;
		}
	}

	private static void ExecuteRpc(PhotonView view, string methodName, object[] parameters)
	{
		bool found = false;
		foreach (var behaviour in view.GetComponents<MonoBehaviour>())
		{
			MethodInfo rpc = null;
			object[] args = null;
			for (var type = behaviour.GetType(); type != null && rpc == null; type = type.BaseType)
			{
				foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name == methodName && method.IsDefined(typeof(PunRPC), true) && (args = MatchRpc(method.GetParameters(), parameters, view)) != null)
					{
						rpc = method;
						break;
					}
				}
			}
			if (rpc != null)
			{
				found = true;
				Invoke(behaviour, rpc, args);
			}
		}
		if (!found)
			Debug.LogError("PhotonView " + view.viewID + " has no [PunRPC] method " + methodName + "(" + string.Join(", ", parameters.Select(p => p == null ? "null" : p.GetType().Name)) + ")");
	}

	// The arguments for a method taking these parameters (and a PhotonMessageInfo last if it declares one), or null.
	private static object[] MatchRpc(ParameterInfo[] declared, object[] parameters, PhotonView view)
	{
		bool withInfo = declared.Length == parameters.Length + 1 && declared[declared.Length - 1].ParameterType == typeof(PhotonMessageInfo);
		if (declared.Length != parameters.Length && !withInfo)
			return null;
		for (int i = 0; i < parameters.Length; i++)
		{
			var type = declared[i].ParameterType;
			if (parameters[i] == null ? type.IsValueType && Nullable.GetUnderlyingType(type) == null : !type.IsInstanceOfType(parameters[i]))
				return null;
		}
		return withInfo ? parameters.Concat(new object[] { new PhotonMessageInfo(player, view) }).ToArray() : parameters;
	}

	// Ownership is taken over at once (no other player could refuse).
	internal static void RequestOwnership(PhotonView view)
	{
		// Granted whatever the view's ownership option, where real PUN ignores a request to a
		// Fixed view and asks the owner under Request.
		NextFrame.Add(() =>
		{
			if (!view)
				return;
			var oldOwner = view.owner;
			view.ownerId = player.ID;
			SendMessage("OnOwnershipTransfered", (object)new object[] { view, player, oldOwner });
		});
	}

	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
	{
		// Codes of 200 and up are not refused here, though real PUN rejects them as reserved;
		// sendReliable is ignored.
		if (state != State.InRoom && state != State.Leaving)
		{
			Debug.LogWarning("RaiseEvent(" + eventCode + ") not sent: not in a room");
			return false;
		}
		bool toMe = options != null && (options.TargetActors != null ? options.TargetActors.Contains(player.ID) : options.Receivers != ReceiverGroup.Others);
		if (toMe)
		{
			int sender = player.ID;
			NextFrame.Add(() =>
			{
				if (OnEventCall != null)
					OnEventCall(eventCode, eventContent, sender);
			});
		}
		return true;
	}

	// A PUN message: every MonoBehaviour in the scene that has a method of that name gets it.
	private static void SendMessage(string methodName, params object[] args)
	{
		foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
			Call(behaviour, methodName, args);
	}

	private static void Call(MonoBehaviour behaviour, string methodName, params object[] args)
	{
		for (var type = behaviour.GetType(); type != null; type = type.BaseType)
		{
			foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (method.Name != methodName)
					continue;
				int count = method.GetParameters().Length;
				if (count == args.Length || count == 0)
				{
					Invoke(behaviour, method, count == 0 ? null : args);
					return;
				}
			}
		}
	}

	// An exception in the game's method is logged and the caller goes on.
	private static void Invoke(MonoBehaviour behaviour, MethodInfo method, object[] args)
	{
		try
		{
			method.Invoke(behaviour, args);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
	}
}
