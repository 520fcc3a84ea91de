/*
 * Makes a UI Text or a 3D text renderer pulse by moving its material's alpha back and forth
 * between minOppacity and maxOppacity.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkingText : MonoBehaviour {

    public Text target2dText;
    public MeshRenderer target3dText;
    public float maxOppacity = 1.0f, minOppacity;
    public float speed = 1.0f;
    Material targetMat;
    bool isIncreasing;

    void Start() {
        // The material is copied so fading changes only this object, not others sharing the
        // original; with no target the component turns itself off.
        if (target2dText != null) {
            targetMat = new Material( target2dText.material );
            target2dText.material = targetMat;
        } else if (target3dText != null) {
            targetMat = new Material( target3dText.material );
            target3dText.material = targetMat;
        } else {
            this.enabled = false;
        }
    }

    void OnEnable() {
        // On the first enable this runs before Start, when no copy exists yet; later enables
        // restart the pulse from minOppacity.
        if (targetMat != null) {
            targetMat.color = new Color( targetMat.color.r, targetMat.color.g, targetMat.color.b, minOppacity );
        }
    }

	// Update is called once per frame
	void Update () {
        // Alpha moves by speed per second and can pass a bound by one frame's step before the
        // direction flips.
        if (isIncreasing) {
            if (targetMat.color.a < maxOppacity) {
                targetMat.color += new Color( 0.0f, 0.0f, 0.0f, speed * Time.deltaTime );
            } else {
                isIncreasing = false;
            }
        } else {
            if (targetMat.color.a > minOppacity) {
                targetMat.color -= new Color( 0.0f, 0.0f, 0.0f, speed * Time.deltaTime );
            } else {
                isIncreasing = true;
            }
        }
	}
}
