using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	/// <summary>
	/// The own character's health, jacket and medkits; the medkit button, with the count on it, heals.
	/// </summary>
	public class UIPlayer : BaseUI
	{
		[SerializeField] private Image healthBar;
		[SerializeField] private Text health;
		[SerializeField] private GameObject jacket;
		[SerializeField] private Image jacketBar;
		[SerializeField] private GameObject jacketIco;
		[SerializeField] private ButtonAdvanced btnHeal;
		[SerializeField] private Text medkits;

		protected override void OnSpawn()
		{
			base.OnSpawn();
			// Hidden from the tap until the heal has come through.
			btnHeal.OnClick += (btn) => Boot.NetGame.SelfPlayer.Character.Heal(() => btnHeal.gameObject.SetActive(false));
		}

		public void Init()
		{
			jacket.SetActive(true);
			SetHealth(1);
			SetJacket(0);
			UpdateJacketIco(false);
			SetMedkits(0);
		}

		/// <summary>
		/// Health as a part of the maximum; the text shows it in percent.
		/// </summary>
		public void SetHealth(float value)
		{
			healthBar.fillAmount = value;
			health.text = Mathf.Round(value * 100).ToString();
		}

		public void SetJacket(float value)
		{
			jacketBar.fillAmount = value;
		}

		public void UpdateJacketIco(bool hasJacket)
		{
			jacketIco.SetActive(hasJacket);
		}

		public void SetMedkits(int count)
		{
			medkits.text = count.ToString();
			btnHeal.gameObject.SetActive(count > 0);
		}

		/// <summary>
		/// A zombie has neither jacket nor medkits.
		/// </summary>
		public void SetZombiMode()
		{
			jacket.SetActive(false);
			btnHeal.gameObject.SetActive(false);
		}
	}
}
