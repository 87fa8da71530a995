using System;
using System.Collections.Generic;

namespace Battle_Royale
{
	public static class ListExtensions
	{
		/// <summary>
		/// A random element of the list (Unity's Random, so it follows its seed).
		/// </summary>
		public static T RandomElement<T>(this IList<T> list)
		{
			return list[UnityEngine.Random.Range(0, list.Count)];
		}

		/// <summary>
		/// Calls the action with each element and its index.
		/// </summary>
		public static void ForEachI<T>(this IList<T> list, Action<T, int> action)
		{
			for (int i = 0; i < list.Count; i++)
			{
				action(list[i], i);
			}
		}
	}
}
