/*
 * Leaderboard popup: it asks AndroidPackage for the top 40 entries and builds one row per entry,
 * or shows an error line on failure. While no nick is stored, a join panel lets the player submit
 * one. A successful submit saves the nick, notifies OnNickChange and reloads the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class RankingPopup2 : PopupScr
{
	public RectTransform rtLeaderboardContent;
    public RankingItemTemplate rankingItemTemplatePrefab;
    public Text lblMessage;
    public InputField txtNick;
    public GameObject goJoinLeaderboard;
    public Action<string> OnNickChange;
	void Start () {

	}
	
    public void ShowLeaderboard()
    {
        // UserData.nick reads an empty string when no nick has been saved yet.
        if(UserData.nick == string.Empty)
        {
            goJoinLeaderboard.SetActive(true);
        }
        else
        {
            goJoinLeaderboard.SetActive(false);
        }

        Utils2.ClearAllChild(rtLeaderboardContent);
        lblMessage.text = "Loading ...";
        AndroidPackage.instance.LBGetTop(OnGetTop10Success, OnGetTop10Failed, 40);
    }

    void OnGetTop10Success(List<object> result)
    {
        lblMessage.text = string.Empty;

        for (int i = 0; i < result.Count; i++)
        {
            // Each entry must be a Dictionary<string, object> or the cast throws; the rank shown
            // is its position plus one, so the first entry is rank 1.
            Dictionary<string, object> userInfo = (Dictionary<string, object>)result[i];
            RankingItemTemplate item = (Instantiate(rankingItemTemplatePrefab)).GetComponent<RankingItemTemplate>();
            item.gameObject.SetActive(true);

            
            string nick = userInfo.Get<string>("n", true);
            string score = userInfo.Get<string>("s", true);
            

            item.SetData(nick, score, i + 1);
            item.GetComponent<RectTransform>().SetParent(rtLeaderboardContent, false);
        }

        // Grows the scroll content to fit the new rows and moves it back to its top position.
        Utils2.SetGroupSizeVertical(rtLeaderboardContent);
    }

    void OnGetTop10Failed(string code, string message)
    {
        try
        {
            lblMessage.text = "some error occur, please check your network connection and try again";
        }
        catch (Exception exp)
        {
            AndroidPackage.instance.LogException("OnGetTop10Failed error:", exp);
        }
    }

    public void OnSubmitNick()
    {
        Utils2.ClearAllChild(rtLeaderboardContent);
        goJoinLeaderboard.SetActive(false);
        lblMessage.text = "Processing ...";
        AndroidPackage.instance.LBUpdateInfo(txtNick.text, string.Empty, (string nick) =>
        {
            UserData.nick = nick;
            if (OnNickChange != null)
            {
                OnNickChange(nick);
            }

            // Reloading with the saved nick hides the join panel again when the returned nick is
            // non-empty.
            ShowLeaderboard();
        },
        (string code, string message) =>
        {
            // On failure the join panel comes back so the player can retry.
            lblMessage.text = "An error occur, please try again";
            goJoinLeaderboard.SetActive(true);
        });
    }


}
