/*
 * Fills the lose popup and reports the continue click through onContinue. Boss levels only show
 * their target group; normal levels show the moves left in the running match and colour each
 * required tile's counter by whether the match collected enough of it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ixroRex;

public class LoseLevelScr : PopupScr
{ 
    public Text                 txtLevel;
    public Color                colorTargetReach;
    public Color                colorTargetUnReach;

    public GameObject           goTargetNormalLevel;
    public Text                 txtTotalPopNormalLevel;
    public List<Image>          lstBeeTargetImage;
    public List<Text>           lstBeeTargetText;

    public GameObject           goTargetBossLevel;

    public System.Action        onContinue;

    public void InitMe(LevelData2 levelData, MatchInfoUIScr matchInfoUIScr)
    {
        gameObject.SetActive(true);

        goTargetNormalLevel.SetActive(false);
        goTargetBossLevel.SetActive(false);

        txtLevel.text = "Level " + levelData.level;

        if(levelData.isBossLevel)
        {
            goTargetBossLevel.SetActive(true);
        }
        else
        {
            goTargetNormalLevel.SetActive(true);
            // The pop count is the match's remaining moves, not the level's starting total.
            txtTotalPopNormalLevel.text = matchInfoUIScr.matchScr.gameData.currentLevelData.remainMoves + " Pop";

            Utils.SetRequireDataToUI(lstBeeTargetImage, lstBeeTargetText, levelData.requireTile);
            // Entry j of lstBeeTargetText pairs with requireTile[j], so the text list must be at
            // least as long as requireTile; a remaining count of zero or below counts as reached.
            for (int j = 0; j < levelData.requireTile.Count; j++)
            {
                int remainNum = matchInfoUIScr.matchScr.GetRemainRquireEmotion(levelData.requireTile[j].tile);
                if (remainNum <= 0)
                    lstBeeTargetText[j].color = colorTargetReach;
                else    
                    lstBeeTargetText[j].color = colorTargetUnReach; 
            }
        }
    }
    public void OnContinueClick()
    {
        if(onContinue != null)  onContinue();
    }
}
