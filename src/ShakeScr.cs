using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes its object around where it stands, then puts it back there.
/// </summary>
public class ShakeScr : MonoBehaviour
{
	public float duration = 0.3f;

	public float magnitude = 0.1f;

	private Vector3 originalPosition;

	private int runningShake;

	public void Shake()
	{
		// A shake that starts during another keeps the first resting position.
		if (runningShake == 0)
		{
			originalPosition = transform.localPosition;
		}
		StartCoroutine(DoShake());
	}

	private IEnumerator DoShake()
	{
		runningShake++;
		float timer = 0f;
		while (timer < duration)
		{
			transform.localPosition = originalPosition + new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude), 0f);
			timer += Time.deltaTime;
			yield return null;
		}
		runningShake--;
		transform.localPosition = originalPosition;
	}
}
