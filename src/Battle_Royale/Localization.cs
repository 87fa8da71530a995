using System.Collections.Generic;
using Newtonsoft.Json;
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

		private Dictionary<string, string> texts = new Dictionary<string, string>();

		/// <summary>
		/// An unknown key, or any key before the first language is set, gives the key itself.
		/// </summary>
		public string Get(string key)
		{
			string text;
			if (texts.TryGetValue(key, out text))
			{
				return text;
			}
			return key;
		}

		/// <summary>
		/// Russian for Russian, English for any other system language.
		/// </summary>
		public void InitLang(SystemLanguage language)
		{
			InitLang(language == SystemLanguage.Russian ? PseudoLanguage.Russian : PseudoLanguage.English);
		}

		/// <summary>
		/// Loads the language's table (Resources/Localization/&lt;language&gt;), keeps the choice in
		/// the profile and lets every text refresh.
		/// </summary>
		public void InitLang(PseudoLanguage language)
		{
			var table = Resources.Load<TextAsset>("Localization/" + language);
			texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(table.text);
			Boot.Data.SetLanguage(language);

			if (OnLanguageChanged != null)
			{
				OnLanguageChanged();
			}
		}
	}
}
