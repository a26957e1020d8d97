/*
 * Plays real levels through the player's own commands and checks what the board, the HUD, the
 * popups, the sounds, the saved progress and the logged events show afterwards. Play boots a
 * session, seeds the saved progress, walks through the Map and the goal popups, and lands on a
 * level's board. GroupAt, Find and TapGroup read the live board through MatchScr.instance and the
 * game's own pop rule, so each tap is chosen from the current board. The tests run one after
 * another on one shared world, so each of them starts a new Session.
 */
using System.Collections.Generic;
using System.Linq;
using ChartboostSDK;
using Facebook.Unity;
using Firebase.Analytics;
using ixroRex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Session;

public class MatchTests
{
	/// <summary>
	/// Scene path prefix under which every popup clone (goal, win, lose, settings, message box) is
	/// created.
	/// </summary>
	const string Popups = "GameManager/CanvasPopup/";

	/// <summary>From a fresh start through the map and the goal popup into a level's board.</summary>
	static Session Play (int level, int hearts = 8, Session session = null)
	{
		// A caller may pass a session it has already set up, as the no-group test does after
		// registering its own level file.
		session = session ?? new Session ();
		// Both values are saved before the wait, so the Map built during those six seconds opens
		// with this level as the last unlocked node and with this many hearts.
		PlayerPrefs.SetInt ("___lastUnlockMapNode", level);
		PlayerPrefs.SetInt ("___currentHeart__", hearts);
		session.Do ("wait 6");
		// Levels above 10 sit on the Map's second page, so the page is turned first.
		if (level > 10)
			session.Do ("click Canvas/NextButton", "wait 1");
		string page = level > 10 ? "Canvas/Page2/" : "Canvas/Page1/";
		// The Map has ten buttons per page, named by (level - 1) % 10 + 1. For example, level 13
		// becomes Page2/Level3 and level 10 becomes Page1/Level10. The goal popup is passed twice:
		// once on the Map and once inside the match.
		session.Do ("click " + page + "Level" + ((level - 1) % 10 + 1), "wait 1", "click " + Popups + "MapNodeTarget(Clone)/PlayButton", "wait 4",
			"click " + Popups + "LevelTargetInGame(Clone)/PlayButton", "wait 4");
		return session;
	}

	static MatchScr Match {
		get { return MatchScr.instance; }
	}

	/// <summary>The group the game would pop at the cell: its own rule, read off the board.</summary>
	static List<Cell> GroupAt (Cell cell)
	{
		var group = new List<Cell> ();
		// Skill tiles, Null cells and cells that can't pop give an empty group without asking the
		// rule. Otherwise ProcessGameRule grows the group from the cell through its ref list.
		if (cell.CanPop () && !cell.emotionScr.IsSkillTile () && cell.emotionScr.emotionType != EnumManager.EmotionType.Null)
			Match.ProcessGameRule (new List<Cell> { cell }, ref group);
		return group;
	}

	static Cell Find (System.Func<Cell, bool> wanted)
	{
		// Scans the board row by row and returns null when no cell matches.
		return Match.lstEmotion.SelectMany (row => row).FirstOrDefault (wanted);
	}

	static string PathOf (Cell cell)
	{
		// Builds the scene name of the cell's object from its row and column. This is the target
		// that "tap" commands use.
		return "EmotionContainer/EM_r" + cell.row + "_c" + cell.col;
	}

	/// <summary>Taps the first group that suits, or any group; false when the board has none.</summary>
	static bool TapGroup (Session session, System.Func<Cell, List<Cell>, bool> wanted, float wait = 3f)
	{
		// Only groups of two or more count as tappable. If no group meets the wish, any such group
		// is used. GroupAt runs twice for each cell, once for the size test and once for the wish.
		Cell cell = Find (c => GroupAt (c).Count >= 2 && wanted (c, GroupAt (c))) ?? Find (c => GroupAt (c).Count >= 2);
		if (cell == null)
			return false;
		session.Do ("tap " + PathOf (cell), "wait " + wait);
		return true;
	}

	/// <summary>
	/// Normal status means the level is still running. The loops in the tests stop as soon as a win
	/// or a loss changes it.
	/// </summary>
	static bool Playing {
		get { return Match.gameStatus == EnumManager.GameStatus.Normal; }
	}

