using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Engine sound of a vehicle.
	/// </summary>
	public class CarAudio : MonoBehaviour
	{
		// TODO(issue 8)
	}
}
