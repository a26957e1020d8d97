using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The score of one pop, flying from the popped tiles to the score text, then gone.
/// </summary>
public class TxtFlyingScoreScr : MonoBehaviour
{
	public Text txtScore;

	public Text txtComboReward;

	[HideInInspector]
	public RectTransform rt;

	private float flyTime = 1f;

	private void Awake()
	{
		rt = GetComponent<RectTransform>();
	}

	/// <summary>
	/// The combo reward shows only above 1.
	/// </summary>
	public void InitMe(int score, int comboReward, Vector3 from, Vector3 to)
	{
		txtScore.text = score.ToString();
		txtComboReward.gameObject.SetActive(comboReward > 1);
		txtComboReward.text = "x" + comboReward;
		transform.position = from;
		LeanTween.move(gameObject, to, flyTime).setOnComplete(() =>
		{
			Destroy(gameObject);
		});
	}
}
