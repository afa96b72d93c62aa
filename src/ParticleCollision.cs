/*
 * Handles particle collisions reported for this object's particle system: for each collision event
 * with the other object, it looks up ExtinguishableFire on the hit collider component and calls
 * Extinguish when one is present.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleCollision : MonoBehaviour
{
    private ParticleSystem m_ParticleSystem;
    private List<ParticleCollisionEvent> m_CollisionEvents = new List<ParticleCollisionEvent>();

    private void Start()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();
    }

    private void OnParticleCollision(GameObject other)
    {
        // GetCollisionEvents refills the reused list and returns how many entries are valid.
        int numCollisionEvents = m_ParticleSystem.GetCollisionEvents(other, m_CollisionEvents);
        int i = 0;

        while (i < numCollisionEvents)
        {
            ParticleCollisionEvent collisionEvent = m_CollisionEvents[i];
            // Import to distinguish Colliders from attached Rigidbodies.
            // Note: ParticleCollisionEvent.colliderComponent is new in 5.0 (and favored over Collider).
            Component collider = collisionEvent.colliderComponent;
            ExtinguishableFire fire = collider.GetComponent<ExtinguishableFire>();

            if (fire != null)
            {
                fire.Extinguish();
            }

            ++i;
        }
    }
}
