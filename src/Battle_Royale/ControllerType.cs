namespace Battle_Royale
{
	/// <summary>
	/// Control scheme, stored as an int setting (UISettings: Classic 0, the new scheme 1).
	/// </summary>
	public enum ControllerType
	{
		Classic = 0
	}
}
