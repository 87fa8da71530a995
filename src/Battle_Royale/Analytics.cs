using System.Collections.Generic;

namespace Battle_Royale
{
	/// <summary>
	/// Passes the game's analytics calls on to every registered service.
	/// </summary>
	public class Analytics
	{
		private readonly List<IAnalyticsService> services = new List<IAnalyticsService>();

		/// <summary>
		/// Starts over with no services (the start registers them again when it retries).
		/// </summary>
		public void Init()
		{
			services.Clear();
		}

		public void AddService(IAnalyticsService service)
		{
			services.Add(service);
		}

		public void Flush()
		{
			foreach (var service in services)
			{
				service.Flush();
			}
		}
	}
}
