/*
 * Backs a navigation button that can do one of two things: start a walk to its path node through
 * the first-person camera's PathFinder, or hand its target area and child index to the
 * InputController singleton.
 */
using UnityEngine;

public class AreaNavButton : MonoBehaviour {

    public AreaDef areaToNavigateTo;
    public PathNode pathNode;
    public int areaChildIndex;

    /// <summary>
    /// Does nothing when no object has the FirstPersonCamera tag, that object lacks a PathFinder,
    /// or pathNode is unset.
    /// </summary>
    public void BeginWalkTo() {
        GameObject fpCam = GameObject.FindGameObjectWithTag("FirstPersonCamera");
        if (fpCam != null) {
            PathFinder pathFinder = fpCam.GetComponent<PathFinder>();
            if (pathFinder != null && pathNode != null) {
                pathFinder.WalkTo( pathNode );
            }
        }
    }

    public void Start() {
        RectTransform recTransform = this.GetComponent<RectTransform>();
        recTransform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
    }

    public void ChangeButtonIndex() {
        InputController.instance.areaIndex = this.areaToNavigateTo;
        InputController.instance.areaChildIndex = this.areaChildIndex;
        InputController.instance.AreaNavigateHelper();
    }
}
