/*
 * Acts as the clickable handle for one wall or stair corner on a floor. Each physics step it hides
 * or shows itself based on application mode, camera view and distance, the UI connector toggle and
 * the current floor. A click does something different depending on InputController's usageMode: it
 * adds a point to a wall or stair being drawn, starts those modes, begins a drag, or assigns this
 * corner to the selected area's stairs. A drag begins in OnMouseDown and switches usageMode to
 * draggingConnector. FixedUpdate then moves the connector along the floor under the mouse, and
 * Update ends the drag on mouse release by snapping to the grid and redrawing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Connector : MonoBehaviour {

    Renderer renderer;
    bool moving = false;
    Vector3 dragOffset;
    /// <summary>
    /// -1 means no floor was assigned, and Start then falls back to the current floor.
    /// </summary>
    public int myFloor = -1;
    public System.Collections.Generic.List<AreaDef> myAreas;
    bool highlighted = false;
    /// <summary>
    /// When set, FixedUpdate destroys this object on the next physics step, provided the
    /// application is in full app or virtual showroom mode.
    /// </summary>
    public bool markForDeath = false;
    public bool forceOff = false;

    Vector3 screenPoint;
    Vector3 offset;

	
	void Start () {
        myAreas = new System.Collections.Generic.List<AreaDef>();
        renderer = GetComponent<Renderer>();
        // Starts as a nearly transparent white.
        renderer.material.color = new Color(1, 1, 1, .03f);
        if (myFloor == -1)
            myFloor = InputController.instance.currentFloor;
        transform.localScale = new Vector3(.1f, .3f, .1f);
	}

    void Update() {
        // Releasing the mouse ends the drag: navigation resumes, the corner snaps to the grid, a
        // sound plays and the areas are redrawn.
        if (moving && Input.GetMouseButtonUp(0)) {
            moving = false;
            InputController.instance.usageMode = UsageMode.navigating;
            transform.position = GridController.GridSnap(transform.position);
            InputController.instance.audioSource.PlayOneShot(InputController.instance.digiSound);
            InputController.instance.DrawAreas();
        }
    }

    void FixedUpdate() {

        if (InputController.instance.applicationMode == ApplicationMode.fullApp || InputController.instance.applicationMode == ApplicationMode.virtualShowroom) {

            if (moving) {
                Ray myRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                // Only the justFloor layer mask is hit. The current y is kept so the corner stays
                // at its floor's height, and on a miss the position does not change.
                if (Physics.Raycast(myRay, out hit, 1000F, InputController.instance.justFloor)) {
                        transform.position = new Vector3(hit.point.x, transform.position.y, hit.point.z);
                }

                Vector3 newPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
                Vector3 curPosition = Camera.main.ScreenToWorldPoint(newPosition) + offset;
            }

            if (markForDeath) {
                Destroy(gameObject);
            }

            // In the top-down ortho view the handle scales with camera distance, clamped to
            // 0.001–0.1: a distance of 1 gives 0.05, and a distance of 4 gives 0.2, which is
            // clamped to 0.1.
            if (maxCamera.mcam.viewState == ViewState.topDownOrtho) {
                var sc = Mathf.Clamp(maxCamera.mcam.currentDistance * .05f, .001f, .1f);
                transform.localScale = new Vector3(sc, .01f, sc);
            } else {
                transform.localScale = new Vector3(.1f, .3f, .1f);
            }

            // Because && binds tighter than ||, the handle is hidden and unclickable when it is
            // closer than or at 1 outside the ortho view, when connectors are switched off in the
            // UI, when it is farther than 18, or when it is on another floor.
            if (maxCamera.mcam.currentDistance <= 1 && maxCamera.mcam.viewState != ViewState.topDownOrtho || !UIManager.instance.showConnectors || maxCamera.mcam.currentDistance > 18 || myFloor != InputController.instance.currentFloor) {
                GetComponent<Renderer>().enabled = false;
                GetComponent<CapsuleCollider>().enabled = false;
            } else {
                GetComponent<Renderer>().enabled = true;
                GetComponent<CapsuleCollider>().enabled = true;
            }

        } else {
            // Any other application mode deactivates the object, which also stops its FixedUpdate.
            gameObject.SetActive(false);
        }
    }


    //********************************************
    //********************************************
    void OnMouseDown() {
        // Clicks that land on UI elements are ignored.
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        if(InputController.instance.currentFloor != myFloor) {
            return;
        }

        if (InputController.instance.DidMoveMouse)
            return;

        if (InputController.instance.usageMode == UsageMode.drawWall) {
            if (!InputController.instance.DoesAlreadyContain(this.gameObject))
                InputController.instance.AddWallPoint(this.gameObject);
        }
        else if (InputController.instance.usageMode == UsageMode.selectWallStart) {
            InputController.instance.EnterWallMode(this.gameObject);
        }
        else if (InputController.instance.usageMode == UsageMode.drawStairs) {
            if (!InputController.instance.DoesAlreadyContain(this.gameObject))
                InputController.instance.AddStairsPoint(this.gameObject);
        }
        else if (InputController.instance.usageMode == UsageMode.selectStairsStart) {
            InputController.instance.EnterStairsMode(this.gameObject);
        }
        else if (InputController.instance.usageMode == UsageMode.navigating) {

            // The undo entry is stored before the drag begins, so the whole corner move can be
            // undone.
            LoadSaveManager.instance.StoreUndo("modify corner");

            Ray myRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(myRay, out hit, 1000f)) {
                dragOffset = this.transform.position - hit.point;
            }

            InputController.instance.audioSource.PlayOneShot(InputController.instance.clickSound);


            moving = true;
            InputController.instance.usageMode = UsageMode.draggingConnector;
            screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
            offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
        }
        //********************************************
        //********************************************
        else if (InputController.instance.usageMode == UsageMode.chooseStairCorner) {
            // A stairCornerChoosing value of 0–3 assigns left start, left end, right end and right
            // start in that order. Any other value assigns nothing but still recomputes the stair
            // points and returns to navigating.
            if (InputController.instance.stairCornerChoosing == 0)
                InputController.instance.selectedArea.leftStairStartConnector = this.gameObject;
            else if (InputController.instance.stairCornerChoosing == 1)
                InputController.instance.selectedArea.leftStairEndConnector = this.gameObject;
            else if (InputController.instance.stairCornerChoosing == 2)
                InputController.instance.selectedArea.rightStairEndConnector = this.gameObject;
            else if (InputController.instance.stairCornerChoosing == 3)
                InputController.instance.selectedArea.rightStairStartConnector = this.gameObject;

            // Reads all four stair connectors of the selected area, so the others must already be
            // set.
            InputController.instance.selectedArea.CalculateStairPoints();
            InputController.instance.DrawAreas();

            InputController.instance.usageMode = UsageMode.navigating;
        }

    }
    //********************************************
    //********************************************
    void OnMouseEnter() {
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        if(InputController.instance.currentFloor != myFloor) {
            return;
        }

        // Highlights the handle in cyan.
        renderer.material.color = new Color(0,1f,1f,.65f);
        highlighted = true;
        
        if (InputController.instance.usageMode == UsageMode.navigating) {
            UIManager.instance.ShowHintText("CORNER: Left click and drag to move the corner around.");
        }
        
        InputController.instance.audioSource.PlayOneShot(InputController.instance.clickSound);
    }
    void OnMouseExit() {
        if (EventSystem.current.IsPointerOverGameObject())
            return;
        // On exit the alpha drops to 0, not back to the 0.03 set in Start.
        renderer.material.color = new Color(1, 1, 1, 0f);
        highlighted = false;
        UIManager.instance.HideHintText();
    }
}
