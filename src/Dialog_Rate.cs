/*
 * A star rating popup. DecideToShowRaitingWindow may open it for released builds not yet rated at
 * the current version. Pressing a star lights the stars up to that one and schedules
 * CloseRatingWindow half a second later.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Dialog_Rate : MonoBehaviour
{
	public GameObject Window_GameRating;
	
	private bool allowRating = false;
	public RawImage[] RatingStars;



	public void DecideToShowRaitingWindow()
	{
		if (!UI_MainMenu.bIsReleased)
		{
			return;
		}

		String LastRatedVersion=PlayerPrefs.GetString("rated_ver");
		String CurrentVersion=Application.version;
		bool bVersionNotRatedYet=(LastRatedVersion!=CurrentVersion);
		
		// Random.Range with ints excludes 100, so values 0 to 99 give a 4 percent chance on each
		// call.
		if ( bVersionNotRatedYet && (UnityEngine.Random.Range(0, 100) < 4) )
		{
			ShowRatingWindow();
		}
	}
	
	
	
	private void FadeRatingStars()
	{
		for (int i = 0; i < RatingStars.Length; ++i)
		{
			RatingStars[i].color = new Color(122f / 255f, 106f / 255f, 65f / 255f);
		}
	} 
	
	public void Rating_OnPointerDownOnStar(int starId)
	{
		FadeRatingStars();
		
		// starId is 1-based: pressing star 3 colours RatingStars[0] to [2] gold and leaves the
		// rest faded.
		for (int i = 1; i <= starId; ++i)
		{
			RatingStars[i-1].color = new Color(255f / 255f, 185f / 255f, 0f);
		}


		RateGame(starId);
	}
	
	public void ShowRatingWindow()
	{
		FadeRatingStars();
		Window_GameRating.SetActive(true);
	}
	
	public void RateGame(int stars)
	{
		allowRating = false;
		
		// Four or five stars set allowRating; lower ratings leave it false.
		if (stars >= 4)
		{
			allowRating = true;
		}
		
		Invoke("CloseRatingWindow", 0.5f);
	}
	
	public void HideRatingWindow()
	{
		Window_GameRating.SetActive(false);
	}
	
	public void CloseRatingWindow()
	{
	}
}
