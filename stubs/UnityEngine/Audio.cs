// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener): nothing plays. A source
// keeps its settings and remembers the last clip it was asked to play.
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public sealed class AudioClip : Object
	{
		internal float m_Length;
		public float length { get { return m_Length; } }
	}

	public sealed class AudioListener : Behaviour
	{
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public float time;
		public bool mute;
		public float spatialBlend;
		public AudioRolloffMode rolloffMode;
		public float dopplerLevel = 1f;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float reverbZoneMix = 1f;

		// the clip this source was last asked to play (outside Unity's API)
		public AudioClip lastPlayedClip { get; private set; }
		// the clip last asked for through PlayClipAtPoint (outside Unity's API)
		public static AudioClip lastClipPlayedAtPoint { get; private set; }

		public bool isPlaying { get { return false; } }

		public void Play() { lastPlayedClip = clip; }
		public void PlayDelayed(float delay) { lastPlayedClip = clip; }
		public void PlayOneShot(AudioClip clip) { lastPlayedClip = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastPlayedClip = clip; }
		public void Stop() { }
		public void Pause() { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { lastClipPlayedAtPoint = clip; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { lastClipPlayedAtPoint = clip; }
	}
}
