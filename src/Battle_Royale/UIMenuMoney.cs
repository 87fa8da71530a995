using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The menu's money bar with the shop buttons.
	/// </summary>
	public class UIMenuMoney : BaseUI
	{
		[SerializeField] private ButtonAdvanced buttonOpenShop;
		[SerializeField] private ButtonAdvanced buttonShop;

		public ButtonAdvanced ButtonOpenShop { get { return buttonOpenShop; } }
		public ButtonAdvanced ButtonShop { get { return buttonShop; } }

		public void DisableAdsOff()
		{
			// TODO(issue 4)
		}
	}
}
