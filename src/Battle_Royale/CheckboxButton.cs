namespace Battle_Royale
{
	/// <summary>
	/// A button with a checked look (the zoom and the first/third person buttons).
	/// </summary>
	public class CheckboxButton : ButtonAdvanced
	{
		public void SetChecked(bool value)
		{
			// TODO(issue 4)
		}
	}
}
