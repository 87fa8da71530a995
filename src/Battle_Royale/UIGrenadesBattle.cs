using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// In-battle grenade choice and throw button: the button of the chosen grenade opens the tab of
	/// all four, a tab button chooses one, and the throw button throws the chosen grenade while the
	/// profile holds one and no throw is under way.
	/// </summary>
	public class UIGrenadesBattle : BaseUI
	{
		/// <summary>
		/// The throw of each GrenadeType, by its number.
		/// </summary>
		private static readonly GrenadeNetActionType[] throws = {
			GrenadeNetActionType.GrenadeThrow, GrenadeNetActionType.SmokeGrenadeThrow,
			GrenadeNetActionType.MolotovThrow, GrenadeNetActionType.FlashGrenadeThrow };

		[SerializeField] private UIGrenadeBattleButton selected;
		[SerializeField] private GameObject tab;
		/// <summary>
		/// One button per GrenadeType, in its order.
		/// </summary>
		[SerializeField] private List<UIGrenadeBattleButton> tabButtons;
		[SerializeField] private ButtonAdvanced btnThrow;

		private GrenadeType grenade;

		public bool TabActive { get; private set; }

		protected override void OnSpawn()
		{
			selected.Init();
			for (int i = 0; i < tabButtons.Count; i++)
			{
				tabButtons[i].Init();
				tabButtons[i].SetGrenade((GrenadeType)i);
			}
			btnThrow.OnClick += Throw;
			SetGrenade(GrenadeType.Grenade);
			base.OnSpawn();
		}

		public void ShowTab()
		{
			tab.SetActive(true);
			TabActive = true;
		}

		public void HideTab()
		{
			tab.SetActive(false);
			TabActive = false;
		}

		public void SetGrenade(GrenadeType type)
		{
			grenade = type;
			selected.SetGrenade(type);
			HideTab();
		}

		public void ShowGrenadeButton(bool show)
		{
			// A zombie throws no grenades, also one that came back as a zombie during the battle.
			Player self = Boot.NetGame != null ? Boot.NetGame.SelfPlayer : null;
			show = show && (self == null || self.Character == null || !self.Character.IsZombi);
			selected.gameObject.SetActive(show);
			btnThrow.gameObject.SetActive(show);
			if (!show)
			{
				HideTab();
			}
		}

		private void Throw(ButtonAdvanced button)
		{
			Character character = Boot.NetGame.SelfPlayer.Character;
			if (Boot.Data.Profile.GetGrenadeCount(grenade) <= 0 || character.IsZombi || !character.GrenadeModule.ModuleAvailable)
			{
				return;
			}
			CustomEvents.EventDispatcher.Send(CustomEvents.EventName.UseGrenade, CustomEvents.SendingTargets.ToAll,
				throws[(int)grenade], new object[] { (short)character.ViewId });
		}
	}
}
