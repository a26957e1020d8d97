/*
 * Rating popup whose confirm button opens the game's page in the Android market app.
 */
using UnityEngine;
public class RateBoxScr : PopupScr
{
	public void OnConfirmRateClick()
	{
		Application.OpenURL("market://details?id=com.example.beeofking");
	}
}
