/// <summary>
/// Client event codes numbered by position, from CE_None at 0 to CE_VehicleHitByPlayer at 24.
/// Inserting or reordering a member changes the value of every member after it.
/// </summary>
internal enum ClientEvent
{
	CE_None,
	CE_HitPlayer,
	CE_RequestRespawn,
	CE_PickedItem,
	CE_DroppedItem,
	CE_Heal,
	CE_Door_Open,
	CE_Door_Close,
	CE_SpawnedItem,
	CE_Box_GetContents,
	CE_TryToTakeItemFromBox,
	CE_TryToAddItemToChest,
	CE_SetName,
	CE_ClientSpawnItemsList,
	CE_RequestRespawnAtPos,
	CE_MyRocketHitPlayer,
	CE_RequestClientName,
	CE_PlayerSay,
	CE_RequestTeamAssign,
	CE_AFKTimeReached,
	CE_TankShoot,
	CE_FellBelowKillPlaneY,
	CE_PlacedBuildable,
	CE_BuildableHitByPlayer,
	CE_VehicleHitByPlayer
}
