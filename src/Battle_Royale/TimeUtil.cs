using System;

namespace Battle_Royale
{
	public static class TimeUtil
	{
		/// <summary>
		/// Seconds since 1970-01-01 UTC.
		/// </summary>
		public static int GetUnixTimeStamp()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
	}
}
