// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and CapsuleCollider (Unity engine): shapes in the
// object's local space; an enabled collider on an active object is registered with Physics.
namespace UnityEngine
{
	public class Collider : Behaviour
	{
		public bool isTrigger;

		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

		internal override void OnEngineEnable() => Physics.s_Colliders.Add(this);
		internal override void OnEngineDisable() => Physics.s_Colliders.Remove(this);
		internal override void OnEngineDestroy() => Physics.s_Colliders.Remove(this);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		// Upright: the height is along the object's y axis.
		public float height = 2f;
	}
}
