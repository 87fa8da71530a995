// Stand-in for UnityEngine.Rigidbody and RigidbodyConstraints (Unity engine): each physics step a body that is not
// kinematic takes gravity, its added forces and drag, turns by its angular velocity and moves until its solid colliders
// touch another solid collider, where it stops moving into the surface and loses speed along it to friction.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		FreezeRotationX = 16, FreezeRotationZ = 64
	}

	public class Rigidbody : Component
	{
		// Unity's default material: dynamic friction 0.6.
		const float Friction = 0.6f;
		// Gap left when pushed out of a collider.
		const float Skin = 1e-4f;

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

		// ForceMode.Force: the velocity gains force / mass * step time at the next step.
		public void AddForce(Vector3 force) => m_Force += force;

		internal override void OnEngineEnable() => Physics.s_Bodies.Add(this);
		internal override void OnEngineDisable() => Physics.s_Bodies.Remove(this);
		internal override void OnEngineDestroy() => Physics.s_Bodies.Remove(this);

		internal void Simulate(float dt, List<Physics.Item> items, Physics.Pairs contacts)
		{
			Vector3 force = m_Force;
			m_Force = Vector3.zero;
			if (isKinematic)
				return;
			Vector3 v = (velocity + ((useGravity ? Physics.s_Gravity : Vector3.zero) + force / (mass > 0f ? mass : 1f)) * dt) * Mathf.Max(0f, 1f - drag * dt);
			Vector3 w = angularVelocity * Mathf.Max(0f, 1f - angularDrag * dt);
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0)
				w.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0)
				w.z = 0f;
			List<Physics.Item> mine = items.FindAll(i => i.body == this && !i.col.isTrigger);
			Vector3 offset = Vector3.zero;
			// Solid colliders of anything else near where the body starts or may reach in this step.
			var reach = new Shape { min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue };
			foreach (Physics.Item m in mine)
			{
				reach.min = Shapes.Min(reach.min, Shapes.Min(m.shape.min, m.shape.min + v * dt) - Vector3.one);
				reach.max = Shapes.Max(reach.max, Shapes.Max(m.shape.max, m.shape.max + v * dt) + Vector3.one);
			}
			List<Physics.Item> others = mine.Count == 0 ? mine : items.FindAll(i => i.body != this && !i.col.isTrigger && reach.Near(i.shape, 0f));
			float step = 0.5f;
			foreach (Physics.Item m in mine)
				step = Mathf.Min(step, Mathf.Max(0.01f, m.shape.Thickness * 0.5f));

			// Pushed out of what it starts inside.
			foreach (Physics.Item o in others)
				foreach (Physics.Item m in mine)
				{
					Shape at = m.shape.Moved(offset);
					if (at.Near(o.shape, 0f) && Shapes.Depth(at, o.shape, out Vector3 n) is float depth && depth > 0f)
					{
						offset += n * (depth + Skin);
						contacts.Add(m.col, o.col);
					}
				}

			// Moves until a contact, then on along the surface with the rest of the step.
			float left = 1f;
			for (int iter = 0; iter < 4 && left > 0f; iter++)
			{
				Vector3 move = v * (dt * left);
				if (move.sqrMagnitude < 1e-12f)
					break;
				// What the move may reach, less what it is still inside (left behind, so as not to stick).
				List<Physics.Item> near = others.FindAll(o => mine.Exists(m => Sweeps(m.shape.Moved(offset), move, o.shape))
					&& !mine.Exists(m => m.shape.Moved(offset).Near(o.shape, 0f) && Shapes.Depth(m.shape.Moved(offset), o.shape, out _) > 0f));
				if (!FirstContact(mine, near, offset, move, step, out float t, out Vector3 normal, out Physics.Item hm, out Physics.Item ho))
				{
					offset += move;
					break;
				}
				offset += move * t;
				left *= 1f - t;
				contacts.Add(hm.col, ho.col);
				float vn = Vector3.Dot(v, normal);
				if (vn < 0f)
				{
					v -= normal * vn;
					float speed = v.magnitude, loss = -vn * Friction, keep = speed > loss ? (speed - loss) / speed : 0f;
					v *= keep;
					w *= keep;
				}
			}

			velocity = v;
			angularVelocity = w;
			transform.position += offset;
			if (w.sqrMagnitude > 0f)
				transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
			foreach (Physics.Item m in mine)
				m.col.GetShape(out m.shape);
			foreach (Physics.Item i in items)
				if (i.body == this && i.col.isTrigger)
					i.col.GetShape(out i.shape);
		}

		// Whether the bounds swept from s by move meet o's bounds.
		static bool Sweeps(Shape s, Vector3 move, Shape o)
		{
			Shape end = s.Moved(move);
			s.min = Shapes.Min(s.min, end.min);
			s.max = Shapes.Max(s.max, end.max);
			return s.Near(o, 0f);
		}

		// The part t of move after which the body's shapes first touch one of near, found in steps no longer than step,
		// then narrowed down; the normal pushes the body out of what it touches.
		static bool FirstContact(List<Physics.Item> mine, List<Physics.Item> near, Vector3 offset, Vector3 move, float step,
			out float t, out Vector3 normal, out Physics.Item hm, out Physics.Item ho)
		{
			t = 0f;
			normal = Vector3.zero;
			hm = ho = null;
			if (near.Count == 0)
				return false;
			int count = Mathf.Clamp((int)Math.Ceiling(move.magnitude / step), 1, 1000);
			float lo = 0f, hi = -1f;
			for (int k = 1; k <= count && hi < 0f; k++)
			{
				if (Overlaps(mine, near, offset + move * ((float)k / count), out hm, out ho, out normal))
					hi = (float)k / count;
				else
					lo = (float)k / count;
			}
			if (hi < 0f)
				return false;
			for (int i = 0; i < 24 && (hi - lo) * move.magnitude > Skin; i++)
			{
				float mid = (lo + hi) * 0.5f;
				if (Overlaps(mine, near, offset + move * mid, out Physics.Item m, out Physics.Item o, out Vector3 n))
				{
					hi = mid;
					hm = m;
					ho = o;
					normal = n;
				}
				else
					lo = mid;
			}
			t = lo;
			return true;
		}

		static bool Overlaps(List<Physics.Item> mine, List<Physics.Item> near, Vector3 offset, out Physics.Item hm, out Physics.Item ho, out Vector3 normal)
		{
			foreach (Physics.Item m in mine)
			{
				Shape s = m.shape.Moved(offset);
				foreach (Physics.Item o in near)
					if (s.Near(o.shape, 0f) && Shapes.Depth(s, o.shape, out normal) > 0f)
					{
						hm = m;
						ho = o;
						return true;
					}
			}
			hm = ho = null;
			normal = Vector3.zero;
			return false;
		}
	}
}
