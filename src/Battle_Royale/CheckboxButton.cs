using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// A button with a checked look (the zoom and the first/third person buttons).
	/// </summary>
	public class CheckboxButton : ButtonAdvanced
	{
		[SerializeField] private GameObject checkedView;

		public void SetChecked(bool value)
		{
			checkedView.SetActive(value);
		}
	}
}
