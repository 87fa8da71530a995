using System;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// One lobby scene: shows the player's character in it and plays the scene before a match.
	/// </summary>
	public class LobbyObjectEventController : MonoBehaviour
	{
		[SerializeField] private Animator animator;

		private Animator mainPerson;
		private Action onEnd;

		public void SetMainPerson(GameObject skinView)
		{
			mainPerson = skinView.GetComponent<Animator>();
		}

		/// <summary>
		/// A new character in the scene drops an action still waiting for the scene's end.
		/// </summary>
		public void Init()
		{
			onEnd = null;
		}

		/// <summary>
		/// Plays the scene and runs the action when it ends.
		/// </summary>
		public void LobbyAnimatorAction(Action onEnd)
		{
			this.onEnd = onEnd;
			mainPerson.SetTrigger("Lobby_action");
			animator.SetTrigger("Lobby_action");
		}

		/// <summary>
		/// The animation event at the end of the scene's clip.
		/// </summary>
		private void LobbyAnimatorEnd()
		{
			if (onEnd != null)
			{
				onEnd();
			}
		}
	}
}
