using System;
using UnityEngine;

public class IlluminatorMeshRenderer : MonoBehaviour
{
	public Renderer renderer;
	public bool isVisible;

	public event Action<bool> OnVisiilityChange;

	void OnBecameVisible ()
	{
		isVisible = true;

		if ( OnVisiilityChange != null )
		{
			OnVisiilityChange.Invoke ( isVisible );
		}
	}

	void OnBecameInvisible ()
	{
		isVisible = false;

		if ( OnVisiilityChange != null )
		{
			OnVisiilityChange.Invoke ( isVisible );
		}
	}
}
