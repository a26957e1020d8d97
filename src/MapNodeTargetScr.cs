/*
 * Fills the pre-play popup for a level. It shows the level number, then either the boss target
 * (pop count and insect HP) or the normal target (pop count and required tiles), then tints the
 * three stars by the stars already earned. The play button only invokes onPlay, so whoever opens
 * the popup decides what starting the level does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class MapNodeTargetScr : PopupScr
{
	public Color enabledColor;

	public Color disabledColor;

	public Image leftStarImage;

	public Image middleStarImage;

	public Image rightStarImage;

	public Text txtLevel;

	public GameObject goTargetNormalLevel;

	public Text txtTotalPopNormalLevel;

	public List<Image> lstBeeTargetImage;

	public List<Text> lstBeeTargetText;

	public GameObject goTargetBossLevel;

	public Text txtTotalPopBossLevel;

	public Text txtBossHp;

	public Action onPlay;

	public void InitMe(LevelData2 levelData, int starsObtained)
	{
		gameObject.SetActive(true);
		// Both target panels are hidden first, so a reused popup shows only the one for this
		// level.
		goTargetNormalLevel.SetActive(false);
		goTargetBossLevel.SetActive(false);
		txtLevel.text = "Level " + levelData.level;
		if (levelData.isBossLevel)
		{
			goTargetBossLevel.SetActive(true);
			txtTotalPopBossLevel.text = "Pop: " + levelData.totalMove;
			txtBossHp.text = "Insect HP: " + levelData.bossHp;
		}
		else
		{
			goTargetNormalLevel.SetActive(true);
			txtTotalPopNormalLevel.text = levelData.totalMove + " Pop";
			// The required tile kinds and counts go into the paired image and text lists.
			ixroRex.Utils.SetRequireDataToUI(lstBeeTargetImage, lstBeeTargetText, levelData.requireTile);
		}
		// A star count outside 0 to 3 matches no case and leaves the star colours unchanged.
		switch (starsObtained)
		{
		case 0:
			leftStarImage.color = disabledColor;
			middleStarImage.color = disabledColor;
			rightStarImage.color = disabledColor;
			break;
		case 1:
			leftStarImage.color = enabledColor;
			middleStarImage.color = disabledColor;
			rightStarImage.color = disabledColor;
			break;
		case 2:
			leftStarImage.color = enabledColor;
			middleStarImage.color = enabledColor;
			rightStarImage.color = disabledColor;
			break;
		case 3:
			leftStarImage.color = enabledColor;
			middleStarImage.color = enabledColor;
			rightStarImage.color = enabledColor;
			break;
		}
	}

	public void OnPlayClick()
	{
		if (onPlay != null)
		{
			onPlay();
		}
	}
}
