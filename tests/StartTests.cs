/*
 * Boots a new session on an empty data folder and follows it from the Splash scene, through the
 * loading text, to the Map. There it checks the first island: level 1 current, later levels
 * locked, full hearts, the shared singleton objects and the recorded first start.
 */
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Session;

public class StartTests
{
	[Fact]
	public void BootReachesTheMapWithTheFirstIslandAndFullHearts ()
	{
		var session = new Session ();
		Assert.Equal ("Splash", SceneManager.GetActiveScene ().name);
		session.Do ("wait 0.1");
		Assert.StartsWith ("Loading", Text ("Canvas/LoadingText"));
		session.Do ("wait 6");

		Assert.Equal ("Map", SceneManager.GetActiveScene ().name);
		Assert.Equal ("Island 1", Text ("Canvas/IslandNumberText"));
		Assert.Equal ("1", Text ("Canvas/Page1/Level1/LastUnlock/Current/LevelNumberText"));
		// Levels 2 to 9 show the normal lock. Level 10 shows the boss lock instead.
		for (int i = 2; i <= 9; i++)
			Assert.NotNull (Go ("Canvas/Page1/Level" + i + "/Lock"));
		Assert.NotNull (Go ("Canvas/Page1/Level10/LockBoss"));
		Assert.Equal ("8", Text ("Canvas/HeartText"));
		Assert.Equal ("FULL", Text ("Canvas/CooldownText"));
		// The curtain went back up, the singletons stand and the first start was recorded.
		Assert.Null (Go ("GameManager/CanvasChangeScreen/ChangeScreenPrefab"));
		foreach (string name in new[] { "AudioManager", "AtlasUIPrefab", "MatchAtlas", "AndroidPackage" })
			Assert.NotNull (Go ("GameSingleton/" + name));
		Assert.Same (MatchAtlasScr.instance.manageSpriteUI, Go ("GameSingleton/AtlasUIPrefab").GetComponent<ManageSpriteUI> ());
		// Takes the last logged event that starts with "first" and checks that it records the
		// first start.
		Assert.Contains ("first_start", FirebaseAnalytics.events.Last (e => e.StartsWith ("first")));
		// The first start clears the new-user flag.
		Assert.False (UserData.isNewUser);
	}
}
