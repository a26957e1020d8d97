/*
 * Serves prefabs from Resources in two ways. The twelve static properties in the popups region
 * each load their prefab through Utility.LoadRefabs on first read and keep it in a static field,
 * so the cache is shared by all callers. The eleven match prefabs are instance fields, loaded
 * together by SetupPrefabForMatch. The Create methods copy them through Utility.CreatePrefab.
 * Those fields stay null on an instance until SetupPrefabForMatch has run on it.
 */
using UnityEngine;
using ixroRex;

/// <summary>
/// Prefabs under Resources. The popups are static and each loads once on first read; the match
/// pieces are loaded by SetupPrefabForMatch and created through the instance.
/// </summary>
public class ResourceManager
{
	#region popups
	private static GameObject _messageBox, _mapNodeTargetPrefab, _mapLevelClosedPrefab, _mapLivesPopupPrefab, _mapNodeButtonPrefab,
		_levelTargetInGamePrefab, _winLevelPrefab, _loseLevelPrefab, _mapRankingPopup2Prefab, _matchSettingPopup1Prefab,
		_rateBoxPrefab, _mapSettingPopupPrefab;

	/// <summary>
	/// Caches through the ref parameter. The first read loads the asset and stores it in the
	/// caller's static field, and later reads return the stored object. If nothing loads, or the
	/// `as` cast gives null because the asset is not a GameObject, the field stays null and the
	/// next read tries the load again.
	/// </summary>
	private static GameObject LoadOnce(ref GameObject prefab, string path)
	{
		if (prefab == null)
		{
			prefab = Utility.LoadRefabs(path) as GameObject;
		}
		return prefab;
	}

	/// <summary>
	/// Each property pairs one static field with one Resources path. A new prefab needs its own
	/// field in the declaration above, because two properties sharing a field would both return
	/// whichever prefab loaded first.
	/// </summary>
	public static GameObject messageBox { get { return LoadOnce(ref _messageBox, "Popups/MessageBox"); } }
	public static GameObject mapNodeTargetPrefab { get { return LoadOnce(ref _mapNodeTargetPrefab, "Popups/MapNodeTarget"); } }
	public static GameObject mapLevelClosedPrefab { get { return LoadOnce(ref _mapLevelClosedPrefab, "Popups/MapLevelClosed"); } }
	public static GameObject mapLivesPopupPrefab { get { return LoadOnce(ref _mapLivesPopupPrefab, "Popups/LivesPopup"); } }
	/// <summary>
	/// This path lies under Map rather than Popups, yet it uses the same static cache as the
	/// popups.
	/// </summary>
	public static GameObject mapNodeButtonPrefab { get { return LoadOnce(ref _mapNodeButtonPrefab, "Map/MapNodeButton"); } }
	public static GameObject levelTargetInGamePrefab { get { return LoadOnce(ref _levelTargetInGamePrefab, "Popups/LevelTargetInGame"); } }
	public static GameObject winLevelPrefab { get { return LoadOnce(ref _winLevelPrefab, "Popups/WinLevel"); } }
	public static GameObject loseLevelPrefab { get { return LoadOnce(ref _loseLevelPrefab, "Popups/LoseLevel"); } }
	public static GameObject mapRankingPopup2Prefab { get { return LoadOnce(ref _mapRankingPopup2Prefab, "Popups/RankingPopup2"); } }
	public static GameObject matchSettingPopup1Prefab { get { return LoadOnce(ref _matchSettingPopup1Prefab, "Popups/MatchSettingPopup1"); } }
	public static GameObject rateBoxPrefab { get { return LoadOnce(ref _rateBoxPrefab, "Popups/RateBox"); } }
	public static GameObject mapSettingPopupPrefab { get { return LoadOnce(ref _mapSettingPopupPrefab, "Popups/MapSettingPopup"); } }
	#endregion

