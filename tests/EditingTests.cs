// Editing jobs (fullApp): selecting and moving items, corners, drawing rooms and stairs, openings, the item panel, navigation and the camera.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditingTests
{
    /// <summary>
    /// Reads the singleton on every access, so after each Harness.Start it refers to whichever
    /// InputController the newly started app holds.
    /// </summary>
    static InputController IC { get { return InputController.instance; } }

    // The editing app with the sample listing; a desktop player finds its data at ../../_data.
    static void StartPlan()
    {
        Harness.Start("fullApp");
        Harness.Run("WebBridge InitProperty {\"PlanFile\":\"" + Harness.Listing(301, 845, "pln") + "\",\"ReidFile\":\"" + Harness.Listing(301, 845, "reid2")
            + "\",\"PlanFile2\":\"\",\"ReidFile2\":\"\",\"PlseID\":845,\"ListID\":301}");
        // Ready once the plan's furniture exists and the load bar has finished; the sofa found
        // here is the plan's only Furniture, as the delete check at the end of the first test
        // confirms.
        Harness.WaitFor(() => Harness.Find<Furniture>() != null && !UIManager.instance.loadBar.IsLoading);
        // A short settle after loading, before any camera or input step.
        Harness.Wait(0.5f);
    }

    // The view orbited to look straight down on that point, so no wall stands in front.
    static void LookDown(Vector3 at, float distance = 12)
    {
        // Moves the orbit target and sets the pitch to 90 degrees, which is the top-down view that
        // the top-down button also produces.
        maxCamera.mcam.target.position = at;
        maxCamera.mcam.yDeg = 90;
        maxCamera.mcam.currentDistance = distance;
        // Lets a frame pass so that later WorldToScreenPoint calls use the moved camera. Callers
        // therefore call LookDown before At, ClickOn or Drag.
        Harness.Wait(0.1f);
    }

    static string At(Vector3 world)
    {
        // Projects through whatever Camera.main shows at this moment, so the screen point is only
        // valid until the camera moves again.
        Vector3 s = Camera.main.WorldToScreenPoint(world);
        return "mouse " + Harness.F(s.x) + " " + Harness.F(s.y);
    }

    // Left press at the first point, held a frame, the pointer over the others, release.
    static void Drag(params Vector3[] path)
    {
        // Needs at least one point, because path[0] throws on an empty array. The release comes
        // after the last point, so the item or corner ends where that point lies.
        Harness.Run(At(path[0]), "press", At(path[0]));
        foreach (Vector3 p in path.Skip(1))
            Harness.Run(At(p));
        Harness.Run("release");
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Euclidean tolerance of 1 mm on all three axes. The message prints both vectors so a
        // failure shows how far off the result was.
        Assert.True(Vector3.Distance(expected, actual) < 0.001f, "expected " + expected + ", was " + actual);
    }

    static void DoubleClickOn(Vector3 world)
    {
        // Two clicks back to back form a double click. In these tests that selects an item or
        // node, whereas a single click (as on the copy below) only deselects.
        Harness.ClickOn(world);
        Harness.ClickOn(world);
    }

    [Fact]
    public void SelectItem_MoveRotateRaiseCopyDelete()
    {
        StartPlan();
        Furniture sofa = Harness.Find<Furniture>();
        FurnitureContextMenu menu = Harness.Find<FurnitureContextMenu>();
        LookDown(new Vector3(2.5f, 0, -2));
        // Aims 0.2 m above the sofa's position rather than at its base.
        DoubleClickOn(sofa.transform.position + Vector3.up * 0.2f);
        Assert.Same(sofa, World.Selectable.selected);
        Assert.Equal(UsageMode.manipulatingModel, IC.usageMode);
        Assert.Equal(ManipulationType.translating, IC.manipulationType);
        Assert.True(menu.open);
        Assert.Same(sofa, menu.current);
        Harness.Wait(0.6f);
        // The emission colour is sampled twice, 0.6 s apart, and the two samples must differ. That
        // shows the selection highlight changes over time.
        Color glow = sofa.GetComponent<Renderer>().material.GetColor("_EmissionColor");
        Harness.Wait(0.6f);
        Assert.NotEqual(glow, sofa.GetComponent<Renderer>().material.GetColor("_EmissionColor"));
        Assert.Equal(sofa.myDetails.name, UIManager.instance.itemNameText.text);
        // Kept so the check after the move can show that the details panel followed the item.
        Vector3 panel = UIManager.instance.itemDetailsPanel.transform.position;

        // drag over the floor, one metre along x
        Vector3 p0 = sofa.transform.position;
        // Passes through a halfway point so the pointer moves in steps. The 0.9 to 1.1 range
        // tolerates where the ray meets the floor.
        Drag(p0 + Vector3.up * 0.2f, p0 + new Vector3(0.5f, 0, 0), p0 + new Vector3(1, 0, 0));
        Assert.InRange(sofa.transform.position.x - p0.x, 0.9f, 1.1f);
        // The panel is only compared after this wait, so its update can lag the move by a frame or
        // more.
        Harness.Run("wait 0.1");
        Assert.NotEqual(panel, UIManager.instance.itemDetailsPanel.transform.position);
        // and up onto the back wall (z = 0): walls are dragged over too
        Vector3 p1 = sofa.transform.position;
        // The end point lies on the wall plane at 1.5 m height; a y above 0.5 shows the item
        // climbed the wall instead of staying on the floor.
        Drag(p1 + Vector3.up * 0.2f, new Vector3(p1.x, 1.5f, 0));
        Assert.True(sofa.transform.position.y > 0.5f);

        // rotate mode turns it about the vertical only
        Harness.Run("UIManager StartRotateModel");
        Assert.Equal(ManipulationType.rotating, IC.manipulationType);
        float yaw = sofa.transform.eulerAngles.y;
        Vector3 s = sofa.transform.position;
        // Feeds input on both mouse axes, yet only yaw may change: pitch and roll must stay at 0
        // to two decimals.
        Harness.Run(At(s), "press", "axis Mouse X 2", "axis Mouse Y 3", "axis Mouse X 0", "axis Mouse Y 0", "release");
        Assert.NotEqual(yaw, sofa.transform.eulerAngles.y, 1);
        Assert.Equal(0f, sofa.transform.eulerAngles.x, 2);
        Assert.Equal(0f, sofa.transform.eulerAngles.z, 2);

        // Up raises and Down lowers by 0.01 a press
        float y = sofa.transform.position.y;
        // Worked numbers: y, then +0.01 per Up press gives y + 0.02. The following Down press
        // gives y + 0.01. Each press is 0.6 s apart from the next.
        Harness.Run("keydown UpArrow", "keyup UpArrow", "wait 0.6", "keydown UpArrow", "keyup UpArrow");
        Assert.Equal(y + 0.02f, sofa.transform.position.y, 3);
        Harness.Run("wait 0.6", "keydown DownArrow", "keyup DownArrow");
        Assert.Equal(y + 0.01f, sofa.transform.position.y, 3);

        Harness.Run("keydown Escape", "keyup Escape", "wait 0.1");
        Assert.Null(World.Selectable.selected);
        Assert.Equal(UsageMode.navigating, IC.usageMode);
        Assert.False(menu.open);
        // UIManager heard of the change: no panel update left running on the deselected item.
        Assert.DoesNotContain(PlayerHost.Log, l => l.Contains("Exception"));

        // copy and delete buttons act on the selected item
        DoubleClickOn(sofa.transform.position);
        Assert.Same(sofa, World.Selectable.selected);
        // The copy raises the Furniture count from 1 to 2 and clears the selection, so the copy is
        // not left selected.
        Harness.Run("UIManager StartCopyModel");
        Assert.Equal(2, Object.FindObjectsOfType<Furniture>().Length);
        Assert.Null(World.Selectable.selected);
        // with floor 2 current, a single click on the copy lets the selected sofa go, and the copy stays on floor 1
        Furniture copy = Object.FindObjectsOfType<Furniture>().Single(x => x != sofa);
        // Reselects the sofa first, so the single click on the copy below has a selection to let
        // go. FloorTag 2 makes floor index 11 current.
        DoubleClickOn(sofa.transform.position);
        Harness.Run("click FloorTag 2");
        LookDown(copy.transform.position);
        Harness.ClickOn(copy.transform.position);
        Assert.Null(World.Selectable.selected);
        // Index 10 is the floor labelled "1", so the copy keeps its first-floor parent even though
        // floor 2 is current.
        Assert.Same(IC.floors[10].floorHolderGO.transform, copy.transform.parent);
        // Waiting longer than the 0.2 s double-click window keeps the earlier single click from
        // pairing with the next two.
        Harness.Wait(0.5f);
        DoubleClickOn(copy.transform.position);
        Harness.Run("UIManager StartDeleteModel");
        // Unity's overloaded == reports a destroyed object as null, so this checks that the copy
        // was destroyed.
        Assert.True(copy == null);
        Assert.Single(Object.FindObjectsOfType<Furniture>());
        Assert.Equal(UsageMode.navigating, IC.usageMode);
    }

    /// <summary>
    /// Matches only x and z within 1 cm and ignores y. Corners flagged markForDeath are skipped.
    /// First throws if no corner matches.
    /// </summary>
    static Connector CornerAt(float x, float z, int floor = 10)
    {
        // Floor 10 is the first floor; see the floor buttons test.
        return Object.FindObjectsOfType<Connector>().First(c => c.myFloor == floor && !c.markForDeath
            && Mathf.Abs(c.transform.position.x - x) < 0.01f && Mathf.Abs(c.transform.position.z - z) < 0.01f);
    }

    static AreaDef AreaNamed(string name, int floor = 10)
    {
        // Returns null when no area on that floor has the name.
        return IC.floors[floor].floorAreas.FirstOrDefault(a => a.name == name);
    }

    [Fact]
    public void EditCorners_DragSnapsInsertSplitsStairCornerRedraws()
    {
        StartPlan();
        // The view is aimed 3 cm off the corner, which is where the drag starts.
        LookDown(new Vector3(-0.03f, 0, 0.03f));
        // drag the living room's back-left corner out; the release snaps it to the 10 cm grid
        Connector corner = CornerAt(0, 0);
        // Worked snap: the drag ends at (-0.53, 0.37), and the 10 cm grid rounds that to (-0.5,
        // 0.4).
        Drag(new Vector3(-0.03f, 0, 0.03f), new Vector3(-0.3f, 0, 0.2f), new Vector3(-0.53f, 0, 0.37f));
        Assert.Equal(UsageMode.navigating, IC.usageMode);
        Near(new Vector3(-0.5f, 0, 0.4f), corner.transform.position);
        // Eleven frames a round: one release in six falls in a frame without a fixed step.
        for (int i = 0; i < 6; i++)
        {
            // Each round starts 3 cm off the corner's current, already snapped spot and ends on
            // the same target. Six rounds cover the release that lands in a frame without a fixed
            // step.
            Vector3 at = corner.transform.position + new Vector3(-0.03f, 0, 0.03f);
            // Re-aims the camera each round because At projects through the current view.
            LookDown(at);
            Drag(at, new Vector3(-0.53f, 0, 0.37f));
            Assert.Equal(UsageMode.navigating, IC.usageMode);
            Near(new Vector3(-0.5f, 0, 0.4f), corner.transform.position);
        }
        AreaDef living = AreaNamed("Living Room");

        // Ctrl+click on the left wall (x = 0, z 0.. -4) inserts a corner there and splits the wall
        int walls = living.walls.Count;
        LookDown(new Vector3(0, 0, -2));
        Harness.Run("keydown LeftControl");
        // The click sits at (0, -2.02) near the wall's top. The new corner must land within 1 cm
        // of (0, -2), so the point is snapped rather than taken as clicked.
        Harness.ClickOn(new Vector3(0, 2.48f, -2.02f));
        Harness.Run("keyup LeftControl");
        Assert.Equal(walls + 1, living.walls.Count);
        Connector inserted = CornerAt(0, -2);
        // The wall ending at the new corner must be followed in the list by the one starting
        // there, so the split keeps the walls in order around the room.
        WallDef first = living.walls.First(w => w.connectorB == inserted.gameObject);
        Assert.Same(inserted.gameObject, living.walls[living.walls.IndexOf(first) + 1].connectorA);

        // stair-corner mode: a corner click sets the chosen stair corner and redraws the stairs
        AreaDef stairs = AreaNamed("Stairs");
        LookDown(new Vector3(9.23f, 0, -4.03f));
        // Kept to prove that choosing a corner rebuilds the staircase instead of editing it in
        // place.
        GameObject oldStair = stairs.areaHolderGO.GetComponentInChildren<Stairs>().gameObject;
        // Set directly because the stair-corner mode acts on the selected area.
        IC.selectedArea = stairs;
        Harness.Run("InputController ChooseStairCorner 3");                // right start
        // A click 3 cm off (9.2, -4) still picks that corner.
        Harness.ClickOn(new Vector3(9.23f, 0, -4.03f));
        Assert.Same(CornerAt(9.2f, -4).gameObject, stairs.rightStairStartConnector);
        Assert.Equal(new Vector2(9.2f, -4), stairs.rightPoints[0]);
        Assert.Equal(UsageMode.navigating, IC.usageMode);
        Assert.True(oldStair == null);
        Assert.NotNull(stairs.areaHolderGO.GetComponentInChildren<Stairs>());
    }

    [Fact]
    public void DrawRoomAndStairs_FromGridCornersAndTypedDistance()
    {
        StartPlan();
        LookDown(new Vector3(-2, 0, -1));
        int areas = IC.floors[10].floorAreas.Count;
        Harness.Run("InputController SetUsageMode selectWallStart");
        Harness.ClickOn(new Vector3(-3.03f, 0, 0.02f));                  // grid, snapped
        // The first click starts a new area, which becomes IC.selectedArea. Later walls and
        // corners are read from it.
        Assert.Equal(UsageMode.drawWall, IC.usageMode);
        AreaDef room = IC.selectedArea;
        Harness.ClickOn(new Vector3(0.02f, 0, 0.02f));                   // the living room's corner
        Harness.Run("type wallLengthText 2", "type wallAngleText 90");   // 2 m at 90 degrees: toward -z
        // With a length and angle typed, the pointer's position is ignored. The corner lands 2 m
        // from (0, 0) at (0, -2).
        Harness.ClickOn(new Vector3(-1.5f, 0, -0.7f));
        Harness.Run("type wallLengthText 3", "type wallAngleText ?");    // 3 m, unreadable angle: toward the pointer
        // Worked example: from (0, -2) the pointer lies toward -x, so 3 m along that direction
        // gives a corner at (-3, -2).
        Harness.ClickOn(new Vector3(-2.5f, 0, -2));
        Assert.Equal(3, room.walls.Count);
        // The first wall ends on the living room's existing corner, which is reused rather than
        // duplicated.
        Assert.Same(CornerAt(0, 0).gameObject, room.walls[0].connectorB);
        Near(new Vector3(0, 0, -2), room.walls[1].connectorB.transform.position);
        Assert.Equal(-3f, room.walls[2].connectorB.transform.position.x, 3);
        Harness.ClickOn(new Vector3(-3, 0, 0));                           // the first corner closes it
        Assert.Equal(UsageMode.navigating, IC.usageMode);
        Assert.False(UIManager.instance.wallDrawPanel.activeSelf);
        Assert.Equal(4, room.walls.Count);
        // Closing joins the last wall's end to the first wall's start, giving four walls from four
        // corners.
        Assert.Same(room.walls[0].connectorA, room.walls[3].connectorB);
        Assert.Equal(areas + 1, IC.floors[10].floorAreas.Count);
        Assert.NotNull(room.areaHolderGO.GetComponentInChildren<FloorClass>());
        // -1.5 is the midpoint of the room's x extent, from -3 to 0.
        Assert.Equal(-1.5f, room.textX, 3);

        // stairs: four grid corners, then the first; borders, not walls, and a staircase
        LookDown(new Vector3(-2, 0, -4));
        Harness.Run("InputController SetUsageMode selectStairsStart");
        // Each click is 2 cm off a grid corner. The fifth click repeats the first corner and
        // closes the outline.
        foreach (Vector3 p in new[] { new Vector3(-3, 0, -3), new Vector3(-3, 0, -5), new Vector3(-2, 0, -5), new Vector3(-2, 0, -3), new Vector3(-3, 0, -3) })
            Harness.ClickOn(p + new Vector3(0.02f, 0, 0.02f));
        AreaDef st = IC.selectedArea;
        Assert.True(st.isStairs);
        Assert.Equal(4, st.walls.Count);
        Assert.All(st.walls, w => Assert.True(w.isBorder));
        // There is one more side point than steps, because both the first and last edges count.
        // The last point is the far corner (-3, -5).
        Assert.Equal(st.numStairs + 1, st.leftPoints.Count);
        Assert.Equal(new Vector2(-3, -5), st.leftPoints.Last());
        Assert.NotNull(st.areaHolderGO.GetComponentInChildren<Stairs>());
    }

    [Fact]
    public void Openings_LiftPlaceRejectAndEnd()
    {
        StartPlan();
        MoveableOpening door = Harness.Go("French Door").GetComponent<MoveableOpening>();
        WallDef wall = door.myOpening.myWall;
        int n = wall.openings.Count;
        Harness.Run("InputController SetUsageMode area");
        // Clicking a placed opening in area mode lifts it. It leaves the wall's list, and the
        // cursor takes on its subtype.
        Harness.ClickOn(door.transform.position);
        Assert.Equal(UsageMode.placingDoor, IC.usageMode);
        Assert.Equal(n - 1, wall.openings.Count);
        Assert.Equal(door.myOpening.subType, IC.cursorOpening.subType);

        // the front wall of the living room runs along z = -4 from x 5 to 0
        Harness.ClickOn(new Vector3(4.95f, 1, -4.08f));                 // runs past the wall's start
        Assert.Equal(n - 1, wall.openings.Count);
        // Accepted: the count is back to n, and the position asserted below is snapped to the wall
        // line z = -4, although the click was at -4.08.
        Harness.ClickOn(new Vector3(4, 1, -4.08f));
        Assert.Equal(n, wall.openings.Count);
        // The placed opening is found through the wall's list, so the lifted object itself is not
        // assumed to be reused.
        MoveableOpening placed = Object.FindObjectsOfType<MoveableOpening>().First(m => wall.openings.Contains(m.myOpening));
        Assert.Equal(4f, placed.transform.position.x, 1);
        Assert.Equal(-4f, placed.transform.position.z, 1);
        Harness.ClickOn(new Vector3(3.7f, 1, -4.08f));                  // overlaps the one just placed
        Harness.ClickOn(new Vector3(0.3f, 1, -4.08f));                  // runs past the wall's end
        // Rejected clicks change nothing and leave placing mode on; only a click off any wall ends
        // it.
        Assert.Equal(n, wall.openings.Count);
        Assert.Equal(UsageMode.placingDoor, IC.usageMode);
        Harness.ClickOn(new Vector3(3, 0, -8));                          // the grid ends placing
        Assert.Equal(UsageMode.navigating, IC.usageMode);
        Assert.False(IC.doorCursor.activeSelf);
    }

    [Fact]
    public void DeleteOverFloor_RemovesRoom()
    {
        StartPlan();
        LookDown(new Vector3(7, 0, -1));
        AreaDef kitchen = AreaNamed("Kitchen");
        // The pointer over the kitchen floor chooses what Delete removes. Both the area entry and
        // its GameObject must go.
        Harness.Run(At(new Vector3(7, 0, -1)), "keydown Delete", "keyup Delete");
        Assert.DoesNotContain(kitchen, IC.floors[10].floorAreas);
        Assert.Null(Harness.Go("Area Kitchen"));
    }

    [Fact]
    public void ItemPanel_ListsSearchAndStartsPlacing()
    {
        StartPlan();
        ItemDatabase db = Harness.Find<ItemDatabase>();
        // Texts in hierarchy order, which is the order shown in the grid.
        System.Func<string[]> shown = () => db.gridLayout.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).ToArray();
        // The wait lets the panel slide in; the x < 100 check below confirms it is on screen.
        Harness.Run("ItemDatabase ShowWallCovering", "wait 1");
        Assert.Equal("Paint > All", db.windowTitleText.text);
        Assert.Equal(new[] { "White Paint", "Sage Paint", "Brick" }, shown());
        Assert.True(db.transform.position.x < 100);
        // The lower-case query still matches "Sage Paint".
        Harness.Run("ItemDatabase Search sage");
        Assert.Equal(new[] { "Sage Paint" }, shown());
        // The index counts entries in the shown, filtered list, so entry 0 here is
        // wallCoverings[1].
        Harness.Run("click 0");
        Assert.Equal(UsageMode.applyingWallPaint, IC.usageMode);
        Assert.Equal(db.wallCoverings[1].paintcolor, IC.selectedPaintColor);
        // Choosing an item sends the panel back toward its out position.
        Assert.Equal(db.outPos, db.destPos);

        Harness.Run("ItemDatabase ShowFlooring");
        Assert.Equal("Flooring > All", db.windowTitleText.text);
        Assert.Equal(new[] { "Oak", "Tile" }, shown());
        Harness.Run("click 1");
        Assert.Equal(UsageMode.applyingFloorMaterial, IC.usageMode);
        // A flooring choice is stored in selectedWallMaterial too.
        Assert.Same(db.floorings[1].material, IC.selectedWallMaterial);

        Harness.Run("ItemDatabase ShowFurniture", "ItemDatabase NextPage");
        Assert.Equal("Furnishings > All", db.windowTitleText.text);
        Assert.Equal("1", db.pageNumber.text);
        // The wait gives the product bundle time to load before the selected model is read.
        Harness.Run("click 0", "wait 0.5");
        Assert.Equal(UsageMode.placingModel, IC.usageMode);
        Assert.Equal("Armchair", IC.selectedModel.GetComponent<Furniture>().myDetails.name);
        // The sofa's platform bundle (_windows) was loaded for the plan's sofa: a second sofa.
        Harness.Run("click 1", "wait 0.5");
        Assert.Equal("Sofa", IC.selectedModel.GetComponent<Furniture>().myDetails.name);
        // Item id "102" now appears twice: once for the plan's sofa and once for the one being
        // placed.
        Assert.Equal(2, Object.FindObjectsOfType<Furniture>().Count(f => f.myDetails.id == "102"));
        Assert.False(WebBridge.instance.waitPreload);
    }

    [Fact]
    public void PathNodeMenu_RenameAndTourPosition()
    {
        StartPlan();
        LookDown(new Vector3(2.5f, 0, -2));
        PathNode node = Harness.Go("Living Room").GetComponent<PathNode>();
        PathNodeContextMenu menu = Harness.Find<PathNodeContextMenu>();
        DoubleClickOn(node.transform.position);
        Assert.True(menu.open);
        Assert.Same(node, menu.currentNode);
        // walkField is private and read by reflection, so renaming it breaks this line at run
        // time.
        InputField walk = (InputField)typeof(PathNodeContextMenu).GetField("walkField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(menu);
        Assert.Equal("1", walk.text);

        Harness.Run("PathNodeMenu SetPathNodeName Lounge");
        Assert.Equal("Lounge", node.name);
        // Renaming also centres the camera target on the floor's centre.
        Assert.Equal(IC.floors[10].floorCenter.x, maxCamera.mcam.target.position.x, 3);
        // Worked numbers: set to 4, then increment gives 5. The following decrement gives 4, which
        // the field shows.
        Harness.Run("PathNodeMenu SetAreaNodeWalkthroughPos 4", "PathNodeMenu IncrementAreaNodeWalkthroughPos");
        Assert.Equal(5, node.walkthroughNum);
        Harness.Run("PathNodeMenu DecrementAreaNodeWalkthroughPos");
        Assert.Equal("4", walk.text);
        // Worked numbers: -3 and then a decrement both fall below zero, and the result is 0, so
        // the position is clamped there.
        Harness.Run("PathNodeMenu SetAreaNodeWalkthroughPos -3", "PathNodeMenu DecrementAreaNodeWalkthroughPos");
        Assert.Equal(0, node.walkthroughNum);
    }

    [Fact]
    public void FloorAndAreaButtons_ShowAndCentre()
    {
        StartPlan();
        // made when the areas are drawn: a button per floor with areas, then one per area of it
        Transform panel = UIManager.instance.panelForFloorAndAreaTagHolder.transform;
        // Each floor button comes before its areas' buttons, and the floor labelled 1 comes first.
        Assert.Equal(new[] { "1", "Living Room", "Kitchen", "Stairs", "2", "Bedroom", "Landing" },
            Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i).GetComponentInChildren<Text>().text));

        Harness.Run("click FloorTag 2");
        Assert.Equal(11, IC.currentFloor);
        Assert.True(IC.floors[11].floorHolderGO.activeSelf);
        // Floor 2's target height is 2.8 m.
        Assert.Equal(2.8f, maxCamera.mcam.target.position.y, 3);
        Assert.Equal(IC.floors[11].floorCenter.x, maxCamera.mcam.target.position.x, 3);

        // An area button on another floor switches floors as well: it makes floor 10 current,
        // hides floor 11 and centres on the kitchen at (6.5, 0, -2).
        Harness.Run("click AreaTag Kitchen");
        Assert.Equal(10, IC.currentFloor);
        Assert.False(IC.floors[11].floorHolderGO.activeSelf);
        Near(new Vector3(6.5f, 0, -2), maxCamera.mcam.target.position);

        // a removed room loses its button
        LookDown(new Vector3(7, 0, -1));
        Harness.Run(At(new Vector3(7, 0, -1)), "keydown Delete", "keyup Delete");
        Assert.Null(Harness.Go("AreaTag Kitchen"));
        // Seven buttons minus the kitchen's leaves six.
        Assert.Equal(6, panel.childCount);
    }

    [Fact]
    public void Camera_OrbitPanZoomViewsAndFirstPerson()
    {
        StartPlan();
        maxCamera cam = maxCamera.mcam;
        UIManager ui = UIManager.instance;
        // Pressing at (20, 20) on screen starts the orbit away from the plan. A horizontal drag
        // changes xDeg.
        Harness.Run("mouse 20 20", "press", "axis Mouse X 1", "axis Mouse X 0", "release");
        float x = cam.xDeg, y = cam.yDeg;
        Assert.NotEqual(0f, x);
        // Negative Mouse Y raises yDeg, while xDeg stays unchanged.
        Harness.Run("press", "axis Mouse Y -1", "axis Mouse Y 0", "release");
        Assert.True(cam.yDeg > y);
        Assert.Equal(x, cam.xDeg);
        Vector3 t = cam.target.position;
        // Both buttons held together pan the target instead of orbiting.
        Harness.Run("press", "press 1", "axis Mouse X 1", "axis Mouse X 0", "release 1", "release");
        Assert.NotEqual(t, cam.target.position);
        float d = cam.currentDistance;
        Harness.Run("axis Mouse ScrollWheel 0.5", "axis Mouse ScrollWheel 0");
        Assert.True(cam.currentDistance < d);
        // The camera sits at exactly currentDistance from the target, to two decimals.
        Assert.Equal(cam.currentDistance, Vector3.Distance(cam.transform.position, cam.target.position), 2);

        y = cam.yDeg;
        // The top-down view sets the pitch to 90, swaps the right-side buttons and restyles the
        // plan: black wall sides, corners flattened to 0.01 high, unlit doors.
        Harness.Run("click topDownButton", "wait 0.1");
        Assert.Equal(90f, cam.yDeg);
        Assert.False(ui.right2DButton.activeSelf);
        Assert.True(ui.right3DTopDownButton.activeSelf);
        Renderer side = Object.FindObjectsOfType<Wall>().First().transform.GetChild(0).GetComponent<Renderer>();
        Assert.Equal(Color.black, side.material.color);
        Assert.Equal(0.01f, CornerAt(0, 0).transform.localScale.y, 4);
        Assert.Equal("Unlit/Color", Harness.Go("French Door").transform.GetChild(0).GetComponent<Renderer>().material.shader.name);
        // Leaving it restores the earlier pitch and the 3D styling, with white sides and corners
        // 0.3 high.
        Harness.Run("click right3DTopDownButton", "wait 0.1");
        Assert.True(ui.right2DButton.activeSelf);
        Assert.Equal(y, cam.yDeg, 3);
        // Looked up again rather than reusing the renderer read in the top-down view.
        side = Object.FindObjectsOfType<Wall>().First().transform.GetChild(0).GetComponent<Renderer>();
        Assert.Equal(Color.white, side.material.color);
        Assert.Equal(0.3f, CornerAt(0, 0).transform.localScale.y, 4);

        // doll-house look: exterior walls sink while the view is lower than the ceiling angle
        Harness.Run("click rightDollHouseButton", "press", "axis Mouse Y 6", "axis Mouse Y 0", "release", "wait 1");
        Assert.True(cam.lastViewWasDollHouse);
        // An exterior wall must have sunk below 0.1 of its height.
        Assert.True(Object.FindObjectsOfType<Wall>().First(w => w.wallDef.isExterior).transform.localScale.y < 0.1f);
        Harness.Run("click right3DButton");
        Assert.False(cam.lastViewWasDollHouse);

        // first person (the walkthrough button, after its tour): the walker turns with a left
        // drag and the camera looks through it; the right-side button leaves it
        Harness.Run("click WalkthroughButton");
        Assert.True(cam.isFirstPerson);
        Transform walker = Harness.Go("PathFinder").transform;
        // Up to 30 s for the tour to finish before any drag is made.
        Harness.WaitFor(() => !walker.GetComponent<PathFinder>().pathing, 30);
        float yaw = walker.eulerAngles.y;
        Harness.Run("press", "axis Mouse X 3", "axis Mouse X 0", "release");
        Assert.NotEqual(yaw, walker.eulerAngles.y, 1);
        // The camera's yaw follows the walker's, to one decimal.
        Assert.Equal(walker.eulerAngles.y, cam.transform.eulerAngles.y, 1);
        Harness.Run("click rightWalkthroughButton");
        Assert.False(cam.isFirstPerson);
    }
}
