using UnityEngine;

/// <summary>
/// Plays a character's sounds through its own AudioSource. Weapon events take the weapon's clips;
/// the others take the clip named after the event from Resources. The local player's sounds are
/// flat, everyone else's come from the character's position.
/// </summary>
public class CharacterAudio : MonoBehaviour
{
    public enum GroundType
    {
        None,
        Default
    }

    AudioSource source;
    float timeUntilNextStep = 0f;

    static AudioClip clip(string name)
    {
        return Resources.Load("Sounds/" + name) as AudioClip;
    }

    void play(bool bLocalPlayer, AudioClip c)
    {
        if (c == null)
            return;

        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            source.loop = false;
            source.dopplerLevel = 0f;
            source.maxDistance = 50f;
            source.rolloffMode = AudioRolloffMode.Linear;
        }

        source.spatialBlend = bLocalPlayer ? 0f : 1f;
        source.clip = c;
        source.Play();
    }

    public void OnShoot(bool bLocalPlayer, ItemType it, Weapon w)
    {
        play(bLocalPlayer, w.soundShoot);
    }

    public void OnReload(bool bLocalPlayer, ItemType it, Weapon w)
    {
        play(bLocalPlayer, w.soundReload);
    }

    public void OnDryFireShoot(bool bLocalPlayer, ItemType it, Weapon w)
    {
        play(bLocalPlayer, clip("DryFire"));
    }

    public void OnHideWeapon(bool bLocalPlayer, ItemType it)
    {
        play(bLocalPlayer, clip("HideWeapon"));
    }

    public void OnPickupItem(bool bLocalPlayer, ItemType it)
    {
        play(bLocalPlayer, clip("PickupItem"));
    }

    /// <summary>
    /// Called every frame while the character moves; a step sounds once per stride, which is
    /// shorter the faster it goes. Nothing sounds in the air.
    /// </summary>
    public void OnPlayerWalking(bool bLocalPlayer, GroundType gt, float speed)
    {
        timeUntilNextStep -= Time.deltaTime;
        if (gt == GroundType.None || timeUntilNextStep > 0f)
            return;

        timeUntilNextStep = 1.5f / Mathf.Max(Mathf.Abs(speed), 1f);
        play(bLocalPlayer, clip("Step_" + gt));
    }

    public void OnPlayerLanded(bool bLocalPlayer, GroundType gt)
    {
        if (gt != GroundType.None)
            play(bLocalPlayer, clip("Land_" + gt));
    }

    public void OnJump(bool bLocalPlayer)
    {
        play(bLocalPlayer, clip("Jump"));
    }

    public void OnFleshHit(bool bLocalPlayer)
    {
        play(bLocalPlayer, clip("FleshHit"));
    }

    public void OnHelmetHit()
    {
        play(false, clip("HelmetHit"));
    }

    public void OnTankShoot()
    {
        play(false, clip("TankShoot"));
    }

    /// <summary>
    /// A hit has no character of its own to sound from, so it plays where it happened.
    /// </summary>
    public static void OnWeaponHit(bool bLocalPlayer, ItemType it, Weapon w, Vector3 pos)
    {
        AudioClip c = clip("Hit_" + it);
        if (c != null)
            AudioSource.PlayClipAtPoint(c, pos, 1f);
    }

    public static void OnGateOpen(Vector3 pos)
    {
        AudioClip c = clip("GateOpen");
        if (c != null)
            AudioSource.PlayClipAtPoint(c, pos, 1f);
    }
}
