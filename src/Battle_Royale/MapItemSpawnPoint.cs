/*
 * A one-shot trigger. When a collider implementing IMapItemSpawnPointUser (or, on layer 18, its
 * parent) enters and permits it, the point disables itself. It then asks MapItemSpawner to spawn
 * mapItemName where a 10-unit downward ray hits ground, or at its own position if the ray hits
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
	public class MapItemSpawnPoint : MonoBehaviour 
	{
		private List<ItemType> spawnTypes;
		private bool _allTypesAvailable = true;
		public bool isSpawned;
		public string mapItemName;
		public int id;

		private void Start ()
		{
			isSpawned = false;
		}

		void OnTriggerEnter( Collider col )
		{
			IMapItemSpawnPointUser itemUser = col.GetComponent<IMapItemSpawnPointUser>();
			
			if( itemUser == null && col.gameObject.layer == 18 )
			{
				itemUser = col.GetComponentInParent<IMapItemSpawnPointUser>();
			}
			
			if( itemUser == null )
				return;
				
			if( !itemUser.IsCanTriggerSpawnPoint() )
				return;

			if( isSpawned )
				return;

			isSpawned = true;

			gameObject.SetActive( false );

			RaycastHit rayHit;
			Physics.Raycast( transform.position, Vector3.down, out rayHit, 10f );

			Vector3 spawnPos = Vector3.zero;
			if( rayHit.collider == null )
			{
				spawnPos = transform.position;
			}
			else
			{
				spawnPos = rayHit.point;
			}

			MapItemSpawner.Instance.SpawnMapItem( mapItemName, spawnPos );
		}
	}
}
