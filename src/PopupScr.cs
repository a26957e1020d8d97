using UnityEngine;
using UnityEngine.UI;
using ixroRex;

/// <summary>
/// Base of every popup. Utility.OpenPopup puts the popup at zero scale under the popup canvas and
/// calls Open; Close scales it out, then removes its backdrop and destroys it.
/// </summary>
public class PopupScr : MonoBehaviour
{
	private GameObject goBackground;

	private bool isClosing;

	private float animateTime = 0.2f;

	public void Open()
	{
		// The dimmed backdrop sits just behind the popup; MatchScr ignores taps while one is there.
		goBackground = new GameObject("PopupBackground", typeof(RectTransform));
		goBackground.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
		goBackground.transform.SetParent(GameManager.instance.canvasCanvasPopup, false);
		transform.SetAsLastSibling();
		LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), animateTime);
	}

	/// <summary>
	/// A second call while the popup is closing does nothing.
	/// </summary>
	public void Close()
	{
		if (isClosing)
		{
			return;
		}
		isClosing = true;
		AudioManager.instance.PlaySound(SoundName_ENM.close);
		LeanTween.scale(gameObject, Vector3.zero, animateTime).setOnComplete(() =>
		{
			Destroy(goBackground);
			Destroy(gameObject);
		});
	}
}
