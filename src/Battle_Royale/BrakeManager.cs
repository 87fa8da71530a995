namespace Battle_Royale
{
	/// <summary>
	/// The vehicle break-in ("hack") and its data by vehicle type and upgrade level.
	/// </summary>
	public class BrakeManager : IBrakerManager
	{
		public bool CanStartHack()
		{
			return false; // TODO(issue 8)
		}

		public void Start(IVehicle vehicle)
		{
			// TODO(issue 8)
		}

		public void ResetHack()
		{
			// TODO(issue 8)
		}

		public BrakeData GetBrakeData(VehicleType type, int level)
		{
			return null; // TODO(issue 4)
		}
	}
}
