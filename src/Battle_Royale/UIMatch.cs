/*
 * Writes the match counts into the HUD texts; SetTargets hides the allies group and SetGroup fills
 * and shows it, so whichever ran last decides whether allies show.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	/// <summary>
	/// Match counters: enemies left, allies (in the team modes), own kills.
	/// </summary>
	public class UIMatch : BaseUI
	{
		[SerializeField] private Text targets;
		[SerializeField] private GameObject group;
		[SerializeField] private Text allies;
		[SerializeField] private Text victims;

		public void SetTargets(int targets)
		{
			this.targets.text = targets.ToString();
			group.SetActive(false);
		}

		public void SetGroup(int targets, int allies)
		{
			this.targets.text = targets.ToString();
			this.allies.text = allies.ToString();
			group.SetActive(true);
		}

		public void SetVictims(int kills)
		{
			// Only the kills text changes; the group's visibility stays as it was.
			victims.text = kills.ToString();
		}
	}
}
