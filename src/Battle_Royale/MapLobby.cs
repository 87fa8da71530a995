/*
 * Lobby scene built on MapMenu. It toggles music from the settings, shows one randomly chosen
 * lobby object and passes that choice to the character animator as an integer. It also lets the
 * hangar rotator spin the character and weapon slots. OnLoad subscribes to music, rotator and
 * several UI button events, and OnUnload removes the same handlers. Weapon preview methods keep at
 * most one pooled weapon under weaponSlot. The order inside OnLoad matters: base.OnLoad applies
 * the skin, which calls InitSkin, and InitSkin needs _lobbyObject to be set already.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
	public class MapLobby : MapMenu
	{
		[SerializeField] AudioSource soundTrack;
		public AudioSource SoundTrack
		{
			get 
			{ 
				return soundTrack;
			}
		}

		[SerializeField] List<GameObject> _objects = new List<GameObject> ();

		LobbyObjectEventController _lobbyObject;

	    /// <summary>
	    /// Name of the animator integer parameter that receives the chosen lobby object index.
	    /// </summary>
	    [SerializeField] string NameIntLobbyObjectAnimator = "Lobby_choice";

	    int _lobbyObjectIndex;

	    Animator _skinAnimator;

		WeaponPrefab currentWeapon;

	    protected override void OnLoad ( ) 
	    {
	        soundTrack.enabled = Settings.Inst.MusicActive.Bool;

			Settings.Inst.MusicActive.OnChanged += OnMusicActiveChanged;

	        // _objects must not be empty. With three objects the integer Range yields 0, 1 or 2,
	        // since its upper bound is exclusive.
	        _lobbyObjectIndex = UnityEngine.Random.Range( 0, _objects.Count );

	        _lobbyObject = _objects[_lobbyObjectIndex].GetComponent<LobbyObjectEventController>();

	        // Hides every lobby object, then shows only the chosen one.
	        for ( int i = 0; i < _objects.Count; i++ )
	        {
	            _objects[i].SetActive(false);
	        }

	        _lobbyObject.gameObject.SetActive ( true );

	        // Runs after _lobbyObject is set. base.OnLoad applies the saved skin, which reaches
	        // InitSkin; if it ran earlier, InitSkin would return early and skip the animator
	        // setup.
	        base.OnLoad ();

	        // Shadows reach 50 units while the lobby is loaded; OnUnload sets the distance back to
	        // 0.
	        QualitySettings.shadowDistance = 50;
	        
	        // Both handlers listen to the same rotator event, so one drag rotates both slots; only
	        // the active slot is visible.
	        Boot.UIRoot.HangarRotator.OnRotatorActive += RotateSkinCharacterSlot;
			Boot.UIRoot.HangarRotator.OnRotatorActive += RotateWeaponCharacterSlot;

			InitCharSlotRotationEvents();
	    }

	    public void OnMusicActiveChanged ()
		{
			soundTrack.enabled = Settings.Inst.MusicActive.Bool;
		}

		public void SetWeapon ( int weaponID )
		{
			// Despawning first keeps at most one preview weapon in the slot.
			DespawnCurrentWeapon();

			currentWeapon = Boot.Spawn ( weaponSlot.transform, Boot.Data.Weapons.GetWeaponById ( weaponID ).View.prefab ).GetComponent<WeaponPrefab>();

			currentWeapon.transform.localPosition = Vector3.zero;
			currentWeapon.transform.localRotation = Quaternion.identity;

			currentWeapon.SetDefault();

			// Resets any rotation left over from earlier dragging.
			weaponSlot.localRotation = Quaternion.identity;
		}

		public void DespawnCurrentWeapon ()
		{
			if ( currentWeapon != null )
			{
				currentWeapon.SetDefault();
				Boot.Despawn( currentWeapon.gameObject );
				currentWeapon = null;
			}
		}

		public void SetWeaponSkin ( int skinId )
		{
			// Logs and returns when no weapon is shown, so SetWeapon must be called before a skin
			// can be applied.
			if ( currentWeapon == null ) 
			{
				Debug.LogError ( "WeaponPrefab Not found" );
				return;
			}

			currentWeapon.SetSkinWeapon ( skinId );
		}

		public void SetCharacterView ()
		{
			charSlot.gameObject.SetActive( true );
			weaponSlot.gameObject.SetActive( false );
		}

		public void SetWeaponView ()
		{
			charSlot.gameObject.SetActive( false );
			weaponSlot.gameObject.SetActive( true );
		}

		void RotateSkinCharacterSlot ( Vector2 direction ) 
		{
            // Rotates around Y by the negated horizontal drag; for example, a drag with x = 5
            // turns the slot by -5 degrees.
            charSlot.transform.Rotate ( new Vector3 ( 0f, direction.x * - 1f, 0f ) );
        }

		void RotateWeaponCharacterSlot ( Vector2 direction ) 
		{
            weaponSlot.transform.Rotate ( new Vector3 ( 0f, direction.x * - 1f, 0f ) );
        }

		void InitCharSlotRotationEvents ()
		{
			Boot.UIRoot.OnMenuStateChanged += SetCharSlotRotationIdentity;

			Boot.UIRoot.Skins.BtnNext.OnClick += SetCharSlotRotationIdentity;
			Boot.UIRoot.Skins.BtnPrev.OnClick += SetCharSlotRotationIdentity;

			Boot.UIRoot.Emodji.BtnNext.OnClick += SetCharSlotRotationIdentity;
			Boot.UIRoot.Emodji.BtnPrev.OnClick += SetCharSlotRotationIdentity;

			Boot.UIRoot.Main.BtnDaily.OnClick += SetCharSlotRotationIdentity;
		}

		void DeinitCharSlotRotationEvents ()
		{
			Boot.UIRoot.OnMenuStateChanged -= SetCharSlotRotationIdentity;

			Boot.UIRoot.Skins.BtnNext.OnClick -= SetCharSlotRotationIdentity;
			Boot.UIRoot.Skins.BtnPrev.OnClick -= SetCharSlotRotationIdentity;

			Boot.UIRoot.Emodji.BtnNext.OnClick -= SetCharSlotRotationIdentity;
			Boot.UIRoot.Emodji.BtnPrev.OnClick -= SetCharSlotRotationIdentity;

			Boot.UIRoot.Main.BtnDaily.OnClick -= SetCharSlotRotationIdentity;
		}

		/// <summary>
		/// Adapter that matches the button click signature; it ignores the button and resets the
		/// character slot's rotation.
		/// </summary>
		void SetCharSlotRotationIdentity ( ButtonAdvanced button )
		{
			SetCharSlotRotationIdentity ( UIRoot.MenuState.Unknown, UIRoot.MenuState.Unknown );
		}

		/// <summary>
		/// Both state arguments are ignored; any menu change returns the character slot to identity
		/// rotation.
		/// </summary>
		void SetCharSlotRotationIdentity ( UIRoot.MenuState prevState, UIRoot.MenuState currentState )
		{
			charSlot.localRotation = Quaternion.identity;
		}

	    protected override void OnUpdateSkin ( ) { InitSkin ( ); }

	    private void InitSkin ( )
	    {
	        // Returns when no lobby object is set, as happens after OnUnload.
	        if( _lobbyObject == null )
			{
	            return;
			}

	        _skinAnimator = skin.Animator;

			_skinAnimator.SetBool( "InGame", false );

			// The animator receives the same index that chose the visible lobby object, keeping
			// the pose and the object matched.
			_skinAnimator.SetInteger ( NameIntLobbyObjectAnimator, _lobbyObjectIndex );

			_lobbyObject.SetMainPerson ( skin.View );

	        _lobbyObject.GetComponent<LobbyObjectEventController>().Init();
	    }

		protected override void OnUnload ()
		{
			// Clears lobby state before base.OnUnload despawns the skin; each event removed here
			// was added in OnLoad.
			_skinAnimator = null;
			_lobbyObjectIndex = 0;
			_lobbyObject = null;

			base.OnUnload ();

	        QualitySettings.shadowDistance = 0;

			DeinitCharSlotRotationEvents();
			
			Boot.UIRoot.HangarRotator.OnRotatorActive -= RotateSkinCharacterSlot;
			Boot.UIRoot.HangarRotator.OnRotatorActive -= RotateWeaponCharacterSlot;
			
			Settings.Inst.MusicActive.OnChanged -= OnMusicActiveChanged;
		}

	    /// <summary>
	    /// Needs a loaded lobby; after OnUnload _lobbyObject is null.
	    /// </summary>
	    public void StartRandomScene (Action callback)
	    {
	        _lobbyObject.LobbyAnimatorAction(callback);
        }

	    public void SkipScene()
	    {

        }

	}


}
