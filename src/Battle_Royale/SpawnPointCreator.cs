/*
 * Tooling that rebuilds a map's item spawn points from placed MapItems and records them in the
 * MapItemSpawner on the same object. RemapSpawnPoints deletes children named "SpawnPoint", creates
 * a static trigger object at each MapItem under the scene object "WeaponsPickups", logs how many
 * of each item name it found, and then recaches. RecacheSpawnPoints replaces the spawner's list
 * with every child MapItemSpawnPoint, numbered from 0 in hierarchy order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Battle_Royale
{
	[RequireComponent ( typeof(MapItemSpawner) )]
    public class SpawnPointCreator : MonoBehaviour
    {
		public void RemapSpawnPoints ()
		{
			var spawnPointName = "SpawnPoint";

			var mapItems = GameObject.Find( "WeaponsPickups" ).GetComponentsInChildren<MapItem>().ToList();

			var map = this.gameObject;
			var mapItemSpawner = map.GetComponent<MapItemSpawner>();

			MapItemSpawnPoint[] oldSpawners = map.GetComponentsInChildren<MapItemSpawnPoint>();
			foreach( var oldSpawner in oldSpawners )
			{
				// Only points with the generated name are deleted; differently named points are
				// kept and cached again.
				if( oldSpawner.name != spawnPointName )
					continue;

				// Destroys right away, so the recache below no longer finds these points.
				GameObject.DestroyImmediate( oldSpawner.gameObject );
			}

			var stats = new Dictionary<string, int>();

			foreach( var mapItem in mapItems )
			{
				// Tallies per item name; for example, three pickups sharing one name log "name:3".
				if( stats.ContainsKey(mapItem.prefabItemSettings.name) )
				{
					stats[mapItem.prefabItemSettings.name]++;
				}
				else
				{
					stats.Add( mapItem.prefabItemSettings.name, 1 );
				}
				
				var go = new GameObject();
				go.isStatic = true;
				go.layer = LayerMask.NameToLayer( "SpawnPoint" );
				go.name = spawnPointName;
				go.transform.position = mapItem.transform.position;
				go.AddComponent<MapItemSpawnPoint>();
				go.transform.SetParent( map.transform );

				var spawnPoint = go.GetComponent<MapItemSpawnPoint>();

				go.AddComponent<SphereCollider>();
				var spawnPointCollider = go.GetComponent<SphereCollider>();
				// Radius 50 with isTrigger makes the point fire OnTriggerEnter when a user comes
				// within that radius.
				spawnPointCollider.radius = 50;
				spawnPointCollider.isTrigger = true;
			}

			RecacheSpawnPoints();

			foreach( var stat in stats )
			{
				Debug.Log( stat.Key + ":" + stat.Value );
			}
		}

		public void RecacheSpawnPoints ()
		{
			var map = this.gameObject;
			var mapItemSpawner = map.GetComponent<MapItemSpawner>();

			// Includes every child spawn point, whether newly created or kept from before.
			var allSpawnPoints = map.GetComponentsInChildren<MapItemSpawnPoint>();
			
			mapItemSpawner.spawnPoints.Clear();
			
			int spawnPointId = 0;
			foreach( var pointSpawn in allSpawnPoints )
			{
				mapItemSpawner.spawnPoints.Add( pointSpawn );
				pointSpawn.id = spawnPointId;

				spawnPointId++;
			}

			Debug.Log( "Cached " + allSpawnPoints.Length + " spawn points" );
		}
	}
}
