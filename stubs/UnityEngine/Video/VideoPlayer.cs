// Stand-in for UnityEngine.Video.VideoPlayer: a component that plays nothing.
namespace UnityEngine.Video
{
	public class VideoPlayer : Behaviour { }
}
