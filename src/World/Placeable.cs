using UnityEngine;
using UnityEngine.EventSystems;

namespace World
{
    /// <summary>
    /// Any object that can be placed within the world (such as a model, image, or 360 photo ), must inherit from this class.
    /// Transformable.cs gives us some holder varibales that let us set what we are allowed to do to any thing that inherits from it. We use this to ensure that special items can have a unique interaction.
    /// </summary>
    public class Placeable : Transformable
    {
        /// <summary>
        /// Holder for all objects that are in the scene and can be dragged around.
        /// I.E Models, Pictures, 360s.
        /// Can be set from the inspector.
        /// </summary>
        [SerializeField]
        protected LayerMask dragLayerMask;

        /// <summary>
        /// Holds what the current height/y axis of the model is.
        /// </summary>
        [SerializeField]
        protected float yOffset;

        /// <summary>
        /// Keep an eye on this it is used on imageAceepted to make photos instantly grabable after taking them.
        /// </summary>
        [HideInInspector]
        public bool forceDrag;

        /// <summary>
        /// Set to the choords of the mouse from the start of the drag.
        /// </summary>
        protected Vector3 startDragPos;

        /// <summary>
        /// Set to the location of the mouse on click.
        /// </summary>
        protected Vector3 hitOffset;

        /// <summary>
        /// Tracks the time in between height adjustments.
        /// </summary>
        private float heightAdjustTimer;

        protected override void Update()
        {
            base.Update();
            HandleKeyboardInput();

            // only true when photo taken and placeable mode set
            if (forceDrag)
            {
                // The drag code only translates in translating mode, so that mode is forced for
                // this one call and the previous mode is put back afterwards.
                ManipulationType oldMode = InputController.instance.manipulationType;
                InputController.instance.manipulationType = ManipulationType.translating;
                // OnMouseDrag only acts while isSelected is true, so a forced drag moves nothing
                // until the object is selected.
                OnMouseDrag();
                InputController.instance.manipulationType = oldMode;

                // Ending the forced drag re-enables the colliders that OnMouseDrag turned off,
                // then deselects the object.
                if (Input.GetMouseButtonUp(0))
                {
                    forceDrag = false;          // next mouse up will be handled normally
                    EnableColliders();          // core colliders were disabled, so reenable them.
                    Deselect();
                    isManipulating = false;
                }
            }
        }

        protected override void OnMouseUp()
        {
            // Colliders are re-enabled before the UI check, so a release over a UI element still
            // restores them.
            EnableColliders();          // core colliders were disabled, so reenable them.

            // If we are hovering a UI element, consume click and return.
            if (EventSystem.current.IsPointerOverGameObject())
                return;

            // If we're dragging something consume the mouse up event to prevent reselection and return
            if (isManipulating)
            {
                isManipulating = false;
                // One undo entry is stored per finished translate or rotate, and the release is
                // not passed on as a click.
                LoadSaveManager.instance.StoreUndo("PlaceableManipulated");
            }
            //If we are not holding something(translating or rotating) call base mouseup. /Fix for touch off event following mouse down.
            else
            {
                base.OnMouseUp();
            }
        }

        /// <summary>
        /// Called every frame while the mouse button is down after it has been down. 
        /// </summary>
        private void OnMouseDrag()
        {
            if (isSelected)
            {
                ManipulationType manipulationType = InputController.instance.manipulationType;

                // Handles translating placables using a cube cast so the photo does not hover above the ground.
                // So we can move them around the scene with the mouse.
                if (isTranslatable && manipulationType == ManipulationType.translating)
                {
                    // The object's own colliders are turned off so the drag ray cannot hit the
                    // object being moved.
                    DisableColliders();

                    if (!isManipulating)
                    {
                        // The position is recorded only on the first frame of a drag, not on every
                        // frame.
                        startDragPos = transform.position;
                    }

                    isManipulating = true;
                    Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    // Only surfaces in dragLayerMask within 1000 units are hit. On a miss the
                    // object stays where it is for that frame.
                    if (Physics.Raycast(camRay, out hit, 1000, dragLayerMask))
                    {
                        // The grab offset is captured once per press because OnMouseDown resets it
                        // to zero. In a forced drag no offset is captured, so the pivot follows
                        // the hit point.
                        if (hitOffset == Vector3.zero && !forceDrag)
                        {
                            hitOffset = hit.point - transform.position;
                        }

                        transform.position = hit.point - hitOffset;
                    }
                }

                //Used to allow us to rotate an object around an axis (within the x and y axis)
                if (isRotatable && manipulationType == ManipulationType.rotating)
                {
                    isManipulating = true;
                    // Horizontal mouse movement yaws the object about world up, and vertical
                    // movement pitches it about its own x axis, at 5 degrees per axis unit.
                    transform.Rotate(0f, Input.GetAxis("Mouse X") * -5f, 0f, Space.World);
                    transform.Rotate(Input.GetAxis("Mouse Y") * 5f, 0f, 0f, Space.Self);
                }
            }
        }

        private void OnMouseDown()
        {
            // Sets hit detection offset to 0 for new model positions
            hitOffset = Vector3.zero;
        }

        /// <summary>
        /// Allows for us to deselct objects when the user hits escape. Also allows for the photos (and other placables) to move up and down
        /// if the uparrow and down arrow are being pressed.
        /// </summary>
        protected override void HandleKeyboardInput()
        {
            if (isSelected)
            {
                //Allows for the user to deselect the object when in edit/standalone viewer
                if (Input.GetKeyDown(KeyCode.Escape) || UIManager.instance.isEscapeKeyButtonDown)
                {
                    Deselect();
                    InputController.instance.usageMode = UsageMode.navigating;
                    InputController.instance.manipulationType = ManipulationType.none;
                }

                //Moves the object up and down on an axis.
                if (Input.GetKey(KeyCode.UpArrow) && Time.time > heightAdjustTimer)
                {
                    yOffset += 0.01f;
                    transform.position += Vector3.up * 0.01f;
                    // Holding a key repeats the step at most every 0.5 s.
                    heightAdjustTimer = Time.time + 0.5f;
                }
                else if (Input.GetKey(KeyCode.DownArrow) && Time.time > heightAdjustTimer)
                {
                    yOffset -= 0.01f;
                    transform.position -= Vector3.up * 0.01f;
                    heightAdjustTimer = Time.time + 0.5f;
                }
            }
        }
    }
}
