/*
 * Shows a smoothed frame time and frame rate in the top-left corner, toggled by holding Left Shift
 * and pressing F; Update keeps the running average that OnGUI reads on each GUI pass.
 */
using UnityEngine;

public class DisplayFPS : MonoBehaviour
{
    float deltaTime = 0.0f;
    bool doDisplay = false;

    void Update()
    {
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.F))
        {
            doDisplay = !doDisplay;
        }
        // This is an exponential moving average that moves a tenth of the way toward the latest
        // frame time: an average of 0.016 s and a frame of 0.026 s give 0.017 s.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        if (!doDisplay) return;

        int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();

        // Integer division sizes the label at 2% of the screen height: 1080 * 2 / 100 gives 21
        // pixels.
        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
