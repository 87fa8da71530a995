/*
 * Extends the UI Button with click, down, up, enter and exit events. Each fires only while the
 * button is interactable, after the base handling has run.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Battle_Royale
{
	public class ButtonAdvanced : Button
	{
		/// <summary>
		/// Each event starts with an empty handler, so raising it needs no null check.
		/// </summary>
		public event ButtonHandler OnClick = (ButtonAdvanced a) => {
		};

		public event ButtonHandler OnDown = (ButtonAdvanced a) => {
		};

		public event ButtonHandler OnUp = (ButtonAdvanced a) => {
		};

		public event ButtonHandler OnEnter = (ButtonAdvanced a) => {
		};

		public event ButtonHandler OnExit = (ButtonAdvanced a) => {
		};

		public bool IsDown{ get; private set; }

		public override void OnPointerClick (UnityEngine.EventSystems.PointerEventData e) {
			if (!interactable)
				return;

			base.OnPointerClick (e);
			OnClick (this);
		}

		public override void OnPointerDown (UnityEngine.EventSystems.PointerEventData e) {
			if (!interactable)
				return;
			
			base.OnPointerDown (e);
			IsDown = true;
			OnDown (this);
		}

		public override void OnPointerUp (UnityEngine.EventSystems.PointerEventData e)
		{
			if (!interactable)
				return;
			
			base.OnPointerUp(e);
			// An up with no matching down, such as a press that began while the button was not
			// interactable, raises no OnUp.
			if (!IsDown)
				return;
			
			IsDown = false;
			OnUp (this);
		}

		public override void OnPointerEnter (UnityEngine.EventSystems.PointerEventData e) {
			if (!interactable)
				return;
			
			base.OnPointerEnter (e);
			OnEnter (this);
		}

		public override void OnPointerExit (UnityEngine.EventSystems.PointerEventData e)
		{
			if (!interactable)
				return;
			
			base.OnPointerExit(e);
			OnExit (this);
		}
	}
}
