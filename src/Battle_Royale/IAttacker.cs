using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The source of damage: a character or a grenade.
	/// </summary>
	public interface IAttacker
	{
		int ViewId { get; }
		int OwnerId { get; }
		bool IsBot { get; }
		int GroupID { get; }
		Vector3 Pos { get; }
		Transform transform { get; }
	}
}
