// Stand-in for the geometry of Unity's physics engine (not Unity API): colliders as world-space shapes, exact ray and
// sphere casts, and overlap depth between oriented boxes, spheres and capsules.
using System;

namespace UnityEngine
{
	// An oriented box (center c, rotation q, half extents h), or a segment a-b swept by radius r (a sphere when a == b);
	// min/max are its world bounds.
	internal struct Shape
	{
		internal bool box;
		internal Vector3 c, h, a, b, min, max;
		internal Quaternion q;
		internal float r;

		internal static Shape Box(Vector3 c, Quaternion q, Vector3 h)
		{
			Vector3 e = Shapes.Abs(q * new Vector3(h.x, 0, 0)) + Shapes.Abs(q * new Vector3(0, h.y, 0)) + Shapes.Abs(q * new Vector3(0, 0, h.z));
			return new Shape { box = true, c = c, q = q, h = h, min = c - e, max = c + e };
		}

		internal static Shape Round(Vector3 a, Vector3 b, float r)
		{
			var e = new Vector3(r, r, r);
			return new Shape { a = a, b = b, r = r, q = Quaternion.identity, min = Shapes.Min(a, b) - e, max = Shapes.Max(a, b) + e };
		}

		internal Shape Moved(Vector3 d)
		{
			Shape s = this;
			s.c += d; s.a += d; s.b += d; s.min += d; s.max += d;
			return s;
		}

		internal bool Near(in Shape o, float margin) => min.x - margin <= o.max.x && o.min.x - margin <= max.x
			&& min.y - margin <= o.max.y && o.min.y - margin <= max.y && min.z - margin <= o.max.z && o.min.z - margin <= max.z;

		// Whether a sphere of radius rc cast from o along d for up to dist may reach these bounds.
		internal bool Reached(Vector3 o, Vector3 d, float rc, float dist)
		{
			float tmin = 0f, tmax = dist;
			for (int i = 0; i < 3; i++)
			{
				float lo = min[i] - rc, hi = max[i] + rc;
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo || o[i] > hi)
						return false;
					continue;
				}
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			return tmin <= tmax;
		}

