/*
 * Shows the frame rate in a UI Text. A coroutine started in Start counts frames and real time over
 * each half-second wait and writes the rounded rate, for example 30 frames in 0.5 s shown as 60.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    public Text FPS;
    int framesPerSec;
    float frequency = 0.5f;

    void Start()
    {
        StartCoroutine(updateFPS());
    }

    IEnumerator updateFPS()
    {
        while (true)
        {
            // Capture frame-per-second
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            // The span is measured in real time, so the rate stays correct even when
            // WaitForSeconds, which follows scaled time, runs longer or shorter.
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            // Display it
            framesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
            FPS.text = framesPerSec.ToString();
        }
    }
}
