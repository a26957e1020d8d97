using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match sprites, kept as a singleton prefab: board sprites and bee icons are named after their
/// tile type, e.g. "tile_1_3" and "bee_tile_1_3".
/// </summary>
public class MatchAtlasScr : MonoBehaviour
{
	public static MatchAtlasScr instance;

	public Sprite warrior_1;

	public Sprite xPinkStar;

	public Sprite xGreyStar;

	public Sprite tile_bg_1;

	public Sprite tile_bg_2;

	public List<Sprite> lstEmotion = new List<Sprite>();

	public List<Sprite> lstBee = new List<Sprite>();

	[HideInInspector]
	public ManageSpriteUI manageSpriteUI;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The board sprite of a tile, skill, obstacle, bottle or warrior type; null and a log line for
	/// any other.
	/// </summary>
	public Sprite GetEmotion(EnumManager.EmotionType emotionType)
	{
		return FindSprite(lstEmotion, emotionType.ToString());
	}

	public Sprite GetBeeByEmotion(EnumManager.EmotionType emotionType)
	{
		return FindSprite(lstBee, "bee_" + emotionType);
	}

	private Sprite FindSprite(List<Sprite> lstSprite, string spriteName)
	{
		Sprite sp = lstSprite.Find(x => x.name == spriteName);
		if (sp == null)
		{
			Debug.LogError("No sprite: " + spriteName);
		}
		return sp;
	}
}
