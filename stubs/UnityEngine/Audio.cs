// Stand-in for UnityEngine.AudioSource and AudioListener: play nothing; a source counts as playing
// from Play until Stop or, unless it loops, until its clip's length has passed.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool playing;
		float startTime;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying => playing && (loop || clip != null && Time.time - startTime < clip.length);
		public void Play() { playing = true; startTime = Time.time; }
		public void Stop() => playing = false;
	}

	public class AudioListener : Behaviour { }
}