	static void WinLevelOne (Session session)
	{
		// Makes at most 25 taps, preferring tile_1_1 groups. It stops early once the level is no
		// longer running, for example when the win popup appears.
		for (int i = 0; i < 25 && Playing; i++)
			TapGroup (session, (c, g) => c.emotionScr.emotionType == EnumManager.EmotionType.tile_1_1, 3f);
	}

	[Fact]
	public void PlayBuildsTheBoardFromTheLevelFile ()
	{
		Session session = Play (3);
		Assert.Equal ("Match", SceneManager.GetActiveScene ().name);
		Assert.Equal ("Level 3", Text ("HUD/LevelText"));
		Assert.Equal ("0", Text ("HUD/ScoreText"));
		Assert.Equal ("28", Text ("HUD/RemainingPopText"));
		Assert.Equal ("12", Text ("HUD/Goal1/RemainText"));
		Assert.Equal ("bee_tile_1_3", Go ("HUD/Goal2/Bee").GetComponent<Image> ().sprite.name);
		Assert.Null (Go ("HUD/Goal3"));
		// Fixed obstacles where the file puts them, row 0 at the bottom, tiles of the level's types elsewhere.
		Assert.Equal ("Obstacle_1", Go ("EmotionContainer/EM_r4_c3").GetComponent<SpriteRenderer> ().sprite.name);
		// A larger world y for row 1 than for row 0 shows that row 0 is drawn at the bottom.
		Assert.True (Go ("EmotionContainer/EM_r0_c0").transform.position.y < Go ("EmotionContainer/EM_r1_c0").transform.position.y);
		var types = new[] { "tile_1_1", "tile_1_2", "tile_1_3", "tile_1_4", "Obstacle_1" };
		Assert.All (Match.lstEmotion.SelectMany (r => r), c => Assert.Contains (c.emotionScr.sr.sprite.name, types));
		Assert.Equal (EnumManager.GameStatus.Normal, Match.gameStatus);
		// Once the board has settled, each tile stands at its recorded default position.
		Assert.Equal (Match.lstEmotion [0] [0].emotionScr.defaultPosition, Go ("EmotionContainer/EM_r0_c0").transform.position);
	}

	[Fact]
	public void WinningSavesStarsUnlocksTheNextLevelAndComesBackOnTheNextStart ()
	{
		Session session = Play (1);
		WinLevelOne (session);
		string popup = Popups + "WinLevel(Clone)/";
		Assert.Equal ("Level 1", Text (popup + "LevelText"));
		int score = int.Parse (Text (popup + "LevelScoreText"));
		Assert.True (score > 0);
		Assert.Equal (score.ToString (), Text (popup + "TotalScoreText"));
		Assert.NotNull (Go (popup + "Stars/Star3"));
		// Adding zero is used to read back the player's total. It must equal the one level score
		// just won.
		Assert.Equal (score, LeaderboardServer.AddScore (UserData.userUniqueIdentifier, 0));
		Assert.False (Chartboost.bannerVisible);
		Assert.Contains ("win_level level=1", FirebaseAnalytics.events);
		session.Do ("click " + popup + "ContinueButton", "wait 4");
		Assert.Equal ("Map", SceneManager.GetActiveScene ().name);

		// Boots again on the same data folder, so only what was saved survives into the new start.
		new Session (session.data).Do ("wait 6");
		// Reads the three star sprites of level 1 on the Map. All of them must be the pink, earned
		// star.
		Assert.Equal (new[] { "star_pink", "star_pink", "star_pink" }, Enumerable.Range (1, 3).Select (i => Go ("Canvas/Page1/Level1/Unlock/Background/Stars/Star" + i).GetComponent<Image> ().sprite.name).ToArray ());
		Assert.Equal ("2", Text ("Canvas/Page1/Level2/LastUnlock/Current/LevelNumberText"));
	}

	static string[] Sounding (params string[] clips)
	{
		// Gathers the clip names of every sound source that is playing, plus the music source, and
		// keeps only the asked-for names. Duplicates fall away in Intersect.
		return AudioManager.instance.lstSound.Concat (new[] { AudioManager.instance.ausMusic }).Where (a => a.isPlaying).Select (a => a.clip.name).Intersect (clips).ToArray ();
	}

