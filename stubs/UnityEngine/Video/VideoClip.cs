// Stand-in for UnityEngine.Video.VideoClip (Unity video asset): a blank asset placeholder.
namespace UnityEngine.Video
{
	public class VideoClip : Object
	{
	}
}
