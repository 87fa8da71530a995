// Stand-in for UnityEngine.AudioSource (Unity engine): keeps its clip, volume and playing state; plays nothing.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;

		internal bool m_Playing;
		internal AudioClip m_LastOneShot;

		public void Play() => m_Playing = true;
		public void Stop() => m_Playing = false;
		public void PlayOneShot(AudioClip clip) => m_LastOneShot = clip;
	}
}
