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
			this.toggle.onValueChanged.AddListener((isOn) => {
				SetIndicator(isOn);
			});
		}

		void SetIndicator(bool isOn)
		{
			this.active.SetActive(isOn);
			this.notActive.SetActive(!isOn);
		}

		/// <summary>
		/// Listeners run once: setting isOn raises onValueChanged when the value changes, and the
		/// explicit call covers an unchanged value.
		/// </summary>
		public void SetToggle(bool isOn)
		{
			bool changed = this.toggle.isOn != isOn;
			this.toggle.isOn = isOn;
			SetIndicator(isOn);
			if (!changed)
				this.toggle.onValueChanged.Invoke(this.toggle.isOn);
		}
	}
}