	[Fact]
	public void APopScoresFlyingGoalTilesCountDownAndTheBoardRefills ()
	{
		Session session = Play (1);
		// A group under 5 leaves no skill, so all of it scores.
		Cell cell = Find (c => GroupAt (c).Count is >= 2 and < 5 && c.emotionScr.emotionType == EnumManager.EmotionType.tile_1_1);
		int n = GroupAt (cell).Count;
		session.Do ("tap " + PathOf (cell), "wait 0.1");
		// The score for a pop is 5·n². For example, a group of 3 scores 45 and shows the same
		// figure on the flying score.
		Assert.Equal ((5 * n * n).ToString (), Text ("HUD/ScoreText"));
		// Level 1 starts with 30 moves, so one pop leaves 29.
		Assert.Equal ("29", Text ("HUD/RemainingPopText"));
		Assert.Equal ((5 * n * n).ToString (), Text ("Upper3d/FlyingScore(Clone)/ScoreText"));
		Assert.Null (Go ("Upper3d/FlyingScore(Clone)/ComboRewardText"));
		Assert.NotEmpty (Sounding ("touch_bee"));
		Assert.NotEmpty (Sounding ("match_bee"));
		// The fly sound is expected a second after the tap, while the goal tiles travel to the
		// HUD.
		session.Do ("wait 1");
		Assert.NotEmpty (Sounding ("bee_fly"));
		session.Do ("wait 2");
		// The goal counter starts at 6 and never goes below zero. For example, popping 3 tiles
		// leaves 3, and popping 7 tiles leaves 0.
		Assert.Equal (System.Math.Max (0, 6 - n).ToString (), Text ("HUD/Goal1/RemainText"));
		// Once refilled, the board has no Null cells, unless the pop already ended the level.
		Assert.True (!Playing || Match.lstEmotion.SelectMany (r => r).All (c => c.emotionScr.emotionType != EnumManager.EmotionType.Null));
	}

	[Fact]
	public void ASingleTileDoesNotPop ()
	{
		Session session = Play (8);
		// A cell that can pop but whose group is empty stands alone among its neighbours.
		Cell single = Find (c => c.CanPop () && GroupAt (c).Count == 0);
		session.Do ("tap " + PathOf (single), "wait 1");
		Assert.Equal ("0", Text ("HUD/ScoreText"));
		// Level 8 starts with 25 moves, and a lone tap must not use one.
		Assert.Equal ("25", Text ("HUD/RemainingPopText"));
	}

	[Fact]
	public void NeighbouringObstaclesLoseALayerAndCellsUnderAFreezeStayEmpty ()
	{
		Session session = Play (5);
		// This cell is read as lstEmotion[5][1], and the scene object EM_r5_c1 is checked against
		// it.
		Cell frozen = Match.lstEmotion [5] [1];
		// The layer goes at the tap; after it the obstacle no longer freezes and may fall.
		for (int i = 0; i < 20 && frozen.emotionScr.emotionType == EnumManager.EmotionType.Obstacle_2; i++) {
			// The wish keeps groups with a tile whose row and column distance from (5, 1) adds up
			// to 1, so the group touches the obstacle's side. After a short 0.1-second wait the
			// loop checks whether the layer is gone, and waits out the fall only when it is not.
			TapGroup (session, (c, g) => g.Any (x => System.Math.Abs (x.row - 5) + System.Math.Abs (x.col - 1) == 1), 0.1f);
			if (frozen.emotionScr.emotionType == EnumManager.EmotionType.Obstacle_2)
				session.Do ("wait 3");
		}
		Assert.Equal (EnumManager.EmotionType.Obstacle_1, frozen.emotionScr.emotionType);
		Assert.Equal ("Obstacle_1", Go ("EmotionContainer/EM_r5_c1").GetComponent<SpriteRenderer> ().sprite.name);
		session.Do ("wait 3");

		// Obstacle_1 is no freeze: cells under it refill again. Under the other freeze obstacle a popped cell stays empty.
		Cell under = null;
		for (int i = 0; i < 20 && under == null && Playing; i++) {
			// Groups with a tile in column 6 below row 4 are preferred. Groups touching (5, 6) are
			// left out, so that obstacle keeps its layer while cells under it are popped.
			TapGroup (session, (c, g) => g.Any (x => x.col == 6 && x.row < 4) && !g.Any (x => System.Math.Abs (x.row - 5) + System.Math.Abs (x.col - 6) == 1));
			// The search stops at the first empty cell in column 6 below row 5.
			under = Find (c => c.col == 6 && c.row < 5 && c.emotionScr.emotionType == EnumManager.EmotionType.Null);
		}
		Assert.NotNull (under);
		session.Do ("wait 2");
		// After two more seconds the cell is still Null, so nothing fell into it.
		Assert.Equal (EnumManager.EmotionType.Null, under.emotionScr.emotionType);
	}

