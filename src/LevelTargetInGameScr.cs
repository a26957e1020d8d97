/*
 * Fills the pre-level target popup from a LevelData2 and reports the play click through onPlay.
 * InitMe shows the popup, hides both target groups, and then shows only the boss group or only the
 * normal group, depending on isBossLevel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ixroRex;

public class LevelTargetInGameScr : PopupScr
{
    public Text                 txtLevel;

    public GameObject           goTargetNormalLevel;
    public Text                 txtTotalPopNormalLevel;
    public List<Image>          lstBeeTargetImage;
    public List<Text>           lstBeeTargetText;

    public GameObject           goTargetBossLevel;
    public Text                 txtTotalPopBossLevel;
    public Text                 txtBossHp;

    public System.Action        onPlay;
    
    public void InitMe(LevelData2 levelData)
    {
        gameObject.SetActive(true);

        goTargetNormalLevel.SetActive(false);
        goTargetBossLevel.SetActive(false);

        txtLevel.text = "Level " + levelData.level;

        // Boss levels show the move count and the boss HP; normal levels show the move count and
        // the required tiles instead.
        if(levelData.isBossLevel)
        {
            goTargetBossLevel.SetActive(true);
            txtTotalPopBossLevel.text   = "Pop: " + levelData.totalMove;
            txtBossHp.text              = "Insect HP: " + levelData.bossHp;
        }
        else
        {
            goTargetNormalLevel.SetActive(true);
            txtTotalPopNormalLevel.text = levelData.totalMove + " Pop";
            Utils.SetRequireDataToUI(lstBeeTargetImage, lstBeeTargetText, levelData.requireTile);
        }
    }
    public void OnPlayClick()
    {
        // With no subscriber the click does nothing.
        if(onPlay != null)  onPlay();
    }
}
