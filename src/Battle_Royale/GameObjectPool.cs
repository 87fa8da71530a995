/*
 * Pools instances of one prefab. Init clones a first batch, Spawn pops a free instance and
 * activates it under the given parent, and Despawn hides it and returns it to the pool's own
 * transform. Spawned instances are tracked so that CanDespawn can tell whether one is currently
 * out from this pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Battle_Royale
{
	public class GameObjectPool : MonoBehaviour
	{
		GameObject orig;
		string objName;

		List<GameObject> list = new List<GameObject>();
		Stack<GameObject> free = new Stack<GameObject>();
		List<GameObject> spawned = new List<GameObject>();
		
		public bool Ready{ get; private set; }

		public void Init(GameObject original, string objectName)
		{
			orig = original;
			objName = objectName;
			Enlarge();

			Ready = true;
		}

		/// <summary>
		/// The first batch is 8; after that the target doubles the current count, so 8 grows to 16,
		/// then 32.
		/// </summary>
		int NewCapacity()
		{
			if (list.Count == 0)
				return 8;
			return list.Count * 2;
		}

		void Enlarge()
		{
			var newCapacity = NewCapacity();
			var iterations = 1000;
			// The counter caps a single enlargement at 999 new instances.
			while (list.Count < newCapacity && --iterations > 0) {
				var instance = Instantiate (orig, this.transform, false);
				instance.name = objName;
				instance.gameObject.SetActive(false);
				list.Add(instance);
				free.Push (instance);
			}
		}

		public GameObject Spawn(Transform parent)
		{
			if (free.Count > 0)
				return SpawnFromFree (parent);

			Enlarge ();

			return SpawnFromFree (parent);
		}

		GameObject SpawnFromFree (Transform parent)
		{
			var curFree = free.Pop ();
			spawned.Add (curFree);

			if (parent != null)
				curFree.transform.SetParent(parent, false);

			curFree.gameObject.SetActive (true);
			return curFree;
		}

		public void Despawn(GameObject instance)
		{
			instance.gameObject.SetActive(false);
			instance.transform.SetParent(transform, false);
			free.Push(instance);
			spawned.Remove(instance);
		}

		public bool CanDespawn(GameObject instance)
		{
			return spawned.Contains(instance);
		}
	}
}