		// The smallest half size: how far the shape may move in one test without passing through anything.
		internal float Thickness => box ? Math.Min(h.x, Math.Min(h.y, h.z)) : r;
	}

	internal static class Shapes
	{
		internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
		internal static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		internal static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
		static Vector3 Axis(int i, float v) => i == 0 ? new Vector3(v, 0, 0) : i == 1 ? new Vector3(0, v, 0) : new Vector3(0, 0, v);

		static Vector3 ClosestOnBox(in Shape s, Vector3 p) => s.c + s.q * Clamp(Quaternion.Inverse(s.q) * (p - s.c), s.h);

		static Vector3 Clamp(Vector3 l, Vector3 h) => new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));

		// How deep a point l (in the box's space) lies inside a box of half extents h (negative outside), and the normal
		// of the nearest face.
		static float Inside(Vector3 l, Vector3 h, out Vector3 n)
		{
			float best = float.PositiveInfinity;
			n = Vector3.up;
			for (int i = 0; i < 3; i++)
				if (h[i] - Math.Abs(l[i]) < best)
				{
					best = h[i] - Math.Abs(l[i]);
					n = Axis(i, l[i] < 0 ? -1f : 1f);
				}
			return best;
		}

		static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float l = Vector3.Dot(ab, ab);
			return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
		}

		// Closest points of segments a1-b1 and a2-b2.
		static void ClosestSegments(Vector3 a1, Vector3 b1, Vector3 a2, Vector3 b2, out Vector3 c1, out Vector3 c2)
		{
			Vector3 d1 = b1 - a1, d2 = b2 - a2, r = a1 - a2;
			float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s, t;
			if (a < 1e-12f && e < 1e-12f)
				s = t = 0f;
			else if (a < 1e-12f)
			{
				s = 0f;
				t = Mathf.Clamp01(f / e);
			}
			else
			{
				float c = Vector3.Dot(d1, r);
				if (e < 1e-12f)
				{
					t = 0f;
					s = Mathf.Clamp01(-c / a);
				}
				else
				{
					float b = Vector3.Dot(d1, d2), den = a * e - b * b;
					s = den > 1e-12f ? Mathf.Clamp01((b * f - c * e) / den) : 0f;
					t = (b * s + f) / e;
					if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
					else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
				}
			}
			c1 = a1 + d1 * s;
			c2 = a2 + d2 * t;
		}

		// The point of segment a-b where f is least (f convex along the segment): golden-section search.
		static Vector3 Search(Vector3 a, Vector3 b, Func<Vector3, float> f)
		{
			if ((b - a).sqrMagnitude < 1e-12f)
				return a;
			const float g = 0.618034f;
			float lo = 0f, hi = 1f, m1 = 1f - g, m2 = g, f1 = f(a + (b - a) * m1), f2 = f(a + (b - a) * m2);
			for (int i = 0; i < 24; i++)
				if (f1 <= f2)
				{
					hi = m2; m2 = m1; f2 = f1;
					m1 = hi - g * (hi - lo);
					f1 = f(a + (b - a) * m1);
				}
				else
				{
					lo = m1; m1 = m2; f1 = f2;
					m2 = lo + g * (hi - lo);
					f2 = f(a + (b - a) * m2);
				}
			return a + (b - a) * ((lo + hi) * 0.5f);
		}

		// How deep A and B overlap (negative: apart), and the normal pushing A out of B.
		internal static float Depth(in Shape A, in Shape B, out Vector3 n)
		{
			if (A.box && B.box)
				return BoxBox(A, B, out n);
			if (A.box)
			{
				float d = Depth(B, A, out n);
				n = -n;
				return d;
			}
			Vector3 p, q;
			if (B.box)
			{
				// In the box's space: the segment's point nearest to the box, or if it enters the box, its deepest point.
				Quaternion iq = Quaternion.Inverse(B.q);
				Vector3 h = B.h, la = iq * (A.a - B.c), lb = iq * (A.b - B.c);
				p = Search(la, lb, x => (x - Clamp(x, h)).sqrMagnitude);
				q = Clamp(p, h);
				if ((p - q).sqrMagnitude < 1e-10f)
				{
					float depth = A.r + Inside(Search(la, lb, x => -Inside(x, h, out _)), h, out n);
					n = B.q * n;
					return depth;
				}
				p = B.c + B.q * p;
				q = B.c + B.q * q;
			}
			else
				ClosestSegments(A.a, A.b, B.a, B.b, out p, out q);
			float dist = (p - q).magnitude;
			n = dist > 1e-6f ? (p - q) / dist : Vector3.up;
			return A.r + B.r - dist;
		}

		// Separating axes: the least overlap over the boxes' face axes and their cross products.
		static float BoxBox(in Shape A, in Shape B, out Vector3 n)
		{
			Span<Vector3> axes = stackalloc Vector3[15];
			for (int i = 0; i < 3; i++)
			{
				axes[i] = A.q * Axis(i, 1f);
				axes[3 + i] = B.q * Axis(i, 1f);
			}
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
					axes[6 + i * 3 + j] = Vector3.Cross(axes[i], axes[3 + j]);
			Vector3 d = A.c - B.c;
			float best = float.PositiveInfinity;
			n = Vector3.up;
			foreach (Vector3 axis in axes)
			{
				if (axis.sqrMagnitude < 1e-8f)
					continue;
				Vector3 l = axis.normalized;
				float ra = 0f, rb = 0f;
				for (int i = 0; i < 3; i++)
				{
					ra += A.h[i] * Math.Abs(Vector3.Dot(l, axes[i]));
					rb += B.h[i] * Math.Abs(Vector3.Dot(l, axes[3 + i]));
				}
				float sep = Vector3.Dot(d, l), o = ra + rb - Math.Abs(sep);
				if (o < best)
				{
					best = o;
					n = sep < 0f ? -l : l;
				}
			}
			return best;
		}

		// Ray o + d*t (d unit) against an oriented box; no hit from inside.
		static bool RayBox(Vector3 o, Vector3 d, in Shape s, Vector3 h, out float t, out Vector3 n)
		{
			Quaternion iq = Quaternion.Inverse(s.q);
			Vector3 lo = iq * (o - s.c), ld = iq * d;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			n = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ld[i]) < 1e-9f)
				{
					if (Math.Abs(lo[i]) > h[i])
						tmin = float.PositiveInfinity;
					continue;
				}
				float t1 = (-h[i] - lo[i]) / ld[i], t2 = (h[i] - lo[i]) / ld[i];
				if (Math.Min(t1, t2) > tmin)
				{
					tmin = Math.Min(t1, t2);
					n = s.q * Axis(i, ld[i] > 0f ? -1f : 1f);
				}
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			t = tmin;
			return tmin >= 0f && tmin <= tmax && !float.IsInfinity(tmin);
		}

		// Ray against a sphere from outside.
		static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, ref float best)
		{
			Vector3 m = o - c;
			float b = Vector3.Dot(m, d), disc = b * b - (Vector3.Dot(m, m) - r * r);
			if (disc < 0f)
				return false;
			float t = -b - Mathf.Sqrt(disc);
			if (t < 0f || t >= best)
				return false;
			best = t;
			return true;
		}

		// Ray against a capsule from outside: the side of the cylinder and the two end spheres.
		static void RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, ref float best)
		{
			RaySphere(o, d, a, r, ref best);
			RaySphere(o, d, b, r, ref best);
			Vector3 ba = b - a, oc = o - a;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoc = Vector3.Dot(ba, oc), k2 = baba - bard * bard;
			if (baba < 1e-12f || k2 < 1e-9f)
				return;
			float k1 = baba * Vector3.Dot(oc, d) - baoc * bard, k0 = baba * Vector3.Dot(oc, oc) - baoc * baoc - r * r * baba, disc = k1 * k1 - k2 * k0;
			if (disc < 0f)
				return;
			float t = (-k1 - Mathf.Sqrt(disc)) / k2, y = baoc + t * bard;
			if (t >= 0f && t < best && y > 0f && y < baba)
				best = t;
		}

		// A sphere of radius rc (0: a ray) cast from o along d (unit): where it first touches s. As in Unity, nothing is
		// found when it starts inside or touching. t: the distance moved, p: the contact point, n: the surface normal.
		internal static bool Cast(in Shape s, Vector3 o, Vector3 d, float rc, out float t, out Vector3 n, out Vector3 p)
		{
			p = n = Vector3.zero;
			t = float.PositiveInfinity;
			if (s.box && rc <= 0f)
			{
				if (!RayBox(o, d, s, s.h, out t, out n))
					return false;
				p = o + d * t;
				return true;
			}
			Vector3 q;
			if (s.box)
			{
				if ((o - ClosestOnBox(s, o)).magnitude <= rc)
					return false;
				// The box grown by rc: three boxes grown along one axis each, and its twelve edges as capsules.
				for (int i = 0; i < 3; i++)
					if (RayBox(o, d, s, s.h + Axis(i, rc), out float ti, out _) && ti < t)
						t = ti;
				for (int i = 0; i < 3; i++)
					for (int k = 0; k < 4; k++)
					{
						int j = (i + 1) % 3, l = (i + 2) % 3;
						Vector3 side = Axis(j, (k & 1) == 0 ? s.h[j] : -s.h[j]) + Axis(l, (k & 2) == 0 ? s.h[l] : -s.h[l]);
						RayCapsule(o, d, s.c + s.q * (side - Axis(i, s.h[i])), s.c + s.q * (side + Axis(i, s.h[i])), rc, ref t);
					}
				if (float.IsInfinity(t))
					return false;
				q = ClosestOnBox(s, o + d * t);
			}
			else
			{
				if ((o - ClosestOnSegment(o, s.a, s.b)).magnitude <= s.r + rc)
					return false;
				RayCapsule(o, d, s.a, s.b, s.r + rc, ref t);
				if (float.IsInfinity(t))
					return false;
				q = ClosestOnSegment(o + d * t, s.a, s.b);
			}
			n = (o + d * t - q).normalized;
			p = q + n * s.r;
			return true;
		}
	}
}
