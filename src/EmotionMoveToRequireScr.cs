/*
 * Animates a single flying bee or emotion sprite and then removes it. Each entry method sets type,
 * position, sprite and scale, then waits or shrinks, and ends in MoveToDestCompleted. That method
 * notifies onMoveToDestCompleted, fades the sprite out over 0.8 seconds and destroys the object.
 */
using UnityEngine;
using System;
using ixroRex;

public class EmotionMoveToRequireScr : MonoBehaviour
{
	[HideInInspector]
	public MatchAtlasScr emotionAtlas;
	public SpriteRenderer sr;
	public EnumManager.EmotionType emotionType;
	Vector3 destPos;
	public Action<EmotionMoveToRequireScr> onMoveToDestCompleted;
	public Vector3 defaultScale;

	public void MoveToRequireEmotion (EnumManager.EmotionType emotionType, Vector3 startPos, Vector3 destPos, MatchAtlasScr emotionAtlas)
	{
		this.emotionAtlas = emotionAtlas;
		this.emotionType = emotionType;
		this.destPos = destPos;
		transform.position = startPos;
		sr.sprite = emotionAtlas.GetBeeByEmotion (this.emotionType);
		transform.localScale = defaultScale;
		// The zero-to-one value tween only acts as a 0.8 second delay before the sound and the
		// flight; the move's travel time comes from setSpeed, not from its zero duration.
		LeanTween.value (0f, 1f, 0.8f).setOnComplete (() => {
			AudioManager.instance.PlaySound (SoundName_ENM.beeFlyToDest);
			LeanTween.move (gameObject, destPos, 0f).setUseFrames (true).setSpeed (0.35f).setOnComplete (() => {
				MoveToDestCompleted ();
			});
		});
	}

	/// <summary>
	/// Same flight as MoveToRequireEmotion but with the warrior sprite and a faster speed, 0.45
	/// against 0.35.
	/// </summary>
	public void AttackBoss (EnumManager.EmotionType emotionType, Vector3 startPos, Vector3 destPos, MatchAtlasScr emotionAtlas)
	{
		this.emotionAtlas = emotionAtlas;
		this.emotionType = emotionType;
		this.destPos = destPos;
		transform.position = startPos;
		sr.sprite = emotionAtlas.warrior_1;
		transform.localScale = defaultScale;
		LeanTween.value (0f, 1f, 0.8f).setOnComplete (() => {
			AudioManager.instance.PlaySound (SoundName_ENM.beeFlyToDest);
			LeanTween.move (gameObject, destPos, 0f).setUseFrames (true).setSpeed (0.45f).setOnComplete (() => {
				MoveToDestCompleted ();
			});
		});
	}

	public void HidePoppedEmotionInBoss (EnumManager.EmotionType emotionType, Vector3 startPos, MatchAtlasScr emotionAtlas) {
		this.emotionAtlas = emotionAtlas;
		this.emotionType = emotionType;
		transform.position = startPos;
		sr.sprite = emotionAtlas.GetEmotion (this.emotionType);
		// No delay or sound here, and scale is not reset first: the sprite shrinks from its
		// current scale to zero in 0.5 seconds.
		LeanTween.scale (gameObject, new Vector3 (0f, 0f, 0f), 0.5f).setOnComplete (() => {
			MoveToDestCompleted ();
		});
	}

	void MoveToDestCompleted ()
	{
		// The callback fires on arrival, before the fade starts.
		if (onMoveToDestCompleted != null) {
			onMoveToDestCompleted ( this);
		}
		LeanTween.value (1f, 0f, 0.8f).setOnUpdate ((float f) => {
			sr.color = new Color (1f, 1f, 1f, f);
		}).setOnComplete (() => {
			Utility.DestroyPrefab (this.gameObject);
		});
	}
}