	#region match
	/// <summary>
	/// Unlike the popup cache, these are per instance, so each ResourceManager holds its own
	/// references.
	/// </summary>
	private GameObject emotionPrefab, cellBgPrefab, emotionExploringPrefab, effExploreAllEmotionPrefab,
		fxBallPinkPrefab, fxBallYellowPrefab, fxBallGreenPrefab, fxBallRedPrefab,
		flyingScorePrefab, comboTextPrefab, emotionMoveToRequirePrefab;

	/// <summary>
	/// Reloads all eleven prefabs on every call, overwriting earlier references. A path that loads
	/// nothing leaves its field null, and this method reports nothing.
	/// </summary>
	public void SetupPrefabForMatch()
	{
		emotionPrefab = Utility.LoadRefabs("Match/Emotion") as GameObject;
		cellBgPrefab = Utility.LoadRefabs("Match/CellBg") as GameObject;
		emotionExploringPrefab = Utility.LoadRefabs("Match/EmotionExploring") as GameObject;
		effExploreAllEmotionPrefab = Utility.LoadRefabs("Match/EffExploreAllEmotion") as GameObject;
		fxBallPinkPrefab = Utility.LoadRefabs("Match/Fx_Ball_pink") as GameObject;
		fxBallYellowPrefab = Utility.LoadRefabs("Match/Fx_Ball_yellow") as GameObject;
		fxBallGreenPrefab = Utility.LoadRefabs("Match/Fx_Ball_green") as GameObject;
		fxBallRedPrefab = Utility.LoadRefabs("Match/Fx_Ball_red") as GameObject;
		flyingScorePrefab = Utility.LoadRefabs("Match/FlyingScore") as GameObject;
		comboTextPrefab = Utility.LoadRefabs("Match/ComboText") as GameObject;
		emotionMoveToRequirePrefab = Utility.LoadRefabs("Match/EmotionMoveToRequire") as GameObject;
	}

	/// <summary>
	/// Each Create call returns a fresh copy made by Utility.CreatePrefab from the stored prefab;
	/// the stored prefab itself is never returned by this class.
	/// </summary>
	public GameObject CreatePrefab_Emotion() { return Utility.CreatePrefab(emotionPrefab); }
	public GameObject CreatePrefab_CellBgPrefab() { return Utility.CreatePrefab(cellBgPrefab); }
	public GameObject CreatePrefab_EmotionExploring() { return Utility.CreatePrefab(emotionExploringPrefab); }
	public GameObject CreatePrefab_EffExploreAllEmotion() { return Utility.CreatePrefab(effExploreAllEmotionPrefab); }
	public GameObject CreatePrefab_Fx_Ball_pink() { return Utility.CreatePrefab(fxBallPinkPrefab); }
	public GameObject CreatePrefab_Fx_Ball_yellow() { return Utility.CreatePrefab(fxBallYellowPrefab); }
	public GameObject CreatePrefab_Fx_Ball_green() { return Utility.CreatePrefab(fxBallGreenPrefab); }
	public GameObject CreatePrefab_Fx_Ball_red() { return Utility.CreatePrefab(fxBallRedPrefab); }
	/// <summary>
	/// These three also fetch a script from the new copy with GetComponent. If the prefab lacks
	/// that script, they return null, though the copy has still been created.
	/// </summary>
	public TxtFlyingScoreScr CreatePrefab_FlyingScore() { return Utility.CreatePrefab(flyingScorePrefab).GetComponent<TxtFlyingScoreScr>(); }
	public ComboTextScr CreatePrefab_ComboText() { return Utility.CreatePrefab(comboTextPrefab).GetComponent<ComboTextScr>(); }
	public EmotionMoveToRequireScr CreatePrefab_EmotionMoveToRequirePrefab() { return Utility.CreatePrefab(emotionMoveToRequirePrefab).GetComponent<EmotionMoveToRequireScr>(); }
	#endregion
}
