using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

/// <summary>
/// The editor's and viewers' hub: holds the floors and the current modes, turns pointer clicks
/// into placing, painting and drawing, and rebuilds every area's geometry in DrawAreas.
/// </summary>
public class InputController : MonoBehaviour
{
    public static InputController instance;

    //floors 0..19; plans load at 10, which is also the default floor for products
    public List<FloorDef> floors;
    public int currentFloor = 10;
    public int defaultFloor = 10;
    public int minFloor = 0;
    public int maxFloor = 19;

    private UsageMode _usageMode = UsageMode.navigating;
    public ManipulationType manipulationType = ManipulationType.none;
    public event Action<UsageMode> OnSwitchUsageMode;

    //sounds
    public AudioSource audioSource;
    public AudioClip clickSound, chimeSound, digiSound, dripSound, beepOff;

    public LayerMask justFloor;
    public Material floorMaterial;
    public Material defaultWallMaterial;
    public float wallTextureScale = 1f;
    public float ceilingHideAngle = 30f;

    //prefabs
    public GameObject connectorPrefab, photoPrefab, areaPathNodePrefab, pathNodePrefab;

    /// <summary>
    /// Opening templates indexed by (int)OpeningSubTypes; each opening instantiates its sourcePrefab.
    /// </summary>
    public WallOpening[] doorTypes;
    public GameObject doorCursor;
    public GameObject hRuler;
    public WallOpening cursorOpening = new WallOpening();
    public OpeningType placingOpeningType = OpeningType.door;
    public int selectedOpeningType;

    public List<GameObject> allCameras = new List<GameObject>();

    public bool BWMode = false;
    public bool drawCeilings = true, drawFloors = true;

    //current selections
    public GameObject selectedModel;
    public ItemDetails selectedItemDetails;
    public Material selectedWallMaterial;
    public Color selectedPaintColor = Color.white;
    public AreaDef selectedArea;
    public int stairCornerChoosing = 0;

    //room and stair drawing: 0 = no typed distance, 999 = toward the pointer
    public float inputtedDistance = 0;
    public float inputtedAngle = 999;
    public List<GameObject> wallPlaceArray = new List<GameObject>();

    //floor and area navigation buttons
    public int floorIndex = 10;
    public int floorChildIndex;
    public AreaDef areaIndex;
    public int areaChildIndex;

    /// <summary>
    /// Grid cells per metre; must not be 0.
    /// </summary>
    public float snapValue = 10f;

    const float defaultWallHeight = 2.48f;
    const float defaultWallThickness = 0.15f;
    const float moveThreshold = 4f;

    Vector3 mouseDownPos;
    UsageMode lastMode;
    Material bwMaterial;

    /// <summary>
    /// The mode stands once, in SystemManager.
    /// </summary>
    public ApplicationMode applicationMode
    {
        get { return SystemManager.Instance.applicationMode; }
        set { SystemManager.Instance.applicationMode = value; }
    }

    /// <summary>
    /// True when the pointer moved more than a few pixels since the left button went down, so a
    /// drag is not taken for a click. Always false on the frame the button goes down.
    /// </summary>
    public bool DidMoveMouse
    {
        get
        {
            if (Input.GetMouseButtonDown(0))
                return false;
            return (Input.mousePosition - mouseDownPos).magnitude > moveThreshold;
        }
    }

    void Awake()
    {
        instance = this;
        floors = new List<FloorDef>();
        for (int i = 0; i < 20; i++)
            floors.Add(new FloorDef(i, Vector3.zero));
        currentFloor = defaultFloor = 10;
    }

    void Start()
    {
        // Every subtype needs a template (openings load their sourcePrefab from it); missing ones
        // are blank, so those openings are drawn as cubes.
        WallOpening[] all = new WallOpening[Mathf.Max((int)OpeningSubTypes.Picture + 1, doorTypes == null ? 0 : doorTypes.Length)];
        for (int i = 0; i < all.Length; i++)
            all[i] = (doorTypes != null && i < doorTypes.Length && doorTypes[i] != null) ? doorTypes[i] : new WallOpening();
        doorTypes = all;
    }

    void Play(AudioClip clip)
    {
        if (audioSource != null && clip != null)
            audioSource.PlayOneShot(clip);
    }

    void StoreUndo(string desc)
    {
        if (LoadSaveManager.instance != null)
            LoadSaveManager.instance.StoreUndo(desc);
    }

    static bool IsDrawing(UsageMode m)
    {
        return m == UsageMode.selectWallStart || m == UsageMode.drawWall || m == UsageMode.selectStairsStart || m == UsageMode.drawStairs;
    }

    /// <summary>
    /// Setting the mode raises OnSwitchUsageMode. Entering or leaving room or stair drawing
    /// redraws the areas, which are drawn without colliders meanwhile (see DrawArea).
    /// </summary>
    public UsageMode usageMode
    {
        get { return _usageMode; }
        set
        {
            bool redraw = IsDrawing(value) != IsDrawing(_usageMode);
            _usageMode = value;
            if (redraw)
            {
                DrawAreas();
                ShowWallDrawPanel(IsDrawing(value));
            }
            if (OnSwitchUsageMode != null)
                OnSwitchUsageMode(value);
        }
    }

    public void SetUsageMode(UsageMode m)
    {
        usageMode = m;
    }

    public float GetSnapValue()
    {
        return snapValue;
    }

    // ---- Manipulating the selected model ----

    public void SetManipulationTypeTranslation()
    {
        SetManipulationMode(ManipulationType.translating);
    }