	[Fact]
	public void ABigGroupLeavesASkillWhichClearsItsAreaWhenTapped ()
	{
		Session session = Play (2);
		Cell skill = null;
		for (int i = 0; i < 30 && skill == null && Playing; i++) {
			// Groups of five or more are preferred, since only they leave a skill tile.
			TapGroup (session, (c, g) => g.Count >= 5);
			skill = Find (c => c.emotionScr.IsSkillTile ());
		}
		Assert.NotNull (skill);
		EnumManager.EmotionType type = skill.emotionScr.emotionType;
		Assert.Contains (type.ToString (), new[] { "Skill_Horizal", "Skill_Vertical", "Skill_Rectangle", "Skill_Same_1", "Skill_Same_2", "Skill_Same_3" });
		// The skill's sprite carries the same name as its enum value.
		Assert.Equal (type.ToString (), Go (PathOf (skill)).GetComponent<SpriteRenderer> ().sprite.name);
		int moves = int.Parse (Text ("HUD/RemainingPopText"));
		session.Do ("tap " + PathOf (skill), "wait 0.1");
		Assert.Equal ((moves - 1).ToString (), Text ("HUD/RemainingPopText"));
		// The least number of exploding cells expected: 8 for Skill_Horizal, 9 for Skill_Vertical,
		// and 2 for any other skill.
		int expected = type == EnumManager.EmotionType.Skill_Horizal ? 8 : type == EnumManager.EmotionType.Skill_Vertical ? 9 : 2;
		Assert.True (Match.lstExploringdEmotion.Count >= expected, "a skill clears its whole area");
		session.Do ("wait 4");
		Assert.False (skill.emotionScr.IsSkillTile ());
	}

	[Fact]
	public void PoppingTheSameTypeAgainShowsTheComboWithItsSound ()
	{
		Session session = Play (2);
		EnumManager.EmotionType last = EnumManager.EmotionType.Null;
		for (int i = 0; i < 20 && Go ("Upper3d/ComboText(Clone)") == null && Playing; i++) {
			// Prefers a group of the type popped last, because two pops of one type in a row make
			// a combo. The first pass has Null as the last type, so any group is taken.
			Cell cell = Find (c => GroupAt (c).Count >= 2 && c.emotionScr.emotionType == last) ?? Find (c => GroupAt (c).Count >= 2);
			last = cell.emotionScr.emotionType;
			session.Do ("tap " + PathOf (cell), "wait 0.1");
			// The longer wait is skipped once the combo text is up, so it is still there to be
			// read below.
			if (Go ("Upper3d/ComboText(Clone)") == null)
				session.Do ("wait 3");
		}
		Assert.Equal ("2", Text ("Upper3d/ComboText(Clone)/NumberText"));
		Assert.Equal ("x2", Text ("Upper3d/FlyingScore(Clone)/ComboRewardText"));
		Assert.NotEmpty (Sounding ("combo_1"));
	}

	[Fact]
	public void RunningOutOfMovesLosesAHeartAndColoursTheGoals ()
	{
		Session session = Play (2);
		// Leaves a single move, so the next pop ends the level.
		Match.gameData.currentLevelData.remainMoves = 1;
		// The tap avoids tile_1_1 and tile_1_2, so no goal is met and the level is lost.
		TapGroup (session, (c, g) => c.emotionScr.emotionType != EnumManager.EmotionType.tile_1_1 && c.emotionScr.emotionType != EnumManager.EmotionType.tile_1_2);
		string popup = Popups + "LoseLevel(Clone)/";
		Assert.Equal ("Level 2", Text (popup + "LevelText"));
		Assert.Equal ("0 Pop", Text (popup + "TargetNormal/PopText"));
		// Unmet goal counts are drawn with a full red channel.
		Assert.Equal (1f, Go (popup + "TargetNormal/Goal1/Count").GetComponent<Text> ().color.r);
		Assert.Contains ("lose_level level=2", FirebaseAnalytics.events);
		Assert.False (Chartboost.bannerVisible);
		session.Do ("click " + popup + "ContinueButton", "wait 4");
		// Losing takes one of the 8 hearts.
		Assert.Equal ("7", Text ("Canvas/HeartText"));
		// The refill timer is shown as mm:ss, with minutes between 00 and 39.
		Assert.Matches ("^[0-3][0-9]:[0-5][0-9]$", Text ("Canvas/CooldownText"));
	}

