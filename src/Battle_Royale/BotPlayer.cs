using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The driver of a bot's character: targets, moving, equipping, shooting.
	/// </summary>
	public class BotPlayer : Player
	{
		public BotSystemData.BotSpecialValues SpecialValues { get; private set; }
		public SlotType SelectedSlot { get; private set; } = SlotType.Unknown;
		public bool FireTriggered { get; private set; }

		public bool HittingTarget()
		{
			return false; // TODO(issue 6)
		}

		public Vector3 TargetDir()
		{
			return Vector3.zero; // TODO(issue 6)
		}

		public void SetState(BotState state)
		{
			// TODO(issue 6)
		}
	}
}
