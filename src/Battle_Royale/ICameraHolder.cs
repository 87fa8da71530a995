namespace Battle_Royale
{
	/// <summary>
	/// Something the camera can follow.
	/// </summary>
	public interface ICameraHolder
	{
	}
}
