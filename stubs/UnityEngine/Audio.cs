// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener): nothing plays. A source
// keeps its settings.
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear }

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
		public float pitch = 1f;
		public bool loop;
		public float time;
		public float spatialBlend;
		public AudioRolloffMode rolloffMode;
		public float dopplerLevel = 1f;
		public float maxDistance = 500f;
		public float reverbZoneMix = 1f;

		public void Play() { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}
}
