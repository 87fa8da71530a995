using System;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// How the camera rig follows its target in one view: where the pivot sits on the target, how
	/// far behind it the camera is, how fast it catches up, and how far it may look up and down.
	/// </summary>
	[Serializable]
	public class CameraConfig : ICameraConfig
	{
		public Vector3 pivotOffset;
		public float distance;
		public float moveSpeed;
		public float minVertical;
		public float maxVertical;
	}
}
