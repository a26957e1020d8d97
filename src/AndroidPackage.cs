/*
 * Routes analytics, ads, leaderboard and Facebook calls through one MonoBehaviour that stores
 * itself as a static instance when it wakes. Rewarded-video completion arrives as a Chartboost
 * event hooked in Awake, which runs the single callback left by the latest ShowRewardedVideo.
 * Leaderboard calls run synchronously through CallServer, which turns any thrown exception into a
 * "500" failure. Each Facebook call hands its result to OnFacebookResult, which picks the failure,
 * cancel or success callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ChartboostSDK;
using Facebook.Unity;
using Firebase.Analytics;
using ixroRex;

/// <summary>
/// The game's one door to the outside services: analytics, ads, the leaderboard and Facebook. A
/// singleton prefab that Splash loads.
/// </summary>
public class AndroidPackage : MonoBehaviour
{
	/// <summary>
	/// Awake sets this, so it holds the last instance to wake and is null before any has.
	/// </summary>
	public static AndroidPackage instance;

	public enum LogLevelType
	{
		/// <summary>
		/// The member names become analytics event names through ToString in LogLevel.
		/// </summary>
		start_level,
		win_level,
		lose_level
	}

	/// <summary>
	/// Only one callback is pending at a time; a new ShowRewardedVideo replaces the earlier one.
	/// </summary>
	private Action onRewardedVideoCompleted;

	private void Awake()
	{
		instance = this;
		Chartboost.didCompleteRewardedVideo += OnCompleteRewardedVideo;
	}

	#region analytics
	public void LogLevel(LogLevelType type, int level)
	{
		FirebaseAnalytics.LogEvent(type.ToString(), "level", level);
	}

	public void LogException(string message, Exception exception)
	{
		Debug.LogError(message + " " + exception);
	}

	/// <summary>
	/// Stores the start time; a new user's first start is logged and their identifier stored.
	/// </summary>
	public void ProcessFirstTimeEnterGame()
	{
		UserData.timeStartGame = DateTime.Now;
		if (UserData.isNewUser)
		{
			// This logs only the day of the month, from 1 to 31.
			FirebaseAnalytics.LogEvent("first_start", "day", DateTime.Now.Day);
			Debug.Log("New user: " + UserData.userUniqueIdentifier);
		}
	}
	#endregion

	#region ads
	public void ShowBanner()
	{
		Chartboost.showBanner();
	}

	public void HideBanner()
	{
		Chartboost.hideBanner();
	}

	public void ShowInterstitialAds()
	{
		Chartboost.showInterstitial(CBLocation.Default);
	}

	public void ShowRewardedVideo(Action onCompleted)
	{
		onRewardedVideoCompleted = onCompleted;
		Chartboost.showRewardedVideo(CBLocation.Default);
	}

	private void OnCompleteRewardedVideo(CBLocation location, int reward)
	{
		// The field is cleared before the call, so a callback runs at most once per completion. If
		// it starts another video, the new callback it stores is kept.
		Action onCompleted = onRewardedVideoCompleted;
		onRewardedVideoCompleted = null;
		if (onCompleted != null)
		{
			onCompleted();
		}
	}
	#endregion

	#region leaderboard
	/// <summary>
	/// onFailed gets the server's error; onSuccess its answer. Either may be null.
	/// </summary>
	private void CallServer<T>(Func<T> call, Action<T> onSuccess, Action<string, string> onFailed)
	{
		T answer;
		try
		{
			// Only the server call is inside the try. An exception thrown by onSuccess itself
			// propagates rather than becoming a "500" failure.
			answer = call();
		}
		catch (Exception exp)
		{
			if (onFailed != null)
			{
				// The code is always "500"; the message is the exception's.
				onFailed("500", exp.Message);
			}
			return;
		}
		if (onSuccess != null)
		{
			onSuccess(answer);
		}
	}

	public void LBGetTop(Action<List<object>> onSuccess, Action<string, string> onFailed, int count)
	{
		CallServer(() => LeaderboardServer.GetTop(count), onSuccess, onFailed);
	}

	public void LBUpdateInfo(string nick, string info, Action<string> onSuccess, Action<string, string> onFailed)
	{
		// The update is keyed by the stored user identifier.
		CallServer(() => LeaderboardServer.UpdateInfo(UserData.userUniqueIdentifier, nick), onSuccess, onFailed);
	}

	public void LBAddScore(int score, string note, Action<int> onSuccess, Action<string, string> onFailed)
	{
		CallServer(() => LeaderboardServer.AddScore(UserData.userUniqueIdentifier, score), onSuccess, onFailed);
	}
	#endregion

	#region facebook
	private void OnFacebookResult(IResult result, Action<IResult> onSuccess, Action<IResult> onFailed, Action onOther)
	{
		// Error is tested first, so a result that has an error and is also cancelled counts as a
		// failure. With onSuccess null, a success does nothing.
		if (result.Error != null)
		{
			if (onFailed != null)
			{
				onFailed(result);
			}
		}
		else if (result.Cancelled)
		{
			if (onOther != null)
			{
				onOther();
			}
		}
		else if (onSuccess != null)
		{
			onSuccess(result);
		}
	}

	public void FBInviteFriend(Action<IResult> onSuccess, Action<IResult> onFailed, Action onOther)
	{
		FB.AppRequest(GameData.facebookInviteFriendDescription, null, null, null, null, string.Empty, GameData.facebookInviteFriendTitle,
			result => OnFacebookResult(result, onSuccess, onFailed, onOther));
	}

	public void FBShareLink(bool isBoss, int level, int score, Action<IResult> onSuccess, Action<IResult> onFailed, Action onOther)
	{
		string description = (isBoss ? "I beat the insect boss of level " : "I finished level ") + level + " with " + score + " points. " + GameData.descriptionFacebook;
		// An empty image setting sends no photo.
		Uri photo = GameData.imageFacebook == string.Empty ? null : new Uri(GameData.imageFacebook);
		FB.ShareLink(new Uri(GameData.linkFacebook), GameData.captionFacebook, description, photo,
			result => OnFacebookResult(result, onSuccess, onFailed, onOther));
	}

	/// <summary>
	/// Posts the form's image as a photo.
	/// </summary>
	public void FBShareScreen(WWWForm wwwForm, Action<IResult> onSuccess, Action<IResult> onFailed, Action onOther)
	{
		FB.API("me/photos", HttpMethod.POST, result => OnFacebookResult(result, onSuccess, onFailed, onOther), wwwForm);
	}
	#endregion
}
