/*
 * Fills the win popup with the level number, the level and total scores and up to three stars, and
 * reports the continue click through onContinue.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinLevelScr : PopupScr
{
    public Color            enabledColor;
    public Color            disabledColor;

    public Image            leftStarImage;
    public Image            middleStarImage;
    public Image            rightStarImage;

    public Text             txtLevel;
    public Text             txtLevelScore;
    public Text             txtTotalScore;

    public System.Action    onContinue;

    /// <summary>
    /// InitMe activates the popup itself, so callers need not enable it first.
    /// </summary>
    public void InitMe(LevelData2 levelData, int starsObtained, int levelScore, int totalScore)
    {
        gameObject.SetActive(true);

        txtLevel.text           = "Level " + levelData.level;
        txtLevelScore.text      = levelScore.ToString();
        txtTotalScore.text      = totalScore.ToString();

        // Stars fill left to right: two stars shows the left and middle images and hides the right
        // one. A count outside 0 to 3 matches no branch and leaves the stars as the previous call
        // set them.
        if(starsObtained == 0)
        {
            leftStarImage.gameObject.SetActive(false);
            middleStarImage.gameObject.SetActive(false);
            rightStarImage.gameObject.SetActive(false);

        }
        else if(starsObtained == 1)
        {
            leftStarImage.gameObject.SetActive(true);
            middleStarImage.gameObject.SetActive(false);
            rightStarImage.gameObject.SetActive(false);
        }
        else if(starsObtained == 2)
        {
            leftStarImage.gameObject.SetActive(true);
            middleStarImage.gameObject.SetActive(true);
            rightStarImage.gameObject.SetActive(false);
        }
        else if(starsObtained == 3)
        {
            leftStarImage.gameObject.SetActive(true);
            middleStarImage.gameObject.SetActive(true);
            rightStarImage.gameObject.SetActive(true);
        }
    }
    public void OnContinueClick()
    {
        // With no subscriber the click does nothing.
        if(onContinue != null)  onContinue();
    }
}
