using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	/// <summary>
	/// The menu's money bar with the shop buttons and the ads-off offer.
	/// </summary>
	public class UIMenuMoney : BaseUI
	{
		[SerializeField] private ButtonAdvanced buttonOpenShop;
		[SerializeField] private ButtonAdvanced buttonShop;
		[SerializeField] private Text money;
		[SerializeField] private Text radios;
		[SerializeField] private GameObject adsOff;

		public ButtonAdvanced ButtonOpenShop { get { return buttonOpenShop; } }
		public ButtonAdvanced ButtonShop { get { return buttonShop; } }

		protected override void OnSpawn()
		{
			base.OnSpawn();
			Boot.Data.OnMoneyChanged += UpdateMoney;
			Boot.Data.OnRadiosChanged += UpdateRadios;
			UpdateMoney();
			UpdateRadios();
		}

		private void UpdateMoney()
		{
			money.text = Boot.Data.Profile.money.ToString();
		}

		private void UpdateRadios()
		{
			radios.text = Boot.Data.Profile.radios.ToString();
		}

		/// <summary>
		/// Hides the ads-off offer once the player has turned the ads off.
		/// </summary>
		public void DisableAdsOff()
		{
			adsOff.SetActive(false);
		}
	}
}