	[Fact]
	public void ABoardWithNoGroupLosesAtOnceUnlessASkillTileIsLeft ()
	{
		foreach (bool skill in new[] { false, true }) {
			var session = new Session ();
			// Level 3 as a checkerboard of two types, with or without a row skill in the middle.
			string tiles = string.Join ("_", Enumerable.Range (0, 72).Select (i => i / 8 + "-" + i % 8 + "-" + (skill && i == 36 ? 202 : (i / 8 + i % 8) % 2)));
			Engine.RegisterAsset ("Levels/LevelDefination/3", new TextAsset ("9_8_28\n0_1\n0-12_1-12\n" + tiles + "\n0"));
			Play (3, 8, session);
			// Without the skill tile the lose popup appears at once. With it the level keeps
			// running.
			Assert.Equal (!skill, Go (Popups + "LoseLevel(Clone)") != null);
			Assert.Equal (skill, Playing);
		}
	}

	[Fact]
	public void MeetingTheGoalOnTheLastMoveWins ()
	{
		Session session = Play (1);
		Cell cell = Find (c => GroupAt (c).Count is >= 2 and < 5 && c.emotionScr.emotionType == EnumManager.EmotionType.tile_1_1);
		// Sets the collected count so that this pop reaches exactly 6. For example, a group of 3
		// starts from 3 collected.
		Match.gameData.currentLevelData.requireTile [0].collectedTile = 6 - GroupAt (cell).Count;
		Match.gameData.currentLevelData.remainMoves = 1;
		session.Do ("tap " + PathOf (cell), "wait 3");
		Assert.NotNull (Go (Popups + "WinLevel(Clone)"));
		Assert.Null (Go (Popups + "LoseLevel(Clone)"));
		// A win on the last move shows no second star.
		Assert.Null (Go (Popups + "WinLevel(Clone)/Stars/Star2"));
	}

	[Fact]
	public void WarriorsHitThePulsingBossUntilItFalls ()
	{
		Session session = Play (10);
		Assert.Equal ("HP: 10", Text ("Boss/BossCanvas/BossHpText"));
		Assert.Null (Go ("HUD/Goal1"));
		Assert.False (Chartboost.bannerVisible);
		session.Do ("wait 0.5");
		// The boss scale already differs from 1 half a second in, which shows the pulse.
		Assert.NotEqual (1f, Go ("Boss/BossCharacter").transform.localScale.x);
		// A group under 5 leaves no skill in place of the tapped warrior, so every one of them flies.
		Cell warriors = Find (c => GroupAt (c).Count is >= 2 and < 5 && c.emotionScr.emotionType == EnumManager.EmotionType.Warrior_1);
		int n = GroupAt (warriors).Count;
		session.Do ("tap " + PathOf (warriors));
		bool hit = false, shaken = false;
		// Polls every 0.05 seconds for two seconds, because the hit sound and the shake last only
		// a moment.
		for (int i = 0; i < 40; i++) {
			session.Do ("wait 0.05");
			hit |= Sounding ("hit_boss").Any ();
			shaken |= Go ("Boss/BossCharacter").transform.localPosition.y != 4.5f;
		}
		Assert.True (hit && shaken);
		session.Do ("wait 1");
		// The boss starts with 10 HP and loses one for each warrior. For example, 3 warriors leave
		// "HP: 7".
		Assert.Equal ("HP: " + System.Math.Max (0, 10 - n), Text ("Boss/BossCanvas/BossHpText"));
		// After the shake the boss is back at its resting height of 4.5.
		Assert.Equal (4.5f, Go ("Boss/BossCharacter").transform.localPosition.y);
		for (int i = 0; i < 30 && Playing; i++)
			TapGroup (session, (c, g) => c.emotionScr.emotionType == EnumManager.EmotionType.Warrior_1);
		Assert.Equal ("HP: 0", Text ("Boss/BossCanvas/BossHpText"));
		Assert.NotNull (Go (Popups + "WinLevel(Clone)"));
	}

