namespace Battle_Royale
{
	/// <summary>
	/// Follow settings of the camera rig for one view (character, first person, helicopter, vehicle).
	/// </summary>
	public interface ICameraConfig
	{
	}
}
