using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Texts of the current language by key; raises OnLanguageChanged when the language changes.
	/// </summary>
	public class Localization
	{
		public delegate void LocalizationHandler();

		/// <summary>
		/// The game's languages, with regional variants that SystemLanguage lacks.
		/// </summary>
		public enum PseudoLanguage
		{
			English,
			Russian,
			SpanishUA,
			SpanishLAT,
			PortugueseEU,
			PortugueseBR,
			French,
			German,
			Japanese,
			Korean,
			ChineseCN,
			ChineseTW
		}

		public event LocalizationHandler OnLanguageChanged;

		public string Get(string key)
		{
			return key; // TODO(issue 3)
		}

		public void InitLang(SystemLanguage language)
		{
			// TODO(issue 5)
		}

		public void InitLang(PseudoLanguage language)
		{
			// TODO(issue 5)
		}
	}
}
