/// <summary>
/// Icon kinds for interactions: Pickup, Door, Airdrop or Chest.
/// </summary>
public enum InteractionIconType
{
	Pickup,
	Door,
	Airdrop,
	Chest
}
