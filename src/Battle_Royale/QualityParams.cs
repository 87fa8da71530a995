using System;

namespace Battle_Royale
{
	/// <summary>
	/// One quality preset: camera view distance and the divider of the screen resolution.
	/// </summary>
	[Serializable]
	public class QualityParams
	{
		public float ViewDistance;
		public int ResolutionDivider;
	}
}
