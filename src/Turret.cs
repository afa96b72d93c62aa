using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A mounted gun. Its Weapon (on the same object) shoots along the turret's right axis, so yaw
/// and pitch turn the whole turret; the gunner stands behind it.
/// </summary>
public class Turret : MonoBehaviour
{
    static List<Turret> allTurrets = new List<Turret>();

    [HideInInspector]
    public Character owner;
    public int netTurretID;

    float yaw;
    float pitch;

    internal static Turret findByNetTurretID(int id)
    {
        for (int i = 0; i < allTurrets.Count; i++)
        {
            if (allTurrets[i].netTurretID == id)
                return allTurrets[i];
        }
        return null;
    }

    void Awake()
    {
        allTurrets.Add(this);
        yaw = transform.eulerAngles.y;
    }

    void OnDestroy()
    {
        allTurrets.Remove(this);
    }

    public Vector3 getFacinggDir()
    {
        return transform.right;
    }

    public Vector3 getGunnerPosition()
    {
        Vector3 facing = getFacinggDir();
        facing.y = 0;
        facing.Normalize();
        return transform.position - facing;
    }

    public Vector3 getCamBasePosition()
    {
        return getGunnerPosition() + Vector3.up * 1.5f;
    }

    public void setYaw(float newYaw)
    {
        yaw = newYaw;
        transform.eulerAngles = new Vector3(0, yaw, pitch);
    }

    public void setPitch(float newPitch)
    {
        pitch = newPitch;
        transform.eulerAngles = new Vector3(0, yaw, pitch);
    }

    public void moveYawTo(float target, float maxDelta)
    {
        setYaw(Mathf.MoveTowardsAngle(yaw, target, maxDelta));
    }

    public void movePitchTo(float target, float maxDelta)
    {
        setPitch(Mathf.MoveTowardsAngle(pitch, target, maxDelta));
    }

    /// <summary>
    /// The gunner fires the turret's weapon, at most once per its fire rate.
    /// </summary>
    public void onAttackHeld()
    {
        if (owner.timeUntilNextAttack > 0)
            return;
        Weapon w = GetComponent<Weapon>();
        if (owner.curWeapon != w)
        {
            owner.curWeapon = w;
            owner.refreshMuzzleRef();
        }
        owner.doFiring();
    }

    public void dropToFloor()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, 100f))
            transform.position = hit.point;
    }
}
