using UnityEngine;

public class CurrentProjectType
{
	/// <summary>
	/// Set per build to choose which game variant this project is.
	/// </summary>
	public static ProjectType type=ProjectType.BlockyBattleRoyale;//set for each game and model etc this way

}
