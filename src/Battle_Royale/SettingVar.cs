/*
 * Wraps one persisted setting whose value is kept as a string in PlayerPrefs under its name.
 * Constructors load the stored value or fall back to the default without writing it; each setter
 * writes at once and raises OnChanged.
 */
using UnityEngine;

namespace Battle_Royale
{
	public delegate void VarHandler();

	public class SettingVar
	{
		private string def;
		private string val;

		/// <summary>
		/// Starts with an empty handler, so it can be invoked with no subscribers.
		/// </summary>
		public event VarHandler OnChanged = () => { };

		public SettingVar(string name, string value)
		{
			Name = name;
			def = value;
			val = PlayerPrefs.GetString(Name, def);
		}

		public SettingVar(string name, bool value)
		{
			Name = name;
			def = (value) ? "1" : "0";
			val = PlayerPrefs.GetString(Name, def);
		}

		public SettingVar(string name, int value)
		{
			Name = name;
			def = value.ToString();
			val = PlayerPrefs.GetString(Name, def);
		}

		public SettingVar(string name, float value)
		{
			Name = name;
			// Floats are written and read with a dot on every locale, as the defaults are.
			def = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
			val = PlayerPrefs.GetString(Name, def);
		}

		public string Name { get; private set; }

		public string Str { get { return val; } }
		public bool Bool { get { return Int != 0; } }
		/// <summary>
		/// Unparsable text reads as 0, and so Bool is false for it; for example "0.3" gives Int 0
		/// while Float gives 0.3.
		/// </summary>
		public int Int
		{
			get
			{
				int res = 0;
				if (int.TryParse(val, out res))
				{
					return res;
				}
				return 0;
			}
		}

		public float Float
		{
			get
			{
				float res = 0;
				if (float.TryParse(val, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out res))
				{
					return res;
				}
				return 0;
			}
		}

		public void Reset()
		{
			// Writes the default back to PlayerPrefs rather than deleting the key.
			val = def;
			PlayerPrefs.SetString(Name, val);
			OnChanged();
		}

		public void SetStr(string value)
		{
			val = value;
			PlayerPrefs.SetString(Name, val);
			OnChanged();
		}

		public void SetBool(bool value)
		{
			val = (value) ? "1" : "0";
			PlayerPrefs.SetString(Name, val);
			OnChanged();
		}

		public void SetInt(int value)
		{
			val = value.ToString();
			PlayerPrefs.SetString(Name, val);
			OnChanged();
		}

		public void SetFloat(float value)
		{
			val = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
			PlayerPrefs.SetString(Name, val);
			OnChanged();
		}
	}
}
