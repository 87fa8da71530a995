/*
 * Shows exactly one of two objects: active when the flag is true, notActive otherwise.
 */
using UnityEngine;

public class ButtonActiveIndicator : MonoBehaviour {

	[SerializeField]
	private GameObject active;
	[SerializeField]
	private GameObject notActive;

	public void SetActive(bool isActive)
	{
		active.SetActive(isActive);
		notActive.SetActive(!isActive);
	}
}
