/*
 * Shows the start scene for one second, then loads the scene named IntroScreen.
 */
using UnityEngine;
using System.Collections;

public class InitScreenScr : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		StartCoroutine (ChangeToLoadingScreen ());
	}

	IEnumerator ChangeToLoadingScreen ()
	{
		yield return new WaitForSeconds (1f);
		Application.LoadLevel ("IntroScreen");
	}

}