	[Fact]
	public void OtherTilesShrinkAwayOnABossLevel ()
	{
		Session session = Play (10);
		// Pops a non-warrior group and checks 1.1 seconds later that its tiles are still shrinking
		// and have not hurt the boss.
		TapGroup (session, (c, g) => c.emotionScr.emotionType != EnumManager.EmotionType.Warrior_1, 1.1f);
		GameObject shrinking = Go ("EmotionMoveToRequire(Clone)");
		Assert.True (shrinking.transform.localScale.x < 1f);
		Assert.Equal ("HP: 10", Text ("Boss/BossCanvas/BossHpText"));
	}

	[Fact]
	public void SharingTheWinAnswersSuccessOrTheError ()
	{
		Session session = Play (1);
		WinLevelOne (session);
		string popup = Popups + "WinLevel(Clone)/";
		session.Do ("click " + popup + "ShareLinkButton", "wait 1");
		Assert.Equal ("Share success", Text (Popups + "MessageBox(Clone)/MessageText"));
		session.Do ("click " + Popups + "MessageBox(Clone)/OkButton", "wait 1");
		// Makes the next share fail with this message.
		FB.nextError = "network down";
		session.Do ("click " + popup + "ShareScreenButton", "wait 1");
		Assert.Equal ("Error: network down", Text (Popups + "MessageBox(Clone)/MessageText"));
		// The win popup stays at full scale behind the message box.
		Assert.Equal (Vector3.one, Go (Popups + "WinLevel(Clone)").transform.localScale);
	}

	[Fact]
	public void MusicFollowsTheScenesAndTheSettingsButtonsKeepVolumesOff ()
	{
		var session = new Session ();
		session.Do ("wait 0.5");
		Assert.NotEmpty (Sounding ("music_splash"));
		string popup = Popups + "MapSettingPopup(Clone)/";
		// Waits for the Map, then turns off both music and sound in the Map settings.
		session.Do ("wait 6", "click Canvas/SettingButton", "wait 1", "click " + popup + "MusicButton", "click " + popup + "SoundButton");
		Assert.NotEmpty (Sounding ("music_map"));
		Assert.Equal ("music_off", Go (popup + "MusicButton").GetComponent<Image> ().sprite.name);
		Assert.Equal (0f, AudioManager.instance.ausMusic.volume);
		// Starts a level on the same data folder, so the saved volume settings must carry over
		// into the match.
		Play (1, 8, new Session (session.data)).Do ("click HUD/SettingButton", "wait 1");
		Assert.NotEmpty (Sounding ("music_game"));
		Assert.Equal (0f, AudioManager.instance.ausMusic.volume);
		Assert.Equal (0f, AudioManager.instance.soundVolume);
		Assert.Equal ("music_off", Go (Popups + "MatchSettingPopup1(Clone)/MusicButton").GetComponent<Image> ().sprite.name);
	}

	[Fact]
	public void BannerOnNormalLevelsInterstitialOnTheMapAndLevelStartsLogged ()
	{
		Play (1);
		Assert.True (Chartboost.bannerVisible);
		// The Map is expected to have shown an interstitial before the level opened.
		Assert.Contains ("interstitial Default", Chartboost.shown);
		Assert.Contains ("start_level level=1", FirebaseAnalytics.events);
	}

	[Fact]
	public void SettingsOpenInTheMatchFromTheButtonAndEscape ()
	{
		Session session = Play (1);
		// Escape opens the same settings popup as the HUD button.
		session.Do ("key Escape", "wait 1");
		Assert.NotNull (Go (Popups + "MatchSettingPopup1(Clone)"));
		session.Do ("click " + Popups + "MatchSettingPopup1(Clone)/CloseButton", "wait 1", "click HUD/SettingButton", "wait 1");
		Assert.NotNull (Go (Popups + "MatchSettingPopup1(Clone)"));
	}
}
