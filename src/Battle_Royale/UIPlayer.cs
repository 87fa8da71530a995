namespace Battle_Royale
{
	/// <summary>
	/// The own character's health, jacket and medkits.
	/// </summary>
	public class UIPlayer : BaseUI
	{
		public void Init()
		{
			// TODO(issue 6)
		}

		public void SetHealth(float value)
		{
			// TODO(issue 6)
		}

		public void SetJaket(float value)
		{
			// TODO(issue 6)
		}

		public void UpdateJacketIco(bool hasJacket)
		{
			// TODO(issue 6)
		}

		public void SetMedkits(int count)
		{
			// TODO(issue 6)
		}

		public void SetZombiMode()
		{
			// TODO(issue 6)
		}
	}
}
