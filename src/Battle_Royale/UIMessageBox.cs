using System;

namespace Battle_Royale
{
	/// <summary>
	/// A message with a close button, or a question with yes and no.
	/// </summary>
	public class UIMessageBox : BaseUI
	{
		public void ShowMessage(string header, string text, Action closeCallback = null)
		{
			// TODO(issue 4)
		}

		public void ShowQuestion(string header, string text, Action yesCallback, Action noCallback)
		{
			// TODO(issue 4)
		}

		public void Close()
		{
			// TODO(issue 4)
		}
	}
}
