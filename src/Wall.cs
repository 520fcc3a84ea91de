/*
 * Styles one wall segment from its WallDef and, for exterior walls, animates its height each
 * physics step so it drops away in dollhouse view. A Ctrl-click through doOnMouseDown splits the
 * wall at the hit point with a new connector and WallDef, then calls InputController.DrawAreas;
 * hover shows a hint. Viewer modes, UI under the pointer or interactible being false block mouse
 * handling.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Wall : MonoBehaviour {


	public int wallID;
	public WallDef wallDef;
	public AreaDef myArea;
	/// <summary>
	/// Horizontal length used to tile the texture in Start.
	/// </summary>
	public float pieceLength = 1f;
	public bool interactible = true;

	/// <summary>
	/// Height scale the wall returns to when shown.
	/// </summary>
	public float origScale = 1f;
	/// <summary>
	/// Recomputed each FixedUpdate as 0 or origScale.
	/// </summary>
	private float destScale = 1f;


	// Use this for initialization
	void Start () {
		// A wall with its own renderer is only tinted; otherwise child renderers 0 and 1 get
		// materials, colors and tiling, so such prefabs need both children and a parent.
		if (GetComponent<Renderer> ()) {
			GetComponent<Renderer> ().material.color = wallDef.paintColor;
		} else {
			if(wallDef.materialA){
				transform.GetChild (0).GetComponent<Renderer>().material = wallDef.materialA;
			}
			if(wallDef.materialB){
				transform.GetChild (1).GetComponent<Renderer>().material = wallDef.materialB;
			}
			float tiles = InputController.instance.wallTextureScale;
		
			float actualHeight = transform.localScale.y * transform.parent.localScale.y;

            if (maxCamera.mcam.viewState == ViewState.topDownOrtho)
            {
                transform.GetChild(0).GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Color");
                transform.GetChild(1).GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Color");

                transform.GetChild(0).GetComponent<Renderer>().material.color = Color.black;
                transform.GetChild(1).GetComponent<Renderer>().material.color = Color.black;
            }
            else
            {
                transform.GetChild(0).GetComponent<Renderer>().material.color = wallDef.paintColor;
                transform.GetChild(1).GetComponent<Renderer>().material.color = wallDef.paintColorB;
            }

			// Tiling is length and true height times tiles, e.g. pieceLength 2, tiles 0.5, height
			// 3 gives (1, 1.5).
			transform.GetChild (0).GetComponent<Renderer> ().material.mainTextureScale = new Vector2 (pieceLength  * tiles, ((actualHeight ) * tiles));
			transform.GetChild (1).GetComponent<Renderer> ().material.mainTextureScale = new Vector2 (pieceLength  * tiles, ((actualHeight ) * tiles));
		}
		
	}
	void FixedUpdate() {
		// Exterior walls fall to 0 in dollhouse view unless yDeg exceeds ceilingHideAngle.
		if (maxCamera.mcam.lastViewWasDollHouse) {
			destScale = 0;
			if(maxCamera.mcam.yDeg > InputController.instance.ceilingHideAngle){
				destScale = origScale;
			}
		}else{
			destScale = origScale;
		}
		
		// some exterior walls need to hide at top down view
		// we also need to scale the texture if the size of the wall changes
		if (wallDef.isExterior) {
			Vector3 scaleMod = transform.localScale;
			if(scaleMod.y!=destScale){
				// Moves 10% of the remaining gap per step (1 toward 0 gives 0.9, 0.81, ...) and
				// snaps once within 0.0001 so the animation ends.
				scaleMod.y = Mathf.Lerp(scaleMod.y, destScale, 0.1f);
				if(Mathf.Abs(scaleMod.y - destScale) < .0001f){
					scaleMod.y = destScale;
				}
				transform.localScale = scaleMod;
				// offset for the fact that we scale for unity
				Vector3 toCorrect = transform.localPosition;
				// Scale 0.5 gives y = -0.25 and scale 1 gives 0.
				toCorrect.y = -0.5f*(1.0f - scaleMod.y);
				transform.localPosition = toCorrect;
				// we render both materials scaled
				MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer meshRenderer in meshRenderers){
					// This replaces the tiling set in Start with (1, current scale).
					meshRenderer.material.SetTextureScale("_MainTex", new Vector2(1,scaleMod.y));
				}
			}
		}
	}
	/// <summary>
	/// Not a Unity message name, so it runs only when other code calls it.
	/// </summary>
	public void doOnMouseDown(){
		if(EventSystem.current.IsPointerOverGameObject () || !interactible){
			return;
		}
        if (InputController.instance.applicationMode == ApplicationMode.standaloneViewer || InputController.instance.applicationMode == ApplicationMode.webViewer)
        {
            return;
        }
        if (Input.GetKey(KeyCode.LeftControl))
        {
            Ray ray2 = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray2, out hit, 1000))
            {
                LoadSaveManager.instance.StoreUndo("insert corner");
                Vector3 actualPoint = hit.point;
                // Uses the height of whatever object the ray hit, minus half the wall height.
                actualPoint.y = hit.transform.position.y - wallDef.myWallHeight * 0.5f;
                GameObject ins = (GameObject)Instantiate(InputController.instance.connectorPrefab, actualPoint, Quaternion.identity);
                ins.transform.position = GridController.GridSnap(ins.transform.position); //handle close-to-grid issues
                ins.GetComponent<Connector>().myFloor = myArea.myFloorID;
                //set up data defintion for the Modified Wall
                WallDef modData = new WallDef();
                // The new segment runs from the new connector to the old end; fields not copied
                // stay as a new WallDef sets them.
                modData.connectorA = ins; //modify
                modData.connectorB = wallDef.connectorB;
                modData.myWallHeight = wallDef.myWallHeight;
                modData.isBorder = wallDef.isBorder;
                modData.wType = wallDef.wType;
                modData.doDraw = wallDef.doDraw;
                modData.myWallThickness = wallDef.myWallThickness;
                modData.wallScale = 1.0f;
                int wallIndex = myArea.walls.IndexOf(wallDef);
                // This wall now ends at the connector and the new segment is inserted right after
                // it, so the two halves sit next to each other in the list.
                wallDef.connectorB = ins;
                myArea.walls.Insert(wallIndex + 1, modData);
                InputController.instance.DrawAreas();
            }
        }
	}
	void OnMouseOver() {
		if(EventSystem.current.IsPointerOverGameObject () || !interactible){
			return;
		}
        if (InputController.instance.applicationMode == ApplicationMode.standaloneViewer || InputController.instance.applicationMode == ApplicationMode.webViewer)
        {
            return;
        }

        // The hint appears only in advanced planning mode, while OnMouseExit hides it in every
        // non-viewer mode.
        if (InputController.instance.usageMode == UsageMode.advancedPlanningApp)
        {
            UIManager.instance.ShowHintText("WALL: Ctrl + Left Click to insert a corner. Up/Down arrow keys to change wall height.");
        }
    }
    void OnMouseExit() {
		if(EventSystem.current.IsPointerOverGameObject () || !interactible){
			return;
		}
        if (InputController.instance.applicationMode == ApplicationMode.standaloneViewer || InputController.instance.applicationMode == ApplicationMode.webViewer)
        {
            return;
        }
     UIManager.instance.HideHintText();
	}
}
