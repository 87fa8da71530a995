using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Base of the camera rigs that follow a target.
	/// </summary>
	public abstract class AbstractTargetFollower : MonoBehaviour
	{
		// TODO(issue 3)
	}
}
