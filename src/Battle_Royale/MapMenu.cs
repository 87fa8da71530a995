/*
 * Base for menu maps. OnLoad spawns a CharSkin under charSlot, subscribes to skin and emodji UI
 * events and applies the profile's saved skin; OnUnload removes those handlers and despawns the
 * skin. Subclasses react through OnUpdateSkin, which runs after each skin or emodji change.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
	public class MapMenu: BaseMap 
	{
		[SerializeField] protected Transform charSlot;
		public Transform CharSlot
		{
			get
			{
				return charSlot;
			}
		}
		[SerializeField] protected Transform weaponSlot;
		protected CharSkin skin;

		protected override void OnLoad () 
		{
			skin = Boot.Spawn<CharSkin>(CharSlot);

			Boot.UIRoot.Skins.OnSkinChanged += UpdateSkin;
			Boot.UIRoot.Emodji.OnEmodjiChanged += UpdateEmodji;
			Boot.UIRoot.Emodji.OnEmodjiSelected += SelectedEmodji;
			
			// Applies the saved skin at once, so a subclass's OnUpdateSkin already runs during
			// load.
			UpdateSkin( Boot.Data.Profile.skin );
		}
		
		public void UpdateSkin( string newSkin )
		{
			skin.SetSkin ( Boot.Data.Game.GetSkin( newSkin ) );

			OnUpdateSkin ();
		}

		public void UpdateEmodji ( int id )
		{
			skin.SetEmodji ( Boot.Data.Game.GetEmodji( id ) );

			OnUpdateSkin ();
		}

		public void SelectedEmodji ()
		{
			// Fires the animator's "Cancel_Emodji" trigger on the current skin.
			skin.Animator.SetTrigger ( "Cancel_Emodji" );
		}

		protected virtual void OnUpdateSkin ()
		{
		}

		protected override void OnUnload () 
		{
			Boot.UIRoot.Skins.OnSkinChanged -= UpdateSkin;
			Boot.UIRoot.Emodji.OnEmodjiChanged -= UpdateEmodji;
			Boot.UIRoot.Emodji.OnEmodjiSelected -= SelectedEmodji;

			skin.Despawn();
			skin = null;
		}
	}


	#region Data

	/// <summary>
	/// Serialized per-map settings with inspector defaults: name, zone values and heli height and
	/// speed.
	/// </summary>
	[Serializable]
	public class MapData
	{
		public bool isDefaultMap = false;
		public string name = string.Empty;
		public int zoneSpawn = 50;
		
		public int zoneRadius = 900;
		public int zoneUpSpeedRadius = 200;
		public int zoneUpSpeed = 6;
		public int zoneSpeed = 4;
		
		public int heliHeight = 100;
		public int heliSpeed = 100;
	}
	#endregion
}
