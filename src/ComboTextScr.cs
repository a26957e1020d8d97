/*
 * Caches its RectTransform on Awake and shows a combo count shifted up by one, so combo 0 displays
 * as 1.
 */
using UnityEngine;
using UnityEngine.UI;
public class ComboTextScr : MonoBehaviour
{
	public Text numberText;

	[HideInInspector]
	public RectTransform rt;

	private void Awake()
	{
		rt = GetComponent<RectTransform>();
	}

	public void SetComboNumber(int combo)
	{
		numberText.text = (combo + 1).ToString();
	}
}
