/*
 * Names the game's sound effects, with none as the default zero value.
 */
using UnityEngine;
public enum SoundName_ENM
{
	none,
	gameTouchBee,
	gameMatchBee,
	beeFlyToDest,
	hitBoss,
	button,
	buttonLight,
	bubbleButton,
	close
}
