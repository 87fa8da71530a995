// Stand-in for UnityEngine.Screen, Resolution and QualitySettings (Unity engine): a fixed 1280x720 display;
// SetResolution changes the rendering size that Screen.width/height report.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		const int DisplayWidth = 1280, DisplayHeight = 720;

		public static int width { get; private set; } = DisplayWidth;
		public static int height { get; private set; } = DisplayHeight;
		public static Resolution currentResolution => new Resolution { width = DisplayWidth, height = DisplayHeight };

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}

		static Screen() => EngineHost.Resetting += () => SetResolution(DisplayWidth, DisplayHeight, true);
	}

	public static class QualitySettings
	{
		public static float shadowDistance { get; set; } = 150f;
	}
}
