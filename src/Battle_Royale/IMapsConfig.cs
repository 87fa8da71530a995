namespace Battle_Royale
{
	/// <summary>
	/// The battle maps' settings.
	/// </summary>
	public interface IMapsConfig
	{
	}
}
