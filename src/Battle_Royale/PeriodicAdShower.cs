/*
 * Counts CheckShow calls in the shared Settings AdShows value and ignores them until the
 * Boot.WaitTime callback set up in OnSpawn (30f) fires. Once the count reaches period it shows a
 * no-skip ad, and that ad's callback resets the count to zero.
 */
using UnityEngine;

namespace Battle_Royale
{
	public class PeriodicAdShower : BaseObj
	{
		[SerializeField]
		private int period = 1;

		[SerializeField] 
		private int customAdPeriod = 5;
		
		private SettingVar adShows;
		private SettingVar customAdShows;
		private bool isInited;

		protected override void OnSpawn()
		{
			Boot.WaitTime(30f, () =>
			{
				isInited = true;
			});
			adShows = Settings.Inst.AdShows;
			customAdShows = Settings.Inst.CustomAdShows;
		}

		public void CheckShow()
		{
			if (!isInited)
				return;
			
			adShows.SetInt(adShows.Int + 1);

			if (adShows.Int >= period)
			{
				Boot.AdsManager.ShowNoSkip(() => { adShows.SetInt(0); });
			}
		}
	}
}
