/*
 * Drives the on-screen interface for the scene: tooltips, view and display options, the loading
 * bar, the selected item's details panel, the photo viewer and quitting. Start sets the singleton
 * and hides most editing controls. It also subscribes to camera and usage-mode events and installs
 * a loading delegate. Update then runs two swappable delegates every frame, loadingFT and
 * usagemodeFT, and the event handlers and the loader itself replace them to change what happens
 * each frame. Option setters either store a flag or push values straight to lights,
 * RenderSettings, the main camera or InputController, redrawing areas where needed.
 * GUIRectOnObject projects a model's combined renderer bounds to a GUI rectangle, and the details
 * panel is placed beside that rectangle.
 */
using UnityEngine;
using UnityEngine.UI;
using Kit;
using World;
using Syscache;
using System.Linq;
using UnityStandardAssets.ImageEffects;
using UnityStandardAssets.Utility;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
	/// <summary>
	/// Set in Start only when still empty, so it stays null until the first UIManager's Start runs,
	/// and a later instance leaves the first one in place.
	/// </summary>
	public static UIManager instance;

	public GameObject  rightZoomButton;
    public GameObject RoomStartTooltip;

    public GameObject MainToolTip;
	public GameObject hintToolTip;
    public GameObject warningToolTip;
	public GameObject createHeader;

	public GameObject addRoomButton;
    public GameObject addDoorbutton;
    public GameObject addWindowButton;
    public GameObject addOpeningButton;
    public GameObject addStairsButton;
    public GameObject addFlooringButton;
    public GameObject addWallCoverButton;

    public GameObject applyHeader;
    public GameObject addFurnishingButton;
	public GameObject homeButton;
    public GameObject viewerModeOptionsButton;
	public GameObject optionsMenu;

    public Text TopText;
    public Text hintText;
    public Text warningText; 

    public Button feetButton;
    public Button meterButton;
    public Button topDownButton;
    public Button freeRotateButton;
    public Toggle ceilingToggle;
    public Toggle floorToggle;
    public InputField thicknessField;
    public InputField ceilingThicknessField;
    public InputField ceilingHeightField;

    public InputField areaNameField;
    public InputField areaWidthField;
    public InputField areaHeightField;

    public Toggle borderToggle;
    public Toggle exteriorWallToggle;
    public InputField wallHeightField;
    public InputField wallThicknessField;

    public Slider fontsizeSlider;

    public InputField numStairsField;
    public InputField stairHeightField;
    public InputField stairStartHeightField;

    public Toggle leftRailingToggle;
    public Toggle rightRailingToggle;
    public Toggle leftPostToggle;
    public Toggle rightPostToggle;
    public Toggle riserToggle;

    public GameObject loaderDisplay;
    public Image radialLoader;
    public LoadingBar loadBar;

    public InputField altitudeField;
    public Toggle hideFloorToggle;
    public Text currentElevatorFloorText;

    /// <summary>
    /// Written by ToggleReflections, ToggleBlur, ToggleVignette and TogglePhotoFilter respectively.
    /// </summary>
    bool SSRState;
    bool tiltShiftState;
    bool vignetteState;
    bool colorGradingState;

    /// <summary>
    /// Written by ToggleAmbientOcclusion; starts true, unlike the four flags above.
    /// </summary>
    bool SSAOState = true;
    bool tonemappingState = true;

    public Button SaveButton;
    public Button exitButton;
    public Button undoButton;
    public Button optionsButton;

    public GameObject rightShopButton;

    public InputField floorLevelField;
    public Button floorEditButton;
    public Text gridUnitsLabel;
    public Text snapLabel;
    public GameObject snapDropDown;

    /// <summary>
    /// Target position for the left panel; Start sets it to the panel's start point and
    /// InitDisplayModel overwrites it per application mode.
    /// </summary>
    Vector3 panelDest = new Vector3(0.0f, 0, 0);

    public maxCamera camSettings;

    public GameObject leftPanel;

    public bool showConnectors = true;

	public bool showGrid = true;

    bool started;

    //Real Estate Agent
    public RealEstateAgent agent1;
    public RealEstateAgent agent2;

    //View Information Panel

    public GameObject itemDetailsPanel;
    public Text itemNameText;

    public GameObject detailsButton;

    public GameObject messageBox;
    public Text messageHeader;
    public Text messageBody;

    public GameObject loadCover;

    public GameObject right3DButton;
    public GameObject right2DButton;
    public GameObject right3DTopDownButton;
    public GameObject rightDollHouseButton;
    public GameObject rightWalkthroughButton;
    public GameObject wallDrawPanel;

    public InputField wallLengthText;
    public InputField wallAngleText;

    public Button drawWallButton;

    public RawImage rawImage; //Holds a displayable uploaded photo
    public GameObject photoHolder;

    /// <summary>
    /// Called by Update every frame. Start replaces this no-op with the loading tracker, and that
    /// tracker later replaces itself, so a swap takes effect from the next frame.
    /// </summary>
    public System.Action loadingFT = delegate { };
    /// <summary>
    /// Per-frame details-panel behaviour, replaced by SwitchUsageModeObserver whenever the usage
    /// mode changes.
    /// </summary>
    public System.Action usagemodeFT = delegate { };

    public GameObject floorTagHolder; //holds floor and area view prefab
    public GameObject areaTagHolder;
    public GameObject panelForFloorAndAreaTagHolder;
    public GameObject inputFieldForAreaTagHolder;

    public bool isEscapeKeyButtonDown = false;

    private TutorialController tutorialController;

    public int qualityLevel = 3;

    public Button quitButton;

    public GameObject tutorialUI;

    public Text warningMessage;

    int waitCheck;

    private bool initialShowing;

    bool panelShow = true;

    public float margin;

    public Texture outlineTexture;
    
    public GUIStyle outlineBox;

    /// <summary>
    /// Last rectangle computed for the selected model while the details panel follows it.
    /// </summary>
    Rect objectRect;
	// Use this for initialization
	void Start()
	{
		if (!instance)
			instance = this;

        //load icon
        loadCover.SetActive(true);
        photoHolder.SetActive(false);

        agent1 = new RealEstateAgent();
        agent2 = new RealEstateAgent();

        Transform t = leftPanel.transform;

        // t is the same transform as leftPanel.transform, so the chained assignment writes one
        // position and also copies it into panelDest.
        leftPanel.transform.position = panelDest = t.position = new Vector3(-108f, 0, 0);
        HideTopText();
        HideHintText();
        HideWarningText();
        messageBox.SetActive(false);

        ShowTopText("Left click and drag to rotate the view. Hold left and right button to pan. Mouse Wheel to zoom in/out.");

		// The main camera must carry maxCamera; the subscriptions below dereference camSettings
		// and would throw without it.
		camSettings = Camera.main.GetComponent<maxCamera>();

        RoomStartTooltip.SetActive(false);
        viewerModeOptionsButton.SetActive(false);

        RoomStartTooltip.SetActive(false);

        addRoomButton.SetActive(false);
        addDoorbutton.SetActive(false);
        addWindowButton.SetActive(false);
        addOpeningButton.SetActive(false);
        addStairsButton.SetActive(false);
        createHeader.SetActive(false);

        SaveButton.gameObject.SetActive(false);
        exitButton.gameObject.SetActive(false);
        undoButton.gameObject.SetActive(false);

        gridUnitsLabel.text = "UNITS";
        snapLabel.gameObject.SetActive(false);
        snapDropDown.SetActive(false);
        floorEditButton.gameObject.SetActive(false);

        wallDrawPanel.SetActive(false);
        drawWallButton.interactable = false;

        // Only the webViewer mode initialises here; in other modes started stays false until
        // InitDisplayModel is called from outside this method.
        if(InputController.instance.applicationMode == ApplicationMode.webViewer)
        {
            InitDisplayModel();
        }
		camSettings.OnStateChangeEvent += CameraStateEventObserver;
		camSettings.OnFirstPersonEvent += FirstPersonEventObserver;
		InputController.instance.OnSwitchUsageMode += SwitchUsageModeObserver;

        // While curStep is below maxSteps, the bar is shown at their ratio, for example 3 of 12
        // steps gives 0.25. Once loading is done and the bar is still showing, it hides the bar,
        // raises doneAssetLoad and swaps itself out, so the event fires once. If the bar never
        // started, the else branch does nothing and this delegate keeps running. With maxSteps 0
        // the else branch is taken, so no division happens.
        loadingFT = delegate
        {
            if (LoadSaveManager.instance.curStep < LoadSaveManager.instance.maxSteps)
            {
                if (!loadBar.IsLoading)
                    loadBar.SetLoaderStatus(true);

                loadBar.SetPercentage((float)LoadSaveManager.instance.curStep / LoadSaveManager.instance.maxSteps);
            }
            else
            {
                if (loadBar.IsLoading)
                {
                    loadBar.SetLoaderStatus(false);
                    EventsController.Instance.TriggerEvent("doneAssetLoad");
                    loadingFT = delegate
                    {
                        // Replacement per-frame delegate: shows currentFloor minus 9, for example
                        // floor 10 shows "1".
                        currentElevatorFloorText.text = (InputController.instance.currentFloor - 9).ToString();
                    };
                    // tutorialController is assigned after this delegate is built, but the
                    // delegate only runs from Update after Start has finished, so the field is set
                    // by then.
                    tutorialController.gameObject.SetActive(false);
                }              
            }
        };

        tutorialController = FindObjectOfType<TutorialController>();
    }
    
    /// <summary>
    /// Chooses a layout by mode. realEstateViewer and virtualShowroom show the start tooltip and
    /// target the panel at x 0. Any other mode targets x -200 and disables the panel. Both paths
    /// hide the shop button and the load cover, then enter navigating mode and mark the UI as
    /// started.
    /// </summary>
    public void InitDisplayModel()
    {
        if(InputController.instance.applicationMode == ApplicationMode.realEstateViewer || InputController.instance.applicationMode == ApplicationMode.virtualShowroom)
        {
            RoomStartTooltip.SetActive(true);
            panelDest = new Vector3(0.0f, leftPanel.transform.position.y, 0);
			rightShopButton.gameObject.SetActive(false);

            loadCover.SetActive(false);
        }
        else
        {
            panelDest = new Vector3(-200.0f, leftPanel.transform.position.y, 0);

            leftPanel.SetActive(false);
			rightShopButton.gameObject.SetActive(false);
            loadCover.SetActive(false);
        }

        InputController.instance.SetUsageMode(UsageMode.navigating);

        started = true;
    }

    /// <summary>
    /// usagemodeFT runs before loadingFT each frame.
    /// </summary>
    void Update()
    {
        usagemodeFT();
        loadingFT();

        // The tag search runs every frame. When no AreaNode exists, the walkthrough button keeps
        // whatever state it last had.
        GameObject[] areas = GameObject.FindGameObjectsWithTag("AreaNode");

        if (areas.Length > 0)
        {
            rightWalkthroughButton.SetActive(maxCamera.mcam.isFirstPerson);
        }
    }
               
	public void ShowTopText(string textToShow)
	{
		MainToolTip.SetActive(true);
		TopText.text = textToShow;
	}

	public void HideTopText()
	{
		MainToolTip.SetActive(false);
	}

    public void HideStartToolTip()
    {
        RoomStartTooltip.SetActive(false);
    }
   
    public void ShowHintText(string textToShow)
    {
        hintToolTip.SetActive(true);
        hintText.text = textToShow;
    }

    public void HideHintText()
    {
        hintToolTip.SetActive(false);
    }

    public void ShowWarningText(string textToShow)
    {
        warningToolTip.SetActive(true);
        warningText.text = textToShow;
    }

    public void HideWarningText()
    {
        warningToolTip.SetActive(false);
    }

    public void ToggleReflections(bool reflect)
    {
        SSRState = reflect;
    }

    public void ToggleBlur(bool blur)
    {
        tiltShiftState = blur;
    }

    /// <summary>
    /// Applies to every Light in the scene, directional or not: soft shadows when on, none when
    /// off.
    /// </summary>
    public void ToggleSunShadows(bool shad)
    {
        // and each point light
        FindObjectsOfType<Light>().ForEach (l => {
            l.shadows = (shad ? LightShadows.Soft : LightShadows.None);
        });
    }

    public void ToggleAmbientOcclusion(bool aa)
    {
        SSAOState = aa;
    }

    public void ToggleVignette(bool vv)
    {
        vignetteState = vv;
    }

    /// <summary>
    /// Plays the click sound first, then flips the options menu's visibility.
    /// </summary>
    public void ToggleOptions()
    {
		InputController.instance.audioSource.PlayOneShot (InputController.instance.clickSound);

        if (optionsMenu.activeInHierarchy)
        {
            optionsMenu.SetActive(false);
        }
        else
            optionsMenu.SetActive(true);
    }

    public void TogglePhotoFilter(bool filt)
    {
        colorGradingState = filt;
    }

    /// <summary>
    /// Only directional lights change; the other light types keep their intensity.
    /// </summary>
    public void SetSunBrightness(float bright)
    {
        FindObjectsOfType<Light>().ForEach(l =>
        {
            if (l.type == LightType.Directional)
            {
                l.intensity = bright;
            }
        });
    }

    public void SetAmbientBrightness(float bright)
    {
        // Ambient and reflection intensity always move together to the same value.
        RenderSettings.ambientIntensity = bright;
        RenderSettings.reflectionIntensity = bright;
    }

    public void ToggleMainPanel(bool visible)
    {
        // Stores the inverse of visible.
        panelShow = !visible;
    }

	public void ToggleConnectors(bool active)
	{
		showConnectors = active;
	}

	public void ToggleGridRenderer(bool active)
	{
		showGrid = active;
	}

    /// <summary>
    /// Stores the flag and redraws the areas. The camera then clears to solid white in
    /// black-and-white mode and back to the skybox otherwise.
    /// </summary>
    public void ToggleBWMode(bool bwvalue)
    {
        InputController.instance.BWMode = bwvalue;
        InputController.instance.DrawAreas();

        if (bwvalue)
        {
            Camera.main.clearFlags = CameraClearFlags.SolidColor;
            Camera.main.backgroundColor = Color.white;
        }
        else
        {
            Camera.main.clearFlags = CameraClearFlags.Skybox;
        }
    }

    /// <summary>
    /// Both this and ToggleFloor redraw all areas immediately after storing the flag.
    /// </summary>
    public void ToggleCeilings(bool value)
    {
        InputController.instance.drawCeilings = value;
        InputController.instance.DrawAreas();
    }

    public void ToggleFloor(bool value)
    {
        InputController.instance.drawFloors = value;
        InputController.instance.DrawAreas();
    }

    void OnGUI()
    {
        if(World.Selectable.selected != null)
        {
            Furniture f = World.Selectable.selected.GetComponent<Furniture>();

            if(f != null)
            {
            }
        }
    }

    /// <summary>
    /// Eight projected bounding-box corners, shared by every GUIRectOnObject call.
    /// </summary>
    Vector3[] pts = new Vector3[8];
    /// <summary>
    /// Merges the bounds of every child renderer into one box and projects its eight corners. It
    /// then flips them to GUI coordinates and returns their enclosing rectangle grown by margin on
    /// each side. go needs at least one Renderer among its children, or reading bounds from the
    /// null result throws.
    /// </summary>
    public Rect GUIRectOnObject(GameObject go)
    {
        GameObject item = go;
        bool isset = false;
        Bounds b = item.GetComponentInChildren<Renderer>().bounds;
        item.GetComponentsInChildren<Renderer>().ForEach(ren =>
        {
            if (!isset){
                b = ren.bounds;
                isset = true;
            }
            else
                b.Encapsulate(ren.bounds);
        });
        Camera cam = Camera.main;

        // Quick escape if object is behind camera.
        if (cam.WorldToScreenPoint(b.center).z < 0)
            return new Rect(0, 0, 0, 0);

        pts[0] = cam.WorldToScreenPoint(new Vector3(b.center.x + b.extents.x, b.center.y + b.extents.y, b.center.z + b.extents.z));
        pts[1] = cam.WorldToScreenPoint(new Vector3(b.center.x + b.extents.x, b.center.y + b.extents.y, b.center.z - b.extents.z));
        pts[2] = cam.WorldToScreenPoint(new Vector3(b.center.x + b.extents.x, b.center.y - b.extents.y, b.center.z + b.extents.z));
        pts[3] = cam.WorldToScreenPoint(new Vector3(b.center.x + b.extents.x, b.center.y - b.extents.y, b.center.z - b.extents.z));
        pts[4] = cam.WorldToScreenPoint(new Vector3(b.center.x - b.extents.x, b.center.y + b.extents.y, b.center.z + b.extents.z));
        pts[5] = cam.WorldToScreenPoint(new Vector3(b.center.x - b.extents.x, b.center.y + b.extents.y, b.center.z - b.extents.z));
        pts[6] = cam.WorldToScreenPoint(new Vector3(b.center.x - b.extents.x, b.center.y - b.extents.y, b.center.z + b.extents.z));
        pts[7] = cam.WorldToScreenPoint(new Vector3(b.center.x - b.extents.x, b.center.y - b.extents.y, b.center.z - b.extents.z));

        for (int i = 0; i < pts.Length; i++)
        {
            // Screen space has y at the bottom while GUI space has y at the top; with a height of
            // 1080, a y of 200 becomes 880.
            pts[i].y = Screen.height - pts[i].y;
        }

        Vector3 min =  pts[0];
        Vector3 max =  pts[0];
        for (int i = 1; i < pts.Length; i++)
        {
            min = Vector3.Min(min, pts[i]);
            max = Vector3.Max(max, pts[i]);
        }

        // The margin widens each side, for example x 100 to 200 with margin 10 becomes 90 to 210,
        // width 120.
        Rect r = Rect.MinMaxRect(min.x, min.y, max.x, max.y);
        r.xMin -= margin;
        r.xMax += margin;
        r.yMin -= margin;
        r.yMax += margin;
        return r;
        
    }

    /// <summary>
    /// Static variant with no behind-camera test, no y flip and no margin, so the rectangle is in
    /// bottom-origin screen coordinates. The implicit conversion to Vector2 drops each point's
    /// depth. With no renderers the default bounds, a zero-size box at the origin, are projected.
    /// </summary>
    public static Rect GUIRectWithObject(GameObject go)
    {
        Bounds b = new Bounds();
        bool first = false;
        foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
        {
            if(!first)
            {
                b = r.bounds;
                first = true;
            }
            else
            {
                b.Encapsulate(r.bounds);
            }

        }
        Vector3 center = b.center;
        Vector3 extents = b.extents;
        Vector2[] extentPoints = new Vector2[8] 
        {
             Camera.main.WorldToScreenPoint(new Vector3(center.x-extents.x, center.y-extents.y, center.z-extents.z)),
             Camera.main.WorldToScreenPoint(new Vector3(center.x+extents.x, center.y-extents.y, center.z-extents.z)),
             Camera.main.WorldToScreenPoint(new Vector3(center.x-extents.x, center.y-extents.y, center.z+extents.z)),
             Camera.main.WorldToScreenPoint(new Vector3(center.x+extents.x, center.y-extents.y, center.z+extents.z)),
             Camera.main.WorldToScreenPoint(new Vector3(center.x-extents.x, center.y+extents.y, center.z-extents.z)),
             Camera.main.WorldToScreenPoint(new Vector3(center.x+extents.x, center.y+extents.y, center.z-extents.z)),
             Camera.main.WorldToScreenPoint(new Vector3(center.x-extents.x, center.y+extents.y, center.z+extents.z)),
             Camera.main.WorldToScreenPoint(new Vector3(center.x+extents.x, center.y+extents.y, center.z+extents.z))
        };

        Vector2 min = extentPoints[0];
        Vector2 max = extentPoints[0];

        foreach (Vector2 v in extentPoints)
        {
            min = Vector2.Min(min, v);
            max = Vector2.Max(max, v);
        }

        return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
    }

    public void ShowSelectedProductDetails()
    {
        // World.Selectable.selected must be non-null here, or GetComponent throws.
        Furniture f = World.Selectable.selected.GetComponent<Furniture>();

        if(f != null)
        {
            var pd = f.myDetails;
        }
    }

    public void StartCopyModel()
    {
        InputController.instance.SetManipulationMode(ManipulationType.copy);
    }

    public void StartDeleteModel()
    {
        InputController.instance.SetManipulationMode(ManipulationType.delete);
    }

    public void StartRotateModel()
    {
        InputController.instance.SetManipulationMode(ManipulationType.rotating);
    }

    public void StartMoveModel()
    {
        InputController.instance.SetManipulationMode(ManipulationType.translating);
    }

    public void ShowPopupMessage(string header, string body)
    {
        var mHeader = messageHeader.text = header;
        var mBody = messageBody.text = body;

        messageBox.SetActive(true);
    }
    
    public void ShowCameraImage()
    {
        // The image stays hidden until the download callback fills it.
        rawImage.gameObject.SetActive(false);

        // The selected model must carry a Photo component. Known host prefixes in its path are
        // rewritten to a relative data folder, and the first rewrite is skipped in editor preview.
        string url = InputController.instance.selectedModel.GetComponent<Photo>().photoPath;
        if(!WebBridge.instance.editorPreview)
            url = url.Replace("https://app.photoviewer.example", "../../_data");

        url = url.Replace("http://app.modelhost.example", "../../_data");
        url = url.Replace("http://data.modelhost.example", "../../_data");

        // The callback loads the response into a fresh texture and scales it to 36% of the screen
        // width. With a width of 1920 the target is 691.2, so a 1000x500 image gets ratio 0.6912
        // and becomes 691.2x345.6.
        Syslib.Get(url, c =>
        {
            var t = new WebTexture();
            c.LoadImageIntoTexture(t.tex);
            Texture2D ttex = t.tex;

            float w = ttex.width;
            float h = ttex.height;
            float ratio = (Screen.width * 0.36f) / w;
            w = w * ratio;
            h = h * ratio;

            rawImage.gameObject.SetActive(true);
            // The size is set on the image's parent rect, not on the RawImage itself.
            rawImage.transform.parent.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);

            rawImage.texture = ttex;

            photoHolder.SetActive(true);
            
        });
    }
    
    /// <summary>
    /// The button colours are reset to the same values whatever vstate is. The right-side buttons
    /// then follow the state, and right3DButton shows whenever the state is not topDownOrtho.
    /// </summary>
    public void CameraStateEventObserver(ViewState vstate)
    {
        ColorBlock tdb = topDownButton.colors;
        ColorBlock frb = freeRotateButton.colors;
        tdb.normalColor = Color.white;
        frb.normalColor = Color.green;
        topDownButton.colors = tdb;
        freeRotateButton.colors = frb;

        right2DButton.SetActive(vstate == ViewState.freeRotate);
        right3DTopDownButton.SetActive(vstate == ViewState.topDownOrtho);
        right3DButton.SetActive(vstate != ViewState.topDownOrtho && vstate != ViewState.topDownOrtho);
        rightDollHouseButton.SetActive(vstate == ViewState.freeRotate);

        FirstPersonEventObserver(false);
    }

    public void FirstPersonEventObserver(bool firstpersonflag)
    {
    }

    /// <summary>
    /// The branch reads InputController.instance.usageMode and selectedModel rather than the um
    /// argument.
    /// </summary>
    public void SwitchUsageModeObserver(UsageMode um)
    {
        if(InputController.instance.usageMode == UsageMode.manipulatingModel && InputController.instance.selectedModel != null)
        {
            usagemodeFT = delegate
            {
                // Reads World.Selectable.selected for the details but selectedModel for the
                // position, so both must be set while manipulating.
                Furniture f = World.Selectable.selected.GetComponent<Furniture>();
                if (f != null)
                {
                    var d = f.myDetails;
                    detailsButton.SetActive(d.showDetails);
                    itemDetailsPanel.SetActive(true);

                    GameObject go = InputController.instance.selectedModel;
                    Rect r = GUIRectOnObject(go);
                    objectRect = r;
                    // Puts the panel at the rectangle's right edge and converts y back to
                    // bottom-origin space; for example r.x 100 with width 50 gives x 150, and a
                    // centre y of 300 on a 1080 screen gives 780.
                    Vector3 detailsPanelPos = new Vector3(r.x + r.width,
                        Screen.height - r.center.y, 0f);
                    itemDetailsPanel.transform.position = detailsPanelPos;

                    itemNameText.text = d.name;
                }
            };
           
        }
        else
        {
            // The no-op leaves the details panel in whatever state it last had; nothing here hides
            // it.
            usagemodeFT = delegate
            {
               
            };
        }

    }

    /// <summary>
    /// Outside the editor the process is killed at once, so nothing after this runs; inside the
    /// editor only this object's coroutines stop.
    /// </summary>
    public void QuitButtonPressed()
    {
        StopAllCoroutines();
        if(!Application.isEditor)
            System.Diagnostics.Process.GetCurrentProcess().Kill();
    }

    public void InfoButtonClicked()
    {
        tutorialUI.SetActive(!tutorialUI.activeSelf);
    }
}
