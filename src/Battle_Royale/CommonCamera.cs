using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The follow camera of the match: third and first person, helicopter and vehicles.
	/// </summary>
	public class CommonCamera : PivotBasedCameraRig
	{
		public float Horizontal { get; private set; }
		public float Vertical { get; private set; }

		public Transform CamSlot
		{
			get { return m_Cam; }
		}

		public void SetTarget(Transform target, ICameraConfig config)
		{
			// TODO(issue 3)
		}

		public void UpdateCam()
		{
			// TODO(issue 3)
		}

		public void DeactivatePseudoFog()
		{
			// TODO(issue 3)
		}
	}
}
