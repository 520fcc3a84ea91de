/*
 * Picks a graphics quality level, either fixed from a menu index or automatically from the
 * measured frame rate. Update keeps a smoothed frame rate in currentFps, and QualityMonitor reads
 * it every five seconds for three passes, stepping the Unity quality level up or down by one.
 * Start and SetAutoQuality hold the monitor back until the loading bar reports Loaded. The
 * autoQualityRunning flag keeps a second monitor from starting while one runs, and choosing a
 * fixed level stops the monitor by name and hides the warning object it shows.
 */
using System.Collections;
using System.Diagnostics;
using UnityEngine;

public class QualityControl : MonoBehaviour
{
    //Loading bar from base scene
    public LoadingBar loader;
    public GameObject warningObject;

    /// <summary>
    /// Frame rate the monitor aims for; with fpsThreshold at 5, quality rises at 30 fps or more and
    /// falls at 20 fps or less, leaving 21 to 29 alone.
    /// </summary>
    public int targetFps = 25;

    public float currentFps;

    //Settings
    public GraphicQualitySetting graphicSetting;

    //Control Flags
    public bool autoQualityRunning;

    //Util
    public int fpsThreshold = 5;

    //private
    private float deltaTime;

    //Check to run or not
    private void Start()
    {
        StartCoroutine(WaitToAutoAdjust());
    }

    //Update
    private void Update()
    {
        // Exponential moving average of frame time, moving 10% toward each new frame; at a steady
        // 0.04 s per frame deltaTime settles at 0.04 and currentFps at 25.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        currentFps = 1f / deltaTime;
    }

    public void ChangeQuality(int qualityIndex)
    {
        // Menu indexes run opposite to Unity quality levels: 0 (High) sets level 2, 2 (Low) sets
        // level 0, and 3 means Auto.
        switch (qualityIndex)
        {
            case 3: //Auto
                SetAutoQuality();
                graphicSetting = GraphicQualitySetting.Auto;
                break;

            case 2: //Low
                SetQualityLevel(0, false);
                StopCoroutine("QualityMonitor");
                autoQualityRunning = false;
                warningObject.SetActive(false);

                graphicSetting = GraphicQualitySetting.Low;
                break;

            case 1: //Medium
                SetQualityLevel(1, false);
                StopCoroutine("QualityMonitor");
                autoQualityRunning = false;
                warningObject.SetActive(false);

                graphicSetting = GraphicQualitySetting.Medium;
                break;

            case 0: //High
                SetQualityLevel(2, false);
                StopCoroutine("QualityMonitor");
                autoQualityRunning = false;
                warningObject.SetActive(false);

                graphicSetting = GraphicQualitySetting.High;
                break;

            // Other indexes start auto mode but leave graphicSetting unchanged, so a deferred
            // WaitToAutoAdjust starts the monitor only if Auto was already chosen.
            default:
                SetAutoQuality();
                break;
        }
    }

    public void SetQualityLevel(int targetQuality, bool applyExpensiveChanges)
    {
        QualitySettings.SetQualityLevel(targetQuality, applyExpensiveChanges);
    }

    public void SetAutoQuality()
    {
        if (!autoQualityRunning && loader.Loaded)
        {
            UnityEngine.Debug.Log("QualityMonitor");
            // Started by name so that StopCoroutine("QualityMonitor") in ChangeQuality can stop
            // it.
            StartCoroutine("QualityMonitor");
        }
        else if (!loader.Loaded)
        {
            UnityEngine.Debug.Log("WaitToAdjust");
            StartCoroutine(WaitToAutoAdjust());
        }
    }

    /// <summary>
    /// Waits ten seconds, then polls every frame until loading finishes, and starts the monitor
    /// only if Auto is still chosen by then.
    /// </summary>
    private IEnumerator WaitToAutoAdjust()
    {
        //Wait for render to settle
        yield return new WaitForSeconds(10f);
        while (!loader.Loaded)
        {
            yield return null;
        }

        //Run
        if (graphicSetting == GraphicQualitySetting.Auto && !autoQualityRunning)
        {
            StartCoroutine("QualityMonitor");
        }
    }

    private IEnumerator QualityMonitor()
    {
        autoQualityRunning = true;

        //Waring on
        warningObject.SetActive(true);

        //Run
        int passes = 0;
        while (passes < 3)
        {
            //5 seconds between checks
            yield return new WaitForSeconds(5f);

            //Check if we should cancel
            if (!autoQualityRunning)
            {
                break;
            }

            UnityEngine.Debug.Log("QualityMonitor pass " + passes);
            //Monitor Code
            if (currentFps >= targetFps + fpsThreshold)
            {
                // Levels move one step per pass; this check allows a rise up to level 4.
                if (QualitySettings.GetQualityLevel() <= 3)
                {
                    SetQualityLevel(QualitySettings.GetQualityLevel() + 1, false);
                    UnityEngine.Debug.Log("Increasing quality to " + QualitySettings.names[QualitySettings.GetQualityLevel()]);
                }
            }
            else if (currentFps <= targetFps - fpsThreshold)
            {
                if (QualitySettings.GetQualityLevel() > 0)
                {
                    SetQualityLevel(QualitySettings.GetQualityLevel() - 1, false);
                    UnityEngine.Debug.Log("Decreasing quality to " + QualitySettings.names[QualitySettings.GetQualityLevel()]);
                }
            }

            passes++;
        }

        //Warning off
        warningObject.SetActive(false);

        autoQualityRunning = false;
        yield break;
    }
}
