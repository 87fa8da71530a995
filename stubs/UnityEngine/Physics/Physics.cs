// Stand-in for UnityEngine.Physics, RaycastHit, Collision and QueryTriggerInteraction (Unity engine): exact queries
// over the registered colliders, and each physics step the rigidbodies' moves, OnCollisionEnter for new contacts of a
// moving body and OnTriggerEnter/OnTriggerExit for overlaps with a trigger where one side has a rigidbody.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	/// <summary>
	/// Only collider, point, normal and distance are given, unlike Unity's RaycastHit, which also
	/// gives the hit transform, rigidbody and more.
	/// </summary>
	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
	}

	/// <summary>
	/// Carries only the other collider, unlike Unity's Collision, which also gives the contact
	/// points, relative velocity, impulse and the other object's transform and rigidbody.
	/// </summary>
	public class Collision
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		const int AllLayers = -1;
		// Two colliders this close count as touching.
		const float ContactOffset = 0.01f;

		internal static readonly Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
		internal static readonly List<Collider> s_Colliders = new List<Collider>();
		internal static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
		static Pairs s_Contacts = new Pairs(), s_Triggers = new Pairs();

		static Physics()
		{
			EngineHost.Resetting += () =>
			{
				s_Colliders.Clear();
				s_Bodies.Clear();
				s_Contacts = new Pairs();
				s_Triggers = new Pairs();
			};
			EngineHost.PhysicsStep += Step;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
			QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

		// The hits, nearest first (Unity gives them in no order).
		public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<RaycastHit> hits = Cast(origin, 0f, direction, maxDistance, layerMask, queryTriggerInteraction);
			int n = Mathf.Min(hits.Count, results.Length);
			hits.CopyTo(0, results, 0, n);
			return n;
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<RaycastHit> hits = Cast(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction);
			hitInfo = hits.Count > 0 ? hits[0] : default;
			return hits.Count > 0;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
			QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> Overlap(Shape.Round(position, position, radius), layerMask, queryTriggerInteraction).ToArray();

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers,
			QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> Overlap(Shape.Box(center, orientation, Shapes.Abs(halfExtents)), layerMask, queryTriggerInteraction).ToArray();

		public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int mask = AllLayers,
			QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<Collider> found = Overlap(Shape.Box(center, orientation, Shapes.Abs(halfExtents)), mask, queryTriggerInteraction);
			int n = Mathf.Min(found.Count, results.Length);
			found.CopyTo(0, results, 0, n);
			return n;
		}

		// Layer in the mask; triggers unless the query ignores them (the global default hits them, as Unity's does).
		static bool Queried(Collider c, int mask, QueryTriggerInteraction q)
			=> (mask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore);

		static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int mask, QueryTriggerInteraction q)
		{
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			if (d.sqrMagnitude > 0f)
				foreach (Collider c in s_Colliders)
					if (Queried(c, mask, q) && c.GetShape(out Shape s) && s.Reached(origin, d, radius, maxDistance)
						&& Shapes.Cast(s, origin, d, radius, out float t, out Vector3 n, out Vector3 p) && t <= maxDistance)
						hits.Add(new RaycastHit { collider = c, point = p, normal = n, distance = t });
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		static List<Collider> Overlap(Shape shape, int mask, QueryTriggerInteraction q)
		{
			var found = new List<Collider>();
			foreach (Collider c in s_Colliders)
				if (Queried(c, mask, q) && c.GetShape(out Shape s) && s.Near(shape, 0f) && Shapes.Depth(s, shape, out _) > 0f)
					found.Add(c);
			return found;
		}

		// A collider during a step: its rigidbody and world shape.
		internal sealed class Item
		{
			internal Collider col;
			internal Rigidbody body;
			internal Shape shape;
		}

		// Unordered collider pairs in the order found.
		internal sealed class Pairs
		{
			internal readonly List<(Collider, Collider)> list = new List<(Collider, Collider)>();
			readonly HashSet<(Collider, Collider)> m_Set = new HashSet<(Collider, Collider)>();

			static (Collider, Collider) Key(Collider a, Collider b) => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
			internal void Add(Collider a, Collider b) { if (m_Set.Add(Key(a, b))) list.Add(Key(a, b)); }
			internal bool Contains((Collider a, Collider b) p) => m_Set.Contains(p);
		}

		static void Step(float dt)
		{
			var items = new List<Item>();
			foreach (Collider c in s_Colliders)
				if (c.GetShape(out Shape s))
					items.Add(new Item { col = c, body = c.attachedRigidbody, shape = s });
			var contacts = new Pairs();
			foreach (Rigidbody rb in s_Bodies.ToArray())
				rb.Simulate(dt, items, contacts);

			// Pairs whose bounds meet along x (sorted by their lowest x): touching solid colliders where one side is a
			// moving body, and overlaps with a trigger where one side has a rigidbody.
			items.Sort((a, b) => a.shape.min.x.CompareTo(b.shape.min.x));
			var triggers = new Pairs();
			for (int i = 0; i < items.Count; i++)
			{
				Item a = items[i];
				for (int j = i + 1; j < items.Count && items[j].shape.min.x <= a.shape.max.x + ContactOffset; j++)
				{
					Item b = items[j];
					if (a.body == b.body)
						continue;
					if (!a.col.isTrigger && !b.col.isTrigger)
					{
						if ((a.body != null && !a.body.isKinematic || b.body != null && !b.body.isKinematic) && a.shape.Near(b.shape, ContactOffset)
							&& Shapes.Depth(a.shape, b.shape, out _) > -ContactOffset)
							contacts.Add(a.col, b.col);
					}
					else if (a.shape.Near(b.shape, 0f) && Shapes.Depth(a.shape, b.shape, out _) > 0f)
						triggers.Add(a.col, b.col);
				}
			}

			// Only OnCollisionEnter, OnTriggerEnter and OnTriggerExit are sent. Unlike Unity,
			// there is no OnCollisionStay, OnCollisionExit or OnTriggerStay.
			Pairs oldContacts = s_Contacts, oldTriggers = s_Triggers;
			s_Contacts = contacts;
			s_Triggers = triggers;
			foreach ((Collider a, Collider b) in contacts.list)
				if (!oldContacts.Contains((a, b)))
				{
					Send(a, "OnCollisionEnter", new Collision { collider = b });
					Send(b, "OnCollisionEnter", new Collision { collider = a });
				}
			// A pair whose collider was disabled or destroyed ends without OnTriggerExit, as in Unity.
			foreach ((Collider a, Collider b) in oldTriggers.list)
				if (!triggers.Contains((a, b)) && s_Colliders.Contains(a) && s_Colliders.Contains(b))
				{
					Send(a, "OnTriggerExit", b);
					Send(b, "OnTriggerExit", a);
				}
			foreach ((Collider a, Collider b) in triggers.list)
				if (!oldTriggers.Contains((a, b)))
				{
					Send(a, "OnTriggerEnter", b);
					Send(b, "OnTriggerEnter", a);
				}
		}

		// To the collider's object, and to its rigidbody's object when that is another one.
		static void Send(Collider c, string message, object arg)
		{
			Rigidbody rb = c.attachedRigidbody;
			c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (rb != null && rb.gameObject != c.gameObject)
				rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
