// Stand-in for the small types of Photon PUN classic 1.x (players, rooms, options, targets, messages, callback interfaces, [PunRPC]).
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public enum PhotonTargets
{
	All,
	Others,
	MasterClient,
	AllBuffered,
	OthersBuffered,
	AllViaServer,
	AllBufferedViaServer
}

public enum ReceiverGroup
{
	Others,
	All,
	MasterClient
}

// No connection is ever lost on the local server, so no cause is ever given.
public enum DisconnectCause
{
}

// The local server has no cloud region.
public enum CloudRegionCode
{
	none
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonPlayer
{
	// The actor number: 1 in a room, -1 outside.
	public int ID { get; internal set; }
	public string NickName { get; internal set; }
}

public class RoomInfo
{
	public string Name { get; internal set; }
	public bool IsOpen { get; set; }
	public bool IsVisible { get; set; }
	public byte MaxPlayers { get; internal set; }
	public int PlayerCount { get; internal set; }
	public Hashtable CustomProperties { get; } = new Hashtable();
}

public class Room : RoomInfo
{
}

public class RoomOptions
{
	public byte MaxPlayers;
	public int PlayerTtl;
	public int EmptyRoomTtl;
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby;
}

public class TypedLobby
{
}

public class RaiseEventOptions
{
	public ReceiverGroup Receivers;
	public int[] TargetActors;
}

public struct PhotonMessageInfo
{
	public PhotonMessageInfo(PhotonPlayer sender, PhotonView photonView)
	{
		this.sender = sender;
		this.photonView = photonView;
	}

	public PhotonPlayer sender { get; }
	public PhotonView photonView { get; }
}

// Never filled on a one-player server (nothing is sent), but usable as a plain queue.
public class PhotonStream
{
	private readonly Queue<object> data = new Queue<object>();

	public bool isWriting { get; internal set; }

	public void SendNext(object obj)
	{
		data.Enqueue(obj);
	}

	public object ReceiveNext()
	{
		return data.Dequeue();
	}
}

public interface IPunObservable
{
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public interface IPunPrefabPool
{
	GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
	void Destroy(GameObject gameObject);
}

// The messages PUN sends to every MonoBehaviour that has them (the stand-in finds them by name, not through this interface).
public interface IPunCallbacks
{
	void OnConnectedToPhoton();
	void OnLeftRoom();
	void OnMasterClientSwitched(PhotonPlayer newMasterClient);
	void OnPhotonCreateRoomFailed(object[] codeAndMsg);
	void OnPhotonJoinRoomFailed(object[] codeAndMsg);
	void OnCreatedRoom();
	void OnJoinedLobby();
	void OnLeftLobby();
	void OnFailedToConnectToPhoton(DisconnectCause cause);
	void OnConnectionFail(DisconnectCause cause);
	void OnDisconnectedFromPhoton();
	void OnPhotonInstantiate(PhotonMessageInfo info);
	void OnReceivedRoomListUpdate();
	void OnJoinedRoom();
	void OnPhotonPlayerConnected(PhotonPlayer newPlayer);
	void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer);
	void OnPhotonRandomJoinFailed(object[] codeAndMsg);
	void OnConnectedToMaster();
	void OnPhotonMaxCccuReached();
	void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged);
	void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps);
	void OnUpdatedFriendList();
	void OnCustomAuthenticationFailed(string debugMessage);
	void OnCustomAuthenticationResponse(Dictionary<string, object> data);
	void OnWebRpcResponse(OperationResponse response);
	void OnOwnershipRequest(object[] viewAndPlayer);
	void OnLobbyStatisticsUpdate();
	void OnPhotonPlayerActivityChanged(PhotonPlayer otherPlayer);
	void OnOwnershipTransfered(object[] viewAndPlayers);
}
