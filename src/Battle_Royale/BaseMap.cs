/*
 * Base for scene maps that exposes a camera slot; Unload forces a garbage collection before the
 * subclass OnUnload hook runs.
 */
using UnityEngine;
using System;

namespace Battle_Royale
{
	public class BaseMap : MonoBehaviour
	{
		[SerializeField]
		private Transform camSlot;

		public Transform CamSlot
		{
			get { return camSlot; }
		}

		public void Load()
		{
			OnLoad();
		}

		public void Unload()
		{
			GC.Collect();
			OnUnload();
		}

		protected virtual void OnLoad()
		{
		}

		protected virtual void OnUnload()
		{
		}
	}
}
