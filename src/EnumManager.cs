/*
 * Groups the game's shared enums and one int-to-GamePlayType conversion.
 */
using UnityEngine;
using UnitySocialShare;
using SmartLocalization;


public class EnumManager
{
	public EnumManager ()
	{

	}


	public enum EmotionStatus
	{
		Normal, Hidding, MovingToNewLoc
	}

	/// <summary>
	/// Values are grouped by range: plain tiles 0 to 5, bottle 50, warrior 100, skills 201 to 209,
	/// obstacles 301 to 303, LD_ random placeholders from 10000, with Null as a far-off sentinel.
	/// </summary>
	public enum EmotionType
	{
		Null = 999999999,
		tile_1_1 = 0,
		tile_1_2 = 1,
		tile_1_3 = 2,
		tile_1_4 = 3,
		tile_1_5 = 4,
		tile_1_6 = 5,

		Type_Bottle = 50,
		Warrior_1 = 100,

		Skill_Rectangle = 201,
		Skill_Horizal = 202,
		Skill_Vertical = 203,
		Skill_Same_1 = 204,
		Skill_Same_2 = 205,
		Skill_Same_3 = 206,
		Skill_Same_4 = 207,
		Skill_Same_5 = 208,
		Skill_Same_6 = 209,

		Obstacle_1 = 301,
		Obstacle_2 = 302,
		Obstacle_3 = 303,

		LD_Random_Tile = 10000,
		LD_Random_Skill = 10001,
		LD_Random_Obstacle = 10002

	}

	public enum GameStatus
	{
		Initialize, DisplayGoalAtStartGame, Normal, ExploringEmotion, MoveEmotionToNewLoc, Pause, GameOver, LevelCompleted
	}

	public enum GamePlayType
	{
		Type01 = 1, Type02 = 2, Type03 = 3
	}

	public enum NodeStatus
	{
		lastUnlock = 1, notYetUnlock = 2, unlocked = 3
	}

	public enum TextAlign
	{                        
		Left,
		Right
	}
	
	public enum SocialShare
	{
		Facebook,
		Twister
	}

	public static GamePlayType ToEnum (int value)
	{
		// Enum.Parse accepts the numeric string, so 2 gives Type02, while an undefined number such
		// as 4 comes back as a cast value rather than being rejected.
		return (GamePlayType)System.Enum.Parse (typeof(GamePlayType), value.ToString ());
	}
}
