using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Base of the camera rigs that follow a target.
	/// </summary>
	public abstract class AbstractTargetFollower : MonoBehaviour
	{
		protected Transform m_Target; // the target object to follow

		protected abstract void FollowTarget(float deltaTime);
	}
}
