/*
 * Plays an animated loading transition around a scene change. ChangeScene slides two side panels
 * into view, and the right panel's tween completion starts the loading coroutine. That coroutine
 * shows load progress, runs an optional callback, then calls HideMe, which slides the panels out
 * and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;

public class ChangeScreenScr : MonoBehaviour {
    public static ChangeScreenScr instance;
    /// <summary>
    /// Keeps the first caller as the persistent instance, and any later copy destroys its own
    /// object. Nothing here calls this method, so a caller must.
    /// </summary>
    public void InitMe(){
        if(instance == null){
            DontDestroyOnLoad(this.gameObject); instance = this;
        }else{
            Destroy(this.gameObject); return;
        }
    }

    private float animateSpeedShow = 0.4f, animateSpeedHide = 0.5f;

    [Header("Loading ------------")]
    public Text txtLoading;
    public GameObject goBallon;

    [Header("Character ------------")]
    public GameObject goLeft;
    public Vector3 goLeftHidePos, goLeftShowPos;
    public GameObject goRight;
    public Vector3 goRightHidePos, goRightShowPos;
    public void ChangeScene(string sceneName , Action  onLoadCompleted = null) {
		gameObject.SetActive(true);
		txtLoading.gameObject.SetActive(false);
		goBallon.SetActive(false);

		goLeft.transform.localPosition = goLeftHidePos;
		LeanTween.move(goLeft.GetComponent<RectTransform>(), goLeftShowPos, animateSpeedShow);

		goRight.transform.localPosition = goRightHidePos;
		// Both tweens share one duration, so both panels are in place when this completes and the
		// load begins.
		LeanTween.move(goRight.GetComponent<RectTransform>(), goRightShowPos, animateSpeedShow).setOnComplete(() => {
			txtLoading.gameObject.SetActive(true);
			txtLoading.text = "Loading ...";
			goBallon.SetActive(true);
			StartCoroutine (ChangeSceneAsync(sceneName, onLoadCompleted));
		});
    }

    IEnumerator ChangeSceneAsync(string sceneName, Action onLoadCompleted)
    {
        yield return new WaitForSeconds (1f);
        // The coroutine runs on this object, which persists through DontDestroyOnLoad, so it
        // survives the single-mode load.
        AsyncOperation op = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        while (!op.isDone)
        {
            // For example, a progress of 0.45 shows "Loading 45%".
            txtLoading.text = "Loading " + ((int)(op.progress * 100)).ToString() + "%";
            yield return new WaitForEndOfFrame();
        }
        txtLoading.text = "Loading completed!";
        // Runs after loading finishes, 0.2 seconds before the panels start hiding.
        if(onLoadCompleted != null)
            onLoadCompleted();
        yield return new WaitForSeconds (0.2f);
        HideMe ();
    }

    public void HideMe()
    {
		txtLoading.gameObject.SetActive(false);
		goBallon.SetActive(false);

		LeanTween.move(goLeft.GetComponent<RectTransform>(), goLeftHidePos, animateSpeedHide);
		LeanTween.move(goRight.GetComponent<RectTransform>(), goRightHidePos, animateSpeedHide).setOnComplete(() => {
			gameObject.SetActive(false);
		});	
    }
}
