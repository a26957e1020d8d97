/*
 * Pops an object's scale in or out over several frames, driven by Update through two flags that
 * ShowMe and HideMe switch so only one runs at a time.
 */
using UnityEngine;

public class ShowHideEffScr : MonoBehaviour
{

	public Vector3 defaultLocalScale;
	public bool isAnimateShowing = false;
	bool isAnimateHidding = false;
	float currentDelta;
	public bool isDestroyAfterHide = false;
	GameObject destroyGameObject;
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isAnimateShowing) {
			AnimateShow ();
		}

		if (isAnimateHidding) {
			AnimateHide ();
		}
	}

	public void SetupEffect () {
		defaultLocalScale = transform.localScale;
	}

	/// <summary>
	/// The current scale becomes the target before it is zeroed; calling SetupEffect after zeroing
	/// would make the target zero.
	/// </summary>
	public void SetupAndStartEffectType01 (){
		SetupEffect ();
		transform.localScale = new Vector3 (0f, 0f, transform.localScale.z);
		ShowMe ();
	}

	void AnimateShow ()
	{
		// The step grows each frame, so growth accelerates: from 0 toward 1, after n frames the
		// added scale is 0.005·n(n+1)/2, reaching 1.05 at frame 20, which is then clamped to
		// defaultLocalScale. Only x decides when to stop.
		currentDelta += 0.005f;

		transform.localScale = new Vector3 (transform.localScale.x + currentDelta, transform.localScale.y + currentDelta, transform.localScale.z);
		if (transform.localScale.x >= defaultLocalScale.x) {
			transform.localScale = defaultLocalScale;
			isAnimateShowing = false;
		}
	}

	void AnimateHide ()
	{
		currentDelta += 0.005f;
		transform.localScale = new Vector3 (transform.localScale.x - currentDelta, transform.localScale.y - currentDelta, transform.localScale.z);
		if (transform.localScale.x <= 0f) {
			transform.localScale = new Vector3 (0f, 0f, 0f);
			isAnimateHidding = false;
			// destroyGameObject is whichever object HideMeAndDestroy was given, not necessarily
			// this one.
			if (isDestroyAfterHide) {
				Destroy (destroyGameObject);
			}
		}
	}

	public void ShowMe ()
	{
		currentDelta = 0f;
		isAnimateShowing = true;
		isAnimateHidding = false;
	}

	public void HideMe ()
	{
		currentDelta = 0f;
		isAnimateShowing = false;
		isAnimateHidding = true;
	}

	public void HideMeAndDestroy (GameObject destroyGameObject)
	{
		isDestroyAfterHide = true;
		this.destroyGameObject = destroyGameObject;
		HideMe ();
	}
}
