/*
 * Runs the Facebook invite-for-lives reward and two share flows, delegating the platform calls to
 * AndroidPackage.instance and reporting outcomes in message boxes. InitMe must supply the UserData
 * before an invite reaches the reward step, since that step reads and adds hearts. Invite
 * bookkeeping lives in PlayerPrefs through two properties. Both share flows shrink this object to
 * zero scale while a share is pending and restore it in each of their callbacks.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using UnitySocialShare;
using SmartLocalization;
using System;
using ixroRex;
using System.Collections.Generic;

public class FacebookScr : MonoBehaviour
{
	UserData ud;

	/// <summary>
	/// Stored as a yyyy-MM-dd string and parsed back by splitting on '-', so only the date
	/// survives; an unset key reads as 2000-01-01, an earlier day.
	/// </summary>
	private DateTime lastTimeInviteFriend {
		get {
			string lastTime = PlayerPrefs.GetString ("___lastTimeInviteFriend__", string.Empty);
			if (lastTime == string.Empty)
				return new DateTime (2000, 1, 1, 1, 1, 1);
			string[] arrayStrings = lastTime.Split (new char[]{ '-' });
			return new DateTime (int.Parse (arrayStrings [0]), int.Parse (arrayStrings [1]), int.Parse (arrayStrings [2]), 1, 1, 1);
		}
		set {
			PlayerPrefs.SetString ("___lastTimeInviteFriend__", value.ToString ("yyyy-MM-dd"));
		}
	}

	private int totalInvitedFriend {
		get {
			return PlayerPrefs.GetInt ("___totalInvitedFriend__", 0);
		}
		set {
			PlayerPrefs.SetInt ("___totalInvitedFriend__", value);
		}
	}

	int minFriendInvite = 3;
	int heartReward = 3;

	public void InitMe (UserData ud)
	{
		this.ud = ud;
	}

	#region invite friends
	public Action onInviteFriendSuccess;
	public void OnInviteFriendClick(){
		AndroidPackage.instance.FBInviteFriend (OnInviteFriendSuccess, null, null);
	}

	void OnInviteFriendSuccess (IResult result)
	{
		int invitedCount = 0;
		// Recipients under "to" arrive either as a list, counted directly, or as another value
		// whose text is split on commas, so "a,b,c" counts 3.
		foreach (var pair in result.ResultDictionary) {
			if (pair.Key == "to") {
				try {
					invitedCount = ((List<object>)pair.Value).Count;
				} catch {
					invitedCount = pair.Value.ToString ().Split (new char[]{ ',' }).Length;
				}
			}
		}
			
		// Fewer than minFriendInvite recipients, 3, ends the flow with a message and no reward or
		// bookkeeping.
		if (invitedCount < minFriendInvite) {
			MessageBoxPopupScr.ShowMessageBox ("You must invite at least " + minFriendInvite + " friends to get reward", null);
			return;
		}

		//check date:
		DateTime currentDateTime = System.DateTime.Now;
		DateTime lastTime = lastTimeInviteFriend;
		{
			// Both times are set to the same clock time so the day difference is a whole number;
			// any difference but zero means a new day and resets the stored total.
			lastTime = new DateTime (lastTime.Year, lastTime.Month, lastTime.Day, 0, 0, 1);
			currentDateTime = new DateTime (currentDateTime.Year, currentDateTime.Month, currentDateTime.Day, 0, 0, 1);
			if (currentDateTime.Subtract (lastTime).TotalDays != 0) {
				totalInvitedFriend = 0;
			}


			// At full hearts the reward is refused and the last invite date is left unchanged.
			if (ud.currentHeart >= ud.maxHeart) {
				MessageBoxPopupScr.ShowMessageBox ("Your lives are max, can not receive", () => {
					if (onInviteFriendSuccess != null)
						onInviteFriendSuccess ();
				});
				return;
			}


			// Stamps today, adds this invite's count to the day's total and grants heartReward, 3
			// hearts; onInviteFriendSuccess is handed to the message box callback rather than
			// called here.
			lastTimeInviteFriend = System.DateTime.Now;
			totalInvitedFriend += invitedCount;
			ud.AddHeart (heartReward);
			MessageBoxPopupScr.ShowMessageBox ("Invite success, receive " + heartReward + " lives", () => {
				if (onInviteFriendSuccess != null)
					onInviteFriendSuccess ();
			});
		}
	}
	#endregion

	#region share level
	public void ShareLevelCompleted ()
	{
		// Zero scale hides this object until one of the three callbacks sets it back to 1.
		gameObject.transform.localScale = Vector3.zero;
		Action<IResult> onFailed = (result) => {
			gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			if (result != null)
				MessageBoxPopupScr.ShowMessageBox ("Error: " + result.Error, null);
		};
		Action onOther = () => {
			gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
		};
		AndroidPackage.instance.FBShareLink (MatchScr.instance.fbShareIsBoss, MatchScr.instance.fbShareLevel, MatchScr.instance.fbShareScore, OnShareLinkSuccess,
		                                    onFailed, onOther);
	}

	void OnShareLinkSuccess (IResult result)
	{
		gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
		if (result.Error != null) {
			MessageBoxPopupScr.ShowMessageBox ("Error: " + result.Error, null);
			Debug.Log ("Error Response:\n" + result.Error);
		} else {
			MessageBoxPopupScr.ShowMessageBox ("Share success", null);
			Debug.Log ("Success Response:\n");
		}
	}
	#endregion





	#region share image screen
	public void ShareScreenShoot ()
	{
		gameObject.transform.localScale = Vector3.zero;
		StartCoroutine (ShareImageShot ());
	}

	string Screenshot_Name = "screen001.png";
	
	IEnumerator ShareImageShot ()
	{
		// Pixels can only be read once the frame has finished rendering; the object was zeroed
		// earlier in the same frame, so the capture is drawn with it at zero scale.
		yield return new WaitForEndOfFrame ();
		Texture2D screenTexture = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, true);
		screenTexture.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
		screenTexture.Apply ();
		byte[] dataToSave = screenTexture.EncodeToPNG ();
		Destroy (screenTexture);

		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddBinaryData ("image", dataToSave, "myscore.png");

		Action<IResult> onFailed = (result) => {
			gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			if (result != null)
				MessageBoxPopupScr.ShowMessageBox ("Error: " + result.Error, null);
		};
		Action onOther = () => {
			gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
		};
		AndroidPackage.instance.FBShareScreen (wwwForm, OnShareScreenSuccess, onFailed, onOther);
	}

	void OnShareScreenSuccess (IResult result)
	{
		gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
		if (result.Error != null) {
			MessageBoxPopupScr.ShowMessageBox ("Error: " + result.Error, null);
			Debug.Log ("Error Response:\n" + result.Error);
		} else {
			MessageBoxPopupScr.ShowMessageBox ("Share success", null);
			Debug.Log ("Success Response:\n");
		}
	}
	#endregion
}
