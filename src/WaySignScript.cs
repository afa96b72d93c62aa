using UnityEngine;

public class WaySignScript : MonoBehaviour
{
    private void Start()
    {
        // The sign is hidden and made non-solid in every variant but the one named here.
        if (CurrentProjectType.type != ProjectType.UgandanKnucklesBattleRoyale)
        {
            MeshRenderer component = base.GetComponent<MeshRenderer>();
            if (component != null)
            {
                component.enabled = false;
            }
            Collider component2 = base.GetComponent<Collider>();
            if (component2 != null)
            {
                component2.enabled = false;
            }
        }
    }
}
