using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Just Marker for game objects with transform
	/// </summary>
	public class PlayerSpawn : MonoBehaviour
	{

		public PlayerSpawn() { }
	}
}
