/*
 * Sets up a draggable furniture item as a kinematic trigger with no gravity, points it at the
 * item-details context menu, and toggles any child animation forwards or backwards. Awake sets
 * physics and the Floor and Walls drag mask before base.Awake. Start applies placement flags from
 * details, resets the animation states, then calls base.Start. ToJSON writes world position, Euler
 * rotation and the serialized item details.
 */
using SimpleJSON;
using UnityEngine;

public class Furniture : World.Placeable {
	public ItemDetails myDetails;
	public FurnitureDetails details;
	public int myFloor;
	Animation anim;
	int animState;
	bool shouldAnimate;
	
	protected override void Awake () {
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<BoxCollider>().isTrigger = true;
		// GameObject.Find returns null when no object has that name, and GetComponent on null
		// throws, so the panel must exist in the scene before this Awake.
		contextMenu = GameObject.Find("ItemDetailsPanel").GetComponent<FurnitureContextMenu>();
		// Combines the Floor and Walls layer bits; if those layers were 8 and 9 the mask would be
		// 256 | 512 = 768.
		dragLayerMask = (1 << LayerMask.NameToLayer("Floor") | 1 << LayerMask.NameToLayer("Walls"));
		base.Awake();
	}

    // Start is called before the first frame update
    protected override void Start () {
		lockRotationX = true;
		lockRotationZ = true;
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Rigidbody>().isKinematic = true;

		if(details != null)
		{
			// Every branch leaves the body kinematic with no gravity; the only difference is that
			// wall items force alignToNormal on.
			if(details.allowedOnWall) {
				GetComponent<Rigidbody>().useGravity = false;
				GetComponent<Rigidbody>().isKinematic = true;
				details.alignToNormal = true;
			}
			else if(details.allowedOnCeiling) {
				GetComponent<Rigidbody>().useGravity = false;
				GetComponent<Rigidbody>().isKinematic = true;
			}
			else if(details.allowedOnFloor) {
				GetComponent<Rigidbody>().useGravity = false;
				GetComponent<Rigidbody>().isKinematic = true;
			}
			else {
				GetComponent<Rigidbody>().useGravity = false;
				GetComponent<Rigidbody>().isKinematic = true;
			}
        }

        // Only the first Animation among the children is used. Its clips are stopped and reset to
        // play once from time 0 at normal speed, so the first PlayAnimation call runs forwards.
        anim = GetComponentInChildren<Animation>();

        if(anim != null)         {
            shouldAnimate = true;
            anim.Stop();
            foreach (AnimationState state in anim)
            {
				state.wrapMode = WrapMode.Once;
				state.speed = 1;
				state.time = 0;
            }
        }         else         {
            shouldAnimate = false;
        }

        base.Start();
	}
	protected override void ShowContextMenu(bool show)
	{
		// The menu's current item is set only if the panel was found in Awake; otherwise the base
		// menu is not shown at all.
		if(contextMenu != null)
		{
			contextMenu.GetComponent<FurnitureContextMenu>().current = this;
			base.ShowContextMenu(show);
		}
	}

    /// <summary>
    /// Alternates direction on each call. State 0 plays every clip forwards from time 0 and moves
    /// to state 1. State 1 plays them in reverse from their end (speed -1, time = length) and
    /// returns to 0.
    /// </summary>
    public void PlayAnimation()
    {
        if(anim != null)
        {
            if (animState == 0)
            {
                animState = 1;
                foreach (AnimationState state in anim)
                {
                    state.wrapMode = WrapMode.Once;
                    state.speed = 1;
                    state.time = 0;
                }
            }
            else
            {
                foreach (AnimationState state in anim)
                {
					state.wrapMode = WrapMode.Once;
					state.speed = -1; 
                    state.time = state.length;
                }
				animState = 0;

            }
            anim.Play();
        }
    }

	/// <summary>
	/// Unity returns Euler angles in the 0 to 360 range, so a yaw of -90 is saved as 270.
	/// </summary>
	public JSONNode ToJSON()
    {
		JSONNode node = new JSONClass();
		node["position"]["x"] = new JSONData(transform.position.x);
		node["position"]["y"] = new JSONData(transform.position.y);
		node["position"]["z"] = new JSONData(transform.position.z);

		node["rotation"]["x"] = new JSONData(transform.rotation.eulerAngles.x);
		node["rotation"]["y"] = new JSONData(transform.rotation.eulerAngles.y);
		node["rotation"]["z"] = new JSONData(transform.rotation.eulerAngles.z);
		// The details are serialized with JsonUtility and parsed again, so they nest as a JSON
		// object rather than a string; only fields JsonUtility supports appear.
		node["itemDetails"] = JSON.Parse(JsonUtility.ToJson(myDetails));
		return node;
    }

	public void FromJSON(JSONNode node)
    {

    }

    /// <summary>
    /// Inside Furniture, the name FurnitureDetails resolves to this nested plain class, not the
    /// MonoBehaviour of the same name, so the details field above holds this type.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class FurnitureDetails
    {
        public string displayName = "Enter Name";
        public string fileName = "ExampleFile";
        public bool alignToNormal;
        public bool allowedOnWall;
        public bool allowedOnCeiling;
        public bool allowedOnFurniture;
        public bool allowedOnFloor = true;
	}
}
