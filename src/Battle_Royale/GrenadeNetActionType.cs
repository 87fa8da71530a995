namespace Battle_Royale
{
	/// <summary>
	/// Sub-opcode of the UseGrenade event.
	/// </summary>
	public enum GrenadeNetActionType
	{
		GrenadeThrow,
		GrenadeThrowMirrorAction,
		SmokeGrenadeThrow,
		SmokeGrenadeThrowMirrorAction,
		MolotovThrow,
		MolotovThrowMirrorAction,
		FlashGrenadeThrow,
		FlashGrenadeThrowMirror,
		GrenadeDamage
	}
}
