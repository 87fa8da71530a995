namespace Battle_Royale
{
	/// <summary>
	/// Melee swing animation; its number is the Animator int MeleeType_int.
	/// </summary>
	public enum AnimMelee
	{
		Unknown = -1
	}
}
