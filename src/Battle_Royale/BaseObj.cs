using UnityEngine;
using System;

namespace Battle_Royale
{
	/// <summary>
	/// Base for pooled objects that tracks whether the object is spawned and raises Despawned.
	/// </summary>
	public abstract class BaseObj : MonoBehaviour
	{
		/// <summary>
		/// Provide unspawned instances number of objects to load
		/// </summary>
		public virtual int PreSpawn {
			get { return 8; }
		}
		
		private bool spawned;
		/// <summary>
		/// Get is prefab spawned
		/// </summary>
		public bool Spawned
		{
			get { return spawned; }
		}
		
		/// <summary>
		/// Is prefab not spawned
		/// </summary>
		public bool NotSpawned
		{
			get { return !spawned; }
		}

		public event EventHandler Despawned;
		
		/// <summary>
		/// Set gameobject active or not
		/// </summary>
		/// <param name="enabled"></param>
		public void SetEnabled(bool enabled)
		{
			this.gameObject.SetActive(enabled);
			if (enabled)
				OnShow();
		}
		
		public virtual void Activate()
		{
			SetEnabled(true);
		}
		public virtual void Deactivate()
		{
			SetEnabled(false);
		}

		/// <summary>
		/// Spawn our object
		/// </summary>
		public void Spawn(TypedPool pool = null)
		{
			spawned = true;
			OnSpawn();
		}

		/// <summary>
		/// Despawn our object
		/// </summary>
		public void Despawn()
		{
			// OnDespawn runs while Spawned is still true, and Despawned is raised after it turns
			// false.
			OnDespawn();
			spawned = false;
			Despawned.SafeRaise(this, EventArgs.Empty);
		}
		
		/// <summary>
		/// Callback on show
		/// </summary>
		protected virtual void OnShow() {
		}
		
		/// <summary>
		/// Callback on spawn
		/// </summary>
		protected virtual void OnSpawn()
		{
		}

		/// <summary>
		/// Callback on despawn
		/// </summary>
		protected virtual void OnDespawn()
		{
		}
		
		/// <summary>
		/// Joins the values with a trailing space, for example (1, "a") gives "1 a ".
		/// </summary>
		protected void trace(params object[] values)
		{
			var result = string.Empty;
			var delimiter = " ";
			foreach(var arg in values){
				// A null argument throws here.
				result += arg.ToString() + delimiter;
			}
			
			Debug.Log(result);
		}
		
		protected void traceWarning(params object[] values)
		{
			var result = string.Empty;
			var delimiter = " ";
			foreach(var arg in values){
				result += arg.ToString() + delimiter;
			}
			
			Debug.LogWarning(result);
		}

		protected void traceError(params object[] values)
		{
			var result = string.Empty;
			var delimiter = " ";
			foreach(var arg in values){
				result += arg.ToString() + delimiter;
			}
			
			Debug.LogError(result);
		}
	}
}
