/*
 * Shows the end-of-stage banner and the button back to the map, both animated with iTween. Awake
 * caches the child images and the button found under "container", so ShowMe works only after Awake
 * has run. ShowMe stores the result, hides every banner and the button, scales in exactly one
 * banner, then punch-scales the button through EndEffect. Each tween calls OnStartScale on this
 * object as it starts, which plays any AudioSource on the animated object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EndStageContainerScr : MonoBehaviour
{
    UnityEngine.UI.Image    timeUpImage;
    UnityEngine.UI.Image    youWonImage;
    UnityEngine.UI.Image    noMoreMoveImage;
    GameObject              buttonContainer;
    [HideInInspector]
    public Button           gotoMapButton;      
    [HideInInspector]
    public Canvas           cvMain;
    [HideInInspector]
    public EndStageData     endStageData;
    // private
    GameObject              goContainer;
    GameObject              socialContainer;

    #region DataClass
    /// <summary>
    /// Result handed to ShowMe. isWon is checked before isTimeUp, so a won stage shows the win
    /// banner even if isTimeUp is set; when both are false the no-more-moves banner is shown.
    /// </summary>
    public class EndStageData
    {
        public bool     isWon;
        public bool     isTimeUp;
        public string   currentStageInfo;
        public int      bonusExp;
    }
    #endregion

    #region MonoBehaviour
    void Awake ()
    {
        cvMain              = GetComponent<Canvas>();

        // Later lookups search under this container, and the button is searched under
        // buttonContainer, so the hierarchy must keep this nesting.
        goContainer         = ixroRex.Utils.FindGO(gameObject, "container");
        timeUpImage         = ixroRex.Utils.GetCom<UnityEngine.UI.Image>(ixroRex.Utils.FindGO(goContainer, "timeUpImage"));
        youWonImage         = ixroRex.Utils.GetCom<UnityEngine.UI.Image>(ixroRex.Utils.FindGO(goContainer, "youWonImage"));
        noMoreMoveImage     = ixroRex.Utils.GetCom<UnityEngine.UI.Image>(ixroRex.Utils.FindGO(goContainer, "noMoreMoveImage"));
        buttonContainer     = ixroRex.Utils.FindGO(goContainer, "buttonContainer");
        gotoMapButton       = ixroRex.Utils.GetCom<UnityEngine.UI.Button>(ixroRex.Utils.FindGO(buttonContainer, "gotoMapButton"));
    }
    #endregion

    #region Public
    public void ShowMe(EndStageData endStageData)
    {
        this.endStageData                       = endStageData;

        // Everything is hidden first so that a repeated call does not leave the previous result's
        // banner or the button visible.
        youWonImage.gameObject.SetActive(false);
        timeUpImage.gameObject.SetActive(false);
        noMoreMoveImage.gameObject.SetActive(false);
        gotoMapButton.gameObject.SetActive(false);


        float animateTime = 1f;
        float delayBeforeStart = 0f;

        if(endStageData.isWon == true)
        {
            youWonImage.gameObject.SetActive(true);
            ScaleContainer(youWonImage.gameObject, new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), animateTime, delayBeforeStart);
        }
        else if(endStageData.isTimeUp == true)
        {
            timeUpImage.gameObject.SetActive(true);
            ScaleContainer(timeUpImage.gameObject, new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), animateTime, delayBeforeStart);
        }
        else
        {
            noMoreMoveImage.gameObject.SetActive(true);
            ScaleContainer(noMoreMoveImage.gameObject, new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), animateTime, delayBeforeStart);
        }

        EndEffect();
    }
    #endregion

    #region Private
    void ScaleContainer(GameObject container, Vector3 scaleFrom, Vector3 scaleTo, float animateTime, float delayBeforeStart, string onComplete = "")
    {
        // The tween starts from the scale set here; callers in this class pass zero, so the banner
        // grows from nothing to full size.
        container.transform.localScale  = scaleFrom;

        /* Config anim */
        Hashtable iTParams              = new Hashtable();
        iTParams["scale"]               = scaleTo;
        iTParams["time"]                = animateTime;
        iTParams["delay"]               = delayBeforeStart;
        iTParams["easetype"]            = iTween.EaseType.easeOutElastic;
        // An empty onComplete registers no completion callback, and no call in this class passes
        // one.
        if (onComplete != string.Empty)
        {
            iTParams["oncomplete"]      = onComplete;
            iTParams["oncompletetarget"]= this.gameObject;
        }
        // onstarttarget to make OnStartScale work
        iTParams["onstarttarget"]       = this.gameObject;      // g.o what attach OnStartScale func
        iTParams["onstart"]             = "OnStartScale";
        // iTween sends OnStartScale to onstarttarget as a message with this value as its argument,
        // which is why OnStartScale takes the animated object instead of reading a field.
        iTParams["onstartparams"]       = container;           // this one will forward as OnStartScale's param
        /* Real Anim */
        iTween.ScaleTo(container, iTParams);
    }
    void OnStartScale(GameObject container)
    {
        // Play sound
        AudioSource audioSource = container.GetComponent<AudioSource>();
        // Objects without an AudioSource are animated silently.
        if (audioSource != null)
        {
            audioSource.Play();
        }
    }
    void PunchScaleContainer(GameObject container, Vector3 scaleFrom, Vector3 scaleTo, float animateTime, float delayBeforeStart, string onComplete = "")
    {
        container.transform.localScale  = scaleFrom;

        /* Config anim */
        Hashtable iTParams              = new Hashtable();
        // For a punch, amount is the size of the overshoot rather than an end scale; the object
        // settles back to the scale set above, so the button ends at (1,1,1).
        iTParams["amount"]              = scaleTo;
        iTParams["time"]                = animateTime;
        iTParams["delay"]               = delayBeforeStart;
        iTParams["easetype"]            = iTween.EaseType.easeOutElastic;
        if (onComplete != string.Empty)
        {
            iTParams["oncomplete"]      = onComplete;
            iTParams["oncompletetarget"]= this.gameObject;
        }
        // onstarttarget to make OnStartScale work
        iTParams["onstarttarget"]       = this.gameObject;      // g.o what attach OnStartScale func
        iTParams["onstart"]             = "OnStartScale";
        iTParams["onstartparams"]       = container;           // this one will forward as OnStartScale's param
        /* Real Anim */
        iTween.PunchScale(container, iTParams);
    }
    void EndEffect()
    {
        gotoMapButton.gameObject.SetActive(true);
        // The button is reset to normal scale and punched by (2,2,2) over one second with no
        // delay, alongside the banner's one-second scale-in.
        PunchScaleContainer(gotoMapButton.gameObject, new Vector3(1f, 1f, 1f), new Vector3(2f, 2f, 2f), 1f, 0f);
    }
    #endregion
}
