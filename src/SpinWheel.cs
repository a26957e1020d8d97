/*
 * Turns the attached object 270 degrees about its z axis over three seconds, shaped by an
 * animation curve; a flag stops a second spin from starting while one is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpinWheel : MonoBehaviour
{
    public AnimationCurve AnimationCurve;

    private bool m_spinning;

    public void Spin()
    {
        if (!m_spinning)
        {
            StartCoroutine(DoSpin());
        }
    }

    IEnumerator DoSpin()
    {
        m_spinning = true;
        float timer = 0f;
        float startAngle = transform.eulerAngles.z;
        float time = 3f;
        float maxAngle = 270f;
        while (timer < time)
        {
            float angle = AnimationCurve.Evaluate(timer / time) * maxAngle;
            transform.eulerAngles = new Vector3(0f, 0f, angle + startAngle);
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // Snaps to the exact end angle, because the last loop step usually stops short of timer
        // reaching time.
        transform.eulerAngles = new Vector3(0f, 0f, maxAngle + startAngle);
        m_spinning = false;
    }
}
