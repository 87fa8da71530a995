namespace Battle_Royale
{
	/// <summary>
	/// Vehicle class, the key of the break-in and upgrade data.
	/// </summary>
	public enum VehicleType
	{
		Jeep,
		Tank,
		APC
	}
}
