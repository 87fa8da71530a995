/*
 * Screen-space health bar that follows a vehicle's UI anchor. StartShow arms a countdown from the
 * game's bar time. Update moves the bar each frame, hides it once the countdown goes negative, and
 * tints it by whether the vehicle has a character.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UICarInfo : BaseUI
	{
		[SerializeField]
		private Image imageHealth;
		[SerializeField]
		private Color colorFree;
		[SerializeField]
		private Color colorHasChar;

		private float showing;

		public override int PreSpawn
		{
			get { return 26; }
		}

		private IVehicle _vehicle;

		protected override void OnDespawn()
		{
			_vehicle = null;
		}

		protected override void OnSpawn()
		{
			SetHealth(1);
			Deactivate();
		}

		public void SetVehicle(IVehicle vehicle)
		{
			_vehicle = vehicle;
		}

		public void SetHealth(float health)
		{
			imageHealth.fillAmount = Mathf.Clamp01(health);
		}

		public void StartShow()
		{
			showing = Boot.Data.Game.enemyBarTime;
			UpdatePos();
			// Activation waits one frame, after UpdatePos has already placed the bar.
			Boot.WaitFrames(1, () =>
			{
				Activate();
			});
		}

		void Update()
		{
			// The check runs before the decrement, so the bar hides one frame after the countdown
			// first drops below zero.
			if (showing < 0) Deactivate();
			showing -= Time.deltaTime;
			UpdatePos();

			if (_vehicle == null) return;
			imageHealth.color = _vehicle.HasChar ? colorHasChar : colorFree;
		}

		void UpdatePos()
		{
			if (transform != null && _vehicle != null && _vehicle.UIPos != null)
				transform.position = Boot.CamMain.Cam.WorldToScreenPoint(_vehicle.UIPos.position);
		}
	}
}
