/*
 * Destroys its own game object once lifeTime seconds have passed after Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DecalDestroyer : MonoBehaviour
{
    public float lifeTime = 5.0f;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(lifeTime);
        Destroy(gameObject);
    }
}
