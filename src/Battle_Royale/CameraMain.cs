using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The main camera, with a smooth field-of-view change for the scope.
	/// </summary>
	public class CameraMain : MonoBehaviour
	{
		[SerializeField] private Camera cam;

		private float defaultFov;
		private float fov;
		private float fovSpeed;

		public Camera Cam { get { return cam; } }

		private void Awake()
		{
			defaultFov = fov = cam.fieldOfView;
		}

		private void Update()
		{
			cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, fov, fovSpeed * Time.deltaTime);
		}

		/// <summary>
		/// The field of view moves to fov, by the share speed * deltaTime of the rest each frame.
		/// </summary>
		public void SetFovSmoothly(float fov, float speed)
		{
			this.fov = fov;
			fovSpeed = speed;
		}

		public void ResetFovSmoothly(float speed)
		{
			SetFovSmoothly(defaultFov, speed);
		}
	}
}
