// The player's part of the editor: the scenes Splash, Map and Match, built in code with the objects,
// children and field values the scripts use, and button clicks wired to their handlers.
using System.Collections.Generic;
using System.Linq;
using ixroRex;
using ixroRex.Map;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static class Scenes
{
	/// <summary>
	/// These are the names Engine.LoadScene takes; Player.Boot starts with "Splash", and SplashScr
	/// is given "Map" as the next scene.
	/// </summary>
	public static void Register ()
	{
		Engine.RegisterScene ("Splash", Splash);
		Engine.RegisterScene ("Map", Map);
		Engine.RegisterScene ("Match", Match);
	}

	/// <summary>
	/// The camera is built first in each scene. The popup and change-screen canvases are children
	/// of GameManager, so they go wherever that object goes. The singleton prefab names match the
	/// paths registered in Prefabs.Singletons.
	/// </summary>
	static void Splash ()
	{
		Camera ();
		GameObject goManager = Go ("GameManager", null);
		Add<DontDestroyOnLoadScr> (goManager);
		GameManager manager = Add<GameManager> (goManager);
		manager.canvasCanvasPopup = Canvas ("CanvasPopup", goManager.transform).transform;
		manager.canvasChangeScreen = Canvas ("CanvasChangeScreen", goManager.transform).transform;
		GameObject singleton = Go ("GameSingleton", null);
		Add<DontDestroyOnLoadScr> (singleton);
		GameObject canvas = Canvas ("Canvas");
		Img ("Logo", canvas.transform, "logo", 0f, 200f);
		SplashScr splash = Add<SplashScr> (Go ("Splash", null));
		splash.lblLoading = Label ("LoadingText", canvas.transform, "Loading ...", 0f, -300f);
		splash.nextSceneName = "Map";
		splash.lstSingletonPrefabName = new List<string> { "ChangeScreenPrefab", "AudioManager", "AtlasUIPrefab", "MatchAtlas", "AndroidPackage" };
		splash.goGameSingleton = singleton;
	}

	/// <summary>
	/// The page instantiates the registered map node prefab once per level of an island and names
	/// the copies Level1 upward.
	/// </summary>
	static MapLevelPageScr Page (string name, Transform parent, float x)
	{
		GameObject go = Ui (name, parent, x, 0f, 720f, 1000f);
		MapLevelPageScr page = Add<MapLevelPageScr> (go);
		page.rt = (RectTransform)go.transform;
		var prefab = (GameObject)Resources.Load ("Map/MapNodeButton");
		// ToList instantiates the nodes once; lstLevel keeps them in level order.
		page.lstLevel = Enumerable.Range (1, GameData.levelPerIsland).Select (i => {
			var node = (GameObject)Object.Instantiate (prefab);
			node.name = "Level" + i;
			node.transform.SetParent (go.transform, false);
			// Odd levels sit at x = -150 and even ones at +150, while y rises by 90 per level:
			// level 1 is at -410, and level 10 would be at 400.
			node.transform.localPosition = new Vector3 ((i % 2 == 0 ? 150f : -150f), i * 90f - 500f, 0f);
			return node.GetComponent<MapLevelScr> ();
		}).ToList ();
		return page;
	}

	static void Map ()
	{
		Camera ();
		GameObject canvas = Canvas ("Canvas");
		Transform c = canvas.transform;
		MapLevelPageScr page1 = Page ("Page1", c, 0f);
		// Page2 sits one 720-unit screen width to the right of Page1.
		MapLevelPageScr page2 = Page ("Page2", c, 720f);
		MapManagerScr map = Add<MapManagerScr> (Go ("MapManager", null));
		map.mapLevelPage1 = page1;
		map.mapLevelPage2 = page2;
		map.txtIslandNumber = Label ("IslandNumberText", c, "", 0f, 580f);
		map.btnPreviousPage = Btn<AnimatedButton> ("PreviousButton", c, map, "OnPreviousPageClick", "<", -300f, 0f);
		map.btnNextPage = Btn<AnimatedButton> ("NextButton", c, map, "OnNextPageClick", ">", 300f, 0f);
		// Both arrows get their own Image as buttonImage and an extra "Arrow" image child.
		foreach (AnimatedButton arrow in new[] { map.btnPreviousPage, map.btnNextPage }) {
			arrow.buttonImage = arrow.GetComponent<Image> ();
			Img ("Arrow", arrow.transform, "arrow");
		}
		Img ("Heart", c, "heart_full", -300f, 580f);
		// The heart count is drawn at the same spot as the heart image.
		map.txtHeart = Label ("HeartText", c, "", -300f, 580f);
		map.txtCooldown = Label ("CooldownText", c, "", -300f, 530f);
		Btn ("LivesButton", c, map, "ShowLiveBox", "+", -220f, 580f);
		map.txtNick = Label ("NickText", c, "", 200f, 580f);
		map.inputEnterNick = Add<InputField> (Ui ("NickInput", c, 150f, 580f, 200f, 40f));
		map.btnSubmitNick = Btn<AnimatedButton> ("NickButton", c, map, "OnSubmitNick", "OK", 300f, 580f);
		map.btnSubmitNick.buttonImage = map.btnSubmitNick.GetComponent<Image> ();
		Btn ("RankingButton", c, map, "OnRankingClick", "Ranking", -240f, -580f);
		Btn ("RateButton", c, map, "OnRateClick", "Rate", 0f, -580f);
		Btn ("SettingButton", c, map, "OnSettingClick", "Settings", 240f, -580f);
		map.goytAds = Img ("YTAds", c, "ads").gameObject;
	}

	static void Match ()
	{
		// The Upper3d canvas at z = -2 lies in front of the board objects at z = 0.
		Camera ();
		MatchScr match = Add<MatchScr> (Go ("Match", null));
		match.cvUpper3d = Add<Canvas> (Go ("Upper3d", null, 0f, 0f, -2f));
		match.goEmotionContainer = Go ("EmotionContainer", null);
		match.goMainContainer = Go ("MainContainer", null);
		match.goChar1 = Renderer ("Char1", match.goMainContainer.transform, "character", -2.5f, 4f).gameObject;

		GameObject goBoss = Go ("Boss", null);
		BossManager boss = Add<BossManager> (goBoss);
		boss.goBossBg = Renderer ("BossBg", goBoss.transform, "boss_bg", 0f, 4.5f, 0.5f).gameObject;
		boss.goBossCharacter = Renderer ("BossCharacter", goBoss.transform, "boss", 0f, 4.5f).gameObject;
		boss.bossShake = Add<ShakeScr> (boss.goBossCharacter);
		// The boss HP text lives on its own canvas under Boss, so it belongs to the Boss object.
		boss.txtBossHp = Label ("BossHpText", Canvas ("BossCanvas", goBoss.transform).transform, "", 0f, 560f);
		match.bossManager = boss;

		GameObject hud = Canvas ("HUD");
		MatchInfoUIScr info = Add<MatchInfoUIScr> (hud);
		info.txtLevel = Label ("LevelText", hud.transform, "", -250f, 600f);
		info.scoreText = Label ("ScoreText", hud.transform, "", 250f, 600f);
		match.txtRemainingPop = Label ("RemainingPopText", hud.transform, "", 0f, 600f);
		// Four RequireEmotionScr slots sit at x = -180, -60, 60 and 180 along y = 520.
		info.lstRequireEmotion = Enumerable.Range (1, 4).Select (i => {
			GameObject slot = Ui ("Goal" + i, hud.transform, i * 120f - 300f, 520f);
			RequireEmotionScr goal = Add<RequireEmotionScr> (slot);
			goal.imgEmotion = Img ("Bee", slot.transform, "bee");
			goal.txtRemain = Label ("RemainText", slot.transform, "", 0f, -40f);
			return goal;
		}).ToList ();
		// The Settings button calls into MatchInfoUIScr, not into MatchScr.
		Btn ("SettingButton", hud.transform, info, "OnSettingClick", "Settings", 280f, -600f);
		match.matchInfoUIScr = info;
	}
}
