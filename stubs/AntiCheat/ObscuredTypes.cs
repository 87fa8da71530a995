// Stand-in for CodeStage.AntiCheat.ObscuredTypes ObscuredInt/ObscuredBool (Anti-Cheat Toolkit): serializable value wrappers, the value kept plain.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt
	{
		[SerializeField] private int value;

		/// <summary>
		/// A plain read, where the toolkit decrypts its hidden value with the struct's key.
		/// </summary>
		public int GetDecrypted()
		{
			return value;
		}

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt { value = value };
		}

		public static implicit operator int(ObscuredInt obscured)
		{
			return obscured.value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}

	[Serializable]
	public struct ObscuredBool
	{
		[SerializeField] private bool value;

		public static implicit operator ObscuredBool(bool value)
		{
			return new ObscuredBool { value = value };
		}

		public static implicit operator bool(ObscuredBool obscured)
		{
			return obscured.value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}
}
