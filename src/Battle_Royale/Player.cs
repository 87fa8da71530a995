/*
 * Binds a player object to one Character and unbinds it, and gives subclasses empty virtual hooks.
 * SetChar parents the player under the character, subscribes to its death event and sets hasChar.
 * DropChar reverses those steps, and Deinit, which also runs on despawn, first does cleanup for
 * the character. Per-frame subclass work runs only while a character is bound.
 */
using UnityEngine;

namespace Battle_Royale
{
	public class Player : BaseObj
	{
		public virtual bool IsSelf => false;
		
		[SerializeField]
		protected Character _character;
		public Character Character => _character;

		public virtual string PlayerName => _character.NicknameWithoutPhotonHash();

		private int ownerId;
		public int OwnerId => ownerId;

		protected bool hasChar;
		public bool HasCharacter => hasChar;
		public virtual BotState BotState => BotState.Disabled;

		public virtual void SetChar(Character character)
		{
			_character = character;
			// ownerId is copied at bind time and set to -1 by DropChar.
			ownerId = _character.OwnerId;

			transform.SetParent(_character.transform, false);
			_character.OnDeath += Character_OnDeath;
			_character.Init(this);
			
			hasChar = true;

			// OnSetChar runs last, after hasChar is true, so overrides see a fully bound
			// character.
			OnSetChar();
		}

		public void DropChar()
		{
			if (!hasChar)
			{
				return;
			}
			
			// OnDropChar runs before the death handler is removed and the fields are cleared, so
			// overrides can still read _character.
			OnDropChar();
			
			_character.OnDeath -= Character_OnDeath;
			// A bot is also switched to the Disabled state when its character is dropped.
			if (this is BotPlayer)
			{
				((BotPlayer) this).SetState(BotState.Disabled);
			}
			_character = null;
			ownerId = -1;
			
			hasChar = false;
		}

		public void Deinit()
		{
			// This cleanup must come before DropChar, which nulls _character; pseudo fog is only
			// turned off for the locally owned character.
			if (_character != null)
			{
				_character.ClearCars();
				if (_character.IsMine)
				{
					Boot.CommonCamera.DeactivatePseudoFog();
				}
			}
			DropChar();
			OnDeinit();
		}

		protected override void OnDespawn()
		{
			Deinit();
		}

		private void Character_OnDeath(Character character, int killer)
		{
			OnDeath(killer);
		}

		private void Update()
		{
			// Unity calls this every frame, so the guard keeps OnFrameUpdate from running with no
			// character bound.
			if (!hasChar) return;
			OnFrameUpdate();
		}

		protected virtual void OnSetChar()
		{
			
		}
		
		protected virtual void OnDropChar()
		{
			
		}

		protected virtual void OnDeinit()
		{
			
		}
		
		protected virtual void OnDeath(int killer)
		{
			
		}

		protected virtual void OnFrameUpdate()
		{
			
		}
		
		public virtual void OnLanded()
		{
			
		}
		
		public virtual void OnHeliLaunched()
		{
			
		}
		
		public virtual void OnTakeDamage(IAttacker attacker)
		{
			
		}
	}
}
