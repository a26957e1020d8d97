/*
 * Runs one level of a tap-to-pop tile game on a grid of Cell objects held in lstEmotion, indexed
 * [row][col] with row 0 at the bottom. Awake loads the saved GameData and Start opens the level
 * target popup; its Play button calls InitGame and then StartGame, which drops every tile in from
 * above the screen. Play then cycles through gameStatus. In Normal a tap is accepted. In
 * ExploringEmotion the code waits until each popped tile reports back through ExploreDoneEmotion.
 * In MoveEmotionToNewLoc it waits for each falling or shifted tile to report through
 * MoveEmotionDone, and then StartNewRound returns to Normal. Popped tiles fly to a goal counter,
 * to the boss or off the board, and each arrival ends in CheckEndLevel, which opens the win or
 * lose popup once and saves progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ixroRex;
using UnityEngine.UI;

public class MatchScr : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; CalculateEmotionApearPos and other scripts reach the active match through it.
	/// </summary>
	public static MatchScr instance;
	[HideInInspector]
	public GameData gameData;
	public Canvas cvUpper3d;
	public GameObject goEmotionContainer;
	public GameObject goMainContainer;
	public BossManager bossManager;
	public Text txtRemainingPop;
	/// <summary>
	/// Shown in normal levels and hidden in boss levels by InitGameNormal and InitGameBoss.
	/// </summary>
	public GameObject goChar1;

	public MatchAtlasScr matchAtlas { get { return MatchAtlasScr.instance; } }

	[HideInInspector]
	public ResourceManager resourceManager;

	/// <summary>
	/// Indexed [row][col]; row 0 is the bottom row because InitEmotion places higher rows at larger
	/// y. An empty slot keeps its Cell and reads emotionType Null.
	/// </summary>
	public List<List<Cell>> lstEmotion; // Tất cả emotion trên bàn chơi.
	public List<Cell> lstSelectedEmotion; // Emotion được người chơi select
	/// <summary>
	/// Each popping cell stays here until ExploreDoneEmotion removes it; this list emptying is what
	/// ends the ExploringEmotion phase.
	/// </summary>
	public List<Cell> lstExploringdEmotion; // Emotion đang explore
	/// <summary>
	/// Emptied one entry per MoveEmotionDone call; when it is empty, the post-move step for the
	/// gameplay type runs.
	/// </summary>
	public List<Cell> lstMovingEmotion; //Emotion đang được dịch chuyển

	[HideInInspector]
	public Rect2 screenBoundary; // Màn hình có kích thước bao nhiêu
	[HideInInspector]
	public Rect2 emotionContainerBoundary; // Kích thước của bàn chơi
	[HideInInspector]
	public Bounds emotionSpriteBounds; // Kích thước của 1 emotion sprite

	/// <summary>
	/// Gates input: ProcessInput only acts in Normal, and GameOver or LevelCompleted make
	/// CheckEndLevel, ExploreEmotionComplete and MoveEmotionDone stop early.
	/// </summary>
	public EnumManager.GameStatus gameStatus;

	[HideInInspector]
	public int totalCurrentScore;

	/// <summary>
	/// Reused by ProcessInput for each tap raycast.
	/// </summary>
	RaycastHit hit;
	Ray ray;


	// Control emotion info.
	public MatchInfoUIScr matchInfoUIScr;
	/// <summary>
	/// Counts consecutive moves whose first popped tile has the same type; see ProcessCombo.
	/// </summary>
	int currentCombo; // điểm combo
	/// <summary>
	/// Set only by LevelCompleted, from the won level's node, score and boss flag.
	/// </summary>
	public int fbShareLevel;
	public int fbShareScore;
	public bool fbShareIsBoss;
	/// <summary>
	/// Type of the first tile popped by the previous move; Null after a move that popped nothing.
	/// </summary>
	EnumManager.EmotionType lastExploreEmotionType = EnumManager.EmotionType.Null;
	/// <summary>
	/// Read by AddValidBrickToExploredBrick: a connected group smaller than this is not a move.
	/// </summary>
	int minimumNumberBrickAllowExplore = 2; // số brick ít nhất để explore
	int totalFlyingEmotion; // popped tiles still on their way to a goal, the boss or away

	/// <summary>
	/// Picks the boss branch in InitGame, StartExploreOneEmotion, IsLevelCompleted and
	/// UpdateRequireScore.
	/// </summary>
	public bool isBossBattle
	{
		get 
		{
			return gameData.currentLevelData.isBossLevel;
		}
	}

	/// <summary>
	/// Persists gameData; called after a win or a loss so progress and highScore are stored before
	/// the player leaves the match.
	/// </summary>
	public void SaveGameInfo ()
	{
		gameData.SaveData ();
	}

	/// <summary>
	/// Resets the board for a fresh attempt. The order matters: screenBoundary must be set before
	/// PositionUI. PositionUI measures a tile and fills emotionContainerBoundary and
	/// emotionSpriteBounds, which InitEmotion needs to place cells. Restart runs before any UI
	/// reads moves or goals.
	/// </summary>
	void InitGame ()
	{
		gameStatus = EnumManager.GameStatus.Initialize;
		screenBoundary = Utility.GetCameraBoundary ();
		lstExploringdEmotion = null;
		lstMovingEmotion = null;
		lstSelectedEmotion = null;
		totalCurrentScore = 0;
		gameData.currentLevelData.Restart ();
		PositionUI ();
		InitEmotion ();
		matchInfoUIScr.UpdateCurrentLevel (gameData.currentPlayingMapNode);
		matchInfoUIScr.UpdateScore (totalCurrentScore);
		SetupTestEmotion ();
		LoadGameBackground ();
		matchInfoUIScr.InitMe (this);
		if (isBossBattle) {
			InitGameBoss ();
		} else {
			InitGameNormal ();
		}
		DisplayRemainingPop ();
	}

	/// <summary>
	/// Normal levels show the banner, hide the boss and show goChar1.
	/// </summary>
	void InitGameNormal ()
	{
		AndroidPackage.instance.ShowBanner ();
		bossManager.HideBoss ();
		goChar1.SetActive (true);
	}

	/// <summary>
	/// Boss levels show the boss and its HP and hide goChar1; the banner call exists only in the
	/// normal branch.
	/// </summary>
	void InitGameBoss ()
	{
		bossManager.ShowBoss ();
		goChar1.SetActive (false);
		DisplayBossHp ();
	}

	#region init game
	void LoadGameBackground ()
	{
	}

	/// <summary>
	/// Pushes each required tile's current state to the goal UI; boss levels have no goal counters,
	/// so it returns at once.
	/// </summary>
	void UpdateRequireScore ()
	{
		if (isBossBattle)
			return;
		for (int i = 0; i < gameData.currentLevelData.requireTile.Count; i++) {
			matchInfoUIScr.UpdateRequireScore (gameData.currentLevelData.requireTile [i]);
		}
	}

	/// <summary>
	/// Called once per tile that reaches its goal icon, so each arrival counts exactly one tile.
	/// </summary>
	void CollectRequireBee (EnumManager.EmotionType et)
	{
		int numCollect = 1;
		gameData.currentLevelData.CollectTile (et, numCollect);
		UpdateRequireScore ();
	}

	/// <summary>
	/// Clears the whole board. For each cell still in Normal status, a copy of its sprite is
	/// spawned at its position and destroyed after 2 seconds; then the cell itself is destroyed.
	/// lstEmotion is left null afterwards, so methods that index the grid cannot run until
	/// InitEmotion rebuilds it. The board-wide effect plays at world x and y 0 whether or not a
	/// grid existed.
	/// </summary>
	void ExploreAllEmotion ()
	{
		if (lstEmotion != null) {
			for (int i = 0; i < gameData.currentLevelData.totalRow; i++) {
				for (int j = 0; j < gameData.currentLevelData.totalCol; j++) {
					Cell cell = lstEmotion [i] [j];
					EmotionScr scr = cell.emotionScr;
					if (scr.emotionStatus == EnumManager.EmotionStatus.Normal) {
						GameObject goExplore = resourceManager.CreatePrefab_EmotionExploring ();
						SpriteRenderer sr = goExplore.GetComponent<SpriteRenderer> ();
						sr.sprite = scr.sr.sprite;
						sr.transform.position = new Vector3 (scr.transform.position.x, scr.transform.position.y, sr.transform.position.z);
						Utility.DestroyPrefab (goExplore, 2f);
					}

					cell.DestroyMe ();
				}
			}
			lstEmotion.Clear ();
			lstEmotion = null;
		}
		GameObject goEx = resourceManager.CreatePrefab_EffExploreAllEmotion ();
		goEx.transform.position = new Vector3 (0, 0, goEx.transform.position.z);
	}

	void SetupTestEmotion ()
	{
	}

	/// <summary>
	/// Begins play after InitGame. StartNewRound runs first; if the new board has no valid move,
	/// the level is lost and nothing drops in. Otherwise each cell is activated and sent to its
	/// place from above the screen. Status then becomes MoveEmotionToNewLoc, overriding the Normal
	/// set by StartNewRound, so taps wait until every tile has reported through MoveEmotionDone.
	/// </summary>
	public void StartGame ()
	{
		bool canNewRound = StartNewRound ();
		if (!canNewRound)
			return;
		lstMovingEmotion = new List<Cell> ();
		Dictionary<int, int> dicColCount = new Dictionary<int, int> ();
		// ẩn tất cả emotion và replay animation
		for (int i = 0; i < gameData.currentLevelData.totalRow; i++) {
			for (int j = 0; j < gameData.currentLevelData.totalCol; j++) {
				Cell cell = lstEmotion [i] [j];
				EmotionScr scr = cell.emotionScr;
				

				// Counts tiles seen so far in column j. Rows run bottom first, so the bottom tile
				// gets 1 and starts lowest above the screen, and a column of three starts at 1, 2
				// and 3 tile heights over the drop line.
				if (dicColCount.ContainsKey (j)) {
					dicColCount [j] = dicColCount [j] + 1;
				} else {
					dicColCount.Add (j, 1);
				}

				Vector3 appearPos = CalculateEmotionApearPos (cell, dicColCount [j]);
				appearPos.z = scr.transform.position.z;
				scr.ChangeToNormalStatusAndMoveToMyLocation (appearPos);
				lstMovingEmotion.Add (cell);
				cell.emotionScr.gameObject.SetActive (true);
			}
		}
		gameStatus = EnumManager.GameStatus.MoveEmotionToNewLoc;

		UpdateRequireScore ();
	}

	/// <summary>
	/// Uses a status other than Normal, so taps are ignored while the goal popup is up.
	/// </summary>
	void ShowTargetBox ()
	{
		gameStatus = EnumManager.GameStatus.DisplayGoalAtStartGame;
		StartCoroutine (DelayShowTargetBox ());
	}

	/// <summary>
	/// After a 0.2 second wait, opens the level target popup. Its Play callback closes the popup,
	/// builds the board with InitGame, starts it with StartGame, and then sets onPlay to null.
	/// </summary>
	IEnumerator DelayShowTargetBox ()
	{
		yield return new WaitForSeconds (.2f);
		GameObject goPopupTarget = Utility.OpenPopup (ResourceManager.levelTargetInGamePrefab);
		LevelTargetInGameScr popupTarget = goPopupTarget.GetComponent<LevelTargetInGameScr> ();
		popupTarget.InitMe (gameData.currentLevelData);
		popupTarget.onPlay = () => {
			popupTarget.Close();
			InitGame ();
			StartGame ();
			popupTarget.onPlay = null;
		};
	}

	/// <summary>
	/// Returns a spawn point above the screen in the cell's column. x is the cell's current x, and
	/// y is screenBoundary.top plus 2 plus the tile height times the tile's order in its column.
	/// The scale is set to 1 while sr.bounds is read and then restored, so the height used is that
	/// of an unscaled tile. For top 5, height 1.2 and order 3, y is 5 + 2 + 3.6 = 10.6.
	/// </summary>
	public Vector3 CalculateEmotionApearPos (Cell cell, int totalEmotionHasAppearOnCol)
	{
		Vector3 appearPos = new Vector3 ();
		appearPos.x = cell.emotionScr.transform.position.x;
        
		Vector3 cellEmotionLocalScale = cell.emotionScr.transform.localScale;
		cell.emotionScr.transform.localScale = new Vector3(1f, 1f, 1f);
		appearPos.y = instance.screenBoundary.top + 2f + cell.emotionScr.sr.bounds.size.y * totalEmotionHasAppearOnCol;
		cell.emotionScr.transform.localScale = cellEmotionLocalScale;
		return appearPos;
	}

	/// <summary>
	/// Returns the scale it is given unchanged; InitEmotion and PositionUI both pass tile scale
	/// through it, so the measured tile and the placed tiles match.
	/// </summary>
	Vector3 GetEmotionScale (Vector3 currentScale)
	{
		return currentScale;
	}

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so r is 2 or 3 and the result is
	/// Obstacle_2 or Obstacle_3 with even odds.
	/// </summary>
	EnumManager.EmotionType GenerateRandomFreezeObstacle ()
	{
		int r = UnityEngine.Random.Range (2, 4);
		switch (r) {
		case 1:
			return EnumManager.EmotionType.Obstacle_1;
		case 2:
			return EnumManager.EmotionType.Obstacle_2;
		case 3:
			return EnumManager.EmotionType.Obstacle_3;
		default:
			Debug.LogError ("Unknown " + r);
			return EnumManager.EmotionType.Obstacle_1;
		}
	}

	/// <summary>
	/// Counts obstacle cells over the whole board, not just the refilled cells.
	/// </summary>
	int GetToltalObstacleInBoard ()
	{
		int res = 0;
		for (int i = 0; i < gameData.currentLevelData.totalRow; i++) {
			for (int j = 0; j < gameData.currentLevelData.totalCol; j++) {
				if (lstEmotion [i] [j].IsObstacle ()) {
					res++;
				}
			}
		}
		return res;

	}

	/// <summary>
	/// Adds Obstacle_1 tiles among the given refilled cells, skipping bottles; the parameter
	/// shadows the board field, so lstEmotion here means those cells. Nothing is added once the
	/// board holds 4 or more obstacles. Otherwise it makes 8 minus the current count attempts, each
	/// with even odds, since Random.Range(1, 3) gives 1 or 2, and each hit uses up one candidate.
	/// With 1 obstacle on the board there are 7 attempts, about 3.5 hits on average, capped by the
	/// number of non-bottle cells passed in.
	/// </summary>
	void SetObstacle (List<Cell> lstEmotion)
	{
		List<int> lstValidObstacle = new List<int> ();
		for (int i = 0; i < lstEmotion.Count; i++) {
			if (lstEmotion [i].IsBottle ())
				continue;
			lstValidObstacle.Add (i);
		}
		int maxObstacle = 4;
		int maxCell = 8;
		int totalObstacle = GetToltalObstacleInBoard ();
		if (totalObstacle >= maxObstacle)
			return;
		int totalNewObstacle = maxCell - totalObstacle;
		for (int i = 0; i < totalNewObstacle; i++) {
			if (lstValidObstacle.Count <= 0)
				break;
			if (UnityEngine.Random.Range (1, 3) == 1) {
				int r = UnityEngine.Random.Range (0, lstValidObstacle.Count);
				int pos = lstValidObstacle [r];
				lstEmotion [pos].emotionScr.ChangeEmotionType (EnumManager.EmotionType.Obstacle_1);
				lstValidObstacle.RemoveAt (r);
			}
		}
	}

	/// <summary>
	/// Always returns true, so every bottle found next to a popped group pops with it, and
	/// StartExploreOneEmotion never holds a bottle back.
	/// </summary>
	bool ExploreBottle (EmotionScr scr)
	{				
		return true;
	}

	/// <summary>
	/// Returns the cell at row, col only when it lies on the board and is a bottle; every other
	/// case gives null.
	/// </summary>
	Cell GetBottle (int row, int col)
	{
		if (row < 0)
			return null;
		if (row >= gameData.currentLevelData.totalRow)
			return null;
		if (col < 0)
			return null;
		if (col >= gameData.currentLevelData.totalCol)
			return null;
		if (!lstEmotion [row] [col].IsBottle ())
			return null;

		return lstEmotion [row] [col];
	}

	/// <summary>
	/// Adds the bottle at row, col once; off-board cells, non-bottles and cells already listed are
	/// ignored.
	/// </summary>
	void AppendDestroyBottle (ref List<Cell> lstBottle, int row, int col)
	{
		Cell cellBottle = GetBottle (row, col);
		if (cellBottle == null)
			return;
		if (IsCheckedBrick (cellBottle, lstBottle))
			return;
		lstBottle.Add (cellBottle);
	}

	/// <summary>
	/// Collects bottles orthogonally next to any cell of the popped group, then appends those not
	/// already in it. SelectEmotion_Normal calls this after ProcessDestroyObstacle, so obstacles
	/// added there count as part of the group here, and a bottle next to a broken obstacle pops
	/// too. The first loop finishes before the list grows, so bottles added here do not pull in
	/// further bottles.
	/// </summary>
	void ProcessDestroyBottle (ref List<Cell> lstExploreEmotion)
	{
		List<Cell> lstBottle = new List<Cell> ();
		for (int i = 0; i < lstExploreEmotion.Count; i++) {
			Cell cell = lstExploreEmotion [i];
			AppendDestroyBottle (ref lstBottle, cell.row - 1, cell.col);
			AppendDestroyBottle (ref lstBottle, cell.row + 1, cell.col);
			AppendDestroyBottle (ref lstBottle, cell.row, cell.col - 1);
			AppendDestroyBottle (ref lstBottle, cell.row, cell.col + 1);
		}
		for (int i = 0; i < lstBottle.Count; i++) {
			if (!IsCheckedBrick (lstBottle [i], lstExploreEmotion)) {
				if (ExploreBottle (lstBottle [i].emotionScr)) {
					lstExploreEmotion.Add (lstBottle [i]);
				}
			}
		}
	}

	/// <summary>
	/// Picks uniformly from the level's validTile list. The int Random.Range excludes its upper
	/// bound, so the index stays in range; an empty list would throw.
	/// </summary>
	EnumManager.EmotionType CreateRandomNormalEmotion ()
	{
		return gameData.currentLevelData.validTile [UnityEngine.Random.Range (0, gameData.currentLevelData.validTile.Count)];
	}

	/// <summary>
	/// Builds the grid row by row from the level layout, giving each slot a tile object and a
	/// background tile, both parented to the container. LD_Random_Tile and LD_Random_Skill become a
	/// random valid normal tile, and LD_Random_Obstacle becomes Obstacle_3. Tiles stay inactive
	/// until StartGame drops them in. A Null slot still keeps its Cell in the grid with DestroyMe
	/// called on its tile, so [row][col] indexing covers every slot.
	/// </summary>
	void InitEmotion ()
	{
		lstEmotion = new List<List<Cell>> ();
		bool bgBoard1 = true;
		for (int i = 0; i < gameData.currentLevelData.totalRow; i++) {
			List<Cell> lstRow = new List<Cell> ();
            
			// The background alternation restarts each row by parity and then flips on each cell,
			// giving a checkerboard: row 0 starts with tile_bg_1 and row 1 with tile_bg_2.
			if (i % 2 == 0) {
				bgBoard1 = true;
			} else
				bgBoard1 = false;
			for (int j = 0; j < gameData.currentLevelData.totalCol; j++) {
				GameObject cell = resourceManager.CreatePrefab_Emotion ();
                
				Vector3 cellDefaultPos = cell.transform.position;
				EmotionScr scr = cell.GetComponent<EmotionScr> ();
				cell.transform.parent = goEmotionContainer.transform;
				cell.transform.localScale = GetEmotionScale (cell.transform.localScale);
				cell.name = "EM_r" + i + "_c" + j;
                
				EnumManager.EmotionType emotionType = gameData.currentLevelData.lstTile [i] [j].tileType;

				switch (emotionType) {
				case EnumManager.EmotionType.LD_Random_Tile:
					emotionType = CreateRandomNormalEmotion ();
					break;
				case EnumManager.EmotionType.LD_Random_Skill:
					emotionType = CreateRandomNormalEmotion ();
					break;
				case EnumManager.EmotionType.LD_Random_Obstacle:
					emotionType = EnumManager.EmotionType.Obstacle_3;
					break;
				default:
					break;
				}

				scr.InitMe (i, j, emotionType, matchAtlas);

				Vector3 pos = new Vector3 ();
				// Tiles are laid from the board's left and bottom edges, offset by half a tile.
				// With left -4, a tile 1 wide and j = 2, x = -4 + 0.5 + 2 = -1.5; y grows with row
				// the same way.
				pos.x = emotionContainerBoundary.left + emotionSpriteBounds.extents.x + emotionSpriteBounds.size.x * j;
				pos.y = emotionContainerBoundary.bottom + emotionSpriteBounds.extents.y + emotionSpriteBounds.size.y * i;

				pos.z = cellDefaultPos.z;
				scr.SetPosition (pos);
                
				Cell cellTemp;
				Cell cellFirst = new Cell ();
				cellFirst.emotionScr = scr;
				cellTemp = cellFirst;
				cellTemp.emotionScr.gameObject.SetActive (false);
				lstRow.Add (cellTemp);

				GameObject cellBg = resourceManager.CreatePrefab_CellBgPrefab ();
				cellBg.SetActive (true);
				cellBg.transform.parent = goEmotionContainer.transform;
				cellBg.transform.localScale = cell.transform.localScale;
				cellBg.transform.position = new Vector3 (cell.transform.position.x, cell.transform.position.y, cellBg.transform.position.z);
				cellBg.name = "Cell_bg_r" + i + "_c" + j;
				// Gán sprite background
				if (bgBoard1) {
					bgBoard1 = false;
					cellBg.GetComponent<SpriteRenderer> ().sprite = matchAtlas.tile_bg_1;
				} else {
					bgBoard1 = true;
					cellBg.GetComponent<SpriteRenderer> ().sprite = matchAtlas.tile_bg_2;
				}

				if (emotionType == EnumManager.EmotionType.Null) {
					scr.DestroyMe ();                    
				}
			   
			}
			lstEmotion.Add (lstRow);
		}
	}

	/// <summary>
	/// Measures one tile with the tile_1_1 sprite to size the board, then centers the container
	/// horizontally. With screen width 10 and 8 columns of width 1, the side margin is (10 - 8) / 2
	/// = 1. emotionSpriteBounds keeps the measured bounds for InitEmotion, and the temporary tile
	/// is destroyed once measured.
	/// </summary>
	void PositionUI ()
	{
		GameObject tempCell = resourceManager.CreatePrefab_Emotion ();
		tempCell.transform.localScale = GetEmotionScale (tempCell.transform.localScale);
		SpriteRenderer sr = tempCell.GetComponent<SpriteRenderer> ();
		sr.sprite = matchAtlas.GetEmotion (EnumManager.EmotionType.tile_1_1);
		float totalWidth = sr.bounds.size.x * gameData.currentLevelData.totalCol;
		float totalHeight = sr.bounds.size.y * gameData.currentLevelData.totalRow;
		emotionSpriteBounds = sr.bounds;
		Vector3 pos = new Vector3 ();
		pos.x = (screenBoundary.Width - totalWidth) / 2f;
		pos.y = goEmotionContainer.transform.position.y;
		pos.z = goEmotionContainer.transform.position.z;
		goEmotionContainer.transform.position = pos;
		// The first two values are the board's left edge, screen left plus the margin, and that
		// edge plus the total width. The last two are worked out from the screen top, the spare
		// height and the board height.
		emotionContainerBoundary = new Rect2 (screenBoundary.left + (screenBoundary.Width - totalWidth) / 2f, screenBoundary.left + (screenBoundary.Width - totalWidth) / 2f + totalWidth, screenBoundary.top - (screenBoundary.Height - totalHeight), screenBoundary.top - (screenBoundary.Height - totalHeight) - totalHeight + 2f);
		Utility.DestroyPrefab (tempCell);
	}

	/// <summary>
	/// Shows remainMoves; StartExploreEmotion calls it after spending a move.
	/// </summary>
	void DisplayRemainingPop ()
	{
		this.txtRemainingPop.text = gameData.currentLevelData.remainMoves.ToString ();
		
	}

	/// <summary>
	/// Shows currentBossHp behind an HP: prefix after each boss hit and at boss setup.
	/// </summary>
	void DisplayBossHp ()
	{
		this.bossManager.txtBossHp.text = "HP: " + gameData.currentLevelData.currentBossHp.ToString ();

	}
    #endregion

	/// <summary>
	/// Goal count still needed for a type. Pass only a type the level requires: GetRequireTile can
	/// return null, which StartExploreOneEmotion checks for, and .remain would then throw.
	/// </summary>
	public int GetRemainRquireEmotion (EnumManager.EmotionType emotionType)
	{
		return gameData.currentLevelData.GetRequireTile (emotionType).remain;
	}

	#region Emotion Controller
	/// <summary>
	/// Entry point for a tap on a tile, reached from ProcessInput. The touch sound plays before the
	/// CanPop check, so taps on tiles that cannot pop still make a sound. Skill tiles fire their
	/// pattern at once; other tiles need a connected group.
	/// </summary>
	public void SelectEmotion (GameObject emotion)
	{
		EmotionScr scr = emotion.GetComponent<EmotionScr> ();
		Cell cell = lstEmotion [scr.row] [scr.col];
		AudioManager.instance.PlaySound (SoundName_ENM.gameTouchBee);
		if (!cell.CanPop ()) {
			return;
		}
		if (cell.emotionScr.IsSkillTile ()) {
			SelectEmotion_Skill (cell);
		} else {
			SelectEmotion_Normal (cell);
		}

	}

	/// <summary>
	/// Adds the cells a skill destroys to the list, never the skill cell itself; an unknown type
	/// adds nothing and logs an error.
	/// </summary>
	void GetExploreEmotionBySkill (EmotionScr scr, ref List<Cell> lstEmotion)
	{
		switch (scr.emotionType) {
		case EnumManager.EmotionType.Skill_Rectangle:
			GetEmotionExploreBySkill_Rectangle (scr, ref lstEmotion);
			break;
		case EnumManager.EmotionType.Skill_Horizal:
			GetEmotionExploreBySkill_Horizal (scr, ref lstEmotion);
			break;
		case EnumManager.EmotionType.Skill_Vertical:
			GetEmotionExploreBySkill_Vertical (scr, ref lstEmotion);
			break;
		case EnumManager.EmotionType.Skill_Same_1:
		case EnumManager.EmotionType.Skill_Same_2:
		case EnumManager.EmotionType.Skill_Same_3:
		case EnumManager.EmotionType.Skill_Same_4:
		case EnumManager.EmotionType.Skill_Same_5:
		case EnumManager.EmotionType.Skill_Same_6:
			GetEmotionExploreBySkill_SameType (scr, ref lstEmotion);
			break;

		default:
			Debug.LogError ("Un-Processed:" + scr.emotionType.ToString ());
			break;
		}
	}

	/// <summary>
	/// Fires a tapped skill tile with no minimum group size. The skill cell is put in the list by
	/// hand because the pattern methods skip it. Its type is then written straight to the field as
	/// tile_1_1, without ChangeEmotionType, so from here on StartExploreOneEmotion routes it and
	/// ProcessCombo counts it as tile_1_1.
	/// </summary>
	void SelectEmotion_Skill (Cell cell)
	{
		gameStatus = EnumManager.GameStatus.ExploringEmotion;
		lstExploringdEmotion = new List<Cell> ();
		lstSelectedEmotion = new List<Cell> ();

		lstSelectedEmotion.Add (cell); // Tại vì hàm GetExploreEmotionBySkill -> không get được chính nó
		GetExploreEmotionBySkill (cell.emotionScr, ref lstSelectedEmotion);

		cell.emotionScr.emotionType = EnumManager.EmotionType.tile_1_1;

		StartExploreEmotion ();
	}

	/// <summary>
	/// Breaks one layer of an obstacle. Obstacle_3 becomes Obstacle_2 and Obstacle_2 becomes
	/// Obstacle_1; both return false, so the cell stays. Anything else, including Obstacle_1 and
	/// every normal tile, returns true and may pop. An Obstacle_3 therefore needs three hits to
	/// clear.
	/// </summary>
	bool ExploreObstacle (EmotionScr scr)
	{
		if (scr.emotionType == EnumManager.EmotionType.Obstacle_3) {
			scr.ChangeEmotionType (EnumManager.EmotionType.Obstacle_2);
			return false;
		} else if (scr.emotionType == EnumManager.EmotionType.Obstacle_2) {
			scr.ChangeEmotionType (EnumManager.EmotionType.Obstacle_1);
			return false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// Gets the obstacle if in board, else null
	/// </summary>
	/// <returns>The obstacle.</returns>
	/// <param name="row">Row.</param>
	/// <param name="col">Col.</param>
	Cell GetObstacle (int row, int col)
	{
		if (row < 0)
			return null;
		if (row >= gameData.currentLevelData.totalRow)
			return null;
		if (col < 0)
			return null;
		if (col >= gameData.currentLevelData.totalCol)
			return null;
		if (!lstEmotion [row] [col].IsObstacle ())
			return null;

		return lstEmotion [row] [col];
	}

	/// <summary>
	/// Adds the obstacle at row, col once; off-board cells, non-obstacles and cells already listed
	/// are ignored.
	/// </summary>
	void AppendDestroyObstacle (ref List<Cell> lstObstacle, int row, int col)
	{
		Cell cellObstacle = GetObstacle (row, col);
		if (cellObstacle == null)
			return;
		if (IsCheckedBrick (cellObstacle, lstObstacle))
			return;
		lstObstacle.Add (cellObstacle);
	}

	/// <summary>
	/// Hits each obstacle orthogonally next to the popped group once per move, even if it touches
	/// several group cells, because the list is deduplicated. Layered obstacles lose a layer and
	/// stay. Cells for which ExploreObstacle returns true join the group and pop. The neighbour
	/// scan finishes before the group grows, so joined obstacles do not hit further obstacles.
	/// </summary>
	void ProcessDestroyObstacle (ref List<Cell> lstExploreEmotion)
	{
		

		// kiếm obstacle xung quanh
		List<Cell> lstObstacle = new List<Cell> ();
		for (int i = 0; i < lstExploreEmotion.Count; i++) {
			Cell cell = lstExploreEmotion [i];
			AppendDestroyObstacle (ref lstObstacle, cell.row - 1, cell.col);
			AppendDestroyObstacle (ref lstObstacle, cell.row + 1, cell.col);
			AppendDestroyObstacle (ref lstObstacle, cell.row, cell.col - 1);
			AppendDestroyObstacle (ref lstObstacle, cell.row, cell.col + 1);
		}
		// nếu obtacle không trùng với obstacle sẽ explore -> đưa chung vào 1 list -> xử lý
		for (int i = 0; i < lstObstacle.Count; i++) {
			if (!IsCheckedBrick (lstObstacle [i], lstExploreEmotion)) {
				if(ExploreObstacle (lstObstacle [i].emotionScr))
				{
					lstExploreEmotion.Add (lstObstacle [i]);
				}
			}
		}
	}

	/// <summary>
	/// Handles a tap on a normal tile by flooding its same-type group, and returns with no change
	/// if the group is too small. Then adjacent obstacles take a hit, adjacent bottles join, and a
	/// large group may leave a skill tile behind before popping starts.
	/// </summary>
	void SelectEmotion_Normal (Cell cell)
	{
		lstSelectedEmotion = new List<Cell> ();

		if (!ProcessSelectedEmotion (cell, ref lstSelectedEmotion)) {
			return;
		}

		ProcessDestroyObstacle (ref lstSelectedEmotion);
		ProcessDestroyBottle (ref lstSelectedEmotion);
		SelectEmotion_Normal_ProcessSkillTile (cell, ref lstSelectedEmotion);

		StartExploreEmotion ();
	}

	/// <summary>
	/// Turns the tapped cell into a skill tile when its group is large. Only cells of the tapped
	/// type are counted, so added obstacles and bottles do not raise the count. A count of 5 or 6
	/// gives a horizontal or vertical line at even odds, 7 or 8 gives Skill_Rectangle, and 9 or
	/// more gives the matching Skill_Same, except for Warrior_1, which gets none. For a group of 7
	/// tile_1_3, the tapped cell becomes Skill_Rectangle and only the other 6 pop, because it is
	/// removed from the selection.
	/// </summary>
	void SelectEmotion_Normal_ProcessSkillTile (Cell cell, ref List<Cell> lstSelectedEmotion)
	{
		int totalBee = lstSelectedEmotion.FindAll (c => c.emotionScr.emotionType == cell.emotionScr.emotionType).Count;
		EnumManager.EmotionType skillType = EnumManager.EmotionType.Null;
		if (totalBee >= 5 && totalBee <= 6) {
			if (UnityEngine.Random.Range (0, 2) == 0) {
				skillType = EnumManager.EmotionType.Skill_Horizal;
			} else {
				skillType = EnumManager.EmotionType.Skill_Vertical;
			}
		} else if (totalBee >= 7 && totalBee <= 8) {
			skillType = EnumManager.EmotionType.Skill_Rectangle;
		} else if (totalBee >= 9) {
			switch (cell.emotionScr.emotionType) {
			case EnumManager.EmotionType.tile_1_1:
				skillType = EnumManager.EmotionType.Skill_Same_1;
				break;
			case EnumManager.EmotionType.tile_1_2:
				skillType = EnumManager.EmotionType.Skill_Same_2;
				break;
			case EnumManager.EmotionType.tile_1_3:
				skillType = EnumManager.EmotionType.Skill_Same_3;
				break;
			case EnumManager.EmotionType.tile_1_4:
				skillType = EnumManager.EmotionType.Skill_Same_4;
				break;
			case EnumManager.EmotionType.tile_1_5:
				skillType = EnumManager.EmotionType.Skill_Same_5;
				break;
			case EnumManager.EmotionType.tile_1_6:
				skillType = EnumManager.EmotionType.Skill_Same_6;
				break;
			case EnumManager.EmotionType.Warrior_1:
				skillType = EnumManager.EmotionType.Null;
				break;
			default:
				Debug.LogError ("Unprocessed:" + cell.emotionScr.emotionType.ToString ());
				break;
			}
		}

		// Groups of 4 or fewer, and Warrior_1 groups of any size, keep every cell in the
		// selection.
		if (skillType == EnumManager.EmotionType.Null)
			return;
		// Tìm cell ra, set emotion type = skill type, bỏ ra khỏi list lstSelectedEmotion
		for (int i = 0; i < lstSelectedEmotion.Count; i++) {
			Cell brick = lstSelectedEmotion [i];
			if (brick.row == cell.row && brick.col == cell.col) {
				brick.emotionScr.ChangeEmotionType (skillType);
				lstSelectedEmotion.RemoveAt (i);
				break;
			}
		}
	}

	/// <summary>
	/// Starts the pop of one cell, skipping cells already popping so chained skills cannot pop a
	/// cell twice. Layered obstacles only lose a layer here and do not pop. In boss levels,
	/// Warrior_1 attacks the boss and other tiles go through HidePoppedEmotionInBoss. In normal
	/// levels, goal types fly to their goal icon and others go through HidePoppedEmotionInBoss. The
	/// cell is listed before StartExplore runs.
	/// </summary>
	void StartExploreOneEmotion (Cell cell)
	{
		if (IsCheckedBrick (cell, lstExploringdEmotion))
			return;

		if (!ExploreObstacle (cell.emotionScr))
			return;
		
		if (!ExploreBottle(cell.emotionScr))
			return;
		
		if (isBossBattle) {
			if (cell.emotionScr.emotionType == EnumManager.EmotionType.Warrior_1) {
				BeeAttackBoss (cell);
			} else {
				HidePoppedEmotionInBoss (cell);
			}
		} else {
			if (gameData.currentLevelData.GetRequireTile (cell.emotionScr.emotionType) != null) {
				MoveEmotionRequire (cell);
			} else {
				HidePoppedEmotionInBoss (cell);
			}
		}

		lstExploringdEmotion.Add (cell);
		cell.emotionScr.StartExplore ();
	}

	/// <summary>
	/// Pops the selection and spends one move. The score is 5 times the square of the selection
	/// size, times the combo multiplier: 4 cells give 5 * 4 * 4 = 80, or 160 on a x2 combo. The
	/// size counts every selected cell, including any that StartExploreOneEmotion skipped, while
	/// the combo reads the cells that actually started popping. Moves are clamped at 0; the loss
	/// itself is decided later in CheckEndLevel.
	/// </summary>
	void StartExploreEmotion ()
	{
		AudioManager.instance.PlaySound (SoundName_ENM.gameMatchBee);
		gameStatus = EnumManager.GameStatus.ExploringEmotion;
		lstExploringdEmotion = new List<Cell> ();
		for (int i = 0; i < lstSelectedEmotion.Count; i++) {
			Cell cell = lstSelectedEmotion [i];
			StartExploreOneEmotion (cell);
		}
		// Calculate score
		int comboReward = 1;
		ProcessCombo (ref comboReward, this.lstExploringdEmotion);
		int score = 0;
		score = 5 * lstSelectedEmotion.Count * lstSelectedEmotion.Count;
		int totalScore = score * comboReward;
		totalCurrentScore += totalScore;
		matchInfoUIScr.UpdateScore (totalCurrentScore);

		//FlyingText
		if (lstExploringdEmotion.Count > 0) {
			TxtFlyingScoreScr flyingScore = resourceManager.CreatePrefab_FlyingScore ();
			flyingScore.rt.SetParent (cvUpper3d.transform);
			flyingScore.rt.localScale = new Vector3 (1, 1, 1);
			Vector3 flyingTextPosition = lstExploringdEmotion [0].emotionScr.defaultPosition;
			Vector3 targetPos = matchInfoUIScr.scoreText.transform.position;
			flyingTextPosition.z = flyingScore.transform.position.z;
			targetPos.z = flyingScore.transform.position.z;
			flyingScore.InitMe (score, comboReward, flyingTextPosition, targetPos);
		}
			
		//-1 Remaining Pops in level 
		this.gameData.currentLevelData.remainMoves--;
		if (this.gameData.currentLevelData.remainMoves < 0) {
			this.gameData.currentLevelData.remainMoves = 0;
		}

		DisplayRemainingPop ();   
	}

	/// <summary>
	/// Works out this move's multiplier from the type of the first popped tile. A type different
	/// from last time starts a new chain at 1 with no bonus. The same type advances the chain; only
	/// steps 2, 4, 6, 7, 8, 9, 10 and 12 show a combo and raise the reward, to 2 up to 9. At other
	/// steps the reward stays at the caller's 1. Step 12 resets the count to 0. Popping tile_1_2
	/// three moves in a row gives steps 1, 2, 3 and rewards 1, 2, 1.
	/// </summary>
	void ProcessCombo (ref int comboReward, List<Cell> lstExploringdEmotion)
	{
		if (lstExploringdEmotion.Count < 1) {
			lastExploreEmotionType = EnumManager.EmotionType.Null;
			currentCombo = 0;
			comboReward = 1;
			return;
		}
		EnumManager.EmotionType explore = lstExploringdEmotion [0].emotionScr.emotionType;
		if (explore != lastExploreEmotionType) {
			lastExploreEmotionType = explore;
			currentCombo = 1;
			comboReward = 1;
			return;
		} else {
			currentCombo++;
			switch (currentCombo) {
			case 2:
				DoCombo (1);
				comboReward = 2;
				break;
			case 4:
				DoCombo (2);
				comboReward = 3;
				break;
			case 6:
				DoCombo (3);
				comboReward = 4;
				break;
			case 7:
				DoCombo (4);
				comboReward = 5;
				break;
			case 8:
				DoCombo (5);
				comboReward = 6;
				break;
			case 9:
				DoCombo (6);
				comboReward = 7;
				break;
			case 10:
				DoCombo (7);
				comboReward = 8;
				break;
			case 12:
				DoCombo (8);
				comboReward = 9;
				currentCombo = 0;
				break;
			}
		}
	}

	/// <summary>
	/// Shows the combo number on the upper canvas and plays its sound. The prefab's local position
	/// is saved before SetParent, which keeps the world position by default, and restored
	/// afterwards, so the text sits at the prefab's own offset inside the canvas. It is destroyed
	/// after 3 seconds.
	/// </summary>
	void DoCombo (int combo)
	{
		ComboTextScr comboText = resourceManager.CreatePrefab_ComboText ();
		Vector3 tmpPos = comboText.rt.localPosition;
		comboText.rt.SetParent (cvUpper3d.transform);
		comboText.rt.SetAsLastSibling ();
		comboText.rt.localScale = new Vector3 (1, 1, 1);
		comboText.rt.localPosition = tmpPos;
		comboText.SetComboNumber (combo);
		AudioManager.instance.PlaySoundCombo (combo);

		Utility.DestroyPrefab (comboText.gameObject, 3f);
	}

	/// <summary>
	/// Sends a copy of a popped goal tile to its goal icon. If the UI has no container for the
	/// type, nothing flies and totalFlyingEmotion is not raised. The counter goes up before the
	/// flight and down in the completion callback, before the tile is collected and the level end
	/// checked.
	/// </summary>
	void MoveEmotionRequire (Cell cell)
	{
		RequireEmotionScr requireEmotion = matchInfoUIScr.GetRequireEmotionContainer (cell.emotionScr.emotionType);
		if (requireEmotion == null)
			return;

		Vector3 destPos = requireEmotion.imgEmotion.transform.position;
		EmotionMoveToRequireScr moveToRequire = resourceManager.CreatePrefab_EmotionMoveToRequirePrefab ();
		moveToRequire.gameObject.SetActive (true);
		Vector3 currentPos = cell.emotionScr.transform.position;
		currentPos.z = moveToRequire.gameObject.transform.position.z;
		destPos.z = moveToRequire.gameObject.transform.position.z;

		totalFlyingEmotion++;
		moveToRequire.onMoveToDestCompleted = (EmotionMoveToRequireScr sender) => {
            totalFlyingEmotion--;
            CollectRequireBee(sender.emotionType);
            CheckEndLevel();
        };
		moveToRequire.MoveToRequireEmotion (cell.emotionScr.emotionType, currentPos, destPos, matchAtlas);
	}

	/// <summary>
	/// Sends a copy of a popped Warrior_1 to the boss. On arrival the boss takes 1 damage, the HP
	/// text updates and the level end is checked, so each warrior is worth 1 HP.
	/// </summary>
	void BeeAttackBoss (Cell cell)
	{
		Vector3 destPos = bossManager.goBossCharacter.transform.position;       
		EmotionMoveToRequireScr moveToRequire = resourceManager.CreatePrefab_EmotionMoveToRequirePrefab ();
		moveToRequire.gameObject.SetActive (true);
		Vector3 currentPos = cell.emotionScr.transform.position;
		currentPos.z = moveToRequire.gameObject.transform.position.z;
		destPos.z = moveToRequire.gameObject.transform.position.z;
        
		totalFlyingEmotion++;
		moveToRequire.onMoveToDestCompleted = (EmotionMoveToRequireScr sender) => {
			totalFlyingEmotion--;
			bossManager.BossGetDam ();
			gameData.currentLevelData.HitBoss (1);            
			DisplayBossHp ();
            
			AudioManager.instance.PlaySound (SoundName_ENM.hitBoss);
			CheckEndLevel();

		};
		moveToRequire.AttackBoss (cell.emotionScr.emotionType, currentPos, destPos, matchAtlas);
	}

	/// <summary>
	/// Disposes of a popped tile that feeds no goal, in normal and boss levels alike. It counts as
	/// flying until its callback runs, so CheckEndLevel waits for it too.
	/// </summary>
	void HidePoppedEmotionInBoss (Cell cell)
	{
		EmotionMoveToRequireScr moveToRequire = resourceManager.CreatePrefab_EmotionMoveToRequirePrefab ();
		moveToRequire.gameObject.SetActive (true);
		Vector3 currentPos = cell.emotionScr.transform.position;
		currentPos.z = moveToRequire.gameObject.transform.position.z;
		totalFlyingEmotion++;
		moveToRequire.onMoveToDestCompleted = (EmotionMoveToRequireScr sender) => {
            totalFlyingEmotion--;
            CheckEndLevel();
		};
		moveToRequire.HidePoppedEmotionInBoss (cell.emotionScr.emotionType, currentPos, matchAtlas);
	}

	/// <summary>
	/// Called with each tile whose pop has finished. A skill tile here fires its pattern, chaining
	/// into further pops. Those cells join lstExploringdEmotion before this cell is removed, so the
	/// list cannot empty while chained pops are pending. Chained pops add no score and spend no
	/// move. The cell's type is then set to Null, which is how the rest of the code marks an empty
	/// slot.
	/// </summary>
	public void ExploreDoneEmotion (EmotionScr scr)
	{ 
		if (scr.IsSkillTile ()) {
			List<Cell> lstEmotion = new List<Cell> ();
			GetExploreEmotionBySkill (scr, ref lstEmotion);
			// Play sound explore skill
			if (lstEmotion.Count > 0) {
				AudioManager.instance.PlaySound (SoundName_ENM.gameMatchBee);
			}
			for (int i = 0; i < lstEmotion.Count; i++) {
				StartExploreOneEmotion (lstEmotion [i]);
			}
		}

		scr.emotionType = EnumManager.EmotionType.Null;
		// This is the board field again; the local list above exists only inside the skill block.
		Cell cell = lstEmotion [scr.row] [scr.col];
		// The loop returns right after RemoveAt, so the cached total is never used past the
		// change.
		for (int i = 0, total = lstExploringdEmotion.Count; i < total; i++) {
			Cell cellTemp = lstExploringdEmotion [i];
			if (cell.IsSamePositionInList (cellTemp)) {
				lstExploringdEmotion.RemoveAt (i);
				if (lstExploringdEmotion.Count == 0) {
					// The last popping cell of the move has finished, so gravity and refill can
					// begin.
					ExploreEmotionComplete ();
				}
				return;
			}
		}
			

	}

	/// <summary>
	/// Lost once no moves remain; remainMoves is clamped at 0, so in practice this means
	/// remainMoves == 0.
	/// </summary>
	bool IsLevelLoose ()
	{
		if (gameData.currentLevelData.remainMoves < 1) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Boss levels are won by killing the boss and normal levels by meeting the goals, as reported
	/// by the level data.
	/// </summary>
	bool IsLevelCompleted ()
	{
		if (isBossBattle) {
			return gameData.currentLevelData.isBoosDeath;
		} else {
			return gameData.currentLevelData.isLevelComplted;
		}
	}

	void CheckEndLevel ()
	{
		// Once the level is won or lost, later landings of flying tiles do nothing, so the popups
		// and saves run once.
		if (gameStatus == EnumManager.GameStatus.GameOver)
			return;
		if (gameStatus == EnumManager.GameStatus.LevelCompleted)
			return;
        
		// A win is checked before a loss, and a loss waits until no popped tile is still flying, so a
		// target met on the very last move counts as a win.
		if (IsLevelCompleted ()) {
			LevelCompleted ();
		} else if (IsLevelLoose () && totalFlyingEmotion == 0) {
			LevelLoose ();
		}
	}

	/// <summary>
	/// Runs after the last pop of a move. Gravity moves the remaining tiles down, then Type03
	/// levels refill empty slots from above. With nothing moving, the post-move step runs at once;
	/// otherwise status stays MoveEmotionToNewLoc until every moved tile reports through
	/// MoveEmotionDone.
	/// </summary>
	void ExploreEmotionComplete ()
	{
		if (gameStatus == EnumManager.GameStatus.GameOver) {
			return;
		}

		if (gameStatus == EnumManager.GameStatus.LevelCompleted) {
			return;
		}
        
		List<Cell> lstNewMovingEmotion = new List<Cell> ();
		HideExploredBrickAndFallDownBrickAbove (ref lstNewMovingEmotion);
		lstExploringdEmotion = null;
		lstSelectedEmotion = null;
		if (gameData.currentLevelData.gamePlayType == EnumManager.GamePlayType.Type03) {
			// add emotion cell trống theo vị trí hiện tại
			List<Cell> lstTemp = AddEmotionToEmptyLocation ();
			for (int i = 0; i < lstTemp.Count; i++) {
				lstNewMovingEmotion.Add (lstTemp [i]);
			}
		}
		if (lstNewMovingEmotion.Count < 1) {
			ProcessCreateNewEmotionAfterExplore ();
		} else {
			lstMovingEmotion = lstNewMovingEmotion;
			gameStatus = EnumManager.GameStatus.MoveEmotionToNewLoc;
		}
	}

	/// <summary>
	/// Called as each moving tile arrives, and ignored after the level ends. The arrived cell is
	/// removed from lstMovingEmotion; when none remain, the post-move step for the gameplay type
	/// runs.
	/// </summary>
	public void MoveEmotionDone (EmotionScr scr)
	{
        if (IsEndStage ()) {
            return;
        }
		if (lstMovingEmotion == null) {
			Debug.LogError ("x:" + gameStatus.ToString ());
		}
		Cell cell = lstEmotion [scr.row] [scr.col];
		for (int i = 0, total = lstMovingEmotion.Count; i < total; i++) {
			if (lstMovingEmotion [i].IsSamePositionInList (cell)) {
				lstMovingEmotion.RemoveAt (i);
				break;
			}
		}
		if (lstMovingEmotion.Count == 0) {
			ProcessCreateNewEmotionAfterExplore ();
		}
	}

	/// <summary>
	/// Chooses what happens after tiles settle, by the level's gameplay type. An unknown type logs
	/// an error and leaves the status unchanged, so taps stay blocked.
	/// </summary>
	void ProcessCreateNewEmotionAfterExplore ()
	{
        switch (gameData.currentLevelData.gamePlayType) {
    	    
    	case EnumManager.GamePlayType.Type01:    	    
           ProcessCreateNewEmotionAfterExplore_GamePlayType1 ();
            break;
        case EnumManager.GamePlayType.Type02:
            ProcessCreateNewEmotionAfterExplore_GamePlayType2 ();            
            break;
        case EnumManager.GamePlayType.Type03:
            ProcessCreateNewEmotionAfterExplore_GamePlayType3 ();
            break;
        default:
            Debug.LogError ("Unknown game play type: " + gameData.currentLevelData.gamePlayType.ToString ());
            break;
        }
	}

	/// <summary>
	/// Type01 has no refill; empty columns are closed up to the left. If any tile moved, another
	/// move phase follows and this runs again when it ends; otherwise a new round starts.
	/// </summary>
	void ProcessCreateNewEmotionAfterExplore_GamePlayType1 ()
	{
		lstMovingEmotion = MoveColumnToLeftWhenColumnEmpty ();
		if (lstMovingEmotion.Count > 0) {
			gameStatus = EnumManager.GameStatus.MoveEmotionToNewLoc;	
		} else {
			StartNewRound ();
		}
	}

	/// <summary>
	/// Type02 closes up empty columns and then adds whatever AddEmotionToEmptyColumn returns to the
	/// moving list.
	/// </summary>
	void ProcessCreateNewEmotionAfterExplore_GamePlayType2 ()
	{
		List<Cell> lstTemp = MoveColumnToLeftWhenColumnEmpty ();
		if (lstTemp.Count > 0) {
			lstMovingEmotion = lstTemp;
			List<Cell> lstAddedEmotion = AddEmotionToEmptyColumn ();
			for (int i = 0; i < lstAddedEmotion.Count; i++) {
				lstMovingEmotion.Add (lstAddedEmotion [i]);
			}
			gameStatus = EnumManager.GameStatus.MoveEmotionToNewLoc;
		} else {
			StartNewRound ();	
		}
	}

	/// <summary>
	/// Type03 cells were already refilled in ExploreEmotionComplete, so this goes straight to a new
	/// round.
	/// </summary>
	void ProcessCreateNewEmotionAfterExplore_GamePlayType3 ()
	{
		StartNewRound ();
	}

	/// <summary>
	/// Shifts columns left over empty columns, keeping each tile's row. newColIndex stays -1 until
	/// the first fully empty column, then marks the next column to fill. Earlier columns are left
	/// alone because the scan breaks on their first tile. Later, each column's tiles are copied
	/// into column newColIndex and their old slots destroyed. newColIndex advances only when
	/// something moved, so further empty columns are skipped. With columns 0 full, 1 empty, 2 full,
	/// 3 empty and 4 full, column 2 moves to 1 and column 4 to 2.
	/// </summary>
	List<Cell> MoveColumnToLeftWhenColumnEmpty ()
	{
		List<Cell> lstRes = new List<Cell> ();
		EmotionScr emotionScr = null;
		int newColIndex = -1;
		// Tìm cột trống 
		for (int j = 0; j < gameData.currentLevelData.totalCol; j++) {
			bool isMoved = false;
			bool hasBee = false;
			for (int i = 0; i < gameData.currentLevelData.totalRow; i++) {
				emotionScr = lstEmotion [i] [j].emotionScr;
				if (emotionScr.emotionType == EnumManager.EmotionType.Null) {
					continue;
				}
				hasBee = true;
				// Hack cho cột đầu tran
				if (newColIndex == -1) {
					break;
				}
				ChangeBrick (i, newColIndex, emotionScr);
				lstRes.Add (lstEmotion [i] [newColIndex]);
				lstEmotion [i] [j].emotionScr.DestroyMe ();
				isMoved = true;
			}
			if (!hasBee && newColIndex == -1) {
				newColIndex = j;
			} else if (isMoved) {
				newColIndex++;
			}
		}
		return lstRes;
	}

	/// <summary>
	/// Ends the move cycle. With no valid move left, the level is lost through NoMoreMove and false
	/// is returned. Otherwise the move lists are cleared and status returns to Normal, so taps are
	/// accepted.
	/// </summary>
	bool StartNewRound ()
	{
		// Kiểm tra game hết còn lượt chơi hay ko
		if (IsNoMoreMove ()) {
			NoMoreMove ();
			return false;
		} else {
			// Tạo mới icon tiếp tục
			lstSelectedEmotion = null;
			lstExploringdEmotion = null;
			lstMovingEmotion = null;
			gameStatus = EnumManager.GameStatus.Normal;
		}
		return true;
	}

	/// <summary>
	/// Looks for any legal move: a poppable skill tile, or a cell whose same-type group reaches the
	/// minimum size. Each cell runs its own flood fill, so the cost grows with board size times
	/// group size.
	/// </summary>
	bool IsNoMoreMove ()
	{
		for (int i = 0; i < gameData.currentLevelData.totalRow; i++) {
			for (int j = 0; j < gameData.currentLevelData.totalCol; j++) {
				List<Cell> lstSelected = new List<Cell> ();
				Cell cell = lstEmotion [i] [j];
				// A skill tile can be popped on its own, so its presence alone means a move
				// exists even with no matching neighbours.
				if (cell.CanPop () && cell.emotionScr.IsSkillTile ()) {
					return false;
				}
				if (ProcessSelectedEmotion (cell, ref lstSelected)) {
					return false;
				}

			}
		}
		return true;
	}

	/// <summary>
	/// Gives an empty cell a random valid tile and drops it in from above, stacked by its order
	/// among the column's refilled cells.
	/// </summary>
	void RespawnCell (ref Cell cell, int totalEmotionHasAppearOnCol)
	{
		EmotionScr emotionScr = cell.emotionScr;
		EnumManager.EmotionType emotionType = this.CreateRandomNormalEmotion ();
		emotionScr.ChangeEmotionType (emotionType);
		Vector3 emotionApearPos = CalculateEmotionApearPos (cell, totalEmotionHasAppearOnCol);
		emotionApearPos.z = emotionScr.transform.position.z;
		emotionScr.ChangeToNormalStatusAndMoveToMyLocation (emotionApearPos);
	}

	/// <summary>
	/// True if any row of the column holds a type other than Null.
	/// </summary>
	bool HasEmotionOnColumn (int xCol)
	{
		EmotionScr emotionScr = null;
		for (int i = 0; i < gameData.currentLevelData.totalRow; i++) {
			emotionScr = lstEmotion [i] [xCol].emotionScr;
			if (emotionScr.emotionType != EnumManager.EmotionType.Null) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Win sequence. The star count is read from remainMoves before WinLevel records the win. The
	/// popup opens after the score has been added to highScore, and the data is then saved. Status
	/// is set last to LevelCompleted, which stops CheckEndLevel, ExploreEmotionComplete and
	/// MoveEmotionDone from doing more.
	/// </summary>
	void LevelCompleted ()
	{
		AndroidPackage.instance.HideBanner ();
		AndroidPackage.instance.LogLevel (AndroidPackage.LogLevelType.win_level, gameData.currentPlayingMapNode);
		fbShareIsBoss = gameData.currentLevelData.isBossLevel;
		fbShareLevel = gameData.currentPlayingMapNode;
		fbShareScore = totalCurrentScore;
		AndroidPackage.instance.LBAddScore (totalCurrentScore, "win-" + gameData.currentPlayingMapNode.ToString (), null, null);
		gameData.highScore += totalCurrentScore;
		int star = gameData.GetWinStar (gameData.currentLevelData.remainMoves);
		ShowWinBox (star);
		gameData.WinLevel (gameData.currentLevelData.remainMoves);
		SaveGameInfo ();
		gameStatus = EnumManager.GameStatus.LevelCompleted;
	}

	/// <summary>
	/// Loss when moves run out. A new UserData has its energy loaded before LoseLevel is called on
	/// it. The score is added to highScore and zeroed after the popup opens, and status becomes
	/// GameOver.
	/// </summary>
	public void LevelLoose ()
	{
		AndroidPackage.instance.HideBanner ();
		AndroidPackage.instance.LogLevel (AndroidPackage.LogLevelType.lose_level, gameData.currentPlayingMapNode);
		UserData userData = new UserData ();
		userData.LoadEnergy ();
		userData.LoseLevel ();
		gameData.highScore += totalCurrentScore;
       
		ShowLoseBox ();
		totalCurrentScore = 0;
		SaveGameInfo ();
		gameStatus = EnumManager.GameStatus.GameOver;
	}

	/// <summary>
	/// Loss when no legal move is left. It mirrors LevelLoose, but logs no level event and leaves
	/// totalCurrentScore as it is.
	/// </summary>
	void NoMoreMove ()
	{
		AndroidPackage.instance.HideBanner ();
		UserData userData = new UserData ();
		userData.LoadEnergy ();
		userData.LoseLevel ();
		gameData.highScore += totalCurrentScore;
		ShowLoseBox ();
		SaveGameInfo ();
		gameStatus = EnumManager.GameStatus.GameOver;
	}

	/// <summary>
	/// Flood-fills the cell's same-type group into lstExploreEmotion and returns true when the
	/// group is big enough to pop. A cell that cannot pop gives false at once, and a
	/// Skill_Rectangle cell is a valid selection on its own. In every other case the caller's list
	/// is replaced through ref by a fresh one, so anything it held before is dropped.
	/// </summary>
	bool ProcessSelectedEmotion (Cell cell, ref List<Cell> lstExploreEmotion)
	{
		if (!cell.CanPop ()) {
			return false;
		}
		EmotionScr scrCell = cell.emotionScr;
		// trường hợp cell này là chính nó làm skill rectangle -> khỏi xử lí nữa -> luôn true
		if (scrCell.emotionType == EnumManager.EmotionType.Skill_Rectangle) {
			lstExploreEmotion.Add (cell);
			return true;
		}

		lstExploreEmotion = new List<Cell> ();
		List<Cell> lstCheckingEmotion = new List<Cell> ();

		lstCheckingEmotion.Add (cell);
		// Tìm cell thỏa mãn game rule: IsNoMore move -> tìm trương hợp skill rectangle

		if (AcceptFallingBrick (lstCheckingEmotion, ref lstExploreEmotion)) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Runs the game rule on the starting cells and reports whether anything qualified. The list
	/// made on the first line is replaced by the caller's list straight away.
	/// </summary>
	protected bool AcceptFallingBrick (List<Cell> lstAcceptBrick, ref List<Cell> LstExploredBrick)
	{
		List<Cell> LstCheckingBrick = new List<Cell> ();
		LstCheckingBrick = lstAcceptBrick;
		// Phần có thể thay đổi
		ProcessGameRule (LstCheckingBrick, ref LstExploredBrick);

		if (LstExploredBrick.Count == 0) {
			// Không có gì để explore hết
			return false;
		}

		return true;
	}

	/// <summary>
	/// Applies the same-type rule from each starting cell and adds qualifying groups to
	/// LstExploredBrick, creating it if it is null. A grid slot with no tile script throws, naming
	/// its row and col.
	/// </summary>
	public void ProcessGameRule (List<Cell> LstCheckingBrick, ref List<Cell> LstExploredBrick)
	{
		if (LstExploredBrick == null) {
			LstExploredBrick = new List<Cell> ();
		}

		for (int i = 0; i < LstCheckingBrick.Count; i++) {
			Cell Brick = lstEmotion [LstCheckingBrick [i].row] [LstCheckingBrick [i].col];
			EmotionScr scriptBrick = Brick.emotionScr;
			if (scriptBrick == null) {
				throw new System.Exception ("CheckingBrick is null at " + "ProcessGameRule " + "[LstCheckingBrick[i_CheckingBrick].row : " + LstCheckingBrick [i].row + "] " + "[LstCheckingBrick[i_CheckingBrick].col : " + LstCheckingBrick [i].col + "]");
			}

			ProcessGameRule_TheSame (Brick, ref LstExploredBrick);
		}
	}

	// Tìm emotion cùng type liền kề
	protected void ProcessGameRule_TheSame (Cell CheckingBrick, ref List<Cell> LstExploredBrick)
	{
		// Starts the group with the cell itself, grows it through matching neighbours, and keeps
		// it only if it reaches the minimum size.
		List<Cell> LstCheckingBrick = new List<Cell> ();
		LstCheckingBrick.Add (CheckingBrick);

		// Tìm tất cả brick hợp lệ nối nhau
		ProcessGameRule_TheSame_Process_Straight (CheckingBrick, ref LstCheckingBrick);

		AddValidBrickToExploredBrick (LstCheckingBrick, ref LstExploredBrick);
	}

	// Tìm các emotion cùng type theo kiểu đi từng ô rồi "sờ" xung quanh
	protected void ProcessGameRule_TheSame_Process_Straight (Cell CheckingBrick, ref List<Cell> LstCheckingBrick)
	{
		// Depth-first search. Each of the four neighbours (left, right, the row above, the row
		// below) that qualifies is added and searched from by recursion, so the depth can reach
		// the group size. For three tile_1_1 in a row tapped in the middle, the left one is added
		// and searched first, finding nothing new, and then the right one is added.
		int Row = 0;
		int Col = 0;

		Row = CheckingBrick.row;
		Col = CheckingBrick.col - 1;
		ProcessGameRule_TheSame_Process_Straight_AddBrick (Row, Col, CheckingBrick, ref LstCheckingBrick);

		Row = CheckingBrick.row;
		Col = CheckingBrick.col + 1;
		ProcessGameRule_TheSame_Process_Straight_AddBrick (Row, Col, CheckingBrick, ref LstCheckingBrick);

		Row = CheckingBrick.row + 1;
		Col = CheckingBrick.col;
		ProcessGameRule_TheSame_Process_Straight_AddBrick (Row, Col, CheckingBrick, ref LstCheckingBrick);

		Row = CheckingBrick.row - 1;
		Col = CheckingBrick.col;
		ProcessGameRule_TheSame_Process_Straight_AddBrick (Row, Col, CheckingBrick, ref LstCheckingBrick);

		return;
	}

	/// <summary>
	/// Adds one qualifying neighbour and continues the search from it.
	/// </summary>
	protected void ProcessGameRule_TheSame_Process_Straight_AddBrick (int Row, int Col, Cell CompareBrick, ref List<Cell> LstCheckingBrick)
	{
		Cell AddBrick = ProcessGameRule_TheSame_Process_AddBrick (Row, Col, CompareBrick, LstCheckingBrick);
		if (AddBrick == null) {
			return;
		}
		LstCheckingBrick.Add (AddBrick);
		ProcessGameRule_TheSame_Process_Straight (AddBrick, ref LstCheckingBrick);
	}

	/*
	Hàm xét điều kiện để add brick vào list các brick hợp lệ
	*/
	protected Cell ProcessGameRule_TheSame_Process_AddBrick (int Row, int Col, Cell CompareBrick, List<Cell> LstCheckingBrick)
	{
		// Returns the neighbour only if it is on the board, holds a tile, can pop, matches the
		// compared type and is not already in the group; otherwise returns null.
		Cell AddBrick = null;
		// Check if brick exist
		if (!GetBrickInList_Safe (ref AddBrick, Row, Col)) {
			return null;
		}

		if (!AddBrick.CanPop ())
			return null;

		// Check if type equal
		if (AddBrick.emotionScr.emotionType != CompareBrick.emotionScr.emotionType) {
			return null;
		}

		// Check if it's already checked
		if (IsCheckedBrick (AddBrick, LstCheckingBrick)) {
			return null;
		}

		// Return
		return AddBrick;
	}

	/*
	Hàm lấy brick nếu có trong list AffectedBrick
	Cần hơn chuỗi if () if() if ()...
	 */
	public bool GetBrickInList_Safe (ref Cell ValidBrick, int Row, int Col)
	{
		// Clears the output cell first, so a false return always leaves it null. Returns true only
		// for an on-board slot whose type is not Null.
		ValidBrick = null;

		if (Row < 0) {
			return false;
		}

		if (Row >= gameData.currentLevelData.totalRow) {
			return false;
		}

		if (Col < 0) {
			return false;
		}

		if (Col >= gameData.currentLevelData.totalCol) {
			return false;
		}

		if (lstEmotion [Row] [Col].emotionScr.emotionType == EnumManager.EmotionType.Null) {
			return false;
		}

		ValidBrick = lstEmotion [Row] [Col];

		return true;
	}
    
	/*
	Hàm kiểm tra xem 1 brick có nằm trong list đã kiểm tra chưa
	LstCheckedBrick: List các brick đã đối chiếu
	CheckingBrick: Brick cần kiểm tra
	 */
	protected bool IsCheckedBrick (Cell CheckingBrick, List<Cell> LstCheckedBrick)
	{
		// A null list counts as empty. Cells are compared through IsSamePositionInList in a linear
		// scan.
		if (LstCheckedBrick == null) {
			return false;
		}

		for (int i = 0; i < LstCheckedBrick.Count; i++) {
			if (CheckingBrick.IsSamePositionInList (LstCheckedBrick [i])) {
				return true;
			}
		}

		return false;
	}

	/*
    LstValidBrick: Liên kết giữa các brick thỏa mãn điều kiện cần, 
    sau khi liên kết được thì được thêm vào list hợp lệ LstExploredBrick
     */
	protected void AddValidBrickToExploredBrick (List<Cell> LstValidBrick, ref List<Cell> LstExploredBrick)
	{
		// Groups smaller than minimumNumberBrickAllowExplore (2) are dropped whole, so a lone tile
		// is never a move; larger groups are merged in without duplicates.
		int MinimumNumberBrickAllowExplore = this.minimumNumberBrickAllowExplore;

		if (LstValidBrick.Count < MinimumNumberBrickAllowExplore) {
			return;
		}

		for (int i = 0; i < LstValidBrick.Count; i++) {
			if (!IsCheckedBrick (LstValidBrick [i], LstExploredBrick)) {
				LstExploredBrick.Add (LstValidBrick [i]);
			}
		}
	}

	/// <summary>
	/// Gravity, column by column from the bottom row up. IndexTarget is the lowest slot the next
	/// tile may fall into. Null slots are skipped and leave it behind, a freeze obstacle stays put
	/// and moves it to the row above itself, and a tile already at IndexTarget stays. Any other
	/// tile is copied down into IndexTarget, its old slot destroyed and the receiving cell listed
	/// as moving. From the bottom, A, Null, B becomes A, B, Null, while Null, freeze, B stays as it
	/// is.
	/// </summary>
	public void HideExploredBrickAndFallDownBrickAbove (ref List<Cell> LstAffectedBrick)
	{
		EmotionScr Brick = null;
		lstExploringdEmotion = null;

		for (int j = 0; j < gameData.currentLevelData.totalCol; j++) {
			int IndexTarget = 0;
			for (int i = 0; i < gameData.currentLevelData.totalRow; i++) {
				Brick = lstEmotion [i] [j].emotionScr;
				if (Brick.emotionType == EnumManager.EmotionType.Null) {
					continue;
				}
				// Nếu đụng vào vị trí đóng băng thì giữ nguyên, ko rơi xuống
				if (Brick.IsFreezeObstacle ()) {
					IndexTarget = i + 1;
					continue;
				}
				if (IndexTarget == i) {
					IndexTarget++;
					continue;
				}
				ChangeBrick (IndexTarget, j, Brick);
				LstAffectedBrick.Add (lstEmotion [IndexTarget] [j]);
				lstEmotion [i] [j].emotionScr.DestroyMe ();
				IndexTarget++;
			}
		}
	}

	/// <summary>
	/// Moves a tile into slot row, col: the slot takes the tile's type and animates from the tile's
	/// defaultPosition to its own place. Clearing the source slot is left to the caller.
	/// </summary>
	public void ChangeBrick (int row, int col, EmotionScr Brick_Temp)
	{
		lstEmotion [row] [col].emotionScr.ChangeEmotionType (Brick_Temp.emotionType);
		lstEmotion [row] [col].emotionScr.ChangeToNormalStatusAndMoveToMyLocation (Brick_Temp.defaultPosition);
	}

	/// <summary>
	/// True if any row above row in the same column holds a freeze obstacle;
	/// AddEmotionToEmptyLocation leaves such slots empty.
	/// </summary>
	bool HasFreezeObstacleAbove (int row, int col)
	{
		for (int i = row + 1; i < gameData.currentLevelData.totalRow; i++) {
			Cell cell = lstEmotion [i] [col];
			EmotionScr scr = cell.emotionScr;
			if (scr.IsFreezeObstacle ()) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Chỉ tương thích GamePlayType3
	/// </summary>
	List<Cell> AddEmotionToEmptyLocation ()
	{
		// Refills every empty slot that has no freeze obstacle above it with a random tile falling
		// from above. Slots are visited bottom row first, so in each column the lowest slot gets
		// order 1 and starts lowest. SetObstacle may then turn some refilled cells into
		// Obstacle_1. The refilled cells are returned so they join the moving list.
		List<Cell> lstRes = new List<Cell> ();
		Dictionary<int,int> dicColToCount = new Dictionary<int, int>();

		for (int i = 0; i < gameData.currentLevelData.totalRow; i++) {
			for (int j = 0; j < gameData.currentLevelData.totalCol; j++) {
				Cell cell = lstEmotion [i] [j];
				EmotionScr scr = cell.emotionScr;
				if (scr.emotionType != EnumManager.EmotionType.Null)
					continue;
				if (HasFreezeObstacleAbove (i, j)) {
					continue;
				}
				if (dicColToCount.ContainsKey (j)) {
					dicColToCount [j] = dicColToCount [j] + 1;
				} else {
					dicColToCount.Add (j, 1);
				}
				RespawnCell (ref cell, dicColToCount[j]);
				lstRes.Add (cell);
			}
		}
		SetObstacle (lstRes);
		return lstRes;
	}

	List<Cell> AddEmotionToEmptyColumn ()
	{
        throw new System.Exception ("Bỏ type này");
	}

	/// <summary>
	/// Skill_Rectangle takes the 3 by 3 block around the skill cell, minus the cell itself, clipped
	/// to the board and limited to cells CanExplore allows: 3 cells at a corner and up to 8 in the
	/// middle.
	/// </summary>
	void GetEmotionExploreBySkill_Rectangle (EmotionScr scr, ref List<Cell> lst)
	{
		int distance = 1;
		int minCol = scr.col - distance;
		int maxCol = scr.col + distance;
		int maxRow = scr.row + distance;
		int minRow = scr.row - distance;
		for (int i = minRow; i <= maxRow; i++) {
			if (i < 0)
				continue;
			if (i >= gameData.currentLevelData.totalRow)
				continue;
			for (int j = minCol; j <= maxCol; j++) {
				if (j < 0)
					continue;
				if (j >= gameData.currentLevelData.totalCol)
					continue;
				if (i == scr.row && j == scr.col)
					continue;
				if (!lstEmotion [i] [j].CanExplore ())
					continue;
				lst.Add (lstEmotion [i] [j]);

			}
		}
	}

	/// <summary>
	/// Skill_Horizal takes every explorable cell in the skill's row except the skill cell.
	/// </summary>
	void GetEmotionExploreBySkill_Horizal (EmotionScr scr, ref List<Cell> lst)
	{
		int i = scr.row;
		for (int j = 0; j < gameData.currentLevelData.totalCol; j++) {
			if (i == scr.row && j == scr.col)
				continue;
			if (!lstEmotion [i] [j].CanExplore ())
				continue;
			lst.Add (lstEmotion [i] [j]);
		}

	}

	/// <summary>
	/// Skill_Vertical takes every explorable cell in the skill's column except the skill cell.
	/// </summary>
	void GetEmotionExploreBySkill_Vertical (EmotionScr scr, ref List<Cell> lst)
	{
		int j = scr.col;
		for (int i = 0; i < gameData.currentLevelData.totalRow; i++) {
			if (i == scr.row && j == scr.col)
				continue;
			if (!lstEmotion [i] [j].CanExplore ())
				continue;
			lst.Add (lstEmotion [i] [j]);
			
		}
	}

	/// <summary>
	/// Skill_Same_N takes explorable cells of the matching tile_1_N type. The scan runs bottom row
	/// first and left to right, so when more than 9 match, the lowest ones are taken. An unknown
	/// skill type logs an error.
	/// </summary>
	void GetEmotionExploreBySkill_SameType (EmotionScr scr, ref List<Cell> lst)
	{
		EnumManager.EmotionType emotionType = EnumManager.EmotionType.Null;
		switch (scr.emotionType) {
		case EnumManager.EmotionType.Skill_Same_1:
			emotionType = EnumManager.EmotionType.tile_1_1;
			break;
		case EnumManager.EmotionType.Skill_Same_2:
			emotionType = EnumManager.EmotionType.tile_1_2;
			break;
		case EnumManager.EmotionType.Skill_Same_3:
			emotionType = EnumManager.EmotionType.tile_1_3;
			break;
		case EnumManager.EmotionType.Skill_Same_4:
			emotionType = EnumManager.EmotionType.tile_1_4;
			break;
		case EnumManager.EmotionType.Skill_Same_5:
			emotionType = EnumManager.EmotionType.tile_1_5;
			break;
		case EnumManager.EmotionType.Skill_Same_6:
			emotionType = EnumManager.EmotionType.tile_1_6;
			break;
		default:
			Debug.LogError ("Unprocessed :" + scr.emotionType.ToString ());
			break;
		}

		int counter = 0;
		// Số bee explode tối thiểu với skill này phải là 9, nhưng phòng ngừa max là 9
		int MIN_LIMIT = 9;
		for (int i = 0; i < gameData.currentLevelData.totalRow; i++) {

			for (int j = 0; j < gameData.currentLevelData.totalCol; j++) {
				if (i == scr.row && j == scr.col)
					continue;
				if (!lstEmotion [i] [j].CanExplore ())
					continue;
				if (lstEmotion [i] [j].emotionScr.emotionType != emotionType)
					continue;
				lst.Add (lstEmotion [i] [j]);
				counter++;
				if (counter >= MIN_LIMIT) {
					return;
				}
			}

		}


	}
	#endregion

	#region Match Popup Management
	/// <summary>
	/// Opens the win popup with the stars, score and high score. Its continue callback clears
	/// itself, then changes to the Map scene and closes the popup.
	/// </summary>
	void ShowWinBox (int star)
	{
		GameObject popup = Utility.OpenPopup (ResourceManager.winLevelPrefab);           
		WinLevelScr winLevelScr = popup.GetComponent<WinLevelScr> ();
		winLevelScr.gameObject.SetActive (true);
		winLevelScr.InitMe (gameData.currentLevelData, star, this.totalCurrentScore, gameData.highScore);
		winLevelScr.onContinue = () => {
			winLevelScr.onContinue = null;
			OnClickGoToMap ();
			winLevelScr.Close ();
		};


	}

	/// <summary>
	/// Opens the lose popup. Its continue callback clears itself, then changes to the Map scene and
	/// closes the popup.
	/// </summary>
	void ShowLoseBox ()
	{
		GameObject popup = Utility.OpenPopup (ResourceManager.loseLevelPrefab);            
		LoseLevelScr loseLevelScr = popup.GetComponent<LoseLevelScr> ();
		loseLevelScr.gameObject.SetActive (true);
		loseLevelScr.InitMe (gameData.currentLevelData, this.matchInfoUIScr);

		loseLevelScr.onContinue = () => {
			loseLevelScr.onContinue = null;
			OnClickGoToMap ();
			loseLevelScr.Close();
		};

	}

	/// <summary>
	/// Leaves the match for the Map scene through ChangeScreenScr.
	/// </summary>
	void OnClickGoToMap ()
	{
		ChangeScreenScr.instance.ChangeScene ("Map", null);
	}
	#endregion

	#region Build-in Functions
	/// <summary>
	/// If the game was not entered through the splash scene, loads it and disables this component,
	/// so Unity calls neither Start nor Update here, and instance and gameData are never set.
	/// Otherwise sets the singleton, loads the saved data, hides the boss until the level type is
	/// known, and prepares the match prefabs before Start uses them.
	/// </summary>
	void Awake ()
	{
		if (!SplashScr.isEnterSplash) {
			SceneManager.LoadScene ("Splash");
			enabled = false;
			return;
		}

		instance = this;
		gameData = new GameData ();
		gameData.LoadData ();
		bossManager.HideBoss ();
		resourceManager = new ResourceManager ();
		resourceManager.SetupPrefabForMatch ();
        
		AudioManager.instance.PlayGameMusic ();
	}

	/// <summary>
	/// Logs the level start and opens the target popup; the board is built only when the player
	/// presses Play.
	/// </summary>
	void Start ()
	{
		AndroidPackage.instance.LogLevel (AndroidPackage.LogLevelType.start_level, gameData.currentPlayingMapNode);
		ShowTargetBox ();
	}

	/// <summary>
	/// Escape, which is also the Android back button, opens settings instead of reading a tap that
	/// frame.
	/// </summary>
	void Update ()
	{      
		if (Input.GetKeyDown (KeyCode.Escape)) {
			matchInfoUIScr.OnSettingClick ();
		} else {
			ProcessInput ();
		}
	}

	/// <summary>
	/// True once the level is won or lost.
	/// </summary>
	bool IsEndStage ()
	{
		if (gameStatus == EnumManager.GameStatus.GameOver)
			return true;
		
		if (gameStatus == EnumManager.GameStatus.LevelCompleted) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reads a tap when the left button or a touch is released, but only in Normal status and with
	/// no PopupBackground under the popup canvas. A 3D physics raycast from the main camera finds
	/// the tile, which must carry the Emotion tag.
	/// </summary>
	void ProcessInput ()
	{
		// Every process input that you want to use be in place here
		if (gameStatus != EnumManager.GameStatus.Normal)
			return;
		if(GameManager.instance.canvasCanvasPopup.Find("PopupBackground")!=null)
			return;
		if (Input.GetMouseButtonUp (0)) {
			ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			if (!Physics.Raycast (ray, out hit, Mathf.Infinity))
				return;
			switch (gameStatus) {
			case EnumManager.GameStatus.Normal:
				if (hit.transform.gameObject.tag == "Emotion") {
					SelectEmotion (hit.transform.gameObject);
				}
				break;
			default:
				break;
			}

		}
	}
	#endregion

}
