using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using World;

/// <summary>
/// Controls all interaction with the photo within the world. Inherits from Placealbe.
/// </summary>
public class Photo : Placeable
{
    /// <summary>
    /// Audio of the camera clicking
    /// </summary>
    [SerializeField]
    private AudioClip clickSound;

    /// <summary>
    /// The image that we display as a photo
    /// </summary>
    public string photoPath = string.Empty;

    /// <summary>
    /// The unique 'ID' that this photo is on the server. Seen in the web app! -1 means it has not been uploaded!
    /// </summary>
    public int PhotID = -1;

    /// <summary>
    /// What floor is this photo on.
    /// </summary>
    public int floorID = 10;

    /// <summary>
    /// Inital call.
    /// </summary>
    protected override void Start()
    {
        // Update below replaces the base Update without calling it, so the Placeable drag and
        // arrow-key logic and the Selectable highlight pulse never run for photos.
        base.Start();
    }

    /// <summary>
    /// Called every frame. Checks to see if the user has clicked once. Then waits for the double click.
    /// </summary>
    protected override void Update()
    {
        //If the user has clicked once, and has not clicked a second time yet.
        if (oneClick && Time.time - doubleClickTime > clickDelay)
        {
            //Set oneClick to false, as the user was not able to double click in time!
            oneClick = false;
        }
    }

    /// <summary>
    /// Called when the user the the left mouse button. 
    /// </summary>
    protected override void OnMouseUp()
    {
        // If we are hovering a UI element, consume click and return.
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        //If the user has not clicked once yet, notify that the user has clicked!
        if (!oneClick)
        {
            // The first release opens a double-click window of clickDelay (0.4 s by default);
            // Update clears oneClick once it passes.
            oneClick = true;
            doubleClickTime = Time.time;
        }
        else
        {
            oneClick = false;
            Debug.Log(floorID);

            // If standalone authoring mode, select photos like models and apply material highlight.
            if (SystemManager.Instance.applicationMode == ApplicationMode.editor)
            {
                // oneClick is already false here, so the base chain treats this release as its own
                // first click.
                base.OnMouseUp();
            }
            //If standaloneviewer, place to gameobject into the inputcontroller selected model. So that we can pack it up nicely and send it to the uimanager for displaing, then resets selectedmodel.
            else if (SystemManager.Instance.applicationMode == ApplicationMode.standaloneViewer)
            {
                // The viewer path reads the photo from selectedModel, so it must be assigned
                // before ShowCameraImage is called.
                InputController.instance.selectedModel = gameObject;
                Debug.Log("Standalone Showimage" + photoPath);
                UIManager.instance.ShowCameraImage();
            }
        }
    }

    /// <summary>
    /// Allows us to set the context menu to display the photo contextmenu instead of the normal one.
    /// </summary>
    protected override void ShowContextMenu(bool show)
    {
        if (contextMenu != null)
        {
            // The menu must know its photo before opening, so current is set before the base call.
            // This requires a PhotoContextMenu component on contextMenu.
            contextMenu.GetComponent<PhotoContextMenu>().current = this;
            base.ShowContextMenu(show);
        }
    }

    /// <summary>
    /// Returns a JSON representation of this photo
    /// </summary>
    public JSONNode ToJSON()
    {
        var json = new JSONClass();

        var position = new JSONClass();
        {
            // Position is stored in world space, so the saved placement does not depend on the
            // parent object at load time.
            position["x"] = new JSONData(transform.position.x);
            position["y"] = new JSONData(transform.position.y);
            position["z"] = new JSONData(transform.position.z);
        }

        var rotation = new JSONClass();
        {
            // Euler angles come back in degrees in the 0 to 360 range, for example -90 is saved as
            // 270. Quaternion.Euler in FromJSON accepts either form.
            rotation["x"] = new JSONData(transform.rotation.eulerAngles.x);
            rotation["y"] = new JSONData(transform.rotation.eulerAngles.y);
            rotation["z"] = new JSONData(transform.rotation.eulerAngles.z);
        }

        json["position"] = position;
        json["rotation"] = rotation;

        json["photoPath"] = new JSONData(photoPath);
        json["PhotID"] = new JSONData(PhotID);
        // yOffset is the accumulated arrow-key adjustment. It is saved alongside the world
        // position, which already includes that adjustment.
        json["yOffset"] = new JSONData(yOffset);
        json["floorID"] = new JSONData(floorID);
        return json;
    }

    /// <summary>
    /// Parses a JSON representation of this photo, and applies the corresponding 
    /// property values
    /// </summary>
    public void FromJSON(string json)
    {
        var node = JSON.Parse(json);

        var position = new Vector3(node["position"]["x"].AsFloat,
                                    node["position"]["y"].AsFloat,
                                    node["position"]["z"].AsFloat);

        var rotation = Quaternion.Euler(node["rotation"]["x"].AsFloat,
                                         node["rotation"]["y"].AsFloat,
                                         node["rotation"]["z"].AsFloat);

        // Position and rotation are applied in world space, matching how ToJSON wrote them.
        this.transform.position = position;
        this.transform.rotation = rotation;

        photoPath = node["photoPath"].Value;
        PhotID = node["PhotID"].AsInt;
        yOffset = node["yOffset"].AsFloat;
        this.floorID = node["floorID"].AsInt;
    }
}
