using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Driving of a vehicle on its Rigidbody: steering, throttle, brakes, wheels and speed.
	/// </summary>
	public class BaseVehicleController : MonoBehaviour
	{
		public Vector3 FrontWheelsRot { get; private set; }
		public float RearWheelsRot { get; private set; }
		public float SpeedKPH { get; private set; }

		public void SetFrontWheelsRot(Vector3 rotation)
		{
			// TODO(issue 8)
		}

		public void SetRearWheelsRot(float rotation)
		{
			// TODO(issue 8)
		}

		public void Move(float steering, float accel, float footbrake, float handbrake)
		{
			// TODO(issue 8)
		}

		public void InVehicleAll()
		{
			// TODO(issue 8)
		}

		public void OutVehicleAll()
		{
			// TODO(issue 8)
		}

		public void ResetAccelInput()
		{
			// TODO(issue 8)
		}

		public void ResetRevs()
		{
			// TODO(issue 8)
		}
	}
}
