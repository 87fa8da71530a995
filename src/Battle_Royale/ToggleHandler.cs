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
		/// Setting isOn already raises onValueChanged when the value changes, so listeners may run
		/// twice.
		/// </summary>
		public void SetToggle(bool val)
		{
			this.toggle.isOn = val;
			SetIndicator(val);
			this.toggle.onValueChanged.Invoke(this.toggle.isOn);
		}
	}
}
