/*
 * A networked world pickup. When it starts, it plays the game's illuminator animation clip and
 * makes sure a MapItemIlluminator is attached. Init fills Data with one entry built from the
 * serialized item, and trigger enter and exit report the item to the touching Character's pickup
 * logic. Contents are synchronized through buffered Photon RPCs, so clients that join later
 * receive them too: either the raw array or an order to hide the item. Update reads data, which
 * only Init assigns, and hides the object once the list becomes empty.
 */
using Photon;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class MapItem : PunBehaviour, IWorldItem
	{
		[SerializeField] private ItemData item;

		private Animation illuminatorAnimation;
		private MapItemIlluminator mapItemIlluminator;

		private Collider coll;

		public ItemData prefabItemSettings
		{
			get
			{
				return item;
			}
		}

		public PhotonView PhotonView 
		{
			get {
				return photonView;
			}
		}

		private void Awake ()
		{
			coll = GetComponent<Collider> ();
			coll.isTrigger = true;

			// Only these four item types are accepted; a prefab configured with any other type
			// throws here, during Awake.
			switch ( item.type ) {
			case ItemType.Weapon:
				break;
			case ItemType.Medkit:
				break;
			case ItemType.Jacket:
				break;
			case ItemType.WeaponModule:
				break;
			default:
				throw new System.Exception ( "Unsupported Item Type " + item.type );
			}
		}

		private void Start ()
		{
			InitIlluminator ();
		}

		private void InitIlluminator ()
		{
			illuminatorAnimation = this.gameObject.GetComponent<Animation> ();

			if ( illuminatorAnimation == null ) 
			{
				illuminatorAnimation = this.gameObject.AddComponent<Animation> ();
			}

			illuminatorAnimation.clip = Boot.Data.Game.illuminatorAnimation;
			// Registers the clip under its own name so that Play can find it as the default clip.
			illuminatorAnimation.AddClip ( illuminatorAnimation.clip, illuminatorAnimation.clip.name);
			illuminatorAnimation.Play ();

			mapItemIlluminator = this.gameObject.GetComponent<MapItemIlluminator> ();

			if ( mapItemIlluminator == null ) 
			{
				this.gameObject.AddComponent<MapItemIlluminator> ();
			}
		}

		public void Init ()
		{
			// Replaces the list on every call, so a pooled object that is spawned again starts
			// with exactly one entry.
			data = new List<ItemData> { ( ItemData )item.Clone () };
		}

		List<ItemData> data;
		public List<ItemData> Data 
		{
			get 
			{
				return data;
			}
		}

		private void Update ()
		{
			if ( data.Count == 0 ) 
			{
				gameObject.SetActive ( false );
			}
		}

		public void NetWorldItemData ( int[] raw )
		{
			// An empty array counts as no data. Otherwise the base drop parser decides through its
			// out flag whether the contents are empty.
			bool nullData = raw.Length == 0;

			if ( !nullData ) 
			{
				BaseDrop.NetWorldItemDataBase ( raw, out nullData );
			}

			if ( nullData ) 
			{
				// Buffered via server, so every client, including one that joins later, hides this
				// item instead of showing stale contents.
				photonView.RPC ( "RpcDisableMapItem", PhotonTargets.AllBufferedViaServer );
				return;
			}

			photonView.RPC ( "RpcWorldItemData", PhotonTargets.AllBufferedViaServer, raw );
		}

		[PunRPC]
		public void RpcDisableMapItem ()
		{
			gameObject.SetActive ( false );
		}

		[PunRPC]
		public void RpcWorldItemData ( int[] raw )
		{
			// Fills the existing data list rather than assigning a new one, so Data keeps
			// returning the same list instance.
			DataUtils.ParseRawItemsData ( raw, data );
		}

		/// <summary>
		/// Only colliders that carry a Character count; the pickup state is updated right after
		/// each step on or off.
		/// </summary>
		private void OnTriggerEnter ( Collider other )
		{
			Character ch = other.GetComponent<Character> ();

			if ( ch == null )
				return;

			ch.Pickup.StepOnWorldItem ( this );
			ch.Pickup.UpdatePickup ();
		}

		private void OnTriggerExit ( Collider other )
		{
			Character ch = other.GetComponent<Character> ();

			if ( ch == null )
				return;

			ch.Pickup.StepOutWorldItem ( this );
			ch.Pickup.UpdatePickup ();
		}

		#region IWorldItem implementation

		/// <summary>
		/// Returns -1 when no PhotonView is present.
		/// </summary>
		public int OwnerId 
		{
			get {
				if ( photonView != null )
					return photonView.ownerId;

				return -1;
			}
		}

		public int ViewId 
		{
			get {
				if ( photonView != null )
					return photonView.viewID;

				return -1;
			}
		}

		#endregion
	}
}
