using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Offers a radio for watching a rewarded ad.
	/// </summary>
	public class UIRadio : BaseUI
	{
		[SerializeField] private ButtonAdvanced btnYes;
		[SerializeField] private ButtonAdvanced btnNo;

		public ButtonAdvanced BtnYes { get { return btnYes; } }
		public ButtonAdvanced BtnNo { get { return btnNo; } }
	}
}
