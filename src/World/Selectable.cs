using UnityEngine;
using UnityEngine.EventSystems;

namespace World
{
    /// <summary>
    /// Click, double-click and selection handling shared by all selectable world objects. Only one
    /// object is selected at a time, through the static selected field.
    /// </summary>
    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// Current Selectable currently being selected.
        /// </summary>
        public static Selectable selected;

        /// <summary>
        /// Used to track if there has been a single click event on an object.
        /// </summary>
        protected bool oneClick = false;

        /// <summary>
        /// Used to track if there has been a double click event on an object.
        /// </summary>
        protected float doubleClickTime = 0;

        /// <summary>
        /// The object that holds the context menu.
        /// </summary>
        [SerializeField]
        protected ContextMenu contextMenu;

        /// <summary>
        /// The Holder script that tracks if something was clicked, then released in correct time. If something takes too long to release the mouse button, we do not progress.
        /// </summary>
        protected float clickDelay = 0.4f;

        /// <summary>
        /// These are set false in Awake and changed only by this class and its subclasses.
        /// </summary>
        public bool isSelected { get; protected set; }
        public bool isManipulating { get; protected set; }

        // Use this for initialization.
        protected virtual void Awake()
        {
            isSelected = false;
            isManipulating = false;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        protected virtual void OnDestroy()
        {
            // Deselect clears the shared static selection and InputController.selectedModel, so a
            // destroyed object does not leave them pointing at itself.
            if (isSelected)
                Deselect();
        }

        /// <summary>
        /// Called once per frame.
        /// </summary>
        protected virtual void Update()
        {
            //Changes the colors of the model to the opposite of what they are if they are selected.
            if (isSelected)
            {
                // The value ping-pongs between 0 and 0.4 over a 3.2 s cycle, so the white emission
                // peaks at 40% grey.
                float transition = Mathf.PingPong(Time.time / 4, 0.4f);

                foreach (Renderer rend in gameObject.GetComponentsInChildren<Renderer>())
                {
                    //This keeps the material instances seperate from one another, will not change all models if one changes
                    rend.material.EnableKeyword("_EMISSION");
                    rend.material.SetColor("_EmissionColor", (Color.green + Color.red + Color.blue) * transition);
                }
            }

            //If we have single clicked, and have not double clicked in time, then reset the oneClick.
            if (oneClick && Time.time - doubleClickTime > clickDelay)
            {
                oneClick = false;
            }
        }

        /// <summary>
        /// Allows us to call a OnClick event. Used with touch screen devices.
        /// </summary>
        protected virtual void OnMouseUp()
        {
            // If we are hovering a UI element, consume click and return.
            if (EventSystem.current.IsPointerOverGameObject())
                return;

            // Check if we have not clicked yet. 
            if (!oneClick)
            {
                //Sets OneClick to be true, so that objects that inherit from this class, know that we have clicked once.
                oneClick = true;

                //Sets the time that we clicked, to check for a double click later.
                doubleClickTime = Time.time;

                // A single release on the object clears the selection unless the mouse moved.
                // Selecting requires a second release within clickDelay.
                if (!InputController.instance.DidMoveMouse)
                {
                    Deselect();
                }
            }
            //We have clicked twice.
            else
            {
                //We have clicked twice in the correct time frame.
                oneClick = false;

                Select();
            }
        }

        /// <summary>
        /// Selects the current object from within the scene, deselecting any previously selected object.
        /// </summary>
        public virtual void Select()
        {
            // if we had another object selected, hide it's menu
            if (selected != null)
            {
                // The previous object must be deselected first, because Deselect clears selected
                // and selectedModel, which are set to this object just below.
                selected.Deselect();
            }

            // show this object's menu
            selected = this;
            // Deselect reads selectedModel, so it must be set whenever selected is set.
            InputController.instance.selectedModel = gameObject;
            isSelected = true;
            ShowContextMenu(true);

            // switch to interaction mode.
            if (InputController.instance.manipulationType == ManipulationType.none)
            {
                InputController.instance.SetManipulationTypeTranslation();
            }

        }

        /// <summary>
        /// Allows us to deselect the object. Sets the materials of the object back to normal, and hides away the selected objects context menu.
        /// </summary>
        public virtual void Deselect()
        {
            // Do not deselect if there are no model selected
            if (selected == null || InputController.instance.selectedModel == null)
                return;

            // The selected model is reparented under the holder of the floor that is current in
            // InputController at deselect time.
            InputController.instance.selectedModel.transform.parent = InputController.instance.floors[InputController.instance.currentFloor].floorHolderGO.transform;       //set it back to original parent

            isSelected = false;
            ShowContextMenu(false);
            InputController.instance.usageMode = UsageMode.navigating;
            InputController.instance.manipulationType = ManipulationType.none;

            // Emission is reset on selectedModel's renderers, which can be a different object from
            // this one, so the model that was actually selected loses its highlight.
            foreach (Renderer rend in InputController.instance.selectedModel.GetComponentsInChildren<Renderer>())
            {
                rend.material.EnableKeyword("_EMISSION");
                rend.material.SetColor("_EmissionColor", Color.black);
            }

            // The flag is cleared on the selected model as well as on this object, in case they
            // differ.
            InputController.instance.selectedModel.GetComponent<Selectable>().isSelected = false;
            selected = null;
            InputController.instance.selectedModel = null;
        }

        /// <summary>
        /// Used to enable all the colliders attached to an object that has a selected script attached and inherits from this class.
        /// </summary>
        protected virtual void EnableColliders()
        {
            foreach (Collider c in gameObject.GetComponentsInChildren<Collider>())
            {
                c.enabled = true;
            }
        }

        /// <summary>
        /// Used to disable all the colliders attached to an object that has a selected script attached and inherits from this class.
        /// This is used to ignore all the colliders within the scenario, so we can place our photos without colliding with them.
        /// </summary>
        protected virtual void DisableColliders()
        {
            foreach (Collider c in gameObject.GetComponentsInChildren<Collider>())
            {
                c.enabled = false;
            }
        }

        /// <summary>
        /// Used to display the pop up context menu for the object that was selected. 
        /// </summary>
        /// <param name="show">If true, display the context menu. If false, hide the contextmenu.</param>
        protected virtual void ShowContextMenu(bool show)
        {
            //Used to display a context menu
            if (contextMenu != null)
            {
                if (show == true)
                {
                    contextMenu.Open();
                    // The menu is placed at the mouse's screen position after it opens.
                    contextMenu.transform.position = Input.mousePosition;
                }
                else
                {
                    contextMenu.Close();
                }
            }
        }

        /// <summary>
        /// Handles keyboard input for the selected object. Overridden by subclasses.
        /// </summary>
        protected virtual void HandleKeyboardInput()
        {

        }
    }
}
