namespace Battle_Royale
{
	/// <summary>
	/// Match counters: enemies left, allies, own kills.
	/// </summary>
	public class UIMatch : BaseUI
	{
		public void SetTargets(int targets)
		{
			// TODO(issue 6)
		}

		public void SetGroup(int targets, int allies)
		{
			// TODO(issue 6)
		}

		public void SetVictims(int kills)
		{
			// TODO(issue 6)
		}
	}
}
