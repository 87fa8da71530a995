namespace Battle_Royale
{
	/// <summary>
	/// Overlay of the vehicle break-in.
	/// </summary>
	public class UIMenuHack : BaseUI
	{
		// TODO(issue 8)
	}
}
