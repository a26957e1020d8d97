/*
 * Fills the three texts of one leaderboard row; only the rank is converted from a number.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One leaderboard row.
/// </summary>
public class RankingItemTemplate : MonoBehaviour
{
	public Text txtRank;

	public Text txtNick;

	public Text txtScore;

	public void SetData(string nick, string score, int rank)
	{
		txtRank.text = rank.ToString();
		txtNick.text = nick;
		txtScore.text = score;
	}
}
