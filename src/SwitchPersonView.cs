/*
 * Switches a character between first-person and third-person visuals by activating one of two
 * model objects. The listed third-person cosmetics follow the third-person model's state, and
 * HideAll turns all of them off.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwitchPersonView : MonoBehaviour
{
	[SerializeField] private GameObject _firstPersonModel;

	public GameObject FirstPersonModel => _firstPersonModel;

	[SerializeField] private GameObject _thirdPersonModel;

	public GameObject ThirdPersonModel => _thirdPersonModel;

	[SerializeField] private List<GameObject> _thirdPersonCosmetics;

	private void Start()
	{
	}

	public void FirstPerson()
	{
		_thirdPersonModel.SetActive(false);
		_firstPersonModel.SetActive(true);
		
		// The cosmetics are turned off with the third-person model so none of them show while in
		// first person.
		foreach (var thirdPersonCosmetic in _thirdPersonCosmetics)
		{
			thirdPersonCosmetic.SetActive(false);
		}
	}

	public void ThirdPerson()
	{
		_thirdPersonModel.SetActive(true);
		_firstPersonModel.SetActive(false);
		
		// Every listed cosmetic is turned back on, including any that were off before.
		foreach (var thirdPersonCosmetic in _thirdPersonCosmetics)
		{
			thirdPersonCosmetic.SetActive(true);
		}
	}

	public void HideAll()
	{
		_thirdPersonModel.SetActive(false);
		_firstPersonModel.SetActive(false);
		
		foreach (var thirdPersonCosmetic in _thirdPersonCosmetics)
		{
			thirdPersonCosmetic.SetActive(false);
		}
	}
}
