// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener): nothing is heard. A source
// keeps its settings, and a played clip's time runs on as in Unity until a clip that doesn't loop
// ends, which stops it and puts its time back to 0.
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear }

	public sealed class AudioClip : Object
	{
		internal float m_Length;
		public float length { get { return m_Length; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, m_Length = (float)lengthSamples / frequency };
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public bool loop;
		float m_PlayedAt = -1f;
		public float spatialBlend;
		public AudioRolloffMode rolloffMode;
		public float dopplerLevel = 1f;
		public float maxDistance = 500f;
		public float reverbZoneMix = 1f;

		// Seconds since Play at the source's pitch; a clip that doesn't loop stops at its end.
		float Elapsed()
		{
			if (m_PlayedAt >= 0f && (clip == null || !loop && (Time.realtimeSinceStartup - m_PlayedAt) * pitch >= clip.length))
				m_PlayedAt = -1f;
			return m_PlayedAt < 0f ? 0f : (Time.realtimeSinceStartup - m_PlayedAt) * pitch;
		}

		public float time { get { float t = Elapsed(); return clip != null && clip.length > 0f ? t % clip.length : 0f; } }

		public bool isPlaying { get { Elapsed(); return m_PlayedAt >= 0f; } }

		public void Play() { m_PlayedAt = clip != null ? Time.realtimeSinceStartup : -1f; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}
}
