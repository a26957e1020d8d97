/*
 * Runs the level map screen. Awake sends the player to the splash scene if it was skipped;
 * otherwise it loads game and user data, wires both level pages to one click handler and opens the
 * island that holds the last unlocked node. The two page objects take turns: a scroll fills the
 * hidden one with the new island and tweens it in while the visible one slides out, and
 * isPageScrool blocks further scrolls until the tween ends. A node click opens the locked popup,
 * the lives popup when no heart is left, or the target popup, whose play button stores the level
 * and loads the Match scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ixroRex.Map
{
public class MapManagerScr : MonoBehaviour
{
	public Text txtIslandNumber;

	private GameData gameData;

	public MapLevelPageScr mapLevelPage1;

	public MapLevelPageScr mapLevelPage2;

	public AnimatedButton btnPreviousPage;

	public AnimatedButton btnNextPage;

	/// <summary>
	/// True while a page tween runs; both scroll handlers ignore clicks until OnPageScrollCompleted
	/// clears it.
	/// </summary>
	private bool isPageScrool;

	/// <summary>
	/// The island number shown, counted from 1; the page buttons turn off at 1 and at totalPage.
	/// </summary>
	private int currentPage = 1;

	/// <summary>
	/// Which page object, 1 or 2, is on screen; the other one is filled and slid in on the next
	/// scroll.
	/// </summary>
	private int currentActiveMapPage = 1;

	private int totalPage = 1;

	/// <summary>
	/// Length of a page slide in seconds.
	/// </summary>
	private float pageMoveSpeed = 0.5f;

	[HideInInspector]
	public UserData ud;

	public Text txtHeart;

	public Text txtCooldown;

	/// <summary>
	/// Kept so UpdateHeart can stop the previous countdown before starting a new one, leaving only
	/// one running at a time.
	/// </summary>
	private Coroutine coroutineCountdown;

	public Text txtNick;

	public InputField inputEnterNick;

	public AnimatedButton btnSubmitNick;

	public GameObject goytAds;

	private static DateTime dtLastTimeShowYTAds = DateTime.Now;

	private static bool isClickYtAds = false;

	private static int ytAdsWaitTime = 3;

	public void Awake()
	{
		// If the splash scene has not run, the rest of the setup is skipped and the splash scene
		// loads instead.
		if (!SplashScr.isEnterSplash)
		{
			SceneManager.LoadScene("Splash");
			return;
		}
		goytAds.SetActive(false);
		gameData = new GameData();
		gameData.LoadData();
		ud = new UserData();
		ud.LoadEnergy();
		// Integer division, e.g. 4000 levels at 10 per island gives 400 islands; any remainder
		// levels get no page.
		totalPage = 4000 / GameData.levelPerIsland;
		// Removing and then adding keeps each page to a single subscription.
		mapLevelPage1.onClickLevel -= MapLevelPage_onClickLevel;
		mapLevelPage1.onClickLevel += MapLevelPage_onClickLevel;
		mapLevelPage2.onClickLevel -= MapLevelPage_onClickLevel;
		mapLevelPage2.onClickLevel += MapLevelPage_onClickLevel;
		GotoCurrentIsland();
		UpdateHeart();
		AudioManager.instance.PlayMapMusic();
		DisplayNick();
	}

	private void UpdateHeart()
	{
		txtHeart.text = ud.currentHeart.ToString();
		txtCooldown.text = "FULL";
		if (coroutineCountdown != null)
		{
			StopCoroutine(coroutineCountdown);
		}
		coroutineCountdown = StartCoroutine(ud.RunCountdownEnergy(delegate
		{
			txtHeart.text = ud.currentHeart.ToString();
		}, delegate(string remain)
		{
			txtCooldown.text = remain;
		}));
	}

	public void GotoCurrentIsland()
	{
		// The page object already on screen is refilled in place, with no scroll.
		MapLevelPageScr mapLevelPageScr = (currentActiveMapPage != 1) ? mapLevelPage2 : mapLevelPage1;
		// Rounds up to the island holding the node, e.g. node 41 at 10 per island gives 4 + 1 =
		// island 5; node 0 is raised to island 1.
		currentPage = gameData.lastUnlockMapNode / GameData.levelPerIsland;
		if (gameData.lastUnlockMapNode % GameData.levelPerIsland != 0)
		{
			currentPage++;
		}
		if (currentPage < 1)
		{
			currentPage = 1;
		}
		LoadDataToPage(mapLevelPageScr, currentPage);
		DisplayIslandNumber();
		ProcessPageButton();
	}

	private void DisplayNick()
	{
		// An empty nick shows the entry field and the submit button; otherwise a greeting replaces
		// them.
		if (UserData.nick == string.Empty)
		{
			btnSubmitNick.gameObject.SetActive(true);
			inputEnterNick.gameObject.SetActive(true);
			txtNick.gameObject.SetActive(false);
		}
		else
		{
			btnSubmitNick.gameObject.SetActive(false);
			inputEnterNick.gameObject.SetActive(false);
			txtNick.gameObject.SetActive(true);
			txtNick.text = "Hi " + UserData.nick;
		}
	}

	private bool ProcessYTAds()
	{
		return false;
	}

	public void OnClickYTAds()
	{
	}

	public void OnCloseYTAds()
	{
	}

	private void Start()
	{
		// ProcessYTAds always returns false, so an interstitial is requested on every Start.
		if (!ProcessYTAds())
		{
			AndroidPackage.instance.ShowInterstitialAds();
		}
		// Any analytics exception is swallowed, so it cannot stop the map from starting.
		try
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent("LoadMap", "Map", 1L);
		}
		catch
		{
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// The back key asks for confirmation before the app quits.
			GameManager.instance.ShowConfirmBox("Are you sure want to quit game ?", delegate
			{
				Application.Quit();
			});
		}
	}

	private void MapLevelPage_onClickLevel(MapLevelScr obj)
	{
		Debug.Log("MapLevelPage_onClickLevel:" + obj.levelData.level);
		// The order of checks matters: a locked node opens the closed popup even with no hearts
		// left, and hearts are checked only for playable nodes.
		if (obj.nodeStatus == EnumManager.NodeStatus.notYetUnlock)
		{
			Utility.OpenPopup(ResourceManager.mapLevelClosedPrefab);
		}
		else if (ud.currentHeart < 1)
		{
			ShowLiveBox();
		}
		else
		{
			MapNodeTargetScr popupTarget = Utility.OpenPopup(ResourceManager.mapNodeTargetPrefab).GetComponent<MapNodeTargetScr>();
			popupTarget.InitMe(obj.levelData, obj.star);
			popupTarget.onPlay = delegate
			{
				// The chosen level is stored and saved before the scene switches to Match.
				gameData.currentPlayingMapNode = obj.levelData.level;
				gameData.SaveData();
				popupTarget.Close();
				ChangeScreenScr.instance.ChangeScene("Match");
			};
		}
	}

	public void LoadDataToPage(MapLevelPageScr mapLevelPage, int page)
	{
		// First level on the page, e.g. page 3 at 10 per island starts at level 21; nodes then
		// take consecutive levels.
		int level = (page - 1) * GameData.levelPerIsland + 1;
		for (int i = 0; i < mapLevelPage.lstLevel.Count; i++)
		{
			MapLevelScr mapLevelScr = mapLevelPage.lstLevel[i];
			LevelData2 levelData = gameData.GetLevelData(level);
			int starsObtained = 0;
			EnumManager.NodeStatus nodeStatus = EnumManager.NodeStatus.notYetUnlock;
			// Stars start at 0 and the status at notYetUnlock; GetCurrentMapNodeInfo can overwrite
			// both through ref.
			gameData.GetCurrentMapNodeInfo(levelData.level, ref starsObtained, ref nodeStatus);
			mapLevelScr.SetData(levelData, starsObtained, nodeStatus);
			level++;
		}
	}

	/// <summary>
	/// The width of page 1 is used as the slide distance for both pages.
	/// </summary>
	private float pageWidth => mapLevelPage1.rt.rect.width;

	public void OnPreviousPageClick()
	{
		if (!isPageScrool)
		{
			isPageScrool = true;
			// Going back, the outgoing page slides right while the incoming page starts one width
			// to the left and moves to the centre; with a width of 800 it travels from -800 to 0.
			currentPage--;
			StartPageScroll();
			if (currentActiveMapPage == 1)
			{
				currentActiveMapPage = 2;
				LoadDataToPage(mapLevelPage2, currentPage);
				LeanTween.move(mapLevelPage1.rt, new Vector3(pageWidth, 0f, 0f), pageMoveSpeed);
				// The incoming page is placed off screen before its tween so that it enters from
				// the correct side.
				mapLevelPage2.rt.localPosition = new Vector3(-pageWidth, 0f, 0f);
				LeanTween.move(mapLevelPage2.rt, new Vector3(0f, 0f, 0f), pageMoveSpeed).setOnComplete(OnPageScrollCompleted);
			}
			else
			{
				currentActiveMapPage = 1;
				LoadDataToPage(mapLevelPage1, currentPage);
				LeanTween.move(mapLevelPage2.rt, new Vector3(pageWidth, 0f, 0f), pageMoveSpeed);
				mapLevelPage1.rt.localPosition = new Vector3(-pageWidth, 0f, 0f);
				LeanTween.move(mapLevelPage1.rt, new Vector3(0f, 0f, 0f), pageMoveSpeed).setOnComplete(OnPageScrollCompleted);
			}
		}
	}

	public void OnNextPageClick()
	{
		if (!isPageScrool)
		{
			isPageScrool = true;
			// Going forward mirrors going back: the outgoing page moves left and the incoming one
			// enters from the right.
			currentPage++;
			StartPageScroll();
			if (currentActiveMapPage == 1)
			{
				currentActiveMapPage = 2;
				LoadDataToPage(mapLevelPage2, currentPage);
				LeanTween.move(mapLevelPage1.rt, new Vector3(-pageWidth, 0f, 0f), pageMoveSpeed);
				mapLevelPage2.rt.localPosition = new Vector3(pageWidth, 0f, 0f);
				LeanTween.move(mapLevelPage2.rt, new Vector3(0f, 0f, 0f), pageMoveSpeed).setOnComplete(OnPageScrollCompleted);
			}
			else
			{
				currentActiveMapPage = 1;
				LoadDataToPage(mapLevelPage1, currentPage);
				LeanTween.move(mapLevelPage2.rt, new Vector3(-pageWidth, 0f, 0f), pageMoveSpeed);
				mapLevelPage1.rt.localPosition = new Vector3(pageWidth, 0f, 0f);
				LeanTween.move(mapLevelPage1.rt, new Vector3(0f, 0f, 0f), pageMoveSpeed).setOnComplete(OnPageScrollCompleted);
			}
		}
	}

	private void StartPageScroll()
	{
		// During a scroll the island label is hidden and both arrows are dimmed;
		// OnPageScrollCompleted restores them.
		txtIslandNumber.gameObject.SetActive(false);
		btnPreviousPage.interactable = false;
		btnNextPage.interactable = false;
		UpdatePageButtonImage(btnPreviousPage);
		UpdatePageButtonImage(btnNextPage);
	}

	private void OnPageScrollCompleted()
	{
		isPageScrool = false;
		ProcessPageButton();
		DisplayIslandNumber();
	}

	private void ProcessPageButton()
	{
		// With 400 pages, page 1 turns off the previous button and page 400 turns off the next
		// button.
		btnPreviousPage.interactable = (currentPage > 1);
		btnNextPage.interactable = (currentPage < totalPage);
		UpdatePageButtonImage(btnPreviousPage);
		UpdatePageButtonImage(btnNextPage);
	}

	private void UpdatePageButtonImage(AnimatedButton btn)
	{
		if (btn.interactable)
		{
			btn.transform.Find("Arrow").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
		}
		else
		{
			// A disabled arrow keeps its colour but drops to an alpha of 40 out of 255.
			btn.transform.Find("Arrow").GetComponent<Image>().color = new Color32(255, 255, 255, 40);
		}
	}

	private void DisplayIslandNumber()
	{
		txtIslandNumber.gameObject.SetActive(true);
		txtIslandNumber.text = "Island " + currentPage;
	}

	public void OnRankingClick()
	{
		RankingPopup2 rnkPopup = Utility.OpenPopup(ResourceManager.mapRankingPopup2Prefab).GetComponent<RankingPopup2>();
		// The greeting is refreshed when the nick is changed from the ranking popup.
		rnkPopup.OnNickChange = delegate
		{
			DisplayNick();
		};
		rnkPopup.ShowLeaderboard();
	}

	public void OnRateClick()
	{
		Utility.OpenPopup(ResourceManager.rateBoxPrefab);
	}

	public void OnSettingClick()
	{
		Utility.OpenPopup(ResourceManager.mapSettingPopupPrefab);
	}

	public void ShowLiveBox()
	{
		LivesPopupScr p = Utility.OpenPopup(ResourceManager.mapLivesPopupPrefab).GetComponent<LivesPopupScr>();
		p.InitMe(ud);
		// The heart count and countdown restart after the lives popup reports a reward.
		p.onCloseMeWithReward = delegate
		{
			UpdateHeart();
		};
	}

	public void OnSubmitNick()
	{
		string text = inputEnterNick.text.Trim();
		// The input is trimmed first, so text made only of spaces counts as empty.
		if (text == string.Empty)
		{
			MessageBoxPopupScr.ShowMessageBox("Please enter your name", null);
			return;
		}
		// While the request runs, the field shows a status text and is locked, and the submit
		// button is hidden; if the request fails, the typed name is put back and the field
		// unlocked.
		inputEnterNick.text = "Processing ...";
		inputEnterNick.interactable = false;
		btnSubmitNick.gameObject.SetActive(false);
		AndroidPackage.instance.LBUpdateInfo(text, string.Empty, delegate(string nick)
		{
			// The nick stored is the one the callback returns, which may differ from the typed
			// text.
			UserData.nick = nick;
			DisplayNick();
		}, delegate
		{
			MessageBoxPopupScr.ShowMessageBox("An error occur, please try again", null);
			inputEnterNick.text = text;
			inputEnterNick.interactable = true;
			DisplayNick();
		});
	}
}
}
