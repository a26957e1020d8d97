/*
 * Collects one page's level nodes and passes each node's click on through its own onClickLevel
 * event, so a listener subscribes once per page instead of once per node.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapLevelPageScr : MonoBehaviour
{
	public RectTransform rt;

	public List<MapLevelScr> lstLevel;

	public event Action<MapLevelScr> onClickLevel;

	public void Start()
	{
		for (int i = 0; i < lstLevel.Count; i++)
		{
			// Removing before adding means a second Start call cannot subscribe the handler twice.
			lstLevel[i].onClickMe -= MapLevelPageScr_onClickMe;
			lstLevel[i].onClickMe += MapLevelPageScr_onClickMe;
		}
	}

	private void MapLevelPageScr_onClickMe(MapLevelScr obj)
	{
		if (onClickLevel != null)
		{
			onClickLevel(obj);
		}
	}
}
