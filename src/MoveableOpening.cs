/*
 * Lets a door, window or opening already placed in a wall be picked up again. A click and release
 * in area mode stores an undo step and removes the opening from its wall. It then copies the
 * opening's size and type onto the input controller's cursor opening, switches to placing mode and
 * destroys this object. Start sets the view once: child renderers get a flat white unlit material
 * in the top-down orthographic view, viewer application modes turn interaction off, and
 * first-person cameras disable the object entirely.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Utils;

public class MoveableOpening : MonoBehaviour {

	//Keep a reference to the opening
	public WallOpening myOpening;

	private bool interactive = true;

	private void Start()
	{
		//Change shader colors from stock if top down ortho
		if (maxCamera.mcam.viewState == ViewState.topDownOrtho)
        {
            //make all shader children not transparent
            foreach (Renderer ren in GetComponentsInChildren<Renderer>())
            {
                // The root renderer is skipped, so only children get the white unlit material and
                // the root keeps the material that the hover handlers recolor.
                if (ren.transform != transform)
                {
                    ren.material.shader = Shader.Find("Unlit/Color");
                    ren.material.color = new Color(1f, 1f, 1f);
                }
            }

		}

		if (InputController.instance.applicationMode == ApplicationMode.standaloneViewer ||
			InputController.instance.applicationMode == ApplicationMode.webViewer)
		{
			// In viewer modes the object stays visible, but every mouse handler returns at once.
			interactive = false;
		}

		//Hack - turn off openings for first person cameras
		if (maxCamera.mcam.isFirstPerson)
		{
			enabled = false;
			GetComponent<Renderer>().enabled = false;
			GetComponent<BoxCollider>().enabled = false;
		}
		
	}

	private void OnMouseUp()
	{
		// A release over a UI element is ignored, so clicking a panel does not also edit the wall
		// behind it.
		if (EventSystem.current.IsPointerOverGameObject() || !interactive )
        {
            return;
        }

        // A release only counts as a selection if the mouse did not move, so dragging the view
        // across an opening does not pick it up.
        if (InputController.instance.usageMode == UsageMode.area && !InputController.instance.DidMoveMouse)
        {
            // The undo snapshot is taken before the opening leaves the wall, so undoing restores
            // it in place.
            LoadSaveManager.instance.StoreUndo("edit door/window/opening");

            //Remove the opening from the wall
            myOpening.myWall.openings.Remove(myOpening);
            InputController.instance.DrawAreas();

				InputController.instance.usageMode = UsageMode.placingDoor;

				InputController.instance.cursorOpening.width = myOpening.width;
				InputController.instance.cursorOpening.height = myOpening.height;
				InputController.instance.placingOpeningType = myOpening.type;
				InputController.instance.selectedOpeningType = (int)myOpening.subType;
				InputController.instance.cursorOpening.type = myOpening.type;
				InputController.instance.cursorOpening.subType = myOpening.subType;

				InputController.instance.audioSource.PlayOneShot(InputController.instance.dripSound);

			Destroy(gameObject);
        }
	}

	private void OnKeyDown()
	{
		Debug.Log ("Key");
	}

    private void OnMouseOver()
    {
        if (EventSystem.current.IsPointerOverGameObject() || !interactive)
        {
            return;
        }

        if (InputController.instance.usageMode == UsageMode.area)
        {
            if (myOpening.type == OpeningType.opening)
            {
                GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 0.0f, 0.2f);
            }
				UIManager.instance.ShowHintText("OPENING: Click and release to select. O to open/close. R to rotate orientation.");
        }
    }

    private void OnMouseExit()
    {
        if (EventSystem.current.IsPointerOverGameObject() || !interactive)
        {
            return;
        }

        if (myOpening.type == OpeningType.opening)
        {
            // Color.clear hides the yellow hover tint again; only plain openings are recolored,
            // never doors or windows.
            GetComponent<Renderer>().material.color = Color.clear;
        }

		UIManager.instance.HideHintText();
    }
}
