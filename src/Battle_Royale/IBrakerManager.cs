namespace Battle_Royale
{
	/// <summary>
	/// The vehicle break-in: whether one can start, starting it on a vehicle, and the break-in data
	/// by vehicle type and upgrade level.
	/// </summary>
	public interface IBrakerManager
	{
		bool CanStartHack();
		void Start(IVehicle vehicle);
		void ResetHack();
		BrakeData GetBrakeData(VehicleType type, int level);
	}
}
