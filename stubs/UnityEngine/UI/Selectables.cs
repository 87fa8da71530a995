// Stand-in for UnityEngine.UI.Selectable, Button, Toggle, InputField and Slider (Unity UI): state, events and the
// pointer handlers UIHost's clicks and drags reach through the EventSystems dispatch.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public bool interactable = true;

		internal bool IsInteractable() => interactable && IsActive();

		/// <summary>
		/// Empty here, while Unity's Selectable handlers also update selection and the transition
		/// state.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// This stub ignores eventData.button; Unity clicks only on the left button.
			if (IsInteractable())
				onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		public bool isOn
		{
			get => m_IsOn;
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsInteractable())
				isOn = !isOn;
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";

		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

		public string text
		{
			get => m_Text;
			set
			{
				value = value ?? "";
				if (m_Text == value)
					return;
				m_Text = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Selectable, IDragHandler
	{
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_Value;
		public float minValue = 0f;
		public float maxValue = 1f;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public float value
		{
			get => m_Value;
			set
			{
				value = Mathf.Clamp(value, minValue, maxValue);
				if (m_Value == value)
					return;
				m_Value = value;
				onValueChanged.Invoke(value);
			}
		}

		// A horizontal drag moves the handle along the rect's width (Unity's default slider is 160 wide).
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!IsInteractable())
				return;
			float width = ((RectTransform)transform).rect.width;
			// Unity sets the value from the pointer's position within the slider's rect; this stub
			// adds the delta scaled by width.
			value += eventData.delta.x / (width > 0f ? width : 160f) * (maxValue - minValue);
		}
	}
}
