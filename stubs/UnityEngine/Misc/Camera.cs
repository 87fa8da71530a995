// Stand-in for UnityEngine.Camera (Unity engine): a pinhole perspective camera looking along its transform's
// forward, with Screen.width/height as the screen; nothing is rendered.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;

		const float NearClipPlane = 0.3f;

		float TanHalfFov => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		static float Aspect => (float)Screen.width / Screen.height;

		// z is the distance in front of the camera along its view axis, as in Unity.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float t = TanHalfFov;
			return new Vector3(0.5f + 0.5f * p.x / (p.z * t * Aspect), 0.5f + 0.5f * p.y / (p.z * t), p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		// The ray starts on the near plane.
		public Ray ViewportPointToRay(Vector3 position)
		{
			float t = TanHalfFov;
			var local = new Vector3((position.x * 2f - 1f) * t * Aspect, (position.y * 2f - 1f) * t, 1f);
			Quaternion r = transform.rotation;
			return new Ray(transform.position + r * (local * NearClipPlane), r * local);
		}
	}
}
