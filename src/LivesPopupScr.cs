using System;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Popup showing the current lives, the refill countdown and the button for getting extra lives.
/// </summary>
public class LivesPopupScr : PopupScr
{
	private UserData ud;

	public Text txtHeart;

	public Text txtCooldown;

	public Text txtCooldownViewVideo;

	public AnimatedButton btnWatchVideo;

	public Action onCloseMeWithReward;

	/// <summary>
	/// The video is played through AndroidPackage; once it completes the hearts are added, the map is
	/// told and the popup closes.
	/// </summary>
	public void OnWatchClick()
	{
		AndroidPackage.instance.ShowRewardedVideo(delegate
		{
			ud.ViewVideoCompleted();
			if (onCloseMeWithReward != null)
			{
				onCloseMeWithReward();
			}
			Close();
		});
	}

	/// <summary>
	/// Must run before the popup is used, since every countdown callback reads the stored UserData.
	/// </summary>
	public void InitMe(UserData ud)
	{
		this.ud = ud;
		ud.LoadViewVideoForLive();
		CountDownLive();
		CountDownViewVideo();
		GetComponent<FacebookScr>().InitMe(ud);
		// A successful invite counts as a reward: the caller is told before the popup closes.
		GetComponent<FacebookScr>().onInviteFriendSuccess = delegate
		{
			if (onCloseMeWithReward != null)
			{
				onCloseMeWithReward();
			}
			Close();
		};
	}

	private void CountDownLive()
	{
		txtHeart.text = ud.currentHeart.ToString();
		txtCooldown.text = "FULL";
		// Both callbacks fire from the coroutine, so the heart count and countdown text stay live
		// while the popup is open.
		StartCoroutine(ud.RunCountdownEnergy(delegate
		{
			txtHeart.text = ud.currentHeart.ToString();
		}, delegate(string remain)
		{
			// The "FULL" sentinel is shown as is; any other value is a remaining time and gets a
			// prefix.
			if (remain == "FULL")
			{
				txtCooldown.text = remain;
			}
			else
			{
				txtCooldown.text = "Next life in " + remain;
			}
		}));
	}

	/// <summary>
	/// While the video cooldown runs the button is greyed and shows the time left; after it, "Get lives".
	/// </summary>
	private void CountDownViewVideo()
	{
		StartCoroutine(ud.RunCountdownViewVideoForLive(delegate(string remain)
		{
			if (remain == string.Empty)
			{
				txtCooldownViewVideo.text = "Get lives";
				btnWatchVideo.interactable = true;
				txtCooldownViewVideo.color = new Color32(255, 255, 255, 255);
				btnWatchVideo.buttonImage.color = new Color32(255, 255, 255, 255);
			}
			else
			{
				txtCooldownViewVideo.text = remain;
				btnWatchVideo.interactable = false;
				txtCooldownViewVideo.color = new Color32(128, 128, 128, 255);
				btnWatchVideo.buttonImage.color = new Color32(128, 128, 128, 255);
			}
		}));
	}
}
