using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The driver of a bot's character, active once it has landed: it aims at the enemy it sees
	/// with the highest priority (or the one that hit it), walks up to it, else into the zone,
	/// equips the first weapon of its set after a while and shoots while it has a target.
	/// </summary>
	public class BotPlayer : Player
	{
		[SerializeField] private float speed = 4;

		private BotState state = BotState.Disabled;
		private ITarget target;
		private Vector3 destination;
		private float targetsTime;
		private float zoneTime;
		private float equipTime;
		private Rigidbody body;

		public BotSystemData.BotSpecialValues SpecialValues { get; private set; }
		public SlotType SelectedSlot { get; private set; } = SlotType.Unknown;
		public bool FireTriggered { get; private set; }
		public override string PlayerName => SpecialValues.Name;
		public override BotState BotState => state;

		private static BotSystemData System => Boot.Data.Game.botSystem;

		/// <summary>
		/// The name, skin and weapons are drawn before the character is set up with them.
		/// </summary>
		public override void SetChar(Character character)
		{
			SpecialValues = System.GenerateSpecialValues();
			SelectedSlot = SlotType.Unknown;
			body = character.GetComponent<Rigidbody>();
			base.SetChar(character);
		}

		protected override void OnSetChar()
		{
			_character.SendReady();
		}

		public override void OnLanded()
		{
			equipTime = Random.Range(System.minTimeToEquip, System.maxTimeToEquip);
			destination = _character.transform.position;
			if (!_character.IsDead)
			{
				SetState(BotState.Active);
			}
		}

		protected override void OnDeath(int killer)
		{
			SetState(BotState.Disabled);
		}

		public override void OnTakeDamage(IAttacker attacker)
		{
			if (state == BotState.Active && attacker is Character)
			{
				target = (Character)attacker;
			}
		}

		public void SetState(BotState state)
		{
			this.state = state;
			target = null;
			FireTriggered = false;
		}

		/// <summary>
		/// Whether this shot goes where the bot aims, by its accuracy.
		/// </summary>
		public bool HittingTarget()
		{
			return target != null && Random.value < System.botAccurancy;
		}

		public Vector3 TargetDir()
		{
			return (target.transform.position + Vector3.up - _character.Skin.RightHand.position).normalized;
		}

		protected override void OnFrameUpdate()
		{
			if (state == BotState.Disabled)
			{
				_character.FrameUpdateBotChar(0, false);
				return;
			}

			targetsTime -= Time.deltaTime;
			if (targetsTime < 0 || target != null && (target.IsDead || !target.CanBeAttacked(_character)))
			{
				targetsTime = System.targetsRefreshRate;
				target = FindTarget();
			}

			zoneTime -= Time.deltaTime;
			if (zoneTime < 0)
			{
				zoneTime = System.checkTargetOutOfZoneRefreshRate;
				if (!Boot.Stager.IsInZone(destination))
				{
					Vector2 shift = Random.insideUnitCircle * System.newTargetToZoneMinDist;
					destination = Boot.Stager.transform.position + new Vector3(shift.x, 0, shift.y);
				}
			}

			equipTime -= Time.deltaTime;
			if (equipTime < 0)
			{
				SelectedSlot = SelectSlot();
			}

			Vector3 way = (target != null ? target.transform.position : destination) - _character.transform.position;
			way.y = 0;
			float stop = target == null ? 1 : Mathf.Min(System.shootingCharMinDistance, _character.Weapon.CurrentWeapon.effectiveRange);
			bool moving = way.magnitude > stop;
			if (way != Vector3.zero)
			{
				_character.transform.rotation = Quaternion.LookRotation(way);
			}
			body.velocity = (moving ? way.normalized * speed : Vector3.zero) + Vector3.up * body.velocity.y;

			FireTriggered = target != null && SelectedSlot != SlotType.Unknown;
			_character.FrameUpdateBotChar(moving ? speed : 0, true);
		}

		/// <summary>
		/// The first weapon of the set that is free and has ammo left.
		/// </summary>
		private SlotType SelectSlot()
		{
			foreach (BotSystemData.BotWeaponCell cell in SpecialValues.WeaponSet.Cells)
			{
				WeaponData weapon = Boot.Data.Weapons.GetWeapon(cell.Name);
				PlayerSlot slot = _character.Data.slots[(int)weapon.slot];
				if (!slot.locked && (weapon.mode == WeaponMode.Melee || slot.Clip + slot.Ammo > 0))
				{
					return weapon.slot;
				}
			}
			// A zombie has only its claws.
			return _character.IsZombi ? SlotType.Melees : SlotType.Unknown;
		}

		/// <summary>
		/// An enemy counts when it is near, or in view ahead of the bot.
		/// </summary>
		private ITarget FindTarget()
		{
			var enemies = new List<ITarget>();
			foreach (Player player in Boot.NetGame.Players)
			{
				Character other = player.Character;
				if (other == null || other == _character || other.IsDead || !other.CanBeAttacked(_character))
				{
					continue;
				}
				Vector3 to = other.transform.position - _character.transform.position;
				if (to.magnitude < System.botAwarenessDistance || to.magnitude < System.botViewDistance && Vector3.Angle(_character.transform.forward, to) < System.botFov / 2)
				{
					enemies.Add(other);
				}
			}
			return enemies.Count > 0 ? System.TargetByPriority(enemies, _character) : null;
		}
	}
}
