using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	/// <summary>
	/// A message with a close button, or a question with yes and no.
	/// </summary>
	public class UIMessageBox : BaseUI
	{
		[SerializeField] private Text header;
		[SerializeField] private Text text;
		[SerializeField] private ButtonAdvanced btnClose;
		[SerializeField] private ButtonAdvanced btnYes;
		[SerializeField] private ButtonAdvanced btnNo;

		private Action closeCB;
		private Action yesCB;
		private Action noCB;

		protected override void OnSpawn()
		{
			base.OnSpawn();
			btnClose.OnClick += (btn) => Answer(closeCB);
			btnYes.OnClick += (btn) => Answer(yesCB);
			btnNo.OnClick += (btn) => Answer(noCB);
		}

		public void ShowMessage(string header, string text, Action closeCallback = null)
		{
			Show(header, text, true);
			closeCB = closeCallback;
		}

		public void ShowQuestion(string header, string text, Action yesCallback, Action noCallback)
		{
			Show(header, text, false);
			yesCB = yesCallback;
			noCB = noCallback;
		}

		/// <summary>
		/// Hides the box without calling any callback.
		/// </summary>
		public void Close()
		{
			closeCB = yesCB = noCB = null;
			Deactivate();
		}

		private void Show(string header, string text, bool message)
		{
			this.header.text = header;
			this.text.text = text;
			btnClose.gameObject.SetActive(message);
			btnYes.gameObject.SetActive(!message);
			btnNo.gameObject.SetActive(!message);
			Activate();
		}

		/// <summary>
		/// The callbacks are cleared before the answer runs, so it may show the box again.
		/// </summary>
		private void Answer(Action callback)
		{
			Close();
			if (callback != null)
			{
				callback();
			}
		}
	}
}
