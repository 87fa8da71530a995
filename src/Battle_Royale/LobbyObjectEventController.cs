using System;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// One lobby scene: shows the player's character in it and plays the scene before a match.
	/// </summary>
	public class LobbyObjectEventController : MonoBehaviour
	{
		public void SetMain_Person(GameObject skinView)
		{
			// TODO(issue 4)
		}

		public void Init()
		{
			// TODO(issue 4)
		}

		/// <summary>
		/// Plays the scene and runs the action when it ends.
		/// </summary>
		public void LobbyAnimatorAction(Action onEnd)
		{
			// TODO(issue 4)
		}
	}
}
