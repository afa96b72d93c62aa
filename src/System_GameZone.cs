/*
 * Owns the additive zone scene and answers zone queries against the GameZone that registers itself
 * in System_GameZone.gameZone. Membership is a horizontal distance test. Random picks prefer an
 * AI_RandomTarget inside the zone, scanning from a random start. Every query returns a fallback
 * when either the system or the zone is absent.
 */
using UnityEngine;

public class System_GameZone : ISystem
{
    public static System_GameZone singleton = null;

    public static GameZone gameZone = null;

    public System_GameZone()
    {
    }

    public override void Load()
    {
        base.Load();
        System_GameZone.singleton = this;

        Core.LoadScene("Additive_GameZone", UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }

    public override void Unload()
    {
        base.Unload();
        Core.UnloadScene("Additive_GameZone");

        System_GameZone.singleton = null;
    }

    internal static bool isWithinGameZone(Vector3 position)
    {
        if(singleton == null)
            return false;

        if (gameZone == null)
            return false;

        // Y is zeroed, so the zone is an endless vertical cylinder, and a point exactly at the
        // radius counts as inside. Example: with centre (657, 0, 485) and radius 1000, the point
        // (1257, 50, 1285) is 1000 away and inside.
        Vector3 dist = position - gameZone.transform.position;
        dist.y = 0;
        float magDist = dist.magnitude;

        if (magDist > gameZone.radius)
        {
             return false;
        }
        return true;
    }

    internal static Vector3 getRandomPointWithinZone(float radiusScale = 1.0f)
    {
        if (singleton == null || gameZone == null)
            return new Vector3(Random.RandomRange(-1000, 1000), Random.RandomRange(-1000, 1000), Random.RandomRange(-1000, 1000));

        if (AI_RandomTarget.all != null)
        {
            // fallback for "favorable places"
            // pick a random back to start from
            int iRandomOffset = Random.RandomRange(0, AI_RandomTarget.all.Count);

            // iterate all
            for (int i = 0; i < AI_RandomTarget.all.Count; i++)
            {
                // add starting random offset
                // make sure it doesnt go out of bound
                int index = (i + iRandomOffset) % AI_RandomTarget.all.Count;

                AI_RandomTarget iRandomTarget = AI_RandomTarget.all[index];

                if(! isWithinGameZone(iRandomTarget.transform.position))
                    continue;

                // spawn at random target
                return iRandomTarget.transform.position;
            }
        }

        // radiusScale only scales this disc fallback. The returned y equals the y of the zone
        // centre.
        Vector2 v = UnityEngine.Random.insideUnitCircle;
        Vector3 randomPoint = gameZone.transform.position + new Vector3(v.x * gameZone.radius * radiusScale, 0, v.y * gameZone.radius * radiusScale);

        return randomPoint;
    }

  
     internal static AI_RandomTarget getRandomTargetWithinZone(float radiusScale = 1.0f)
    {
        if (singleton == null || gameZone == null)
            return null;

        if (AI_RandomTarget.all != null)
        {
            // fallback for "favorable places"
            // pick a random back to start from
            int iRandomOffset = Random.RandomRange(0, AI_RandomTarget.all.Count);

            // iterate all
            for (int i = 0; i < AI_RandomTarget.all.Count; i++)
            {
                // add starting random offset
                // make sure it doesnt go out of bound
                int index = (i + iRandomOffset) % AI_RandomTarget.all.Count;

                AI_RandomTarget iRandomTarget = AI_RandomTarget.all[index];

                if(! isWithinGameZone(iRandomTarget.transform.position))
                    continue;

                // spawn at random target
                return iRandomTarget;
            }
            return null;
        }

        return null;
    }

    public static SystemGroup __group = SystemGroup.Game;
}
