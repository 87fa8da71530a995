namespace Battle_Royale
{
	/// <summary>
	/// Kind of an ITarget.
	/// </summary>
	public enum TargetType
	{
		Character,
		Car
	}
}
