using UnityEngine;

/// <summary>
/// Exposes a public Quit method that calls Application.Quit to close the running player.
/// </summary>
public class QuitButton : MonoBehaviour {

	public void Quit () {
		Application.Quit ();
	}

}