    /// <summary>
    /// translating and rotating switch to manipulatingModel; copy puts a copy of the selected model
    /// beside it, delete destroys it, and both then go back to navigating.
    /// </summary>
    public void SetManipulationMode(ManipulationType t)
    {
        if (t == ManipulationType.translating || t == ManipulationType.rotating)
        {
            manipulationType = t;
            SetUsageMode(UsageMode.manipulatingModel);
            return;
        }
        if (t == ManipulationType.copy && selectedModel != null)
        {
            GameObject orig = selectedModel;
            Bounds b = new Bounds(orig.transform.position, Vector3.one);
            bool first = true;
            foreach (Renderer r in orig.GetComponentsInChildren<Renderer>())
            {
                if (first) { b = r.bounds; first = false; }
                else b.Encapsulate(r.bounds);
            }
            Vector3 pos = orig.transform.position + orig.transform.right * (b.size.x + 0.1f);
            GameObject copy = (GameObject)Instantiate(orig, pos, orig.transform.rotation);
            copy.name = orig.name;
            copy.transform.parent = orig.transform.parent;
            Furniture f = orig.GetComponent<Furniture>();
            Furniture cf = copy.GetComponent<Furniture>();
            if (f != null && cf != null && f.myDetails != null)
            {
                cf.myDetails = f.myDetails.Clone();
                if (cf.myDetails.myFloor >= 0 && cf.myDetails.myFloor < floors.Count)
                    copy.transform.parent = floors[cf.myDetails.myFloor].floorHolderGO.transform;
            }
            DeselectModel();
            Play(clickSound);
        }
        else if (t == ManipulationType.delete && selectedModel != null)
        {
            GameObject go = selectedModel;
            DeselectModel();
            Destroy(go);
            Play(beepOff);
        }
        selectedModel = null;
        manipulationType = ManipulationType.none;
        SetUsageMode(UsageMode.navigating);
    }

    void DeselectModel()
    {
        if (World.Selectable.selected != null)
            World.Selectable.selected.Deselect();
        selectedModel = null;
    }

    // ---- Per frame: the modes that end with a click ----

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
            mouseDownPos = Input.mousePosition;

        // a click counts only in a mode that stood before it, so the click that entered the mode
        // (lifting an opening, say) does not also end it
        bool click = Input.GetMouseButtonUp(0) && !DidMoveMouse && !EventSystem.current.IsPointerOverGameObject() && usageMode == lastMode;

