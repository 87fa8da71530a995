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

		/// <summary>
		/// One break-in at a time.
		/// </summary>
		public bool CanStartHack()
		{
			return !Boot.UIRoot.MenuHack.Running;
		}

		/// <summary>
		/// Breaks into the vehicle with the time and chance of the player's upgrade level for its
		/// type; on success the own character gets in.
		/// </summary>
		public void Start(IVehicle vehicle)
		{
			VehicleType type = ((BaseVehicle)vehicle).VehicleType;
			BrakeData data = GetBrakeData(type, Boot.Data.Profile.GetUpgradeVehiclesLvl((int)type));
			Boot.UIRoot.MenuHack.Show(vehicle, data.time, data.chance);
		}

		/// <summary>
		/// The character walked away: the break-in stops.
		/// </summary>
		public void ResetHack()
		{
			Boot.UIRoot.MenuHack.Deactivate();
		}

		public BrakeData GetBrakeData(VehicleType type, int level)
		{
			return brakeData[(int)type][level];
		}
	}
}
