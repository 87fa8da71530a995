/*
 * Scene singleton that places map items on spawn points and instantiates them over Photon. Start
 * indexes MapItem prefabs from Resources/MapItems, pre-pools any that are not yet pooled, then
 * assigns names from the settings counts to random spawn points and activates only those. When a
 * point is triggered, the master client allocates one scene view ID and sends a buffered RPC, so
 * every client spawns the pooled item with that same ID. DespawnMapItems frees those IDs and
 * returns the objects to the pool.
 */
using Photon;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Battle_Royale
{
	public class MapItemSpawner : UnityEngine.MonoBehaviour 
	{
		[SerializeField] private MapItemSpawnerSettings spawnerSettings;

		private List<MapItem> spawnedMapItems = new List<MapItem>();

		public List<MapItemSpawnPoint> spawnPoints = new List<MapItemSpawnPoint>();
		/// <summary>
		/// Keys exist only for the types in availableItemTypes; prefabs of any other type are left
		/// out of this index.
		/// </summary>
		private Dictionary<ItemType, List<string>> mapItemNamesByItemTypes = new Dictionary<ItemType, List<string>> ();
		private List<ItemType> availableItemTypes = new List<ItemType> 
		{
			ItemType.Weapon,
			ItemType.Jacket,
			ItemType.Medkit,
		};
		private PhotonView photonView;

		/// <summary>
		/// Assigned in Start; spawn points and DespawnMapItems reach the spawner through it.
		/// </summary>
		public static MapItemSpawner Instance;
		
		private void Start () 
		{
			photonView = GetComponent<PhotonView> ();

			Instance = this;

			foreach ( var itemType in availableItemTypes ) 
			{
				mapItemNamesByItemTypes.Add ( itemType, new List<string> () );
			}

			MapItem[] allMapItems =	Resources.LoadAll<MapItem> ( "MapItems" );

			for ( int i = 0; i < allMapItems.Length; i++ ) 
			{
				if ( mapItemNamesByItemTypes.ContainsKey ( allMapItems [i].prefabItemSettings.type ) ) 
				{
					mapItemNamesByItemTypes [allMapItems [i].prefabItemSettings.type].Add ( allMapItems [i].name );
				}

				// Pools each prefab once, by name, so that Boot.Spawn can later create it by that
				// same name.
				if ( !Boot.Instance.IsInitializedPool ( allMapItems [i].name ) )
				{
					GameObject mapItem = ( GameObject )Resources.Load ( "MapItems/" + allMapItems [i].name );
					Boot.PreSpawn ( mapItem );
				}
			}

			Boot.ResourcesManager.ClearCategory ( ResourceCategory.WeaponSkinMaterial );

			InitializeSpawner ();
		}

		public void Update ()
		{
		}

		public static void DespawnMapItems ()
		{
			if ( Instance == null )
				return;
				
			for ( int i = 0 ; i < Instance.spawnedMapItems.Count ; i++ ) 
			{
				// Cleans the local view, releases its ID and zeroes viewID so the pooled object
				// does not carry a stale ID into its next spawn.
				PhotonNetwork.networkingPeer.LocalCleanPhotonView ( Instance.spawnedMapItems [i].photonView );
				PhotonNetwork.UnAllocateViewID ( Instance.spawnedMapItems [i].photonView.viewID );
				Instance.spawnedMapItems [i].photonView.viewID = 0;
				Boot.Despawn ( Instance.spawnedMapItems [i].gameObject );
			}

			Instance.spawnedMapItems.Clear ();

			Debug.Log ( "DespawnMapItemSpawner" );
		}

		void InitializeSpawner () 
		{
			List<MapItemSpawnPoint> freeSpawnPoints = new List<MapItemSpawnPoint> ();

			foreach ( var spawnPoint in spawnPoints ) 
			{
				freeSpawnPoints.Add ( spawnPoint );

				// Every point is deactivated first, so only points that receive an item below can
				// trigger.
				spawnPoint.gameObject.SetActive ( false );

				spawnPoint.isSpawned = false;
			}

			var spawnPointsCount = freeSpawnPoints.Count;
			var spawnMapItemCount = 0;

			foreach ( var mapItem in spawnerSettings.GetMapItemCounts() ) 
			{
				for ( int i = 0; i < mapItem.Value; i++ ) 
				{
					// Counts every requested item even when no free point remains. For example, 40
					// points with 45 requested places 40 items and logs 40 against 45.
					spawnMapItemCount ++;

					if ( freeSpawnPoints.Count == 0 )
						continue;

					// The integer Range excludes the upper bound, so the index always lies inside
					// the list.
					var index = Random.Range ( 0, freeSpawnPoints.Count );
					var spawnPoint = freeSpawnPoints [ index ];
					
					spawnPoint.mapItemName = mapItem.Key;
					spawnPoint.gameObject.SetActive ( true );
					// Removing the point guarantees that each spawn point receives at most one
					// item.
					freeSpawnPoints.RemoveAt( index );
				}
			}

			if ( spawnPointsCount < spawnMapItemCount ) 
			{
				Debug.LogError ( "Спавн точек меньше чем итемов! Cпауны: " + spawnPointsCount + " Итемы: " + spawnMapItemCount );
			}
		}

		public void SpawnMapItem ( string itemName, Vector3 position )
		{
			// Only the master client allocates IDs and sends the RPC; other clients return without
			// doing anything.
			if ( !PhotonNetwork.isMasterClient ) 
				return;

			var viewId = PhotonNetwork.AllocateSceneViewID ();
			photonView.RPC ( "InstantiateMapItem", PhotonTargets.AllBufferedViaServer, position, itemName, viewId );
		}

		[PunRPC]
		public void InstantiateMapItem ( Vector3 position, string mapItemName, int photonViewId )
		{
			GameObject itemObject = Boot.Spawn ( mapItemName );
			MapItem mapItem = itemObject.GetComponent<MapItem> ();

			spawnedMapItems.Add ( mapItem );

			// Every client assigns the same ID that the master allocated, which keeps later RPCs
			// on this item routed to the same object.
			mapItem.photonView.viewID = photonViewId;

			mapItem.transform.position = position;
			// Init runs after spawning, so a reused pooled object gets a fresh Data list.
			mapItem.Init ();
		}

		/// <summary>
		/// Picks uniformly among all configured names, ignoring their counts, so a name whose count
		/// is 0 can still be returned.
		/// </summary>
		public string GetRandomMapItemPrefabName ()
		{
			var prefabNames = new List<string>();
			
			foreach ( var mapItem in spawnerSettings.GetMapItemCounts () )
			{
				prefabNames.Add ( mapItem.Key );
			}

			if ( prefabNames.Count == 0 )
				return string.Empty;
			return prefabNames[ Random.Range( 0, prefabNames.Count ) ];
		}
	}
}
