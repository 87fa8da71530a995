using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The vehicle break-in ("hack") and its data by vehicle type and upgrade level.
	/// </summary>
	public class BrakeManager : IBrakerManager
	{
		// The game's data (Resources/BrakeData): by vehicle type, then by upgrade level 0..5.
		private readonly List<List<BrakeData>> brakeData = JsonConvert.DeserializeObject<List<List<BrakeData>>>(Resources.Load<TextAsset>("BrakeData").text);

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
			return brakeData[(int)type][level];
		}
	}
}
