using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The stages of a match: helicopter, zone, bots, random radio drops.
	/// </summary>
	public class Stager : BaseObj
	{
		public BattleStage Stage { get; private set; }

		/// <summary>
		/// Damage the zone deals outside it.
		/// </summary>
		public int ZHealth { get; private set; }

		public bool IsInZone(Vector3 position)
		{
			return true; // TODO(issue 6)
		}

		public void OnCharacterReady(Character character)
		{
			// TODO(issue 6)
		}

		public void DeInitHeli()
		{
			// TODO(issue 6)
		}

		public void StopBotCorutine()
		{
			// TODO(issue 6)
		}

		public void StopRandomRadioDropCountdown()
		{
			// TODO(issue 8)
		}
	}
}
