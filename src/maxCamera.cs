using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// The main camera's controller. It orbits a target point (left drag), pans it (left and right
/// drag) and zooms toward it (mouse wheel). In top-down view it looks straight down; in first
/// person it shows the view of the walker tagged FirstPersonCamera, turned by MouseLook.
/// </summary>
public class maxCamera : MonoBehaviour
{
    public static maxCamera mcam;

    /// <summary>
    /// The point the camera orbits and looks at. Made in Awake when none is set.
    /// </summary>
    public Transform target;

    public float minDistance = 0.5f;
    public float maxDistance = 60f;
    public float xSpeed = 200f;
    public float ySpeed = 200f;
    public float yMinLimit = 5f;
    public float yMaxLimit = 90f;
    public float zoomRate = 40f;
    public float panSpeed = 0.3f;

    /// <summary>
    /// Yaw and pitch in degrees; pitch 90 looks straight down.
    /// </summary>
    public float xDeg;
    public float yDeg;
    public float currentDistance = 10f;

    public bool lastViewWasDollHouse;

    /// <summary>
    /// Turns the first person walker and its head while isFirstPerson is set.
    /// </summary>
    public MouseLook mouseLook = new MouseLook();

    public event Action<ViewState> OnStateChangeEvent;
    public event Action<bool> OnFirstPersonEvent;

    private ViewState _viewState = ViewState.freeRotate;
    private bool _isFirstPerson;
    private float freeRotateYDeg;
    private Transform fpWalker;
    private Transform fpHead;

    public ViewState viewState
    {
        get { return _viewState; }
        set
        {
            // Leaving top-down view brings back the pitch the free view had.
            if (value == ViewState.topDownOrtho && _viewState != ViewState.topDownOrtho)
                freeRotateYDeg = yDeg;
            else if (value != ViewState.topDownOrtho && _viewState == ViewState.topDownOrtho)
                yDeg = freeRotateYDeg;

            _viewState = value;
            if (value == ViewState.topDownOrtho)
                yDeg = 90f;

            isFirstPerson = false;

            // Walls and openings take their look for the view when they are built, so the plan
            // is redrawn.
            if (InputController.instance != null)
                InputController.instance.DrawAreas();

            if (OnStateChangeEvent != null)
                OnStateChangeEvent(value);
        }
    }

    public bool isFirstPerson
    {
        get { return _isFirstPerson; }
        set
        {
            if (value == _isFirstPerson)
                return;

            _isFirstPerson = value;
            if (value)
                StartFirstPerson();

            // Openings are built for the view too (hidden and unclickable in first person, so the
            // door leaves inside take the clicks).
            if (InputController.instance != null)
                InputController.instance.DrawAreas();

            if (OnFirstPersonEvent != null)
                OnFirstPersonEvent(value);
        }
    }

    /// <summary>
    /// The view buttons: top-down, free rotate, and free rotate in the doll-house look.
    /// </summary>
    public void SetTopDownView()
    {
        SetView(ViewState.topDownOrtho, false);
    }

    public void SetFreeRotateView()
    {
        SetView(ViewState.freeRotate, false);
    }

    public void SetDollHouseView()
    {
        SetView(ViewState.freeRotate, true);
    }

    private void SetView(ViewState v, bool dollHouse)
    {
        lastViewWasDollHouse = dollHouse;
        viewState = v;
    }

    void Awake()
    {
        mcam = this;

        xDeg = transform.eulerAngles.y;
        yDeg = transform.eulerAngles.x;
        if (yDeg > 180f)
            yDeg -= 360f;
        yDeg = Mathf.Clamp(yDeg, yMinLimit, yMaxLimit);
        freeRotateYDeg = yDeg;

        if (target == null)
        {
            GameObject t = new GameObject("Camera Target");
            t.transform.position = transform.position + transform.forward * currentDistance;
            target = t.transform;
        }
        else
        {
            currentDistance = Vector3.Distance(transform.position, target.position);
        }
        currentDistance = Mathf.Clamp(currentDistance, minDistance, maxDistance);
    }

    void LateUpdate()
    {
        if (_isFirstPerson)
        {
            FirstPersonLook();
            return;
        }

        if (!IsInputBlocked())
        {
            float mx = Input.GetAxis("Mouse X");
            float my = Input.GetAxis("Mouse Y");

            if (Input.GetMouseButton(0) && Input.GetMouseButton(1))
            {
                // Pans over the ground: right along the view, forward along its ground heading.
                Quaternion yaw = Quaternion.Euler(0f, xDeg, 0f);
                float k = panSpeed * Mathf.Max(currentDistance, 1f) * 0.1f;
                target.position -= (yaw * Vector3.right * mx + yaw * Vector3.forward * my) * k;
            }
            else if (Input.GetMouseButton(0))
            {
                xDeg += mx * xSpeed * 0.02f;
                if (_viewState != ViewState.topDownOrtho)
                    yDeg -= my * ySpeed * 0.02f;
            }

            float wheel = Input.GetAxis("Mouse ScrollWheel");
            if (wheel != 0f)
                currentDistance -= wheel * zoomRate * 0.02f * currentDistance;
        }

        if (_viewState == ViewState.topDownOrtho)
            yDeg = 90f;
        else
            yDeg = Mathf.Clamp(yDeg, yMinLimit, yMaxLimit);
        currentDistance = Mathf.Clamp(currentDistance, minDistance, maxDistance);

        Quaternion rotation = Quaternion.Euler(yDeg, xDeg, 0f);
        transform.rotation = rotation;
        transform.position = target.position - rotation * Vector3.forward * currentDistance;
    }

    /// <summary>
    /// Orbit, pan and zoom wait while the pointer is over the UI, while a corner is dragged and
    /// while a selected item is moved or turned.
    /// </summary>
    private bool IsInputBlocked()
    {
        if (EventSystem.current.IsPointerOverGameObject())
            return true;
        if (InputController.instance != null && InputController.instance.usageMode == UsageMode.draggingConnector)
            return true;
        return World.Selectable.selected != null && World.Selectable.selected.isManipulating;
    }

    /// <summary>
    /// Finds the walker and starts MouseLook from its present pose.
    /// </summary>
    private void StartFirstPerson()
    {
        FindWalker();
        if (fpWalker != null)
            mouseLook.Init(fpWalker, fpHead);
    }

    private void FindWalker()
    {
        GameObject fp = GameObject.FindGameObjectWithTag("FirstPersonCamera");
        if (fp == null)
        {
            fpWalker = null;
            return;
        }
        if (fpWalker != fp.transform || fpHead == null)
        {
            // The walker takes the yaw and a head child the pitch, as MouseLook turns them.
            fpWalker = fp.transform;
            GameObject head = new GameObject("Head");
            head.transform.parent = fpWalker;
            head.transform.localPosition = Vector3.zero;
            head.transform.localRotation = Quaternion.identity;
            fpHead = head.transform;
        }
    }

    private void FirstPersonLook()
    {
        if (fpWalker == null)
            StartFirstPerson();
        if (fpWalker == null)
            return;

        mouseLook.inNavigation = InputController.instance == null || InputController.instance.usageMode == UsageMode.navigating;
        mouseLook.LookRotation(fpWalker, fpHead);

        transform.position = fpHead.position;
        transform.rotation = fpHead.rotation;
    }
}
