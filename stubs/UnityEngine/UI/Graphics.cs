// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic, Text and Image (Unity UI): the values they show, which
// UIHost.PrintScreen reads; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		internal float m_CanvasAlpha = 1f;

		public RectTransform rectTransform => (RectTransform)transform;

		// No tween: the alpha is reached at once.
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => m_CanvasAlpha = alpha;
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Image : MaskableGraphic
	{
		public float fillAmount = 1f;

		public Sprite sprite { get; set; }
	}
}
