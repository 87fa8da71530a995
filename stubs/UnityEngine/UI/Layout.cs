// Stand-in for UnityEngine.UI.ScrollRect and the layout groups (Unity UI): they keep their values; no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public Vector2 normalizedPosition;
	}

	public abstract class LayoutGroup : UIBehaviour { }

	public class VerticalLayoutGroup : LayoutGroup { }
}
