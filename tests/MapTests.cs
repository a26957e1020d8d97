/*
 * Plays the Map scene end to end through Session, which runs text commands such as wait, key,
 * click, type and friends and returns their output. Go and Text, imported statically from Session,
 * read objects and labels by scene path. MapWith writes progress, hearts and the last heart time
 * to PlayerPrefs after the session starts but before the six-second wait that carries the game
 * from Splash to Map, so the map reads them as it loads; the other tests start from AtMap. Popups
 * open as (Clone) children under one popup canvas, and the tests check labels, sprites, button
 * states, the active scene, saved prefs, and what reaches the ad and leaderboard services.
 */
using System;
using System.IO;
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Session;

public class MapTests
{
	/// <summary>
	/// Path of the popup canvas; each popup appears under it as a child whose name ends in (Clone).
	/// </summary>
	const string Popups = "GameManager/CanvasPopup/";

	/// <summary>A player whose saved progress and hearts are set before the Map loads.</summary>
	static Session MapWith (int lastUnlock = 1, int hearts = 8, double minutesSinceHeart = 0, params (int level, int star)[] stars)
	{
		var session = new Session ();
		PlayerPrefs.SetInt ("___lastUnlockMapNode", lastUnlock);
		PlayerPrefs.SetInt ("___currentHeart__", hearts);
		// Stored minutesSinceHeart minutes in the past, in the format Utils2.DateToString
		// produces, so hearts earned in the meantime are added when the map loads.
		PlayerPrefs.SetString ("___lastTimeUpdateHeart__", Utils2.DateToString (DateTime.Now.AddMinutes (-minutesSinceHeart)));
		foreach (var (level, star) in stars)
			PlayerPrefs.SetInt ("___mapNodeLevel_" + level + "_star", star);
		// Six seconds take a fresh session from Splash to Map, as the splash test shows.
		session.Do ("wait 6");
		return session;
	}

	static string[] StarSprites (string node)
	{
		return Enumerable.Range (1, 3).Select (i => Go (node + "/Background/Stars/Star" + i).GetComponent<Image> ().sprite.name).ToArray ();
	}

	[Fact]
	public void EscapeOnMapAsksBeforeQuitting ()
	{
		Session session = AtMap ();
		// Escape opens a quit confirmation; Cancel closes it without quitting, while OK sets
		// Engine.quitRequested and reports Application.Quit in the command output.
		session.Do ("key Escape", "wait 1");
		Assert.Equal ("Are you sure want to quit game ?", Text (Popups + "MessageBox(Clone)/MessageText"));
		session.Do ("click " + Popups + "MessageBox(Clone)/CancelButton", "wait 1");
		Assert.False (Engine.quitRequested);
		Assert.Null (Go (Popups + "MessageBox(Clone)"));
		string output = session.Do ("key Escape", "wait 1", "click " + Popups + "MessageBox(Clone)/OkButton");
		Assert.True (Engine.quitRequested);
		Assert.Contains ("Application.Quit", output);
	}

