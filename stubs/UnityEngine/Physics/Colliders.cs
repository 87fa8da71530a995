// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and CapsuleCollider (Unity engine): shapes in the
// object's local space, placed in the world by the transform's position, rotation and lossy scale as in Unity; an
// enabled collider on an active object is registered with Physics.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Behaviour
	{
		public bool isTrigger;

		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

		// The world shape, kept while the collider's values and the transforms up to the root are as they were.
		Shape m_Shape;
		bool m_HasShape;
		(Vector3, Vector3) m_Values;
		readonly List<(Transform t, Vector3 p, Quaternion r, Vector3 s)> m_Chain = new List<(Transform, Vector3, Quaternion, Vector3)>();

		internal bool GetShape(out Shape s)
		{
			if (!Unchanged())
			{
				m_HasShape = MakeShape(out m_Shape);
				m_Values = Values;
				m_Chain.Clear();
				for (Transform t = transform; t != null; t = t.m_Parent)
					m_Chain.Add((t, t.m_LocalPosition, t.m_LocalRotation, t.m_LocalScale));
			}
			s = m_Shape;
			return m_HasShape;
		}

		bool Unchanged()
		{
			(Vector3 a, Vector3 b) = Values;
			if (m_Chain.Count == 0 || !Same(a, m_Values.Item1) || !Same(b, m_Values.Item2))
				return false;
			Transform t = transform;
			foreach ((Transform k, Vector3 p, Quaternion r, Vector3 sc) in m_Chain)
			{
				if (t != k || !Same(t.m_LocalPosition, p) || !Same(t.m_LocalScale, sc) || t.m_LocalRotation.x != r.x || t.m_LocalRotation.y != r.y
					|| t.m_LocalRotation.z != r.z || t.m_LocalRotation.w != r.w)
					return false;
				t = t.m_Parent;
			}
			return t == null;
		}

		static bool Same(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;

		// The shape's values (center, size...), and the shape in world space; a bare Collider has none.
		internal virtual (Vector3, Vector3) Values => default;

		internal virtual bool MakeShape(out Shape s)
		{
			s = default;
			return false;
		}

		internal override void OnEngineEnable() => Physics.s_Colliders.Add(this);
		internal override void OnEngineDisable() => Physics.s_Colliders.Remove(this);
		internal override void OnEngineDestroy() => Physics.s_Colliders.Remove(this);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override (Vector3, Vector3) Values => (center, size);

		internal override bool MakeShape(out Shape s)
		{
			s = Shape.Box(transform.TransformPoint(center), transform.rotation, Vector3.Scale(Shapes.Abs(size), Shapes.Abs(transform.lossyScale)) * 0.5f);
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override (Vector3, Vector3) Values => (center, new Vector3(radius, 0f, 0f));

		internal override bool MakeShape(out Shape s)
		{
			Vector3 sc = Shapes.Abs(transform.lossyScale), p = transform.TransformPoint(center);
			s = Shape.Round(p, p, Mathf.Abs(radius) * Mathf.Max(sc.x, Mathf.Max(sc.y, sc.z)));
			return true;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		// The axis the height runs along: 0 x, 1 y, 2 z.
		public int direction = 1;

		internal override (Vector3, Vector3) Values => (center, new Vector3(radius, height, direction));

		internal override bool MakeShape(out Shape s)
		{
			Vector3 sc = Shapes.Abs(transform.lossyScale), p = transform.TransformPoint(center);
			int d = Mathf.Clamp(direction, 0, 2);
			float r = Mathf.Abs(radius) * Mathf.Max(sc[(d + 1) % 3], sc[(d + 2) % 3]);
			float half = Mathf.Max(0f, Mathf.Abs(height) * sc[d] * 0.5f - r);
			Vector3 axis = transform.rotation * (d == 0 ? Vector3.right : d == 1 ? Vector3.up : Vector3.forward) * half;
			s = Shape.Round(p - axis, p + axis, r);
			return true;
		}
	}
}
