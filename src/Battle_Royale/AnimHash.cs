/*
 * Hashes each Animator parameter name once, when the class is first used, so code can set
 * parameters by id without hashing a string on every call.
 */
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Animator parameter ids of the character's controller.
	/// </summary>
	public static class AnimHash
	{
		public static readonly int Speed_f = Animator.StringToHash("Speed_f");
		public static readonly int Jump_b = Animator.StringToHash("Jump_b");
		public static readonly int Grounded = Animator.StringToHash("Grounded");
		public static readonly int WeaponType_int = Animator.StringToHash("WeaponType_int");
		public static readonly int MeleeType_int = Animator.StringToHash("MeleeType_int");
		public static readonly int Reload_b = Animator.StringToHash("Reload_b");
		public static readonly int Shoot_b = Animator.StringToHash("Shoot_b");
		public static readonly int FullAuto_b = Animator.StringToHash("FullAuto_b");
		public static readonly int Death_b = Animator.StringToHash("Death_b");
		public static readonly int DeathType_int = Animator.StringToHash("DeathType_int");
		/// <summary>
		/// Each string must match the controller's parameter name character for character, this
		/// spelling included; a changed string hashes to an id that no parameter has.
		/// </summary>
		public static readonly int Body_Horivontal_f = Animator.StringToHash("Body_Horivontal_f");
		public static readonly int Body_Vertical_f = Animator.StringToHash("Body_Vertical_f");
		public static readonly int Head_Horivontal_f = Animator.StringToHash("Head_Horivontal_f");
		public static readonly int Head_Vertical_f = Animator.StringToHash("Head_Vertical_f");
	}
}