	[Fact]
	public void EscapeOnSplashHoldsTheSceneChangeWhileTheBoxIsOpen ()
	{
		var session = new Session ();
		// Escape at 0.1 s opens the box on the splash, and while it stays open the move to Map
		// waits even past 6 s; once it is cancelled, the map follows.
		session.Do ("wait 0.1", "key Escape", "wait 6");
		Assert.Equal ("Splash", SceneManager.GetActiveScene ().name);
		session.Do ("click " + Popups + "MessageBox(Clone)/CancelButton", "wait 6");
		Assert.Equal ("Map", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void IslandPageShowsStarsLockAndBossForms ()
	{
		// Last unlock 10, with 3, 1, 0 and 2 stars on levels 1 to 4: a level with n stars shows n
		// pink stars followed by grey ones.
		MapWith (10, 8, 0, (1, 3), (2, 1), (3, 0), (4, 2));
		Assert.Equal (new[] { "star_pink", "star_pink", "star_pink" }, StarSprites ("Canvas/Page1/Level1/Unlock"));
		Assert.Equal (new[] { "star_pink", "star_grey", "star_grey" }, StarSprites ("Canvas/Page1/Level2/Unlock"));
		Assert.Equal ("2", Text ("Canvas/Page1/Level2/Unlock/Background/LevelNumberText"));
		// A level before the last unlocked one with no star saved reads as locked.
		Assert.NotNull (Go ("Canvas/Page1/Level3/Lock"));
		Assert.NotNull (Go ("Canvas/Page1/Level10/LastUnlockBoss"));
		// On the first island the previous arrow is faded to alpha 40 of 255 and its button is
		// off.
		Assert.Equal (40, ((Color32)Go ("Canvas/PreviousButton/Arrow").GetComponent<Image> ().color).a);
		Assert.False (Go ("Canvas/PreviousButton").GetComponent<Button> ().interactable);
		Assert.True (Go ("Canvas/NextButton").GetComponent<Button> ().interactable);
	}

	[Fact]
	public void AnUnlockedBossNodeShowsItsStarsOnThePreviousIsland ()
	{
		// Last unlock 11 is the first node of island 2, so the boss at level 10 closes island 1.
		Session session = MapWith (11, 8, 0, (10, 2));
		Assert.Equal ("Island 2", Text ("Canvas/IslandNumberText"));
		// The island shown at load sits on Page1 whichever island it is; the island reached with
		// Previous is built on Page2.
		Assert.NotNull (Go ("Canvas/Page1/Level1/LastUnlock"));
		session.Do ("click Canvas/PreviousButton", "wait 1");
		Assert.Equal (new[] { "star_pink", "star_pink", "star_grey" }, StarSprites ("Canvas/Page2/Level10/UnlockBoss"));
	}

	[Fact]
	public void NextPageSlidesTheOtherPageInAndBack ()
	{
		Session session = AtMap ();
		// Mid-slide at 0.1 s, both arrows are off, the island label is gone, and a second click is
		// refused by the session.
		session.Do ("click Canvas/NextButton", "wait 0.1");
		Assert.False (Go ("Canvas/NextButton").GetComponent<Button> ().interactable);
		Assert.False (Go ("Canvas/PreviousButton").GetComponent<Button> ().interactable);
		Assert.Null (Go ("Canvas/IslandNumberText"));
		Assert.Equal ("refused: Canvas/NextButton is not an interactable button", session.Do ("click Canvas/NextButton").Trim ());
		session.Do ("wait 1");
		Assert.Equal ("Island 2", Text ("Canvas/IslandNumberText"));
		// After the slide, Page2 sits at the origin and Page1 has moved 720 units to the left.
		Assert.Equal (Vector3.zero, Go ("Canvas/Page2").transform.localPosition);
		Assert.Equal (-720f, Go ("Canvas/Page1").transform.localPosition.x);
		// For this player, the boss of island 2 shows as locked.
		Assert.NotNull (Go ("Canvas/Page2/Level10/LockBoss"));
		Assert.True (Go ("Canvas/PreviousButton").GetComponent<Button> ().interactable);
		session.Do ("click Canvas/PreviousButton", "wait 1");
		Assert.Equal ("Island 1", Text ("Canvas/IslandNumberText"));
		Assert.Equal ("1", Text ("Canvas/Page1/Level1/LastUnlock/Current/LevelNumberText"));
	}

	[Fact]
	public void HeartsComeBackEveryHalfHour ()
	{
		// 5 hearts and 65 minutes: two half hours add 2 hearts, giving 7, and the 5 minutes left
		// over leave about 25 minutes to the next heart.
		MapWith (1, 5, 65);
		Assert.Equal ("7", Text ("Canvas/HeartText"));
		// The 5 minutes past the two hearts count toward the next one.
		Assert.Matches ("^2[45]:[0-5][0-9]$", Text ("Canvas/CooldownText"));
	}

	[Fact]
	public void HeartsStopAtEight ()
	{
		// 6 hearts plus the 10 earned in 300 minutes stop at the cap of 8, and the cooldown reads
		// FULL.
		MapWith (1, 6, 300);
		Assert.Equal ("8", Text ("Canvas/HeartText"));
		Assert.Equal ("FULL", Text ("Canvas/CooldownText"));
	}

	[Fact]
	public void LevelNodeOpensItsTargetAndPlayGoesToTheMatch ()
	{
		Session session = MapWith (2, 8, 0, (1, 2));
		// Level 1 with 2 saved stars: its popup shows the target, the third star dimmed to red 0.3
		// and the second star at full 1.
		session.Do ("click Canvas/Page1/Level1", "wait 1");
		string popup = Popups + "MapNodeTarget(Clone)/";
		Assert.Equal ("Level 1", Text (popup + "LevelText"));
		Assert.Equal ("30 Pop", Text (popup + "TargetNormal/PopText"));
		Assert.Equal ("bee_tile_1_1", Go (popup + "TargetNormal/Goal1/Bee").GetComponent<Image> ().sprite.name);
		Assert.Equal ("6", Text (popup + "TargetNormal/Goal1/Count"));
		Assert.Null (Go (popup + "TargetNormal/Goal2"));
		Assert.Equal (0.3f, Go (popup + "Stars/Star3").GetComponent<Image> ().color.r);
		Assert.Equal (1f, Go (popup + "Stars/Star2").GetComponent<Image> ().color.r);
		// Play loads Match and saves the chosen node under ___currentPlayingMapNode.
		session.Do ("click " + popup + "PlayButton", "wait 3");
		Assert.Equal ("Match", SceneManager.GetActiveScene ().name);
		Assert.Equal (1, PlayerPrefs.GetInt ("___currentPlayingMapNode"));
	}

	[Fact]
	public void BossNodeShowsTheBossHpAndALockedNodeOnlyTheClosedPopup ()
	{
		Session session = MapWith (10);
		// Level 10 is a boss node, so its popup shows the boss HP panel and no normal target.
		session.Do ("click Canvas/Page1/Level10", "wait 1");
		Assert.Equal ("Insect HP: 10", Text (Popups + "MapNodeTarget(Clone)/TargetBoss/BossHpText"));
		Assert.Null (Go (Popups + "MapNodeTarget(Clone)/TargetNormal"));
		// Level 1 on page 2 lies past the last unlock, so only the closed-level popup opens.
		session.Do ("click " + Popups + "MapNodeTarget(Clone)/CloseButton", "wait 1", "click Canvas/NextButton", "wait 1", "click Canvas/Page2/Level1", "wait 1");
		Assert.NotNull (Go (Popups + "MapLevelClosed(Clone)"));
		Assert.Null (Go (Popups + "MapNodeTarget(Clone)"));
	}

	[Fact]
	public void WithNoHeartsALevelOpensTheLivesPopup ()
	{
		Session session = MapWith (1, 0);
		// With 0 hearts, clicking a level opens the lives popup in place of its target.
		session.Do ("click Canvas/Page1/Level1", "wait 1");
		Assert.Equal ("0", Text (Popups + "LivesPopup(Clone)/HeartText"));
		Assert.Null (Go (Popups + "MapNodeTarget(Clone)"));
	}

	[Fact]
	public void ABlankNickIsRefusedAndANameIsGreeted ()
	{
		Session session = AtMap ();
		// A nick of spaces only counts as blank; the accepted name replaces the input with a
		// greeting and reaches the leaderboard under key n.
		session.Do ("type Canvas/NickInput    ", "click Canvas/NickButton", "wait 1");
		Assert.Equal ("Please enter your name", Text (Popups + "MessageBox(Clone)/MessageText"));
		session.Do ("click " + Popups + "MessageBox(Clone)/OkButton", "wait 1", "type Canvas/NickInput Alice", "click Canvas/NickButton", "wait 1");
		Assert.Equal ("Hi Alice", Text ("Canvas/NickText"));
		Assert.Null (Go ("Canvas/NickInput"));
		Assert.Equal ("Alice", LeaderboardServer.GetTop (40).Cast<System.Collections.Generic.Dictionary<string, object>> ().Single () ["n"]);
	}

	[Fact]
	public void RankingListsBothDevicesAndTakesANick ()
	{
		Session first = AtMap ();
		first.Do ("type Canvas/NickInput Alice", "click Canvas/NickButton");
		// Posts a score of 120 for the first device, whose nick is now Alice.
		AndroidPackage.instance.LBAddScore (120, "test", null, null);
		// A second device folder beside the first gives a new player with no nick, so the ranking
		// asks it to join.
		Session second = AtMap (Path.Combine (Path.GetDirectoryName (first.data), "second"));
		second.Do ("click Canvas/RankingButton", "wait 1");
		string popup = Popups + "RankingPopup2(Clone)/";
		Assert.NotNull (Go (popup + "JoinPanel"));
		Assert.Equal ("Alice", Text (popup + "Scroll/Content/RowTemplate(Clone)/NickText"));
		second.Do ("type " + popup + "JoinPanel/NickInput Bob", "click " + popup + "JoinPanel/SubmitButton", "wait 1");
		Assert.Null (Go (popup + "JoinPanel"));
		Transform rows = Go (popup + "Scroll/Content").transform;
		Assert.Equal (2, rows.childCount);
		// Rows read rank, nick and score, highest score first; Bob joins with 0.
		Assert.Equal (new[] { "1 Alice 120", "2 Bob 0" }, Enumerable.Range (0, 2).Select (i => rows.GetChild (i))
			.Select (r => string.Join (" ", new[] { "RankText", "NickText", "ScoreText" }.Select (n => r.Find (n).GetComponent<Text> ().text))).ToArray ());
		Assert.Equal ("Hi Bob", Text ("Canvas/NickText"));
	}

	[Fact]
	public void RankingShowsTheTopFortyAndTheServersRefusal ()
	{
		Session session = AtMap ();
		// 45 players score 0 to 44; only the top 40 are listed, highest first, so P44 heads the
		// list.
		for (int i = 0; i < 45; i++)
			LeaderboardServer.AddScore ("p" + i, i);
		for (int i = 0; i < 45; i++)
			LeaderboardServer.UpdateInfo ("p" + i, "P" + i);
		session.Do ("click Canvas/RankingButton", "wait 1");
		string popup = Popups + "RankingPopup2(Clone)/";
		Assert.Equal (40, Go (popup + "Scroll/Content").transform.childCount);
		Assert.Equal ("P44", Go (popup + "Scroll/Content").transform.GetChild (0).Find ("NickText").GetComponent<Text> ().text);
		// A blank nick sent from the join panel leaves the error message in the popup.
		session.Do ("type " + popup + "JoinPanel/NickInput  ", "click " + popup + "JoinPanel/SubmitButton", "wait 1");
		Assert.Equal ("An error occur, please try again", Text (popup + "MessageText"));
	}

	[Fact]
	public void WatchingAVideoGivesThreeHeartsThenCoolsDown ()
	{
		// 4 hearts plus 3 from the video make 7; the video also closes the popup and starts a
		// cooldown of about 5 minutes, shown on the reopened button, which is off and greyed to
		// 128/255.
		Session session = MapWith (1, 4, 1);
		session.Do ("click Canvas/LivesButton", "wait 1");
		string popup = Popups + "LivesPopup(Clone)/";
		Assert.Equal ("4", Text (popup + "HeartText"));
		Assert.StartsWith ("Next life in ", Text (popup + "CooldownText"));
		Assert.Equal ("Get lives", Text (popup + "WatchVideoButton/Text"));
		session.Do ("click " + popup + "WatchVideoButton", "wait 1");
		Assert.Contains ("rewarded video Default", Chartboost.shown);
		Assert.Null (Go (popup));
		Assert.Equal ("7", Text ("Canvas/HeartText"));
		session.Do ("click Canvas/LivesButton", "wait 2");
		Assert.Matches ("^0[45]:[0-5][0-9]$", Text (popup + "WatchVideoButton/Text"));
		Assert.False (Go (popup + "WatchVideoButton").GetComponent<Button> ().interactable);
		Assert.Equal (128 / 255f, Go (popup + "WatchVideoButton").GetComponent<Image> ().color.r);
	}

	/// <summary>
	/// Fewer than 3 friends give nothing, full hearts refuse the reward, and 3 friends on 5 hearts
	/// fill up to 8.
	/// </summary>
	[Theory]
	[InlineData ("A,B", 5, "You must invite at least 3 friends to get reward", "5")]
	[InlineData ("A,B,C", 8, "Your lives are max, can not receive", "8")]
	[InlineData ("A,B,C", 5, "Invite success, receive 3 lives", "8")]
	public void InvitingFriendsGivesHeartsOnlyForThreeWhenNotFull (string friends, int hearts, string message, string heartsAfter)
	{
		Session session = MapWith (1, hearts, 1);
		session.Do ("click Canvas/LivesButton", "wait 1", "friends " + friends, "click " + Popups + "LivesPopup(Clone)/InviteButton", "wait 1");
		Assert.Equal (message, Text (Popups + "MessageBox(Clone)/MessageText"));
		session.Do ("click " + Popups + "MessageBox(Clone)/OkButton", "wait 1");
		Assert.Equal (heartsAfter, Text ("Canvas/HeartText"));
	}

	[Fact]
	public void RateConfirmOpensTheStorePage ()
	{
		Session session = AtMap ();
		string opened = null;
		// Captures the URL for the assert, then puts back a hook that prints it.
		Engine.onOpenURL = url => opened = url;
		session.Do ("click Canvas/RateButton", "wait 1", "click " + Popups + "RateBox(Clone)/RateButton");
		Engine.onOpenURL = url => Console.WriteLine ("OpenURL: " + url);
		Assert.Equal ("market://details?id=com.example.beeofking", opened);
	}

	[Fact]
	public void SettingsOpenFromTheMapAndClose ()
	{
		Session session = AtMap ();
		session.Do ("click Canvas/SettingButton", "wait 1");
		Assert.Equal ("Settings", Text (Popups + "MapSettingPopup(Clone)/TitleText"));
		session.Do ("click " + Popups + "MapSettingPopup(Clone)/CloseButton", "wait 1");
		// Closing the settings popup also removes the shared popup background.
		Assert.Null (Go (Popups + "MapSettingPopup(Clone)"));
		Assert.Null (Go (Popups + "PopupBackground"));
	}
}
