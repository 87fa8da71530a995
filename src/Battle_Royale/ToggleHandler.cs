using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	/// <summary>
	/// Keeps the active and inactive objects in step with the toggle's isOn value.
	/// </summary>
	[RequireComponent(typeof(Toggle))]
	public class ToggleHandler : MonoBehaviour
	{
		[SerializeField]
		private Toggle toggle;
		[SerializeField]
		private GameObject active;
		[SerializeField]
		private GameObject notActive;

		void Start()
		{
			// Matches the indicator to the starting value before listening for changes.
			SetIndicator(this.toggle.isOn);
			this.toggle.onValueChanged.AddListener((val) => {
				SetIndicator(val);
			});
		}

		void SetIndicator(bool val)
		{
			this.active.SetActive(val);
			this.notActive.SetActive(!val);
		}

		/// <summary>
		/// Listeners run once: setting isOn raises onValueChanged when the value changes, and the
		/// explicit call covers an unchanged value.
		/// </summary>
		public void SetToggle(bool val)
		{
			bool changed = this.toggle.isOn != val;
			this.toggle.isOn = val;
			SetIndicator(val);
			if (!changed)
				this.toggle.onValueChanged.Invoke(this.toggle.isOn);
		}
	}
}
