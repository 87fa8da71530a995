// Stand-in for PhotonView (Photon PUN classic 1.x): a network id and owner for its GameObject, RPCs to the [PunRPC] methods on it.
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
	// A scene view's id may be given in the object's data (editor-assigned in Unity).
	[SerializeField] private int viewIdField;

	// The object PhotonNetwork.Instantiate/InstantiateSceneObject made, this view being on it.
	internal GameObject instantiatedAs;
	private bool enabledOnce;

	// Ids come in blocks of 1000 per actor (1001.. for actor 1); below 1000 is the scene's.
	public int viewID
	{
		get { return viewIdField; }
		set
		{
			PhotonNetwork.networkingPeer.Unregister(this);
			viewIdField = value;
			ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
			PhotonNetwork.networkingPeer.Register(this);
		}
	}

	// 0 for scene objects, which the master client controls.
	public int ownerId { get; internal set; }

	public PhotonPlayer owner
	{
		get { return ownerId != 0 && ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null; }
	}

	public bool isMine
	{
		get { return ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient); }
	}

	public static PhotonView Find(int viewID)
	{
		return PhotonNetwork.networkingPeer.GetPhotonView(viewID);
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, parameters ?? new object[0]);
	}

	public void RequestOwnership()
	{
		PhotonNetwork.RequestOwnership(this);
	}

	// A scene view registers the id its data gave it when it first becomes active.
	internal override void OnEngineEnable()
	{
		base.OnEngineEnable();
		if (!enabledOnce && viewIdField != 0 && PhotonNetwork.networkingPeer.GetPhotonView(viewIdField) == null)
			viewID = viewIdField;
		enabledOnce = true;
	}

	internal override void OnEngineDestroy()
	{
		base.OnEngineDestroy();
		PhotonNetwork.networkingPeer.Unregister(this);
	}
}
