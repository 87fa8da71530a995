/*
 * Floating name and health bar for a character, placed in screen space above its capsule height
 * plus a bias. StartShow arms a countdown, Update repositions the bar each frame and hides it when
 * the countdown reaches zero, and SetHealth(0) hides it at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UIEnemy : BaseUI
	{
		static Vector3 defaultPosition = new Vector3(1e7f, 1e7f, 1e6f);

		[SerializeField]
		private Image imageHealth;
		[SerializeField]
		private Text playerName;

		public float showing;

		public override int PreSpawn
		{
			get { return 26; }
		}

		private Character character;

		protected override void OnDespawn()
		{
			character = null;
		}

		protected override void OnSpawn()
		{
			SetHealth(1);
			Deactivate();
		}

		public void SetChar(Character character)
		{
			this.character = character;
		}

		public void SetHealth(float health)
		{
			imageHealth.fillAmount = Mathf.Clamp01(health);
			if (health == 0) Deactivate();
		}

		public void SetName(string val)
		{
			playerName.text = val;
		}

		public void StartShow()
		{
			Debug.Log("StartShow");
			showing = Boot.Data.Game.enemyBarTime;
			UpdatePos();
			Boot.WaitFrames(1, () =>
			{
				Activate();
			});
		}

		void Update()
		{
			// Uses <= 0, so a countdown landing exactly on zero hides the bar.
			if (showing <= 0) Deactivate();
			showing -= Time.deltaTime;
			UpdatePos();
		}

		void UpdatePos()
		{
			if (character == null) return;
			var screenPos = Boot.CamMain.Cam.WorldToScreenPoint(character.transform.position + Vector3.up * (character.Capsule.height + Boot.Data.Game.enemyBarBias));

			// A z of zero or less means the point is at or behind the camera plane, so the bar is
			// parked off screen instead of following it.
			if (screenPos.z <= 0)
			{
				//workaround: set far away from screen
				transform.position = defaultPosition;
			}
			else
			{
				transform.position = screenPos;
			}
		}
	}
}
