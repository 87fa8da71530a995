using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Battle_Royale
{
	public static class Utils
	{
		/// <summary>
		/// The target a collider belongs to (the ITarget on it or on a parent), or null when it
		/// belongs to no target or to the one whose view id is selfViewId.
		/// </summary>
		public static ITarget FindTarget(int selfViewId, Collider collider)
		{
			ITarget target = collider.GetComponentInParent<ITarget>();
			if (target == null || target.ViewId == selfViewId)
			{
				return null;
			}
			return target;
		}

		/// <summary>
		/// Sorts the first count hits, nearest first.
		/// </summary>
		public static void SortHitsByDistance(RaycastHit[] hits, int count)
		{
			Array.Sort(hits, 0, count, Comparer<RaycastHit>.Create((a, b) => a.distance.CompareTo(b.distance)));
		}

		/// <summary>
		/// The pointer position of a drag as a world point on the rect's plane.
		/// </summary>
		public static Vector3 GetDragWorldPos(RectTransform rectTransform, PointerEventData eventData)
		{
			Vector3 pos;
			RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out pos);
			return pos;
		}

		/// <summary>
		/// Squared distance on the ground plane (x and z only).
		/// </summary>
		public static float PlaneDistSquared(Vector3 a, Vector3 b)
		{
			float x = a.x - b.x;
			float z = a.z - b.z;
			return x * x + z * z;
		}

		/// <summary>
		/// The path inside the given folder without the extension, as Resources.Load takes it:
		/// ("Assets/Resources/Skins/Gold.mat", "Resources") gives "Skins/Gold".
		/// </summary>
		public static string FullPathToResourcePath(string path, string folder)
		{
			string marker = folder + "/";
			int index = path.IndexOf(marker, StringComparison.Ordinal);
			if (index >= 0)
			{
				path = path.Substring(index + marker.Length);
			}
			int dot = path.LastIndexOf('.');
			return dot < 0 ? path : path.Substring(0, dot);
		}
	}
}
