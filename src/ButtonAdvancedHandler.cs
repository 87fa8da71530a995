/*
 * While the ButtonAdvanced on the same object is held, its Image is hidden and a separate pressed
 * image is shown; releasing the button reverses this.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Battle_Royale.ButtonAdvanced))]
public class ButtonAdvancedHandler : MonoBehaviour {

	[SerializeField]
	Image pressedImage;

	void Start () {
		var button = GetComponent<Battle_Royale.ButtonAdvanced>();
		var buttonImage = button.GetComponent<Image>();
		button.OnDown += (btn) => {
			this.pressedImage.gameObject.SetActive(true);
			buttonImage.enabled = false;
		};
		button.OnUp += (btn) => {
			this.pressedImage.gameObject.SetActive(false);
			buttonImage.enabled = true;
		};
	}
}
