namespace Battle_Royale
{
	/// <summary>
	/// A plain car: the driver keeps the weapon on getting out.
	/// </summary>
	public class Car : BaseVehicle
	{
	}
}
