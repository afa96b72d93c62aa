/// <summary>
/// Callbacks for shot ammo totals and death with hit points.
/// </summary>
public interface IListener_HUD
{
	void OnShoot(int totalAmmo, int totalClip);

	void OnDied(int hp);
}
