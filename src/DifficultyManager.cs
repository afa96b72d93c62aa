/*
 * A static difficulty setting that becomes the chance for an enemy shot at the player to be
 * skipped.
 */
using UnityEngine;

public class DifficultyManager
{
	public static Difficulty difficulty;

	public static int getChanceToSkipPlayerHit()
	{

		if (difficulty == Difficulty.Hard) {
			return 0;//0%
		} else if (difficulty == Difficulty.Medium) {
			return 20;//20%
		} else {
			return 60;//60%
		}

	}
	public static bool shouldSkipThisPlayerShot()
	{
		// Range(0,101) yields 0 to 100, so Medium skips 20 of 101 rolls, Hard never skips, and any
		// other value skips 60 of 101.
		int roll = UnityEngine.Random.Range (0, 101);
			
		if (roll < getChanceToSkipPlayerHit()) {
			return true;
		} else {
			return false;
		}
	}
	

}
