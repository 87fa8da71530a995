using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The follow camera of the match: third and first person, helicopter and vehicles.
	/// </summary>
	public class CommonCamera : PivotBasedCameraRig
	{
		[SerializeField] private GameObject pseudoFog;

		private CameraConfig config;

		public float Horizontal { get; private set; }
		public float Vertical { get; private set; }

		public Transform CamSlot
		{
			get { return m_Cam; }
		}

		/// <summary>
		/// Cuts to the target; without a config the camera takes the target's place and rotation.
		/// A new target turns the view to its heading.
		/// </summary>
		public void SetTarget(Transform target, ICameraConfig config)
		{
			if (target != m_Target)
			{
				Horizontal = target.eulerAngles.y;
				Vertical = 0f;
			}
			m_Target = target;
			this.config = (CameraConfig)config;
			transform.position = target.position;
			FollowTarget(0f);
		}

		/// <summary>
		/// Turns by the player's drag of this frame, then follows the target.
		/// </summary>
		public void UpdateCam()
		{
			Vector2 rotate = Boot.UIRoot.Rotate.Rotate;
			Horizontal += rotate.x;
			if (config != null)
			{
				Vertical = Mathf.Clamp(Vertical + rotate.y, config.minVertical, config.maxVertical);
			}
			FollowTarget(Time.deltaTime);
		}

		protected override void FollowTarget(float deltaTime)
		{
			if (config == null)
			{
				transform.SetPositionAndRotation(m_Target.position, m_Target.rotation);
				m_Pivot.localPosition = Vector3.zero;
				m_Pivot.localRotation = Quaternion.identity;
				m_Cam.localPosition = Vector3.zero;
				return;
			}
			transform.position = Vector3.Lerp(transform.position, m_Target.position, config.moveSpeed * deltaTime);
			transform.rotation = Quaternion.Euler(0f, Horizontal, 0f);
			m_Pivot.localPosition = config.pivotOffset;
			m_Pivot.localRotation = Quaternion.Euler(-Vertical, 0f, 0f);
			m_Cam.localPosition = new Vector3(0f, 0f, -config.distance);
		}

		/// <summary>
		/// Hides the fog the rig carries around the camera in a match.
		/// </summary>
		public void DeactivatePseudoFog()
		{
			pseudoFog.SetActive(false);
		}
	}
}
