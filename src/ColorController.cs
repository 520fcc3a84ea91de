/*
 * Fades the blend amount of an AmplifyColorEffect from one value to another over a set time. It
 * steps every 0.05 seconds inside a coroutine.
 */
using UnityEngine;
using System.Collections;

public class ColorController : MonoBehaviour {
    public AmplifyColorEffect postColors;

    float startv;
    float endv;
    float timeSeconds;

    void Start() {
        SystemEventT systemEvt = new SystemEventT("doneAssetLoad");
    }

    public void LerpBlend(float startvar, float endvar, float time) {
        startv = startvar;
        endv = endvar;
        timeSeconds = time;
        StartCoroutine("LerpEffect");
    }

    IEnumerator LerpEffect() {
        // Number of 0.05-second ticks; a time of 1 gives 20 ticks, so the blend reaches 19/20 of
        // the way before the final line sets endv exactly.
        float tsteps = (timeSeconds / .05f);
        for (int i = 0; i < tsteps; i++) {
            yield return new WaitForSeconds(.05f);
            postColors.BlendAmount = Mathf.Lerp(startv, endv, i/tsteps);
        }
        postColors.BlendAmount = endv;
    }
}
