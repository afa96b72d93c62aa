/*
 * Plays the assigned clip once as a fully spatial sound that fades linearly to silence at maxDist,
 * then removes its own GameObject when playback ends.
 */
using UnityEngine;

public class Single3DSound : MonoBehaviour
{
    private AudioSource source;
    public AudioClip clip;
    public float maxDist = 150;

    private void Start()
    {
        source = gameObject.AddComponent<AudioSource>();
        source.loop = false;
        source.spatialBlend = 1f;
        source.reverbZoneMix = 1f;
        source.dopplerLevel = 1f;
        source.maxDistance = maxDist;
        source.rolloffMode = AudioRolloffMode.Linear;
        source.clip = clip;
        source.Play();
    }

    private void Update()
    {
        // Checked every frame, so the object lives only as long as the clip plays; with no clip
        // nothing plays and the object is destroyed on the first Update.
        if (source != null && !source.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
