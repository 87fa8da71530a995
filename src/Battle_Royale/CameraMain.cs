using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The main camera, with a smooth field-of-view change for the scope.
	/// </summary>
	public class CameraMain : MonoBehaviour
	{
		[SerializeField] private Camera cam;

		public Camera Cam { get { return cam; } }

		public void SetFovSmoothly(float fov, float speed)
		{
			// TODO(issue 3)
		}

		public void ResetFovSmoothly(float speed)
		{
			// TODO(issue 3)
		}
	}
}