        switch (usageMode)
        {
            case UsageMode.placingModel:
                UpdatePlacingModel(click);
                break;
            case UsageMode.applyingWallPaint:
            case UsageMode.applyingWallMaterial:
                if (click)
                    ApplyToWall();
                break;
            case UsageMode.applyingFloorMaterial:
                if (click)
                    ApplyToFloor();
                break;
            case UsageMode.placingDoor:
                UpdatePlacingDoor(click);
                break;
        }
        // the door cursor shows only while placing
        if (usageMode != UsageMode.placingDoor && doorCursor != null && doorCursor.activeSelf)
        {
            doorCursor.SetActive(false);
            if (hRuler != null) hRuler.SetActive(false);
        }
        lastMode = usageMode;
    }

    Ray PointerRay()
    {
        return Camera.main.ScreenPointToRay(Input.mousePosition);
    }

    void UpdatePlacingModel(bool click)
    {
        if (selectedModel == null)
        {
            SetUsageMode(UsageMode.navigating);
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(PointerRay(), out hit, 1000f, justFloor))
            selectedModel.transform.position = hit.point;

        if (click)
        {
            selectedModel = null;
            SetUsageMode(UsageMode.navigating);
            Play(digiSound);
        }
    }

    /// <summary>
    /// The wall under the pointer (its faces are on layer Walls), or null. Openings and ceilings
    /// in front of it block it; with openingWall an opening answers for its own wall instead.
    /// </summary>
    Wall WallUnderPointer(out RaycastHit hit, bool openingWall)
    {
        hit = new RaycastHit();
        RaycastHit[] hits = Physics.RaycastAll(PointerRay(), 1000f, 1 << LayerMask.NameToLayer("Walls") | 1);
        Array.Sort(hits, (x, y) => x.distance.CompareTo(y.distance));
        foreach (RaycastHit h in hits)
        {
            if (doorCursor != null && h.transform.IsChildOf(doorCursor.transform))
                continue;
            hit = h;
            MoveableOpening mo = h.collider.GetComponentInParent<MoveableOpening>();
            if (mo != null)
            {
                if (!openingWall || mo.myOpening == null || mo.myOpening.myWall == null || mo.myOpening.myWall.wallGO == null)
                    return null;
                return mo.myOpening.myWall.wallGO.GetComponent<Wall>();
            }
            if (h.collider.GetComponentInParent<FloorClass>() != null)
                return null;
            Wall w = h.collider.GetComponentInParent<Wall>();
            if (w != null && w.wallDef != null)
                return w;
        }
        return null;
    }

    /// <summary>
    /// The product going with selectedWallMaterial; a fresh one when selectedItemDetails belongs to
    /// another kind of item or material.
    /// </summary>
    ItemDetails CurrentProduct(ItemType type)
    {
        ItemDetails d = selectedItemDetails;
        if (d == null || d.type != type || (d.material != null && d.material != selectedWallMaterial))
            d = new ItemDetails { type = type };
        d.material = selectedWallMaterial;
        return d;
    }

    void ApplyToWall()
    {
        RaycastHit hit;
        Wall w = WallUnderPointer(out hit, false);
        if (w == null)
            return;
        // child 0 is side A, child 1 side B
        bool sideA = w.transform.childCount == 0 || hit.collider.transform == w.transform.GetChild(0);
        WallDef wd = w.wallDef;
        StoreUndo("apply to wall");
        if (usageMode == UsageMode.applyingWallPaint)
        {
            if (sideA) wd.paintColor = selectedPaintColor;
            else wd.paintColorB = selectedPaintColor;
        }
        else if (sideA)
        {
            wd.materialA = selectedWallMaterial;
            wd.productA = CurrentProduct(ItemType.material);
        }
        else
        {
            wd.materialB = selectedWallMaterial;
            wd.productB = CurrentProduct(ItemType.material);
        }
        Play(dripSound);
        DrawAreas();
    }

    void ApplyToFloor()
    {
        RaycastHit hit;
        if (!Physics.Raycast(PointerRay(), out hit, 1000f, 1 << LayerMask.NameToLayer("Floor")))
            return;
        FloorClass fc = hit.collider.GetComponent<FloorClass>();
        if (fc == null || fc.isCeiling || fc.myArea == null)
            return;
        StoreUndo("apply flooring");
        fc.myArea.myFloorMaterial = selectedWallMaterial;
        fc.myArea.flooring = CurrentProduct(ItemType.floorMaterial);
        Play(dripSound);
        DrawAreas();
    }

    /// <summary>
    /// doorCursor follows the pointer along the wall under it; a click adds a copy of
    /// cursorOpening there unless it overlaps another opening or runs past the wall.
    /// </summary>
    void UpdatePlacingDoor(bool click)
    {
        RaycastHit hit;
        Wall w = WallUnderPointer(out hit, true);
        if (w == null || !Live(w.wallDef.connectorA) || !Live(w.wallDef.connectorB))
        {
            if (doorCursor != null) doorCursor.SetActive(false);
            if (hRuler != null) hRuler.SetActive(false);
            return;
        }
        WallDef wd = w.wallDef;
        float baseY = FloorY(w.myArea.myFloorID);
        Vector3 a = wd.connectorA.transform.position;
        Vector3 dir = wd.connectorB.transform.position - a;
        dir.y = 0;
        dir.Normalize();
        a.y = baseY;
        // the sill height comes with the type's template (lifting an opening carries only its
        // size and type)
        WallOpening template = Template(cursorOpening.subType);
        if (template != null)
            cursorOpening.offsetY = template.offsetY;
        float along = Vector3.Dot(hit.point - a, dir) - cursorOpening.width / 2f;
        along = Mathf.Round(along * 100f) / 100f;
        cursorOpening.offsetX = along;

        Quaternion rot = WallRotation(dir);
        if (doorCursor != null)
        {
            doorCursor.SetActive(true);
            doorCursor.transform.position = a + dir * (along + cursorOpening.width / 2f) + Vector3.up * (cursorOpening.offsetY + cursorOpening.height / 2f);
            doorCursor.transform.rotation = rot;
            doorCursor.transform.localScale = new Vector3(cursorOpening.width, cursorOpening.height, Thickness(wd) + 0.05f);
        }
        if (hRuler != null)
        {
            // The ruler runs along the wall base from its start to the opening.
            hRuler.SetActive(true);
            hRuler.transform.position = a + dir * (along / 2f) + Vector3.up * 0.01f;
            hRuler.transform.rotation = rot;
            Vector3 s = hRuler.transform.localScale;
            hRuler.transform.localScale = new Vector3(Mathf.Max(along, 0.01f), s.y, s.z);
        }

        if (!click)
            return;
        WallOpening o = new WallOpening {
            offsetX = along, offsetY = cursorOpening.offsetY, width = cursorOpening.width, height = cursorOpening.height,
            type = cursorOpening.type, subType = cursorOpening.subType, horizontalFlip = cursorOpening.horizontalFlip,
            depthFlip = cursorOpening.depthFlip, myWall = wd
        };
        if (template != null)
        {
            o.sourcePrefab = template.sourcePrefab;
            o.name = template.name;
        }
        if (wd.CheckForOverlaps(o))
        {
            Play(beepOff);
            return;
        }
        StoreUndo("place door/window/opening");
        wd.openings.Add(o);
        wd.SortWallOpenings();
        Play(digiSound);
        DrawAreas();
    }

    WallOpening Template(OpeningSubTypes t)
    {
        int i = (int)t;
        return (doorTypes != null && i >= 0 && i < doorTypes.Length) ? doorTypes[i] : null;
    }

    // ---- Drawing rooms and stairs ----

    /// <summary>
    /// The typed distance and angle panel shows while a room or stairs is drawn (the usageMode
    /// setter calls this on entering or leaving drawing); when hidden its fields are emptied, so
    /// the next shape starts without a typed distance.
    /// </summary>
    void ShowWallDrawPanel(bool show)
    {
        UIManager ui = UIManager.instance;
        if (ui == null || ui.wallDrawPanel == null)
            return;
        ui.wallDrawPanel.SetActive(show);
        if (show)
            return;
        ui.wallLengthText.text = ui.wallAngleText.text = "";
        SetInputtedDistance("");
        SetInputtedAngle("");
    }

    /// <summary>
    /// The panel's length field; an empty or unreadable entry gives 0, no typed distance.
    /// </summary>
    public void SetInputtedDistance(string s)
    {
        if (!float.TryParse(s, out inputtedDistance))
            inputtedDistance = 0;
    }

    /// <summary>
    /// The panel's angle field in degrees; an empty or unreadable entry gives 999, toward the pointer.
    /// </summary>
    public void SetInputtedAngle(string s)
    {
        if (!float.TryParse(s, out inputtedAngle))
            inputtedAngle = 999;
    }

    /// <summary>
    /// The stair panel's corner buttons: 0 left start, 1 left end, 2 right end, 3 right start. The
    /// next corner clicked becomes that corner of the selected stairs (see Connector).
    /// </summary>
    public void ChooseStairCorner(int corner)
    {
        if (selectedArea == null || !selectedArea.isStairs)
            return;
        stairCornerChoosing = corner;
        SetUsageMode(UsageMode.chooseStairCorner);
    }

    public void EnterWallMode(GameObject c)
    {
        StartArea(c, false);
    }

    public void EnterStairsMode(GameObject c)
    {
        StartArea(c, true);
    }

    public void AddWallPoint(GameObject c)
    {
        AddPoint(c);
    }

    public void AddStairsPoint(GameObject c)
    {
        AddPoint(c);
    }

    /// <summary>
    /// Whether go is already a point of the shape being drawn. The first point stops counting
    /// once three points are placed, so clicking it again closes the shape.
    /// </summary>
    public bool DoesAlreadyContain(GameObject go)
    {
        if (wallPlaceArray.Count >= 3 && wallPlaceArray[0] == go)
            return false;
        return wallPlaceArray.Contains(go);
    }

    void StartArea(GameObject c, bool stairs)
    {
        StoreUndo(stairs ? "draw stairs" : "draw room");
        AreaDef area = new AreaDef();
        area.myFloorID = currentFloor;
        area.floorOffset = 0;
        area.isStairs = stairs;
        if (stairs)
        {
            area.hasCeiling = false;
            area.name = "Stairs";
        }
        floors[currentFloor].AddArea(area);
        selectedArea = area;
        wallPlaceArray = new List<GameObject> { c };
        SetUsageMode(stairs ? UsageMode.drawStairs : UsageMode.drawWall);
        Play(clickSound);
    }

    void AddPoint(GameObject c)
    {
        if (selectedArea == null || wallPlaceArray.Count == 0)
            return;
        // the first point closes the shape once there are three; other repeats are ignored
        if (c == wallPlaceArray[0] ? wallPlaceArray.Count < 3 : wallPlaceArray.Contains(c))
            return;
        GameObject last = wallPlaceArray[wallPlaceArray.Count - 1];
        bool stairs = selectedArea.isStairs;
        // stairs are bounded by borders, not walls
        WallDef wall = new WallDef {
            connectorA = last, connectorB = c, myWallHeight = defaultWallHeight, myWallThickness = defaultWallThickness,
            wallScale = 1f, materialA = defaultWallMaterial, materialB = defaultWallMaterial,
            isBorder = stairs, wType = stairs ? WallType.border : WallType.wall
        };
        selectedArea.walls.Add(wall);
        Play(clickSound);

        if (c != wallPlaceArray[0])
        {
            wallPlaceArray.Add(c);
            DrawAreas();
            return;
        }

        //closed
        if (stairs)
        {
            // The first four corners are left start, left end, right end, right start.
            int n = wallPlaceArray.Count;
            selectedArea.leftStairStartConnector = wallPlaceArray[0];
            selectedArea.leftStairEndConnector = wallPlaceArray[1 % n];
            selectedArea.rightStairEndConnector = wallPlaceArray[2 % n];
            selectedArea.rightStairStartConnector = wallPlaceArray[3 % n];
            selectedArea.stairStart = 0;
            selectedArea.stairEnd = 2 % n;
            selectedArea.CalculateStairPoints();
        }
        wallPlaceArray.Clear();
        SetUsageMode(UsageMode.navigating);
        Play(chimeSound);
        selectedArea.CenterLabel();
    }

    // ---- Corners, labels and path nodes ----

    static bool Live(GameObject c)
    {
        if (c == null)
            return false;
        Connector k = c.GetComponent<Connector>();
        return k == null || !k.markForDeath;
    }

    /// <summary>
    /// The live corner of that floor at pos (within a millimetre), else a new one there.
    /// </summary>
    public GameObject MakeUniqueConnector(Vector3 pos, int floor)
    {
        foreach (Connector c in FindObjectsOfType<Connector>())
        {
            if (c.markForDeath || c.myFloor != floor)
                continue;
            Vector3 p = c.transform.position;
            if (new Vector2(p.x - pos.x, p.z - pos.z).magnitude < 0.001f)
                return c.gameObject;
        }
        GameObject go = (GameObject)Instantiate(connectorPrefab, pos, Quaternion.identity);
        go.GetComponent<Connector>().myFloor = floor;
        return go;
    }

    /// <summary>
    /// Puts every corner at its floor's offset height.
    /// </summary>
    public void UpdateConnectorHeights()
    {
        foreach (Connector c in FindObjectsOfType<Connector>())
        {
            if (c.myFloor < 0 || c.myFloor >= floors.Count)
                continue;
            Vector3 p = c.transform.position;
            p.y = floors[c.myFloor].offset.y;
            c.transform.position = p;
        }
    }

    public GameObject MakeAreaLabel()
    {
        GameObject label = new GameObject("AreaLabel");
        TextMesh tm = label.AddComponent<TextMesh>();
        tm.anchor = TextAnchor.MiddleCenter;
        tm.characterSize = 0.1f;
        // lies flat, readable from above
        label.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        return label;
    }

    public PathNode LoadAreaPathNode(Vector3 pos, string name)
    {
        PathNode node = MakePathNode(areaPathNodePrefab, pos, "AreaNode", PathNode.Type.Area);
        node.name = name;
        return node;
    }

    public PathNode LoadPathNode(Vector3 pos)
    {
        PathNode node = MakePathNode(pathNodePrefab, pos, "PathNode", PathNode.Type.Path);
        node.name = "PathNode";
        return node;
    }

    PathNode MakePathNode(GameObject prefab, Vector3 pos, string tag, PathNode.Type type)
    {
        GameObject go = prefab != null ? (GameObject)Instantiate(prefab, pos, Quaternion.identity) : new GameObject();
        go.transform.position = pos;
        go.tag = tag;
        PathNode node = go.GetComponent<PathNode>();
        if (node == null)
            node = go.AddComponent<PathNode>();
        node.SetType(type);
        return node;
    }

    // ---- Floors and the camera ----

    float FloorY(int floor)
    {
        return (floor >= 0 && floor < floors.Count) ? floors[floor].offset.y : 0f;
    }

    public void SetCurrentFloor(int f)
    {
        currentFloor = f;
        ResetFloorVisibilities();
    }

    /// <summary>
    /// A floor shows when it is visible and not above the current floor.
    /// </summary>
    public void ResetFloorVisibilities()
    {
        for (int i = 0; i < floors.Count; i++)
            floors[i].floorHolderGO.SetActive(floors[i].visible && i <= currentFloor);
    }

    /// <summary>
    /// The camera's target goes to the floor's centre (the average of its areas' centres) at the
    /// floor's height.
    /// </summary>
    public void CenterOnFloor(int f)
    {
        if (f < 0 || f >= floors.Count)
            return;
        FloorDef fd = floors[f];
        Vector3 sum = Vector3.zero;
        int n = 0;
        foreach (AreaDef a in fd.floorAreas)
        {
            if (!AreaIsLive(a))
                continue;
            Vector3 c;
            a.CalculateCenter(out c);
            sum += c;
            n++;
        }
        if (n > 0)
            fd.floorCenter = sum / n;
        SetCameraTarget(new Vector3(fd.floorCenter.x, fd.offset.y, fd.floorCenter.z));
    }

    void SetCameraTarget(Vector3 p)
    {
        if (maxCamera.mcam != null && maxCamera.mcam.target != null)
            maxCamera.mcam.target.position = p;
    }

    /// <summary>
    /// Shows floor floorIndex, makes it current and centres the camera on it.
    /// </summary>
    public void FloorNavigateHelper()
    {
        if (floorIndex < 0 || floorIndex >= floors.Count)
            return;
        floors[floorIndex].visible = true;
        SetCurrentFloor(floorIndex);
        CenterOnFloor(floorIndex);
    }

    /// <summary>
    /// Centres the camera on area areaIndex, showing its floor.
    /// </summary>
    public void AreaNavigateHelper()
    {
        if (areaIndex == null || !AreaIsLive(areaIndex))
            return;
        if (areaIndex.myFloorID != currentFloor && areaIndex.myFloorID >= 0 && areaIndex.myFloorID < floors.Count)
            SetCurrentFloor(areaIndex.myFloorID);
        Vector3 c;
        areaIndex.CalculateCenter(out c);
        SetCameraTarget(new Vector3(c.x, FloorY(areaIndex.myFloorID) + areaIndex.floorY, c.z));
    }

    public void RemoveArea(AreaDef a)
    {
        if (a == null)
            return;
        StoreUndo("remove area");
        foreach (FloorDef fd in floors)
            fd.floorAreas.Remove(a);
        if (a.areaLabel != null) Destroy(a.areaLabel);
        if (a.areaHolderGO != null) Destroy(a.areaHolderGO);
        if (selectedArea == a) selectedArea = null;
        if (UIManager.instance != null)
            UIManager.instance.HideHintText();
        DrawAreas();
    }

    // ---- Geometry ----

    static bool AreaIsLive(AreaDef a)
    {
        if (a.walls.Count == 0)
            return false;
        foreach (WallDef w in a.walls)
            if (!Live(w.connectorA) || !Live(w.connectorB))
                return false;
        return true;
    }

    /// <summary>
    /// Rebuilds every area's walls, openings, floor, ceiling, stairs and label under a fresh
    /// areaHolderGO in its floor's holder, then the floor and area buttons.
    /// </summary>
    public void DrawAreas()
    {
        for (int f = 0; f < floors.Count; f++)
        {
            List<AreaDef> areas = floors[f].floorAreas;
            for (int i = areas.Count - 1; i >= 0; i--)
            {
                AreaDef a = areas[i];
                if (a.areaHolderGO != null)
                    Destroy(a.areaHolderGO);
                a.areaHolderGO = null;
                // A destroyed label means the plan was wiped under it: the area is gone.
                if (a.areaLabel == null)
                {
                    areas.RemoveAt(i);
                    continue;
                }
                DrawArea(a, floors[f]);
            }
        }
        MakeNavButtons();
    }

    /// <summary>
    /// The floor and area buttons under the UI's panel, made again: one per floor that holds areas
    /// (labelled with its number, floor 10 being 1), then one per area of it, with the area's path
    /// node; the ones made before are removed.
    /// </summary>
    void MakeNavButtons()
    {
        UIManager ui = UIManager.instance;
        if (ui == null || ui.panelForFloorAndAreaTagHolder == null || ui.floorTagHolder == null || ui.areaTagHolder == null)
            return;
        Transform panel = ui.panelForFloorAndAreaTagHolder.transform;
        for (int i = 0; i < panel.childCount; i++)
        {
            GameObject old = panel.GetChild(i).gameObject;
            if (old.GetComponent<FloorTagHolderHelper>() != null || old.GetComponent<AreaTagHolderHelper>() != null)
                Destroy(old);
        }
        int child = 0;
        for (int f = 0; f < floors.Count; f++)
        {
            if (floors[f].floorAreas.Count == 0)
                continue;
            FloorTagHolderHelper fb = NavButton(ui.floorTagHolder, panel, (f - 9).ToString()).GetComponent<FloorTagHolderHelper>();
            fb.floorIndex = f;
            fb.floorChildIndex = child++;
            PathNode[] nodes = floors[f].floorHolderGO.GetComponentsInChildren<PathNode>(true);
            foreach (AreaDef a in floors[f].floorAreas)
            {
                AreaNavButton ab = NavButton(ui.areaTagHolder, panel, a.name).GetComponent<AreaNavButton>();
                ab.areaToNavigateTo = a;
                ab.areaChildIndex = child++;
                ab.pathNode = Array.Find(nodes, n => n.type == PathNode.Type.Area && n.name == a.name);
            }
        }
    }

    static GameObject NavButton(GameObject prefab, Transform panel, string label)
    {
        GameObject b = (GameObject)Instantiate(prefab, panel);
        b.name = prefab.name + " " + label;
        UnityEngine.UI.Text t = b.GetComponentInChildren<UnityEngine.UI.Text>();
        if (t != null)
            t.text = label;
        return b;
    }

    void DrawArea(AreaDef a, FloorDef fd)
    {
        GameObject holder = new GameObject("Area " + a.name);
        holder.transform.parent = fd.floorHolderGO.transform;
        holder.transform.localPosition = Vector3.zero;
        holder.AddComponent<Area>().defs = a;
        a.areaHolderGO = holder;
        float baseY = fd.offset.y;

        // While a room or stairs is drawn, walls and floors take no clicks and ceilings are left
        // out, so the grid and corners under them can be picked.
        bool drawing = IsDrawing(usageMode);
        List<Vector2> outline = new List<Vector2>();
        for (int i = 0; i < a.walls.Count; i++)
        {
            WallDef w = a.walls[i];
            w.wasDrawn = false;
            if (!Live(w.connectorA) || !Live(w.connectorB))
                continue;
            Vector3 p = w.connectorA.transform.position;
            outline.Add(new Vector2(p.x, p.z));
            if (w.doDraw && !w.isBorder)
                DrawWall(w, a, i, holder.transform, baseY, !drawing);
        }

        if (outline.Count >= 3 && a.hasFloor && drawFloors)
        {
            Material mat = BWMode ? BWMaterial() : (a.myFloorMaterial != null ? a.myFloorMaterial : floorMaterial);
            GameObject floor = MeshObject("Floor", holder.transform, PolygonMesh(outline, false), mat, LayerMask.NameToLayer("Floor"), !drawing);
            floor.transform.position = new Vector3(0, baseY + a.floorY, 0);
            floor.AddComponent<FloorClass>().myArea = a;
        }

        if (outline.Count >= 3 && a.hasCeiling && drawCeilings && !drawing)
        {
            GameObject ceiling = new GameObject("Ceiling");
            ceiling.transform.parent = holder.transform;
            ceiling.transform.localPosition = Vector3.zero;
            FloorClass fc = ceiling.AddComponent<FloorClass>();
            fc.myArea = a;
            fc.isCeiling = true;
            Material mat = BWMode ? BWMaterial() : defaultWallMaterial;
            GameObject under = MeshObject("CeilingBottom", ceiling.transform, PolygonMesh(outline, true), mat, 0, true);
            under.transform.position = new Vector3(0, baseY + a.ceilingY - a.ceilingThickness, 0);
            GameObject top = MeshObject("CeilingTop", ceiling.transform, PolygonMesh(outline, false), mat, 0, true);
            top.transform.position = new Vector3(0, baseY + a.ceilingY, 0);
        }

        if (a.isStairs && a.numStairs > 0 && Live(a.leftStairStartConnector) && Live(a.leftStairEndConnector)
            && Live(a.rightStairStartConnector) && Live(a.rightStairEndConnector))
        {
            // corners may have moved since the points were taken
            a.CalculateStairPoints();
            float step = a.totalStairHeight / a.numStairs;
            Material tread = BWMode ? BWMaterial() : (a.myFloorMaterial != null ? a.myFloorMaterial : floorMaterial);
            Material riser = BWMode ? BWMaterial() : floorMaterial;
            GameObject st = Stairs.CreateStairCase(a.leftPoints.ToArray(), a.rightPoints.ToArray(), a.isRiser, a.stairStartHeight,
                step, Mathf.Min(0.04f, step), riser, tread, new Vector3(0, baseY, 0), a);
            st.transform.parent = holder.transform;
            st.AddComponent<Stairs>().myArea = a;
        }

        // label
        a.areaLabel.transform.parent = fd.floorHolderGO.transform;
        a.areaLabel.transform.position = new Vector3(a.textX, baseY + a.floorY + 0.02f, a.textZ);
        a.areaLabel.SetActive(a.showLabel);
        TextMesh tm = a.areaLabel.GetComponent<TextMesh>();
        if (tm != null)
        {
            tm.text = a.name + "\n" + a.dimension1 + " x " + a.dimension2;
            tm.characterSize = a.textSize * 0.005f;
        }
    }

    Material BWMaterial()
    {
        if (bwMaterial == null)
        {
            bwMaterial = new Material(Shader.Find("Unlit/Color"));
            bwMaterial.color = Color.white;
        }
        return bwMaterial;
    }

    static float Thickness(WallDef w)
    {
        return w.myWallThickness > 0 ? w.myWallThickness : defaultWallThickness;
    }

    /// <summary>
    /// Rotation about y that turns local +x into dir.
    /// </summary>
    static Quaternion WallRotation(Vector3 dir)
    {
        return Quaternion.Euler(0f, -Mathf.Atan2(dir.z, dir.x) * Mathf.Rad2Deg, 0f);
    }

    /// <summary>
    /// A holder at the wall's middle (scaled by its height, as Wall expects), the Wall under it,
    /// and two faces (child 0 side A on local -z, child 1 side B) cut around the openings; then
    /// the openings themselves.
    /// </summary>
    void DrawWall(WallDef w, AreaDef a, int index, Transform parent, float baseY, bool colliders)
    {
        Vector3 pa = w.connectorA.transform.position;
        Vector3 pb = w.connectorB.transform.position;
        pa.y = pb.y = baseY;
        float len = Vector3.Distance(pa, pb);
        if (len < 0.001f)
            return;
        Vector3 dir = (pb - pa) / len;
        float h = w.myWallHeight > 0 ? w.myWallHeight : defaultWallHeight;
        float t = Thickness(w);
        Quaternion rot = WallRotation(dir);
        int wallsLayer = LayerMask.NameToLayer("Walls");

        GameObject wallHolder = new GameObject("WallHolder" + index);
        wallHolder.transform.parent = parent;
        wallHolder.transform.position = (pa + pb) / 2f + Vector3.up * (h / 2f);
        wallHolder.transform.rotation = rot;
        wallHolder.transform.localScale = new Vector3(1f, h, 1f);

        GameObject wallGO = new GameObject("Wall" + index);
        wallGO.layer = wallsLayer;
        wallGO.transform.parent = wallHolder.transform;
        wallGO.transform.localPosition = Vector3.zero;
        wallGO.transform.localRotation = Quaternion.identity;
        wallGO.transform.localScale = Vector3.one;

        Wall wall = wallGO.AddComponent<Wall>();
        wall.wallID = index; wall.wallDef = w; wall.myArea = a; wall.pieceLength = len;
        w.wallGO = wallGO;
        w.wasDrawn = true;

        List<Rect> pieces = WallPieces(w, len, h);
        for (int side = 0; side < 2; side++)
        {
            float z0 = side == 0 ? -t / 2f : 0f, z1 = side == 0 ? 0f : t / 2f;
            GameObject face = MeshObject(side == 0 ? "SideA" : "SideB", wallGO.transform, FaceMesh(pieces, len, h, z0, z1), defaultWallMaterial, wallsLayer, false);
            // one box collider per piece, so the openings stay open
            foreach (Rect p in pieces)
            {
                if (!colliders)
                    break;
                BoxCollider bc = face.AddComponent<BoxCollider>();
                bc.center = new Vector3(p.center.x - len / 2f, p.center.y / h - 0.5f, (z0 + z1) / 2f);
                bc.size = new Vector3(p.width, p.height / h, z1 - z0);
            }
            // set now too: mouse messages may come before ChildWall.Start
            face.AddComponent<ChildWall>().myWallClass = wall;
        }

        foreach (WallOpening o in w.openings)
        {
            o.myWall = w;
            GameObject src = o.sourcePrefab;
            if (src == null)
            {
                WallOpening tmp = Template(o.subType);
                if (tmp != null) src = tmp.sourcePrefab;
            }
            GameObject og;
            if (src != null)
            {
                // templates are modelled as a unit opening centred on their pivot; flips mirror them
                og = (GameObject)Instantiate(src);
                og.transform.localScale = Vector3.Scale(src.transform.localScale, new Vector3(o.width * o.horizontalFlip, o.height, (t + 0.02f) * o.depthFlip));
            }
            else
            {
                og = GameObject.CreatePrimitive(PrimitiveType.Cube);
                og.transform.localScale = new Vector3(o.width, o.height, t + 0.02f);
            }
            og.name = o.name;
            og.transform.parent = parent;
            og.transform.position = pa + dir * (o.offsetX + o.width / 2f) + Vector3.up * (o.offsetY + o.height / 2f);
            og.transform.rotation = rot;
            if (og.GetComponent<BoxCollider>() == null)
                og.AddComponent<BoxCollider>();
            Renderer r = og.GetComponent<Renderer>();
            if (r == null)
                r = og.AddComponent<MeshRenderer>();
            if (o.type == OpeningType.opening && src == null)
                r.material.color = Color.clear;
            MoveableOpening mo = og.GetComponent<MoveableOpening>();
            if (mo == null)
                mo = og.AddComponent<MoveableOpening>();
            mo.myOpening = o;
        }
    }

    /// <summary>
    /// The solid parts of a wall face in metres (x along the wall, y up), around its openings.
    /// </summary>
    static List<Rect> WallPieces(WallDef w, float len, float h)
    {
        List<Rect> r = new List<Rect>();
        float x = 0;
        foreach (WallOpening o in w.openings)
        {
            float x0 = Mathf.Clamp(o.offsetX, x, len);
            float x1 = Mathf.Clamp(o.offsetX + o.width, x0, len);
            if (x1 <= x0)
                continue;
            if (x0 > x)
                r.Add(new Rect(x, 0, x0 - x, h));
            float y0 = Mathf.Clamp(o.offsetY, 0, h);
            float y1 = Mathf.Clamp(o.offsetY + o.height, y0, h);
            if (y0 > 0)
                r.Add(new Rect(x0, 0, x1 - x0, y0));
            if (y1 < h)
                r.Add(new Rect(x0, y1, x1 - x0, h - y1));
            x = x1;
        }
        if (x < len)
            r.Add(new Rect(x, 0, len - x, h));
        return r;
    }

    // corner i of a box: bit 0 = max x, bit 1 = max y, bit 2 = max z; each face wound clockwise
    // seen from outside (-z, +z, -x, +x, -y, +y)
    static readonly int[] boxFaces = { 0, 2, 3, 1, 5, 7, 6, 4, 4, 6, 2, 0, 1, 3, 7, 5, 1, 5, 4, 0, 2, 6, 7, 3 };

    /// <summary>
    /// Boxes for the pieces between z0 and z1, in the wall's local space: x centred on the wall,
    /// y as a fraction of the height from -0.5 to 0.5.
    /// </summary>
    static Mesh FaceMesh(List<Rect> pieces, float len, float h, float z0, float z1)
    {
        List<Vector3> v = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<int> tris = new List<int>();
        foreach (Rect p in pieces)
        {
            Vector3 min = new Vector3(p.xMin - len / 2f, p.yMin / h - 0.5f, z0);
            Vector3 max = new Vector3(p.xMax - len / 2f, p.yMax / h - 0.5f, z1);
            for (int f = 0; f < boxFaces.Length; f += 4)
            {
                int b = v.Count;
                for (int k = 0; k < 4; k++)
                {
                    int i = boxFaces[f + k];
                    Vector3 c = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                    v.Add(c);
                    uv.Add(new Vector2(c.x / len + 0.5f, c.y + 0.5f));
                }
                tris.Add(b); tris.Add(b + 1); tris.Add(b + 2);
                tris.Add(b); tris.Add(b + 2); tris.Add(b + 3);
            }
        }
        return MakeMesh(v, uv, tris);
    }

    /// <summary>
    /// A flat mesh over the outline (x, z) at local height 0, facing up, or down when down is set.
    /// </summary>
    static Mesh PolygonMesh(List<Vector2> outline, bool down)
    {
        List<Vector2> p = new List<Vector2>(outline);
        // clockwise seen from above faces up
        if (!Util.IsClockwise(p))
            p.Reverse();
        List<int> tris = Triangulate(p);
        if (down)
        {
            for (int i = 0; i < tris.Count; i += 3)
            {
                int s = tris[i + 1];
                tris[i + 1] = tris[i + 2];
                tris[i + 2] = s;
            }
        }
        List<Vector3> v = new List<Vector3>();
        foreach (Vector2 q in p)
            v.Add(new Vector3(q.x, 0f, q.y));
        return MakeMesh(v, p, tris);
    }

    static float Side(Vector2 a, Vector2 b, Vector2 p)
    {
        return (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
    }

    /// <summary>
    /// Ear clipping of a clockwise polygon; what cannot be clipped (degenerate outlines) is fanned.
    /// </summary>
    static List<int> Triangulate(List<Vector2> p)
    {
        List<int> idx = new List<int>();
        for (int i = 0; i < p.Count; i++)
            idx.Add(i);
        List<int> tris = new List<int>();
        bool clipped = true;
        while (idx.Count > 3 && clipped)
        {
            clipped = false;
            for (int i = 0; i < idx.Count && !clipped; i++)
            {
                int a = idx[(i + idx.Count - 1) % idx.Count], b = idx[i], c = idx[(i + 1) % idx.Count];
                // convex corners of a clockwise outline turn right
                if (Side(p[a], p[b], p[c]) >= 0)
                    continue;
                bool inside = false;
                foreach (int k in idx)
                {
                    if (k != a && k != b && k != c && Side(p[a], p[b], p[k]) <= 0 && Side(p[b], p[c], p[k]) <= 0 && Side(p[c], p[a], p[k]) <= 0)
                    {
                        inside = true;
                        break;
                    }
                }
                if (inside)
                    continue;
                tris.Add(a); tris.Add(b); tris.Add(c);
                idx.RemoveAt(i);
                clipped = true;
            }
        }
        for (int i = 1; i + 1 < idx.Count; i++)
        {
            tris.Add(idx[0]); tris.Add(idx[i]); tris.Add(idx[i + 1]);
        }
        return tris;
    }

    static Mesh MakeMesh(List<Vector3> v, List<Vector2> uv, List<int> tris)
    {
        Mesh m = new Mesh();
        m.vertices = v.ToArray();
        m.uv = uv.ToArray();
        m.triangles = tris.ToArray();
        m.RecalculateNormals();
        m.RecalculateBounds();
        return m;
    }

    /// <summary>
    /// A child with the mesh, a renderer and (unless told otherwise) a mesh collider, at the
    /// parent's origin.
    /// </summary>
    static GameObject MeshObject(string name, Transform parent, Mesh m, Material mat, int layer, bool meshCollider)
    {
        GameObject go = new GameObject(name);
        go.layer = layer;
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.AddComponent<MeshFilter>().mesh = m;
        go.AddComponent<MeshRenderer>().material = mat;
        if (meshCollider)
            go.AddComponent<MeshCollider>().sharedMesh = m;
        return go;
    }
}
