// Stand-in for UnityEngine.Canvas and RectTransformUtility (Unity UI): a canvas marks the root of what
// UIHost.PrintScreen shows; every canvas is a screen-space overlay (canvas units = screen pixels).
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}

	public static class RectTransformUtility
	{
		// The screen point projected along the view axis onto the rect's plane (overlay canvas: cam is not used).
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			var ray = new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
			var plane = new Plane(rect.rotation * Vector3.back, rect.position);
			worldPoint = Vector3.zero;
			if (!plane.Raycast(ray, out float enter))
				return false;
			worldPoint = ray.GetPoint(enter);
			return true;
		}
	}
}
