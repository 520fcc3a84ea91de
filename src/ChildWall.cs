/*
 * Forwards mouse events from a wall child object to the Wall component on its parent, which is
 * found in Start. A mouse release calls doOnMouseDown. Hovering shows an editing hint only outside
 * viewer modes in the advanced planning mode, and leaving hides it, unless the pointer is over UI
 * or the wall is not interactible.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChildWall : MonoBehaviour {

    public Wall myWallClass;

    void Start () {
        myWallClass = transform.parent.GetComponent<Wall>();
    }

    void OnMouseUp() {
        myWallClass.doOnMouseDown();
    }

    void OnMouseOver() {
        if (EventSystem.current.IsPointerOverGameObject() || !myWallClass.interactible) { return; }
        if (InputController.instance.applicationMode != ApplicationMode.standaloneViewer && InputController.instance.applicationMode != ApplicationMode.webViewer) {
            if (InputController.instance.usageMode == UsageMode.advancedPlanningApp) {
                UIManager.instance.ShowHintText("WALL: Ctrl + Left Click to insert a corner. Up/Down arrow keys to change wall height.");
            }
        }
    }

    void OnMouseExit() {
        if (EventSystem.current.IsPointerOverGameObject() || !myWallClass.interactible) { return; }
        UIManager.instance.HideHintText();
    }
}
