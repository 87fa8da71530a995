using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Driving of a vehicle on its Rigidbody: steering, throttle, brakes, wheels and speed. The
	/// driver's input is kept until the next Move and applied each physics step.
	/// </summary>
	public class BaseVehicleController : MonoBehaviour
	{
		[SerializeField] private Transform[] frontWheels;
		[SerializeField] private Transform[] rearWheels;
		[SerializeField] private float maxSpeed = 80;
		[SerializeField] private float maxReverseSpeed = 20;
		/// <summary>
		/// Speed gained per second at full throttle (m/s²); braking takes off brakeDeceleration.
		/// </summary>
		[SerializeField] private float acceleration = 16;
		[SerializeField] private float brakeDeceleration = 20;
		[SerializeField] private float maxSteerAngle = 30;
		[SerializeField] private float wheelBase = 2.5f;
		[SerializeField] private float wheelRadius = 0.4f;

		private Rigidbody body;
		private float steering;
		private float accel;
		private float footbrake;
		private float handbrake;
		private float wheelsRoll;

		public Vector3 FrontWheelsRot { get; private set; }
		public float RearWheelsRot { get; private set; }
		public float SpeedKPH { get; private set; }
		/// <summary>
		/// Engine revs 0..1 while someone drives, for the engine sound.
		/// </summary>
		public float Revs { get; private set; }
		public bool EngineOn { get; private set; }

		private void Awake()
		{
			body = GetComponent<Rigidbody>();
		}

		public void SetFrontWheelsRot(Vector3 rotation)
		{
			FrontWheelsRot = rotation;
			foreach (Transform wheel in frontWheels)
			{
				wheel.localEulerAngles = rotation;
			}
		}

		public void SetRearWheelsRot(float rotation)
		{
			RearWheelsRot = rotation;
			foreach (Transform wheel in rearWheels)
			{
				wheel.localEulerAngles = new Vector3(rotation, 0, 0);
			}
		}

		/// <summary>
		/// steering -1..1 (left..right), accel 0..1, footbrake -1..0 (brakes while going forward,
		/// else reverses), handbrake 0..1.
		/// </summary>
		public void Move(float steering, float accel, float footbrake, float handbrake)
		{
			this.steering = Mathf.Clamp(steering, -1, 1);
			this.accel = Mathf.Clamp01(accel);
			this.footbrake = -Mathf.Clamp(footbrake, -1, 0);
			this.handbrake = Mathf.Clamp01(handbrake);
		}

		private void FixedUpdate()
		{
			Vector3 velocity = body.velocity;
			float speed = Vector3.Dot(velocity, transform.forward);
			float steerAngle = steering * maxSteerAngle;
			// The car turns about its rear axle as far as the front wheels lead it on this step.
			transform.Rotate(new Vector3(0, speed * Time.deltaTime * Mathf.Tan(steerAngle * Mathf.Deg2Rad) / wheelBase * Mathf.Rad2Deg, 0));

			if (handbrake > 0 || footbrake > 0 && speed > 0)
			{
				float brake = brakeDeceleration * Mathf.Max(handbrake, footbrake) * Time.deltaTime;
				speed -= Mathf.Clamp(speed, -brake, brake);
			}
			else
			{
				speed = Mathf.Clamp(speed + (accel - footbrake) * acceleration * Time.deltaTime, -maxReverseSpeed / 3.6f, maxSpeed / 3.6f);
			}
			// The wheels keep the car on its heading: it does not slide sideways.
			body.velocity = transform.forward * speed + Vector3.up * velocity.y;

			SpeedKPH = Mathf.Abs(speed) * 3.6f;
			if (EngineOn)
			{
				Revs = SpeedKPH / maxSpeed;
			}
			wheelsRoll = Mathf.Repeat(wheelsRoll + speed * Time.deltaTime / wheelRadius * Mathf.Rad2Deg, 360);
			SetFrontWheelsRot(new Vector3(wheelsRoll, steerAngle, 0));
			SetRearWheelsRot(wheelsRoll);
		}

		/// <summary>
		/// A driver got in: the engine runs.
		/// </summary>
		public void InVehicleAll()
		{
			EngineOn = true;
		}

		public void OutVehicleAll()
		{
			EngineOn = false;
		}

		/// <summary>
		/// Drops the last driver's input: the vehicle rolls out.
		/// </summary>
		public void ResetAccelInput()
		{
			steering = accel = footbrake = handbrake = 0;
		}

		public void ResetRevs()
		{
			Revs = 0;
		}
	}
}
