using System;

namespace Battle_Royale
{
	/// <summary>
	/// An ad service.
	/// </summary>
	public interface IAds
	{
		void Initialize();
		void ShowNoSkip(Action callback);
		void ShowRewarded(Action complete, Action cancel);
		bool IsReady();
		void HideBanner();
	}
}
