/*
 * Draws one map node in one of six looks, chosen by its unlock status and by whether it is a boss
 * level. SetData hides every variant and resets its scale to 1, then stores the level data, star
 * count and status and turns on a single variant. The unlocked variants fill in their level number
 * and three star sprites, which they find by child path. A click is passed on through onClickMe
 * with the node itself as the argument.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class MapLevelScr : MonoBehaviour
{
	public GameObject goUnlock;

	public GameObject goUnlockBoss;

	public GameObject goLock;

	public GameObject goLockBoss;

	public GameObject goLastUnlock;

	public GameObject goLastUnlockBoss;

	[HideInInspector]
	public int star;

	[HideInInspector]
	public EnumManager.NodeStatus nodeStatus;

	[HideInInspector]
	public LevelData2 levelData;

	public event Action<MapLevelScr> onClickMe;

	private void Awake()
	{
		// Awake hides every variant, so nothing shows until SetData picks one.
		ResetAndHideAllNode();
	}

	public void ResetAndHideAllNode()
	{
		goUnlock.SetActive(false);
		goLastUnlock.SetActive(false);
		goLock.SetActive(false);
		goLockBoss.SetActive(false);
		goUnlockBoss.SetActive(false);
		goLastUnlockBoss.SetActive(false);
		// Resetting the scale to 1 puts every variant back to normal size each time the node is
		// reused for another level.
		goUnlock.transform.localScale = new Vector3(1f, 1f, 1f);
		goLastUnlock.transform.localScale = new Vector3(1f, 1f, 1f);
		goLock.transform.localScale = new Vector3(1f, 1f, 1f);
		goLockBoss.transform.localScale = new Vector3(1f, 1f, 1f);
		goUnlockBoss.transform.localScale = new Vector3(1f, 1f, 1f);
		goLastUnlockBoss.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	public void SetData(LevelData2 levelData, int star, EnumManager.NodeStatus nodeStatus)
	{
		gameObject.SetActive(true);
		ResetAndHideAllNode();
		this.levelData = levelData;
		this.star = star;
		this.nodeStatus = nodeStatus;
		switch (nodeStatus)
		{
		case EnumManager.NodeStatus.unlocked:
			if (levelData.isBossLevel)
			{
				SetDataUnlockBoss();
			}
			else
			{
				SetDataUnlock();
			}
			break;
		case EnumManager.NodeStatus.lastUnlock:
			if (levelData.isBossLevel)
			{
				SetDataLastUnlockBoss();
			}
			else
			{
				SetDataLastUnlock();
			}
			break;
		case EnumManager.NodeStatus.notYetUnlock:
			if (levelData.isBossLevel)
			{
				SetDataLockBoss();
			}
			else
			{
				SetDataLock();
			}
			break;
		default:
			// A status outside the three handled ones leaves every variant hidden and only logs an
			// error.
			Debug.LogError("Unprocessed:" + nodeStatus);
			break;
		}
	}

	private void SetDataUnlock()
	{
		goUnlock.SetActive(true);
		// These lookups use child paths, so renaming or moving Background/LevelNumberText or the
		// Star children in the prefab breaks them.
		goUnlock.transform.Find("Background/LevelNumberText").GetComponent<Text>().text = levelData.level.ToString();
		// Stars fill from the left. With star = 2, Star1 and Star2 get the pink sprite and Star3
		// gets the grey one. A value of 3 or more lights all three, and 0 or less lights none.
		for (int i = 0; i < 3; i++)
		{
			Image starImage = goUnlock.transform.Find("Background/Stars/Star" + (i + 1)).GetComponent<Image>();
			if (i < star)
			{
				starImage.sprite = MatchAtlasScr.instance.xPinkStar;
			}
			else
			{
				starImage.sprite = MatchAtlasScr.instance.xGreyStar;
			}
		}
	}

	private void SetDataUnlockBoss()
	{
		goUnlockBoss.SetActive(true);
		// The boss variant fills its stars the same way but has no level number.
		for (int i = 0; i < 3; i++)
		{
			Image starImage = goUnlockBoss.transform.Find("Background/Stars/Star" + (i + 1)).GetComponent<Image>();
			if (i < star)
			{
				starImage.sprite = MatchAtlasScr.instance.xPinkStar;
			}
			else
			{
				starImage.sprite = MatchAtlasScr.instance.xGreyStar;
			}
		}
	}

	private void SetDataLastUnlock()
	{
		goLastUnlock.SetActive(true);
		goLastUnlock.transform.Find("Current/LevelNumberText").GetComponent<Text>().text = levelData.level.ToString();
	}

	private void SetDataLastUnlockBoss()
	{
		goLastUnlockBoss.SetActive(true);
	}

	private void SetDataLock()
	{
		goLock.SetActive(true);
	}

	private void SetDataLockBoss()
	{
		goLockBoss.SetActive(true);
	}

	public void OnClickMe()
	{
		if (onClickMe != null)
		{
			onClickMe(this);
		}
	}
}
