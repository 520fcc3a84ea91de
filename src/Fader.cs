/*
 * Fades a full-screen Image between transparent and opaque. FadeIn and FadeOut set the target
 * alpha and the sign of fadeSpeed, then yield each frame until Update reports that the target is
 * reached, so callers can yield on them as coroutines.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class Fader : MonoBehaviour
{
    [SerializeField] private Image fader;
    [SerializeField] private float fadeSpeed;

    private float target = 0;
    private bool fading = false;
    void Awake()
    {
        // The image is activated and made transparent up front, so later fades only need to change
        // alpha.
        fader.gameObject.SetActive(true);
        fader.color = new Color(0, 0, 0, 0);
    }
    // Update is called once per frame
    void Update ()
    {
        if (fading) {
           Color c = fader.color;
            // With fadeSpeed 2, alpha moves by 0.032 over a 16 ms frame. Clamping to 0..1 lets the
            // within-0.01 test succeed at either end instead of overshooting.
            float alpha = c.a + fadeSpeed * Time.deltaTime;
            alpha = Mathf.Clamp01(alpha);
            fader.color = new Color(c.r, c.g, c.b, alpha);
            float diff = Mathf.Abs(target - alpha);
            if (diff < 0.01f)
            {
                alpha = target;
                fading = false;
            }

        }
    }

    public IEnumerator FadeIn ()
    {
        target = 1.0f;
        // Abs makes the step positive whatever sign the previous fade left; FadeOut forces it
        // negative in the same way.
        fadeSpeed = Mathf.Abs(fadeSpeed);
        fading = true;
        while (fading)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    public IEnumerator FadeOut()
    {
        target = 0.0f;
        fadeSpeed = -Mathf.Abs(fadeSpeed);
        fading = true;
        while (fading)
        {
            yield return new WaitForEndOfFrame();
        }
    }
}
