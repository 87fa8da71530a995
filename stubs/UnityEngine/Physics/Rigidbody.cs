// Stand-in for UnityEngine.Rigidbody and RigidbodyConstraints (Unity engine): the body's values and the force
// accumulated for the next physics step; an active body is registered with Physics. It does not move yet.
using System;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		FreezeRotationX = 16, FreezeRotationZ = 64
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public Vector3 velocity;
		public Vector3 angularVelocity;

		// Sum of the forces added since the last physics step.
		internal Vector3 m_Force;

		public void AddForce(Vector3 force) => m_Force += force;

		internal override void OnEngineEnable() => Physics.s_Bodies.Add(this);
		internal override void OnEngineDisable() => Physics.s_Bodies.Remove(this);
		internal override void OnEngineDestroy() => Physics.s_Bodies.Remove(this);
	}
}
