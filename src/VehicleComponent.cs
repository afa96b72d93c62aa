using UnityEngine;

/// <summary>
/// A vehicle part with its intact (ok) and damaged (dam) models.
/// </summary>
public class VehicleComponent
{
    public string name;
    public VehicleComponentType type;
    public VehicleComponentSide side;
    public GameObject ok;
    public GameObject dam;
    public Vehicle owner;

    /// <summary>
    /// Shows the damaged model when damaged, else the intact one.
    /// </summary>
    public void SetState(bool damaged)
    {
        if (ok != null)
            ok.SetActive(!damaged);
        if (dam != null)
            dam.SetActive(damaged);
    }
}
