/*
 * Shows a modal text popup under the object tagged MessageBox, fading in a dimmed background and
 * revealing the box after a short delay. Closing plays the close animation and fades the
 * background out. Half a second later it runs the optional callback and destroys the popup's whole
 * object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
public class MessageBox : MonoBehaviour {
	public Text lblMessage;
	public GameObject goMessageBox;
	public Image imgBackground;
	
	private Action handleCloseClick;
	void Awake()
	{
		lblMessage.text = string.Empty;
	}


	public void OnCloseClick() {
		Animator ani = goMessageBox.GetComponent<Animator>();
		// Close is played only while layer 0 is in the Open state.
		if (ani.GetCurrentAnimatorStateInfo(0).IsName("Open"))
		{
			ani.Play("Close");
		}
		imgBackground.CrossFadeAlpha(0, 0.2f, false);
		StartCoroutine(RunPopupDestroy());
	}


    IEnumerator RunPopupDestroy()
    {
        // Half a second lets the close animation and the 0.2 second fade finish before the
        // callback and destruction.
        yield return new WaitForSeconds(0.5f);
        if (handleCloseClick != null)
        {
            handleCloseClick();
         }
        Destroy(gameObject);
    }
	
	public void ShowMe(string message, Action handleCloseClick = null)
	{
		string CANVAS_TAG = "MessageBox";
		GameObject cav = GameObject.FindGameObjectWithTag(CANVAS_TAG);
		if ( cav == null )
		{
			Debug.Log("MessageBox -> ShowMe error: You need one canvas with tag named " + CANVAS_TAG);
			return;
		}
		
		RectTransform rtSource = GetComponent<RectTransform>();
		name = "MessageBox";
		rtSource.SetParent(cav.transform, false);


		lblMessage.text = message;

		imgBackground.CrossFadeAlpha(0f, 0f, false);
		goMessageBox.SetActive(false);
		imgBackground.CrossFadeAlpha(0.6f, 0.4f, false);
		
		this.handleCloseClick = handleCloseClick;

		StartCoroutine(RunShowBox());
	}
	
	IEnumerator RunShowBox()
    {
        yield return new WaitForSeconds(0.2f);
        goMessageBox.SetActive(true);
    }

    
}
