/*
 * Holds per-channel upper limits that MapItemIlluminator caps its tint color to.
 */
using UnityEngine;

namespace Battle_Royale
{
	public class IlluminatorMaximumColor : MonoBehaviour
	{
		public float r;
		public float g;
		public float b;
		public float a;
	}
}
