using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Battle_Royale
{
	/// <summary>
	/// Pool of copies of one BaseObj prefab. A copy comes back to the pool when it despawns.
	/// </summary>
	public class TypedPool
	{
		private readonly BaseObj prefab;
		private readonly Stack<BaseObj> free = new Stack<BaseObj>();
		private readonly List<BaseObj> spawned = new List<BaseObj>();

		public TypedPool(BaseObj prefab)
		{
			this.prefab = prefab;
		}

		/// <summary>
		/// Makes count inactive copies ahead of use.
		/// </summary>
		public void PreSpawn(int count)
		{
			for (int i = 0; i < count; i++)
			{
				free.Push(CreateCopy());
			}
		}

		public BaseObj Spawn(Transform parent)
		{
			BaseObj obj = free.Count > 0 ? free.Pop() : CreateCopy();
			obj.transform.SetParent(parent, false);
			obj.gameObject.SetActive(true);
			spawned.Add(obj);
			obj.Spawn(this);
			return obj;
		}

		public void DespawnAll()
		{
			foreach (var obj in spawned.ToArray())
			{
				obj.Despawn();
			}
		}

		private BaseObj CreateCopy()
		{
			BaseObj obj = Object.Instantiate(prefab);
			obj.name = prefab.name;
			obj.gameObject.SetActive(false);
			obj.Despawned += OnDespawned;
			return obj;
		}

		private void OnDespawned(object sender, EventArgs e)
		{
			var obj = (BaseObj)sender;
			spawned.Remove(obj);
			obj.gameObject.SetActive(false);
			free.Push(obj);
		}
	}
}
