/*
 * Turns a floor or ceiling object's renderers and mesh colliders on and off each physics step,
 * based on the camera's pitch and distance. It also lets the pointer delete the owning area or
 * show a hint while hovering. Visibility comes from FixedUpdate reading shared state on
 * maxCamera.mcam and InputController.instance. The mouse callbacks fire only while this object's
 * collider is under the pointer, and editing actions are skipped in both viewer application modes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FloorClass : MonoBehaviour {
	public AreaDef myArea;
	public bool isCeiling;

	Renderer[] myRends;
	MeshCollider[] colls;

	// Use this for initialization
	void Start () {
		// FixedUpdate indexes the first two renderers and colliders found here, so a ceiling needs
		// at least two of each child component or it throws an index error.
		myRends = GetComponentsInChildren<Renderer>();
		colls = GetComponentsInChildren<MeshCollider>();
	}
	
	void FixedUpdate()
    {
        if(isCeiling)
        {
            // The ceiling hides when the camera looks down more steeply than the configured angle
            // from more than one unit away. Otherwise it shows again only in dollhouse view, when
            // the area has a ceiling and ceilings are enabled. If neither case holds, the previous
            // state stays.
            if(maxCamera.mcam.yDeg > InputController.instance.ceilingHideAngle && maxCamera.mcam.currentDistance > 1f)
            {
                myRends[0].enabled = false;
                myRends[1].enabled = false;
                colls[0].enabled = false;
                colls[1].enabled = false;
            } else if(maxCamera.mcam.lastViewWasDollHouse && myArea.hasCeiling && InputController.instance.drawCeilings)
            {
                myRends[0].enabled = true;
                myRends[1].enabled = true;
                colls[0].enabled = true;
                colls[1].enabled = true;
            }
        }
    }

	void OnMouseOver()
	{
		if(InputController.instance.applicationMode == ApplicationMode.standaloneViewer || InputController.instance.applicationMode == ApplicationMode.webViewer)
			return;

		// OnMouseOver runs every frame the pointer stays on the collider, so Delete removes the
		// area only while hovering it.
		if(Input.GetKeyDown(KeyCode.Delete))
			InputController.instance.RemoveArea(myArea);
	}

	void OnMouseEnter()
	{
		if(EventSystem.current.IsPointerOverGameObject() || maxCamera.mcam.isFirstPerson)
			return;
		if(InputController.instance.applicationMode == ApplicationMode.standaloneViewer || InputController.instance.applicationMode == ApplicationMode.webViewer)
			return;
		UIManager.instance.ShowHintText("FLOOR: Up/Down arrow keys to change floor height. Press Delete to remove room.");
	}

	void OnMouseExit()
	{
		// If the pointer leaves onto a UI element, the hint stays shown.
		if(EventSystem.current.IsPointerOverGameObject())
			return;
		
		UIManager.instance.HideHintText();
	}
}
