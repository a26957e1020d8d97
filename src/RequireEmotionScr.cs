using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One goal slot of the match HUD: the goal's bee icon and how many remain.
/// </summary>
public class RequireEmotionScr : MonoBehaviour
{
	public Image imgEmotion;

	public Text txtRemain;

	[HideInInspector]
	public EnumManager.EmotionType emotionType = EnumManager.EmotionType.Null;

	public void InitMe(LeveDataRequireTile2 requireTile)
	{
		emotionType = requireTile.tile;
		imgEmotion.sprite = MatchAtlasScr.instance.GetBeeByEmotion(emotionType);
		SetRemain(requireTile.remain);
	}

	public void SetRemain(int remain)
	{
		txtRemain.text = remain.ToString();
	}
}
