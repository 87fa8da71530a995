using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The battle map with its player spawn points.
	/// </summary>
	public class MapBattle : BaseMap
	{
		[SerializeField] private List<PlayerSpawn> playerSpawns;

		public List<PlayerSpawn> PlayerSpawns { get { return playerSpawns; } }
	}
}
