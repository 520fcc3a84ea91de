/*
 * Handles mouse release on the grid surface and turns it into an editor action based on
 * InputController's usage mode. In wall or stairs modes, a click without drag or Left Shift
 * raycasts into the scene and flattens the hit to the current floor height. The point is then
 * grid-snapped or placed at a typed distance from the last wall point, and its connector goes to
 * the matching wall or stairs method. A plain click ends door-placing and painting modes,
 * returning to navigating.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GridController : MonoBehaviour {
	float nextTapTime = -1;
	// Use this for initialization
	void Start () {
		
	}
	void OnMouseUp()
	{
		// Releases over UI elements are ignored, so clicking buttons never places points.
		if (EventSystem.current.IsPointerOverGameObject())
			return;
				
		if(InputController.instance.usageMode == UsageMode.drawWall || InputController.instance.usageMode == UsageMode.selectWallStart || InputController.instance.usageMode == UsageMode.drawStairs || InputController.instance.usageMode == UsageMode.selectStairsStart)
        {
			// A release after dragging places nothing; it only sets nextTapTime half a second
			// ahead.
			if(!InputController.instance.DidMoveMouse)
            {
                if (!Input.GetKey(KeyCode.LeftShift))
                {
                    GameObject connectorTile;
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;

                    if (Physics.Raycast(ray, out hit, 1000f))
                    {
                        Vector3 pos = hit.point;
                        // The hit height is replaced with the current floor's offset, so points
                        // lie on the floor plane whatever the ray struck.
                        float height = InputController.instance.floors[InputController.instance.currentFloor].offset.y;
                        pos.y = height;
                        // A typed distance of zero means free placement with grid snapping; any
                        // other distance skips the snap.
                        if(InputController.instance.inputtedDistance == 0)
                        {
                            pos = GridSnap(pos);
                        }
                        else
                        {
                            // An angle of 999 means no angle was typed, so the point goes from the
                            // last wall point towards the cursor. For example, last point (0,0,0),
                            // hit (3,0,4) and distance 2 give (1.2,0,1.6). This needs at least one
                            // entry in wallPlaceArray.
                            if(InputController.instance.inputtedAngle == 999)
                            {
                                Vector3 normProj = pos - InputController.instance.wallPlaceArray[InputController.instance.wallPlaceArray.Count - 1].transform.position;
                                normProj.Normalize();
                                pos = InputController.instance.wallPlaceArray[InputController.instance.wallPlaceArray.Count - 1].transform.position + (normProj * InputController.instance.inputtedDistance);
                            }
                            else
                            {
                                // The typed angle is negated and converted to radians, so positive
                                // angles turn clockwise seen from above. For example, 90 degrees
                                // at distance 3 gives an offset of (0,0,-3).
                                float degToRad = (-InputController.instance.inputtedAngle * Mathf.PI) / 180f;
                                float x = Mathf.Cos(degToRad);
                                float z = Mathf.Sin(degToRad);
                                Vector3 forwardProj = new Vector3(x, 0f, z) * InputController.instance.inputtedDistance;
                                pos = InputController.instance.wallPlaceArray[InputController.instance.wallPlaceArray.Count - 1].transform.position + forwardProj;
                            }
                        }

                        // The connector for the final position is routed by mode: the select modes
                        // start a new wall or stairs run, and the draw modes extend the current
                        // one.
                        connectorTile = InputController.instance.MakeUniqueConnector(pos, InputController.instance.currentFloor);
                        if (InputController.instance.usageMode == UsageMode.selectWallStart)
                        {
                            InputController.instance.EnterWallMode(connectorTile);
                        }
                         else if (InputController.instance.usageMode == UsageMode.drawWall)
                        {
                            InputController.instance.AddWallPoint(connectorTile);
                        } else if(InputController.instance.usageMode == UsageMode.selectStairsStart)
                        {
                            InputController.instance.EnterStairsMode(connectorTile);
                        } else if (InputController.instance.usageMode == UsageMode.drawStairs)
                        {
                            InputController.instance.AddStairsPoint(connectorTile);
                        }
                    }
                }

				nextTapTime = -1;
			}
			else
            {
				nextTapTime = Time.time + 0.5f;
            }
		}
		else if(InputController.instance.usageMode == UsageMode.placingDoor)
        {
			// A plain click while placing a door ends that mode: the door cursor is detached and
			// hidden, the ruler is hidden, areas are redrawn and the off beep plays.
			if(!InputController.instance.DidMoveMouse)
            {
				InputController.instance.usageMode = UsageMode.navigating;
				InputController.instance.doorCursor.transform.parent = null;
				InputController.instance.doorCursor.SetActive(false);
				InputController.instance.hRuler.SetActive(false);
				InputController.instance.usageMode = UsageMode.navigating;
				InputController.instance.DrawAreas();
				InputController.instance.audioSource.PlayOneShot(InputController.instance.beepOff);
			}
        } else if (InputController.instance.usageMode == UsageMode.applyingWallPaint || InputController.instance.usageMode == UsageMode.applyingWallMaterial || InputController.instance.usageMode == UsageMode.applyingFloorMaterial)
        {
			// A click without drag ends any wall paint, wall material or floor material mode.
			if(!InputController.instance.DidMoveMouse)
            {
				InputController.instance.usageMode = UsageMode.navigating;
            }
        }
	}

	/// <summary>
	/// Snaps x and z to steps of one over the snap value by scaling, rounding and scaling back,
	/// then restores y from the input. With snap value 2, x = 1.3 becomes round(2.6) / 2 = 1.5.
	/// Mathf.Round sends halves to the even number, and a snap value of zero gives 0/0, which is
	/// NaN.
	/// </summary>
	public static Vector3 GridSnap(Vector3 pos)
    {
		Vector3 temp = pos;
		
		temp *= InputController.instance.GetSnapValue();
		temp = new Vector3(Mathf.Round(temp.x), Mathf.Round(temp.y), Mathf.Round(temp.z));
		temp /= InputController.instance.GetSnapValue();

        temp.y = pos.y;

		return temp;
    }

}
