namespace Battle_Royale
{
	/// <summary>
	/// In-battle grenade choice and throw button.
	/// </summary>
	public class UIGrenadesBattle : BaseUI
	{
		public bool TabActive { get; private set; }

		public void ShowTab()
		{
			// TODO(issue 7)
		}

		public void HideTab()
		{
			// TODO(issue 7)
		}

		public void SetGrenade(GrenadeType type)
		{
			// TODO(issue 7)
		}

		public void ShowGrenadeButton(bool show)
		{
			// TODO(issue 7)
		}
	}
}
