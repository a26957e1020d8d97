// The player's part of the editor: the prefabs, built in code and registered under the Resources paths
// that SplashScr and ResourceManager load.
using System;
using System.Collections.Generic;
using System.Linq;
using ixroRex;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static class Prefabs
{
	/// <summary>
	/// Every EmotionType value except Null and those whose integer value is 10000 or more, in the
	/// order Enum.GetValues returns them (ascending value). lstEmotion and lstBee in MatchAtlas are
	/// both projected from this one array, so index i of either list refers to the same type.
	/// </summary>
	static readonly EnumManager.EmotionType[] boardTypes = Enum.GetValues (typeof(EnumManager.EmotionType)).Cast<EnumManager.EmotionType> ()
		.Where (t => t != EnumManager.EmotionType.Null && (int)t < 10000).ToArray ();

	/// <summary>
	/// Each Prefab call builds its object through Engine.BuildAsset and registers it under the
	/// given path. Player.Boot runs this before Scenes.Register and the first LoadScene, so
	/// Scenes.Page can already Resources.Load "Map/MapNodeButton".
	/// </summary>
	public static void Register ()
	{
		Singletons ();
		Popups ();
		Match ();
		Prefab ("Map/MapNodeButton", MapNode);
	}

	static void Singletons ()
	{
		// The hide positions sit one 720-unit screen width to each side, and the show positions at
		// ±180 bring both halves in toward the middle. These fixed values match the 720×1280
		// screen that Player.Boot sets.
		Prefab ("ChangeScreenPrefab", () => {
			GameObject root = Ui ("ChangeScreenPrefab", null, 0f, 0f, 720f, 1280f);
			ChangeScreenScr scr = Add<ChangeScreenScr> (root);
			scr.goLeft = Img ("Left", root.transform, "curtain_left").gameObject;
			scr.goRight = Img ("Right", root.transform, "curtain_right").gameObject;
			scr.goLeftHidePos = new Vector3 (-720f, 0f, 0f);
			scr.goLeftShowPos = new Vector3 (-180f, 0f, 0f);
			scr.goRightHidePos = new Vector3 (720f, 0f, 0f);
			scr.goRightShowPos = new Vector3 (180f, 0f, 0f);
			scr.txtLoading = Label ("LoadingText", root.transform);
			scr.goBallon = Img ("Ballon", root.transform, "ballon", 0f, 100f).gameObject;
			return root;
		});
		// Music gets one looping source and effects get four sources, "Sound1" to "Sound4". The
		// clips are silent mono at 44100 samples a second, so the 60-second music clips hold
		// 2,646,000 samples each.
		Prefab ("AudioManager", () => {
			GameObject root = Go ("AudioManager", null);
			AudioManager am = Add<AudioManager> (root);
			am.ausMusic = Add<AudioSource> (Go ("Music", root.transform));
			am.ausMusic.loop = true;
			// ToList runs the Select once, so exactly four AudioSources are created; a deferred
			// query would add new ones each time the list was enumerated.
			am.lstSound = Enumerable.Range (1, 4).Select (i => Add<AudioSource> (Go ("Sound" + i, root.transform))).ToList ();
			am.aucMap = Sound ("music_map", 60f);
			am.aucGame = Sound ("music_game", 60f);
			am.aucSplash = Sound ("music_splash", 60f);
			am.aucBeeFlyToDest = Sound ("bee_fly", 0.5f);
			am.aucHitBoss = Sound ("hit_boss", 0.5f);
			am.aucButton = Sound ("button", 0.3f);
			am.aucButtonLight = Sound ("button_light", 0.3f);
			am.aucBubbleButton = Sound ("bubble_button", 0.3f);
			am.aucClose = Sound ("close", 0.3f);
			am.aucGameTouchBee = Sound ("touch_bee", 0.3f);
			am.aucGameMatchBee = Sound ("match_bee", 0.5f);
			// Range(1, 8) gives combo_1 to combo_8, so array index 0 holds combo_1.
			am.aucCombo = Enumerable.Range (1, 8).Select (i => Sound ("combo_" + i, 1f)).ToArray ();
			return root;
		});
		Prefab ("AtlasUIPrefab", () => {
			GameObject root = Go ("AtlasUIPrefab", null);
			// Art caches by name, so these are the same sprite objects that every other builder
			// gets for the same names. For example, "button" is the sprite on every Btn.
			Add<ManageSpriteUI> (root).listUI = new[] { "button", "heart_full", "heart_empty", "star", "arrow", "popup_bg" }.Select (n => Art (n)).ToList ();
			return root;
		});
		Prefab ("MatchAtlas", () => {
			GameObject root = Go ("MatchAtlas", null);
			MatchAtlasScr atlas = Add<MatchAtlasScr> (root);
			atlas.lstEmotion = boardTypes.Select (t => Art (t.ToString ())).ToList ();
			atlas.lstBee = boardTypes.Select (t => Art ("bee_" + t)).ToList ();
			atlas.warrior_1 = Art (EnumManager.EmotionType.Warrior_1.ToString ());
			atlas.xPinkStar = Art ("star_pink");
			atlas.xGreyStar = Art ("star_grey");
			atlas.tile_bg_1 = Art ("tile_bg_1");
			atlas.tile_bg_2 = Art ("tile_bg_2");
			return root;
		});
		Prefab ("AndroidPackage", () => {
			GameObject root = Go ("AndroidPackage", null);
			Add<AndroidPackage> (root);
			return root;
		});
	}

	/// <summary>
	/// Each popup is a 600×800 root with no parent, a popup_bg image and the script T. The out
	/// parameter hands the script back so the caller can fill its fields and wire buttons to it.
	/// </summary>
	static GameObject Popup<T> (string name, out T scr) where T : PopupScr
	{
		GameObject root = Ui (name, null, 0f, 0f, 600f, 800f);
		Add<Image> (root).sprite = Art ("popup_bg");
		scr = Add<T> (root);
		return root;
	}

	static void Close (GameObject root, PopupScr scr)
	{
		// In a 600×800 popup the half extents are 300×400, so (260, 360) puts the "X" button near
		// the top-right corner. It calls the popup script's Close.
		Btn ("CloseButton", root.transform, scr, "Close", "X", 260f, 360f);
	}

	/// <summary>An on/off button: its image swaps between NAME_on and NAME_off.</summary>
	static SpriteSwapper Toggle (string name, Transform parent, PopupScr scr, string method, string sprite, float y)
	{
		// The empty label still creates an empty "Text" child. The image starts on the NAME_on
		// sprite, and the SpriteSwapper keeps both the on and off sprites.
		Button button = Btn (name, parent, scr, method, "", 0f, y);
		button.GetComponent<Image> ().sprite = Art (sprite + "_on");
		SpriteSwapper swapper = Add<SpriteSwapper> (button.gameObject);
		swapper.enabledSprite = Art (sprite + "_on");
		swapper.disabledSprite = Art (sprite + "_off");
		return swapper;
	}

	/// <summary>The goal panel: moves and goal slots.</summary>
	static GameObject NormalTarget (Transform root, out Text pop, out List<Image> bees, out List<Text> counts)
	{
		// Goals fills bees and counts in slot order, Goal1 to Goal4, at x = i*120-300, which gives
		// -180, -60, 60 and 180.
		GameObject panel = Ui ("TargetNormal", root);
		pop = Label ("PopText", panel.transform);
		bees = new List<Image> ();
		counts = new List<Text> ();
		Goals (panel.transform, bees, counts);
		return panel;
	}

	static GameObject BossTarget (Transform root, out Text pop, out Text hp)
	{
		GameObject panel = Ui ("TargetBoss", root);
		pop = Label ("PopText", panel.transform);
		hp = Label ("BossHpText", panel.transform, "", 0f, -60f);
		return panel;
	}

	static void Popups ()
	{
		Prefab ("Popups/MessageBox", () => {
			// The OK button is not stored. The Cancel button is stored as a GameObject so the
			// script can reach it.
			GameObject root = Popup ("MessageBox", out MessageBoxPopupScr scr);
			scr.txtMessage = Label ("MessageText", root.transform);
			Btn ("OkButton", root.transform, scr, "OnOkClick", "OK", -120f, -200f);
			scr.goCancelButton = Btn ("CancelButton", root.transform, scr, "OnCloseClick", "Cancel", 120f, -200f).gameObject;
			return root;
		});
		Prefab ("Popups/MapNodeTarget", () => {
			GameObject root = Popup ("MapNodeTarget", out MapNodeTargetScr scr);
			// Both colours keep alpha 1, so Show never prints these stars as (dim), only with a
			// color when grey.
			scr.enabledColor = new Color (1f, 1f, 1f, 1f);
			scr.disabledColor = new Color (0.3f, 0.3f, 0.3f, 1f);
			Stars (root.transform, out scr.leftStarImage, out scr.middleStarImage, out scr.rightStarImage);
			scr.txtLevel = Label ("LevelText", root.transform, "", 0f, 300f);
			// Every instance carries both the normal and the boss goal panels.
			scr.goTargetNormalLevel = NormalTarget (root.transform, out scr.txtTotalPopNormalLevel, out scr.lstBeeTargetImage, out scr.lstBeeTargetText);
			scr.goTargetBossLevel = BossTarget (root.transform, out scr.txtTotalPopBossLevel, out scr.txtBossHp);
			Btn ("PlayButton", root.transform, scr, "OnPlayClick", "Play", 0f, -300f);
			Close (root, scr);
			return root;
		});
		Prefab ("Popups/MapLevelClosed", () => {
			GameObject root = Popup ("MapLevelClosed", out MapNodeLevelClosedScr scr);
			Label ("MessageText", root.transform, "This level is locked. Win the levels before it first.");
			Close (root, scr);
			return root;
		});
		Prefab ("Popups/LivesPopup", () => {
			GameObject root = Popup ("LivesPopup", out LivesPopupScr scr);
			// The invite button is wired to this FacebookScr on the same root, not to the lives
			// script.
			FacebookScr fb = Add<FacebookScr> (root);
			scr.txtHeart = Label ("HeartText", root.transform, "", 0f, 200f);
			scr.txtCooldown = Label ("CooldownText", root.transform, "", 0f, 140f);
			// An AnimatedButton gets its own Image as buttonImage. Its "Text" child, made by Btn,
			// becomes txtCooldownViewVideo, so the button's label and the cooldown share one Text.
			scr.btnWatchVideo = Btn<AnimatedButton> ("WatchVideoButton", root.transform, scr, "OnWatchClick", "Get lives", 0f, 0f);
			scr.btnWatchVideo.buttonImage = scr.btnWatchVideo.GetComponent<Image> ();
			scr.txtCooldownViewVideo = scr.btnWatchVideo.transform.Find ("Text").GetComponent<Text> ();
			Btn ("InviteButton", root.transform, fb, "OnInviteFriendClick", "Invite friends", 0f, -120f);
			Close (root, scr);
			return root;
		});
		Prefab ("Popups/LevelTargetInGame", () => {
			GameObject root = Popup ("LevelTargetInGame", out LevelTargetInGameScr scr);
			scr.txtLevel = Label ("LevelText", root.transform, "", 0f, 300f);
			scr.goTargetNormalLevel = NormalTarget (root.transform, out scr.txtTotalPopNormalLevel, out scr.lstBeeTargetImage, out scr.lstBeeTargetText);
			scr.goTargetBossLevel = BossTarget (root.transform, out scr.txtTotalPopBossLevel, out scr.txtBossHp);
			Btn ("PlayButton", root.transform, scr, "OnPlayClick", "Play", 0f, -300f);
			return root;
		});
		Prefab ("Popups/WinLevel", () => {
			GameObject root = Popup ("WinLevel", out WinLevelScr scr);
			// Both share buttons call into this FacebookScr; Continue calls the popup script.
			FacebookScr fb = Add<FacebookScr> (root);
			scr.enabledColor = new Color (1f, 1f, 1f, 1f);
			scr.disabledColor = new Color (0.3f, 0.3f, 0.3f, 1f);
			Stars (root.transform, out scr.leftStarImage, out scr.middleStarImage, out scr.rightStarImage);
			scr.txtLevel = Label ("LevelText", root.transform, "", 0f, 300f);
			scr.txtLevelScore = Label ("LevelScoreText", root.transform, "", 0f, 100f);
			scr.txtTotalScore = Label ("TotalScoreText", root.transform, "", 0f, 40f);
			Btn ("ContinueButton", root.transform, scr, "OnContinueClick", "Continue", 0f, -300f);
			Btn ("ShareLinkButton", root.transform, fb, "ShareLevelCompleted", "Share", -150f, -180f);
			Btn ("ShareScreenButton", root.transform, fb, "ShareScreenShoot", "Share screenshot", 150f, -180f);
			return root;
		});
		Prefab ("Popups/LoseLevel", () => {
			GameObject root = Popup ("LoseLevel", out LoseLevelScr scr);
			// The colours are full green and full red, both at alpha 1.
			scr.colorTargetReach = new Color (0f, 1f, 0f, 1f);
			scr.colorTargetUnReach = new Color (1f, 0f, 0f, 1f);
			scr.txtLevel = Label ("LevelText", root.transform, "", 0f, 300f);
			scr.goTargetNormalLevel = NormalTarget (root.transform, out scr.txtTotalPopNormalLevel, out scr.lstBeeTargetImage, out scr.lstBeeTargetText);
			// The boss panel here is only a plain label; no script field points inside it.
			scr.goTargetBossLevel = Ui ("TargetBoss", root.transform);
			Label ("BossText", scr.goTargetBossLevel.transform, "The insect boss survived");
			Btn ("ContinueButton", root.transform, scr, "OnContinueClick", "Continue", 0f, -300f);
			return root;
		});
		Prefab ("Popups/RankingPopup2", () => {
			GameObject root = Popup ("RankingPopup2", out RankingPopup2 scr);
			// Content starts 0 high inside a 560×500 Scroll. The grid puts one 560×50 cell per row
			// with 4 units of spacing, so each row takes 54 units.
			GameObject content = Ui ("Content", Ui ("Scroll", root.transform, 0f, 0f, 560f, 500f).transform, 0f, 0f, 560f, 0f);
			GridLayoutGroup grid = Add<GridLayoutGroup> (content);
			grid.constraintCount = 1;
			grid.cellSize = new Vector2 (560f, 50f);
			grid.spacing = new Vector2 (0f, 4f);
			scr.rtLeaderboardContent = (RectTransform)content.transform;
			// The row template stays inactive inside the popup, so Show skips it and
			// GameObject.Find cannot reach it. Its RankingItemTemplate is what the script receives
			// as the row prefab.
			GameObject row = Ui ("RowTemplate", root.transform, 0f, 0f, 560f, 50f);
			row.SetActive (false);
			RankingItemTemplate item = Add<RankingItemTemplate> (row);
			item.txtRank = Label ("RankText", row.transform, "", -220f);
			item.txtNick = Label ("NickText", row.transform);
			item.txtScore = Label ("ScoreText", row.transform, "", 220f);
			scr.rankingItemTemplatePrefab = item;
			scr.lblMessage = Label ("MessageText", root.transform, "", 0f, 300f);
			scr.goJoinLeaderboard = Ui ("JoinPanel", root.transform, 0f, -320f);
			scr.txtNick = Add<InputField> (Ui ("NickInput", scr.goJoinLeaderboard.transform, -100f));
			Btn ("SubmitButton", scr.goJoinLeaderboard.transform, scr, "OnSubmitNick", "Join", 150f);
			Close (root, scr);
			return root;
		});
		// Each foreach iteration has its own name variable, so each lambda builds its prefab with
		// its own name even though it runs later.
		foreach (string name in new[] { "MapSettingPopup", "MatchSettingPopup1" }) {
			Prefab ("Popups/" + name, () => {
				GameObject root = Popup (name, out SettingPopupScr scr);
				Label ("TitleText", root.transform, "Settings", 0f, 300f);
				scr.musicSwapper = Toggle ("MusicButton", root.transform, scr, "OnMusicClick", "music", 100f);
				scr.soundSwapper = Toggle ("SoundButton", root.transform, scr, "OnSoundClick", "sound", -100f);
				Close (root, scr);
				return root;
			});
		}
		Prefab ("Popups/RateBox", () => {
			GameObject root = Popup ("RateBox", out RateBoxScr scr);
			Label ("MessageText", root.transform, "Do you like the game? Rate it!");
			Btn ("RateButton", root.transform, scr, "OnConfirmRateClick", "Rate", 0f, -200f);
			Close (root, scr);
			return root;
		});
	}

	/// <summary>A map level node with its six variants and the children MapLevelScr looks up.</summary>
	public static GameObject MapNode ()
	{
		// The root carries MapLevelScr, the "node" image and a Button whose click calls OnClickMe.
		GameObject root = Ui ("MapNodeButton", null, 0f, 0f, 120f, 120f);
		MapLevelScr scr = Add<MapLevelScr> (root);
		Add<Image> (root).sprite = Art ("node");
		Add<Button> (root).onClick.AddPersistentListener (scr, "OnClickMe");
		// Each variant is a child named after itself, holding a "Background" image whose sprite is
		// the lowercased name ("UnlockBoss" gives "unlockboss"). LevelNumberText and the star row
		// go under Background when asked. The three star images are not kept.
		Func<string, bool, bool, GameObject> variant = (name, number, stars) => {
			GameObject v = Ui (name, root.transform);
			Img ("Background", v.transform, name.ToLower ());
			if (number)
				Label ("LevelNumberText", v.transform.Find ("Background"));
			if (stars)
				Stars (v.transform.Find ("Background"), out Image a, out Image b, out Image c);
			return v;
		};
		// Only Unlock gets a level number, and only Unlock and UnlockBoss get stars.
		scr.goUnlock = variant ("Unlock", true, true);
		scr.goUnlockBoss = variant ("UnlockBoss", false, true);
		scr.goLock = variant ("Lock", false, false);
		scr.goLockBoss = variant ("LockBoss", false, false);
		scr.goLastUnlock = variant ("LastUnlock", false, false);
		// LastUnlock's number sits at "Current/LevelNumberText", not under "Background" as in
		// Unlock.
		Label ("LevelNumberText", Ui ("Current", scr.goLastUnlock.transform).transform);
		scr.goLastUnlockBoss = variant ("LastUnlockBoss", false, false);
		return root;
	}

	static void Match ()
	{
		// The tile is tagged "Emotion" and has a 0.8×0.8 collider, matching an 80-pixel sprite at
		// 100 pixels per unit.
		Prefab ("Match/Emotion", () => {
			SpriteRenderer sr = Renderer ("Emotion", null, "tile_1_1");
			sr.gameObject.tag = "Emotion";
			EmotionScr scr = Add<EmotionScr> (sr.gameObject);
			scr.animExploreBeeBubble = Add<Animator> (Go ("BeeBubble", sr.transform));
			Add<BoxCollider> (sr.gameObject).size = new Vector3 (0.8f, 0.8f, 0.2f);
			return sr.gameObject;
		});
		// At z = 1 the cell background lies behind tiles at z = 0 for the camera at z = -10.
		Prefab ("Match/CellBg", () => Renderer ("CellBg", null, "tile_bg_1", 0f, 0f, 1f).gameObject);
		Prefab ("Match/EmotionExploring", () => Renderer ("EmotionExploring", null, "tile_1_1").gameObject);
		Prefab ("Match/EffExploreAllEmotion", () => Renderer ("EffExploreAllEmotion", null, "explode_all").gameObject);
		// Each iteration gets its own colour variable. The balls sit at z = -0.5, in front of the
		// tiles.
		foreach (string colour in new[] { "pink", "yellow", "green", "red" })
			Prefab ("Match/Fx_Ball_" + colour, () => Renderer ("Fx_Ball_" + colour, null, "fx_ball_" + colour, 0f, 0f, -0.5f).gameObject);
		Prefab ("Match/FlyingScore", () => {
			GameObject root = Ui ("FlyingScore", null);
			TxtFlyingScoreScr scr = Add<TxtFlyingScoreScr> (root);
			scr.txtScore = Label ("ScoreText", root.transform);
			scr.txtComboReward = Label ("ComboRewardText", root.transform, "", 0f, 40f);
			return root;
		});
		Prefab ("Match/ComboText", () => {
			GameObject root = Ui ("ComboText", null);
			Label ("Title", root.transform, "Combo");
			Add<ComboTextScr> (root).numberText = Label ("NumberText", root.transform, "", 0f, -40f);
			return root;
		});
		Prefab ("Match/EmotionMoveToRequire", () => {
			// At z = -1 this bee sits in front of the board. The script's sr points back at its
			// own renderer.
			SpriteRenderer sr = Renderer ("EmotionMoveToRequire", null, "bee", 0f, 0f, -1f);
			EmotionMoveToRequireScr scr = Add<EmotionMoveToRequireScr> (sr.gameObject);
			scr.sr = sr;
			scr.defaultScale = new Vector3 (1f, 1f, 1f);
			return sr.gameObject;
		});
	}
}
