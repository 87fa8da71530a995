/*
 * Tracks whether Unity reports this renderer as visible to any camera, and raises
 * OnVisibilityChange with the new state.
 */
using System;
using UnityEngine;

public class IlluminatorMeshRenderer : MonoBehaviour
{
	public Renderer renderer;
	public bool isVisible;

	public event Action<bool> OnVisibilityChange;

	void OnBecameVisible ()
	{
		isVisible = true;

		// Raised only when someone is subscribed; MapItemIlluminator listens here.
		if ( OnVisibilityChange != null )
		{
			OnVisibilityChange.Invoke ( isVisible );
		}
	}

	void OnBecameInvisible ()
	{
		isVisible = false;

		if ( OnVisibilityChange != null )
		{
			OnVisibilityChange.Invoke ( isVisible );
		}
	}
}
