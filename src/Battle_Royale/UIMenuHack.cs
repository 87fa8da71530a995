using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	/// <summary>
	/// Overlay of the vehicle break-in: it fills while the break-in runs, then the character gets
	/// in or the overlay says it failed. Leaving the battle view (getting in, dying, leaving the
	/// match) ends it.
	/// </summary>
	public class UIMenuHack : BaseUI
	{
		[SerializeField] private Text text;
		[SerializeField] private Image progress;

		private IVehicle vehicle;
		private float time;
		private float left;
		private int chance;

		public bool Running { get { return vehicle != null; } }

		public void Show(IVehicle vehicle, float time, int chance)
		{
			Activate();
			text.text = Boot.Localization.Get("hack_progress");
			progress.fillAmount = 0;
			this.vehicle = vehicle;
			this.time = left = time;
			this.chance = chance;
		}

		private void OnDisable()
		{
			vehicle = null;
		}

		private void Update()
		{
			if (Boot.UIRoot.GetGameState != UIRoot.GameState.Battle)
			{
				Deactivate();
				return;
			}
			if (vehicle == null)
			{
				return;
			}
			left -= Time.deltaTime;
			progress.fillAmount = 1 - left / time;
			if (left > 0)
			{
				return;
			}

			IVehicle hacked = vehicle;
			vehicle = null;
			// chance is in percent: 30 succeeds on 30 of 100 tries.
			if (Random.Range(0, 100) < chance)
			{
				Deactivate();
				Boot.NetGame.SelfPlayer.Character.InputGetIn(hacked);
			}
			else
			{
				text.text = Boot.Localization.Get("hack_failed");
			}
		}
	}
}
