using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ixroRex;

/// <summary>
/// The match HUD: level, score and one slot per goal of the level.
/// </summary>
public class MatchInfoUIScr : MonoBehaviour
{
	[HideInInspector]
	public MatchScr matchScr;

	public Text scoreText;

	public Text txtLevel;

	public List<RequireEmotionScr> lstRequireEmotion;

	/// <summary>
	/// Fills one slot per goal and hides the others; a boss level shows no goal slot.
	/// </summary>
	public void InitMe(MatchScr matchScr)
	{
		this.matchScr = matchScr;
		List<LeveDataRequireTile2> requireTile = matchScr.gameData.currentLevelData.requireTile;
		for (int i = 0; i < lstRequireEmotion.Count; i++)
		{
			bool hasGoal = i < requireTile.Count && !matchScr.isBossBattle;
			lstRequireEmotion[i].gameObject.SetActive(hasGoal);
			if (hasGoal)
			{
				lstRequireEmotion[i].InitMe(requireTile[i]);
			}
		}
	}

	public void UpdateCurrentLevel(int level)
	{
		txtLevel.text = "Level " + level;
	}

	public void UpdateScore(int score)
	{
		scoreText.text = score.ToString();
	}

	public void UpdateRequireScore(LeveDataRequireTile2 requireTile)
	{
		RequireEmotionScr requireEmotion = GetRequireEmotionContainer(requireTile.tile);
		if (requireEmotion != null)
		{
			requireEmotion.SetRemain(requireTile.remain);
		}
	}

	/// <summary>
	/// The shown slot of that goal, or null when the level has no such goal.
	/// </summary>
	public RequireEmotionScr GetRequireEmotionContainer(EnumManager.EmotionType emotionType)
	{
		return lstRequireEmotion.Find(x => x.gameObject.activeSelf && x.emotionType == emotionType);
	}

	public void OnSettingClick()
	{
		Utility.OpenPopup(ResourceManager.matchSettingPopup1Prefab);
	}
}
