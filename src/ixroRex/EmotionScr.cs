/*
 * Represents one grid cell's tile: it records its row, column, type and home position, shows the
 * matching sprite from the atlas, and runs the pop and slide animations. Popping goes
 * StartExplore, then AnimateHide, which spawns a colored effect and after 0.8 seconds reports to
 * MatchScr.instance.ExploreDoneEmotion. Sliding goes ChangeToNormalStatusAndMoveToMyLocation, then
 * MoveToNewLoc, then OnMoveToDest, which reports MoveEmotionDone. emotionStatus tracks which of
 * these phases the tile is in.
 */
using UnityEngine;
using SmartLocalization;
using ixroRex;

namespace ixroRex
{
	public class EmotionScr : MonoBehaviour
	{
		public int row, col;
		[HideInInspector]
		public SpriteRenderer sr;
		public EnumManager.EmotionType emotionType;
		[HideInInspector]
		public EnumManager.EmotionStatus emotionStatus;
		[HideInInspector]
		public Vector3 defaultLocalScale, defaultPosition;
		[HideInInspector]
		public MatchAtlasScr emotionAtlas;
		public Animator animExploreBeeBubble;

		void Awake ()
		{
			animExploreBeeBubble.enabled = false;
		}

		public void InitMe (int row, int col, EnumManager.EmotionType emotionType, MatchAtlasScr matchAtlas)
		{
			animExploreBeeBubble.enabled = false;
			emotionAtlas = matchAtlas;
			// sr must be fetched before ChangeEmotionType, which draws through it;
			// defaultLocalScale is captured here for restoring after a pop.
			sr = GetComponent<SpriteRenderer> ();
			this.row = row;
			this.col = col;
			ChangeEmotionType (emotionType);
			emotionStatus = EnumManager.EmotionStatus.Normal;
			defaultLocalScale = transform.localScale;
		}

		public void SetPosition (Vector3 pos)
		{
			transform.position = pos;
			// defaultPosition is the home cell that MoveToNewLoc slides back to.
			defaultPosition = transform.position;
		}

		public void ChangeEmotionType (EnumManager.EmotionType emotionType)
		{
			this.emotionType = emotionType;
			// Null keeps the previous sprite, since the atlas is not asked for one.
			if (emotionType == EnumManager.EmotionType.Null)
				return;
			sr.sprite = emotionAtlas.GetEmotion (emotionType);
		}
		public void DeSelectMe ()
		{

		}

		public void StartExplore ()
		{
			emotionStatus = EnumManager.EmotionStatus.Hidding;
			AnimateHide ();
		}

		public void ChangeToNormalStatusAndMoveToMyLocation (Vector3 moveFrom)
		{
			emotionStatus = EnumManager.EmotionStatus.MovingToNewLoc;
			transform.localScale = defaultLocalScale;
			// Scale is restored and the tile jumps to moveFrom before sliding to defaultPosition.
			transform.position = moveFrom;
			MoveToNewLoc ();
		}

		void MoveToNewLoc ()
		{
			// Travel time comes from the distance and setSpeed 0.4 counted in frames, not from the
			// zero duration argument.
			LeanTween.move (gameObject, defaultPosition, 0f).setUseFrames (true).setSpeed (0.4f).setOnComplete (() => {
				OnMoveToDest ();
			});
		}

		void AnimateHide ()
		{
			GameObject go = null;
			// Tile types 1 to 4 get their own colored effect; every other type, listed or not,
			// uses the yellow one, and unlisted types also log an error.
			switch (emotionType) {
			case EnumManager.EmotionType.tile_1_3:
				go = MatchScr.instance.resourceManager.CreatePrefab_Fx_Ball_pink ();
				break;
			case EnumManager.EmotionType.tile_1_4:
				go = MatchScr.instance.resourceManager.CreatePrefab_Fx_Ball_yellow ();
				break;
			case EnumManager.EmotionType.tile_1_1:
				go = MatchScr.instance.resourceManager.CreatePrefab_Fx_Ball_green ();
				break;
			case EnumManager.EmotionType.tile_1_2:
				go = MatchScr.instance.resourceManager.CreatePrefab_Fx_Ball_red ();
				break;
			case EnumManager.EmotionType.tile_1_5:
			case EnumManager.EmotionType.tile_1_6:
			case EnumManager.EmotionType.Obstacle_1:
			case EnumManager.EmotionType.Obstacle_2:
			case EnumManager.EmotionType.Obstacle_3:
			case EnumManager.EmotionType.Warrior_1:
			case EnumManager.EmotionType.Type_Bottle:
			case EnumManager.EmotionType.Skill_Rectangle:
			case EnumManager.EmotionType.Skill_Horizal:
			case EnumManager.EmotionType.Skill_Vertical:
			case EnumManager.EmotionType.Skill_Same_1:
			case EnumManager.EmotionType.Skill_Same_2:
			case EnumManager.EmotionType.Skill_Same_3:
			case EnumManager.EmotionType.Skill_Same_4:
			case EnumManager.EmotionType.Skill_Same_5:
			case EnumManager.EmotionType.Skill_Same_6:
				go = MatchScr.instance.resourceManager.CreatePrefab_Fx_Ball_yellow ();;
				break;
			default:
				go = MatchScr.instance.resourceManager.CreatePrefab_Fx_Ball_yellow ();
				Debug.LogError ("Unprocessed:" + emotionType.ToString ());
				break;
			}
			go.transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.z);
			// The effect object removes itself after 3 seconds.
			Destroy (go, 3f);
			// Plain tiles vanish at once; skill tiles stay visible until the 0.8 second timer ends
			// and then collapse too.
			if (!IsSkillTile ())
				transform.localScale = new Vector3 (0f, 0f, 0f);

			LeanTween.value (0f, 1f, 0.8f).setOnComplete (() => {
				transform.localScale = new Vector3 (0f, 0f, 0f);
				MatchScr.instance.ExploreDoneEmotion (this);
			});
			


		}

		void OnMoveToDest ()
		{
			emotionStatus = EnumManager.EmotionStatus.Normal;
			// Snapping to defaultPosition makes the tile end exactly on its cell before MatchScr
			// is told.
			transform.position = defaultPosition;
			MatchScr.instance.MoveEmotionDone (this);
		}

		public bool IsSkillTile ()
		{
			return emotionType == EnumManager.EmotionType.Skill_Horizal
				|| emotionType == EnumManager.EmotionType.Skill_Vertical
				|| emotionType == EnumManager.EmotionType.Skill_Rectangle
				|| emotionType == EnumManager.EmotionType.Skill_Same_1
				|| emotionType == EnumManager.EmotionType.Skill_Same_2
				|| emotionType == EnumManager.EmotionType.Skill_Same_3
				|| emotionType == EnumManager.EmotionType.Skill_Same_4
				|| emotionType == EnumManager.EmotionType.Skill_Same_5
				|| emotionType == EnumManager.EmotionType.Skill_Same_6;
		}

		public bool IsFreezeObstacle ()
		{
			// Only Obstacle_2 and Obstacle_3 count; Obstacle_1 does not.
			return emotionType == EnumManager.EmotionType.Obstacle_2 || emotionType == EnumManager.EmotionType.Obstacle_3;
		}

		public void DestroyMe ()
		{
			// The GameObject stays alive; it is only shrunk to zero and marked Null.
			transform.localScale = new Vector3 (0f, 0f, 0f);
			emotionType = EnumManager.EmotionType.Null;
		}
	}
}
