using UnityEngine.UI;

/// <summary>
/// A button whose image callers grey out with its state.
/// </summary>
public class AnimatedButton : Button
{
	public Image buttonImage;
}
