using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Anything that can be aimed at, hit and damaged: a character or a vehicle.
	/// </summary>
	public interface ITarget
	{
		int ViewId { get; }
		bool IsDead { get; }
		bool IsHostile { get; }
		bool IsBot { get; }
		int GroupId { get; }
		int MaxHealth { get; }
		TargetType Type { get; }
		Transform transform { get; }
		void Point(Character charWhoAim);
		bool CanBeAttacked(Character character);
		BodyLimb GetLimb(Vector3 rayPosition, Vector3 rayDirection);
		void TakeDamage(IAttacker attacker, int damage, bool withKillingLog = false, int weaponID = 0, BodyLimb limb = BodyLimb.Unknown);
		void Blind(float phase1, float phase2);
	}
}
