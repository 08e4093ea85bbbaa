// Stand-in for UnityEngine (not the real engine; the speaker is a device and is not rebuilt): playing a clip logs its name.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal AudioClip(string name)
		{
			this.name = name;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get { return false; } }

		public void Play() { Debug.Log("Play " + (clip == null ? "(no clip)" : clip.name)); }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { Debug.Log("Play " + (clip == null ? "(no clip)" : clip.name)); }
		public void Stop() { }
	}

	public class AudioListener : Behaviour { }
}
