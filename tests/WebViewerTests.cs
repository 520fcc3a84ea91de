// Web viewer jobs: the page talks to WebBridge through SendMessage and ExternalCall.
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class WebViewerTests
{
    /// <summary>
    /// Plan paths are given without extension, and Init appends ".pln" and ".reid2". The viewer
    /// reports the loaded name from "/Data/Plans/..." onward, without this relative prefix.
    /// </summary>
    const string Plans = "../../_data/Data/Plans/";
    /// <summary>
    /// Sample has a REID2 with a sofa and a photo. PlnOnly is fetched through its PLN, because its
    /// REID2 is not served as a plan.
    /// </summary>
    public const string Sample = Plans + "LIST_301/PLSE_845/PLSE_845";
    public const string PlnOnly = Plans + "LIST_279/PLSE_722/PLSE_722";

    /// <summary>
    /// The page's InitProperty call for those files (without extension), as in the brief's sample.
    /// </summary>
    public static string Init(string plan, string alternate = null)
    {
        // With no alternate, both alternate fields are sent as empty strings. The alternate-by-PLN
        // case further down edits this exact text with Replace, so the two must change together.
        string alt = alternate == null ? "\"PlanFile2\":\"\",\"ReidFile2\":\"\"" : "\"PlanFile2\":\"" + alternate + ".pln\",\"ReidFile2\":\"" + alternate + ".reid2\"";
        // The JSON is joined by hand with no escaping, so a path containing a quote would break
        // it. PlseID and ListID stay 845 and 301 whichever plan is passed.
        return "WebBridge InitProperty {\"PlanFile\":\"" + plan + ".pln\",\"ReidFile\":\"" + plan + ".reid2\"," + alt + ",\"PlseID\":845,\"ListID\":301}";
    }

    /// <summary>
    /// The static is read on every use, so after ClearScene reloads the scene, IC returns the new
    /// instance and not the one kept in a local.
    /// </summary>
    static InputController IC { get { return InputController.instance; } }

    static string[] Areas(int floor)
    {
        // Returns area names in list order for a floor index. These plans build on floors 10 and
        // 11, and an index outside the floor list throws.
        return IC.floors[floor].floorAreas.Select(a => a.name).ToArray();
    }

    /// <summary>
    /// Loads the sample listing with the PLN-only listing as alternate, until its assets are in.
    /// </summary>
    internal static void LoadSample()
    {
        Harness.Start("webViewer");
        Harness.Run(Init(Sample, PlnOnly));
        // planLoaded alone comes too early: curStep reaching maxSteps means every queued asset
        // load ran, and waitPreload false means no bundle fetch is pending.
        Harness.WaitFor(() => LoadSaveManager.planLoaded && LoadSaveManager.instance.curStep >= LoadSaveManager.instance.maxSteps && !WebBridge.instance.waitPreload);
        // The extra half second lets objects placed in the last step settle before callers inspect
        // them.
        Harness.Wait(0.5f);
    }

    [Fact]
    public void Handshake_CallsUnityIsReadyAfterTwoSeconds()
    {
        Harness.Start("webViewer");
        // UnityIsReady must not be sent by 1.5 s but must be sent by 2.5 s, which brackets the
        // two-second delay from both sides.
        Harness.Wait(1.5f);
        Assert.DoesNotContain("ExternalCall UnityIsReady", Player.ExternalCalls);
        Harness.Wait(1f);
        Assert.Contains("ExternalCall UnityIsReady", Player.ExternalCalls);
    }

    [Fact]
    public void InitProperty_BuildsPlanAndLoadsAssets()
    {
        Harness.Start("webViewer");
        int done = 0;
        // The counter is subscribed before InitProperty runs, so a doneAssetLoad raised early is
        // not missed.
        EventsController.Instance.GetEvent("doneAssetLoad").OnEvent += e => done++;
        LoadSaveManager lsm = LoadSaveManager.instance;
        GameObject reimagine = lsm.reimagineButton;
        LoadingBar bar = UIManager.instance.loadBar;
        Assert.False(reimagine.activeSelf);
        Harness.Run(Init(Sample, PlnOnly));
        // InitProperty shows the button in the same call when an alternate is given. In the
        // PLN-only case below, with no alternate, it stays off.
        Assert.True(reimagine.activeSelf);

        // One queued load per FixedUpdate, the bar showing the share done.
        int last = 1, shown = 0;
        // The predicate runs every frame for up to 5 s. last starts at 1, so the first observed
        // curStep must be 1 or 2, and each later frame may add at most one.
        Assert.True(PlayerHost.RunUntil(() =>
        {
            Assert.InRange(lsm.curStep - last, 0, 1);
            last = lsm.curStep;
            if (bar.IsLoading)
            {
                // The title is the done share to one decimal. For example, curStep 7 of maxSteps
                // 40 gives "Loading - 17.5%".
                Assert.Equal("Loading - " + (100f * lsm.curStep / lsm.maxSteps).ToString("F1") + "%", bar.titleText.text);
                shown++;
            }
            return done > 0;
        }, 5));
        // More than 20 frames with the bar visible shows that the loads are spread over frames
        // rather than done in one.
        Assert.True(shown > 20);
        // Areas of both floors count toward the step total. As a worked case, 5 areas with 20
        // walls would give 1 + 5 + 40 + 1 = 47 steps.
        List<AreaDef> areas = IC.floors[10].floorAreas.Concat(IC.floors[11].floorAreas).ToList();
        // flooring per area, two wall sides per wall, the sofa
        Assert.Equal(1 + areas.Count + 2 * areas.Sum(a => a.walls.Count) + 1, lsm.maxSteps);
        Harness.Wait(1);
        // After a further second the event has still fired exactly once.
        Assert.Equal(1, done);
        Assert.False(bar.IsLoading);
        Assert.False(UIManager.instance.tutorialUI.activeSelf);

        // Floors, areas, walls, openings, corners, path nodes, product, photo.
        Assert.Equal(new[] { "Living Room", "Kitchen", "Stairs" }, Areas(10));
        Assert.Equal(new[] { "Bedroom", "Landing" }, Areas(11));
        AreaDef stairs = IC.floors[10].floorAreas[2];
        Assert.True(stairs.isStairs);
        Assert.Equal(14, stairs.numStairs);
        // The built stairs object has more children than the 14 steps.
        Assert.True(stairs.areaHolderGO.GetComponentInChildren<Stairs>().transform.childCount > 14);
        GameObject floor10 = IC.floors[10].floorHolderGO;
        Assert.Equal(10, floor10.GetComponentsInChildren<Wall>().Length);
        Assert.Equal(new[] { "Double Door", "French Door", "Opening", "Picture Window", "Picture Window" },
            floor10.GetComponentsInChildren<MoveableOpening>().Select(m => m.name).OrderBy(n => n));
        // Corner connectors are shared between neighbouring walls, so Distinct folds them. Floor
        // 10 has 10 walls but only 8 distinct corners.
        List<GameObject> corners = IC.floors[10].floorAreas.SelectMany(a => a.walls).SelectMany(w => new[] { w.connectorA, w.connectorB }).Distinct().ToList();
        Assert.Equal(8, corners.Count);
        // Unity's Vector3 == allows a tiny float difference, unlike the exact Equals used by
        // Assert.Equal on the positions below.
        Assert.Contains(corners, c => c.transform.position == new Vector3(9.2f, 0, -4));
        // Inactive nodes are included. Three nodes carry area names and three keep the default
        // name.
        Assert.Equal(new[] { "Kitchen", "Living Room", "PathNode", "PathNode", "PathNode", "Stairs" },
            floor10.GetComponentsInChildren<PathNode>(true).Select(n => n.name).OrderBy(n => n));
        Assert.Equal(3, IC.floors[11].floorHolderGO.GetComponentsInChildren<PathNode>(true).Length);
        Furniture sofa = Assert.Single(floor10.GetComponentsInChildren<Furniture>());
        Assert.Equal("102", sofa.myDetails.id);
        Assert.Equal(new Vector3(2.5f, 0, -3.3f), sofa.transform.position);
        Photo photo = Assert.Single(Object.FindObjectsOfType<Photo>());
        Assert.Equal(new Vector3(2.5f, 1.6f, -0.2f), photo.transform.position);

        // The queued flooring and wall material arrived.
        Assert.Equal("OakFloor", IC.floors[10].floorAreas[0].myFloorMaterial.name);
        Assert.Equal("BrickWall", IC.floors[10].floorAreas[0].walls[0].materialA.name);
        // Assert.Same checks the Kitchen keeps the very default material object rather than a
        // loaded copy.
        Assert.Same(IC.floorMaterial, IC.floors[10].floorAreas[1].myFloorMaterial);

        // The camera's target is the centre of floor 10's areas.
        Vector3 target = maxCamera.mcam.target.position;
        // The camera target is the mean of the three area centres: (2.5 + 6.5 + 8.6) / 3 ≈ 5.87,
        // checked to two decimals.
        Assert.Equal((2.5f + 6.5f + 8.6f) / 3, target.x, 2);
        Assert.Equal(-2f, target.z, 2);
    }

    [Fact]
    public void PlnFallback_ConvertsPlnOrCentresOrStartsNew()
    {
        // reid2 answers 404 with a body: the PLN is fetched and converted.
        Harness.Start("webViewer");
        Harness.Run(Init(PlnOnly));
        // No alternate was given here, so the button stays hidden.
        Assert.False(LoadSaveManager.instance.reimagineButton.activeSelf);
        Harness.WaitFor(() => LoadSaveManager.planLoaded);
        // This log prefix shows the PLN branch was the one taken.
        Assert.Contains(PlayerHost.Log, l => l.StartsWith("Loaded PLN at: " + PlnOnly + ".pln"));
        Assert.Equal(new[] { "Living Room", "Kitchen", "Stairs" }, Areas(10));
        Assert.Equal(new[] { "Bedroom" }, Areas(11));
        // The converted upper floor sits 2.8 m up.
        Assert.Equal(2.8f, IC.floors[11].offset.y, 3);
        // PLN (500, 400) cm is (5, 0, -4) m.
        Assert.Contains(IC.floors[10].floorAreas[0].walls, w => w.connectorA.transform.position == new Vector3(5, 0, -4));
        // The converted plan has 8 openings on floor 10, where the REID2 sample has 5.
        Assert.Equal(8, IC.floors[10].floorHolderGO.GetComponentsInChildren<MoveableOpening>().Length);
        // A desktop player reads the files from disk: a missing reid2 errors with no body, and the PLN is loaded too.
        Harness.Start("fullApp");
        // The same PLN-only call in the desktop build ends with the same upper floor.
        Harness.Run(Init(PlnOnly));
        Harness.WaitFor(() => LoadSaveManager.planLoaded);
        Assert.Equal(new[] { "Bedroom" }, Areas(11));

        // An empty answer only centres the camera.
        Harness.Start("webViewer");
        // The target is moved away from the origin first, so the reset to zero can be seen.
        maxCamera.mcam.target.position = new Vector3(3, 3, 3);
        Harness.Run(Init(Plans + "LIST_280/PLSE_723/PLSE_723"));
        Harness.Wait(3);
        Assert.Equal(Vector3.zero, maxCamera.mcam.target.position);
        Assert.False(LoadSaveManager.planLoaded);
        // The empty answer does not reach the "No REID2" path, and no areas are built.
        Assert.DoesNotContain(PlayerHost.Log, l => l.StartsWith("No REID2"));
        Assert.All(IC.floors, f => Assert.Empty(f.floorAreas));

        // Neither file: a new plan.
        Harness.Start("webViewer");
        // The cover is switched on first, so its hiding by the new-plan path can be observed.
        UIManager.instance.loadCover.SetActive(true);
        Harness.Run(Init(Plans + "LIST_999/PLSE_999/PLSE_999"));
        Harness.Wait(3);
        Assert.Contains("That's a brand new plan", PlayerHost.Log);
        Assert.False(UIManager.instance.loadCover.activeSelf);
        Assert.False(LoadSaveManager.planLoaded);
    }

    [Fact]
    public void SwitchToAlternate_LoadsAlternateThenReturns()
    {
        LoadSample();
        // The command is a SendMessage-style "object method" line. The first switch loads the PLN
        // alternate, dropping the sofa and the floor 10 path nodes.
        Harness.Run("LoadSaveManager SwitchToAlternate");
        Harness.WaitFor(() => Areas(11).SequenceEqual(new[] { "Bedroom" }));
        Assert.Equal(new[] { "Living Room", "Kitchen", "Stairs" }, Areas(10));
        Assert.Equal("/Data/Plans/LIST_279/PLSE_722/PLSE_722.reid2", LoadSaveManager.loadedPlanName);
        Assert.Empty(Object.FindObjectsOfType<Furniture>());
        Assert.Empty(IC.floors[10].floorHolderGO.GetComponentsInChildren<PathNode>());   // floor 10, where the PLN goes, is cleared

        Harness.Run("LoadSaveManager SwitchToAlternate");
        Harness.WaitFor(() => Areas(11).SequenceEqual(new[] { "Bedroom", "Landing" }));
        Assert.Equal("/Data/Plans/LIST_301/PLSE_845/PLSE_845.reid2", LoadSaveManager.loadedPlanName);
        // alternateREID keeps the relative prefix, unlike loadedPlanName, and still names the PLN
        // listing after switching back.
        Assert.Equal(PlnOnly + ".reid2", LoadSaveManager.alternateREID);
        // Its sofa comes back with it (the destroyed one is no duplicate).
        Harness.WaitFor(() => Harness.Find<Furniture>() != null, 3);

        // An alternate given by its PLN alone is converted from that PLN.
        Harness.Start("webViewer");
        // Blanking ReidFile2 leaves the alternate known only by its PLN.
        Harness.Run(Init(Sample, PlnOnly).Replace("\"ReidFile2\":\"" + PlnOnly + ".reid2\"", "\"ReidFile2\":\"\""));
        Harness.WaitFor(() => LoadSaveManager.planLoaded);
        Harness.Run("LoadSaveManager SwitchToAlternate");
        Harness.WaitFor(() => Areas(11).SequenceEqual(new[] { "Bedroom" }));
    }

    [Fact]
    public void GetPlanData_HandsPlanToPageAndLoadsBack()
    {
        LoadSample();
        // The argument names the page function. The reply arrives as "ExternalCall savePlan "
        // followed by the plan JSON.
        Harness.Run("WebBridge GetPlanData savePlan");
        // The floors above 10 stay hidden, as after the load.
        Assert.DoesNotContain(IC.floors.Skip(11), f => f.floorHolderGO.activeSelf);
        string call = Assert.Single(Player.ExternalCalls, c => c.StartsWith("ExternalCall savePlan "));
        string json = call.Substring("ExternalCall savePlan ".Length);
        JSONNode saved = JSON.Parse(json);
        Assert.Equal("/Data/Plans/LIST_301/PLSE_845/PLSE_845.reid2", saved["filePath"].Value);
        Assert.Equal("1", saved["planLoaded"].Value);
        // Every floor in the list is written, empty ones included, so indices in the JSON match
        // IC.floors.
        Assert.Equal(IC.floors.Count, saved["plan"]["floors"].Count);
        Assert.Equal("Kitchen", saved["plan"]["floors"][10]["areas"][1]["name"].Value);
        Assert.Equal("102", saved["plan"]["products"][0]["itemDetails"]["id"].Value);

        // A fresh viewer given that JSON builds the same plan.
        Harness.Start("webViewer");
        LoadSaveManager.instance.LoadPlanFromJSON(json, 0);
        // The load is complete once the single sofa exists and no bundle fetch is pending.
        Harness.WaitFor(() => Object.FindObjectsOfType<Furniture>().Length == 1 && !WebBridge.instance.waitPreload);
        Assert.Equal(new[] { "Living Room", "Kitchen", "Stairs" }, Areas(10));
        // The round trip is checked by comparing the whole "plan" subtree as text.
        Assert.Equal(saved["plan"].ToString(), JSON.Parse(LoadSaveManager.BuildJSONFromPlan())["plan"].ToString());
    }

    static string Product(string path, int type, string rgb = null)
    {
        // A null path sends an empty URL, as a paint entry does. RGB is added only when given.
        return "WebBridge PlaceProduct {\"URL\":\"" + (path == null ? "" : "https://app.viewer.example/Data/Products/" + path + ".unity3d")
            + "\",\"ProdName\":\"Armchair\",\"ProdID\":\"101\",\"SuppID\":\"1\",\"PrvaID\":\"1001\",\"FloorFlag\":1,\"WallFlag\":0,\"CeilingFlag\":0,\"ModelFlag\":0,\"ShowDetails\":true,\"ProdType\":"
            + type + (rgb == null ? "" : ",\"RGB\":\"" + rgb + "\"") + "}";
    }

    [Fact]
    public void PlaceProduct_ModelPaintAndMaterials()
    {
        Harness.Start("webViewer");
        int before = Harness.Server.requests.Count;
        Harness.Run(Product("PROD_101/PRVA_S_1001", 0));
        Harness.WaitFor(() => IC.usageMode == UsageMode.placingModel);
        string[] asked = Harness.Server.requests.Skip(before).ToArray();
        // The given "PRVA_S_" name is requested as "PRVA_L_", with the "_webgl" platform bundle
        // tried before the generic one.
        Assert.Equal(new[] { "/_data/Data/Products/PROD_101/PRVA_L_1001_webgl.unity3d", "/_data/Data/Products/PROD_101/PRVA_L_1001.unity3d" }, asked);
        GameObject model = IC.selectedModel;
        Assert.Equal("101", model.GetComponent<Furniture>().myDetails.id);
        Assert.Same(IC.floors[10].floorHolderGO.transform, model.transform.parent);
        // It faces the camera, upright.
        Assert.Equal(Camera.main.transform.eulerAngles.y + 180, model.transform.eulerAngles.y, 1);
        Assert.Equal(0, model.transform.eulerAngles.x, 1);

        // It follows the pointer over the floor; a click drops it there.
        Vector3 spot = new Vector3(1, 0, 2), screen = Camera.main.WorldToScreenPoint(spot);
        // Moving the pointer alone moves the model onto the floor point under it.
        Harness.Run("mouse " + Harness.F(screen.x) + " " + Harness.F(screen.y));
        Assert.True(Vector3.Distance(spot, model.transform.position) < 0.01f);
        Harness.ClickOn(new Vector3(-2, 0, 1));
        Assert.Equal(UsageMode.navigating, IC.usageMode);
        Assert.True(Vector3.Distance(new Vector3(-2, 0, 1), model.transform.position) < 0.01f);
        Harness.Run("mouse 5 5");
        // After the click drops the model, further pointer moves leave it in place.
        Assert.True(Vector3.Distance(new Vector3(-2, 0, 1), model.transform.position) < 0.01f);

        // Paint, wall material, floor material.
        Harness.Run(Product(null, 1, "87CEEB"));
        Assert.Equal(UsageMode.applyingWallPaint, IC.usageMode);
        // Each hex pair of RGB becomes one channel divided by 255.
        Assert.Equal(new Color(0x87 / 255f, 0xCE / 255f, 0xEB / 255f), IC.selectedPaintColor);
        // ProdType 1 with a URL selects wall material, and ProdType 2 selects floor material. Both
        // wait for the bundle.
        Harness.Run(Product("PROD_202/PRVA_S_2002", 1));
        Harness.WaitFor(() => IC.usageMode == UsageMode.applyingWallMaterial);
        Assert.Equal("BrickWall", IC.selectedWallMaterial.name);
        Harness.Run(Product("PROD_201/PRVA_S_2001", 2));
        Harness.WaitFor(() => IC.usageMode == UsageMode.applyingFloorMaterial);
        Assert.Equal("OakFloor", IC.selectedWallMaterial.name);

        // A bundle that answers 404.
        Assert.False(UIManager.instance.messageBox.activeSelf);
        Harness.Run(Product("PROD_999/PRVA_S_9999", 2));
        Harness.WaitFor(() => UIManager.instance.messageBox.activeSelf);
        // A failed bundle shows the message box headed with the HTTP status.
        Assert.Equal("Error 404", UIManager.instance.messageHeader.text);

        // A model whose platform and generic bundles both fail leaves the loads free.
        Harness.Run(Product("PROD_999/PRVA_S_9999", 0), "wait 0.2");
        Assert.False(WebBridge.instance.waitPreload);
    }

    [Fact]
    public void ApplyPaintAndMaterials_ByClicks()
    {
        LoadSample();
        // walls[2] of the living room lies on z = -4, and the click point is 0.1 m outside it, so
        // it hits side B.
        WallDef south = IC.floors[10].floorAreas[0].walls[2];
        Vector3 outside = new Vector3(1, 1.25f, -4.1f);
        Color sky = new Color(0x87 / 255f, 0xCE / 255f, 0xEB / 255f);
        Harness.Run(Product(null, 1, "87CEEB"));
        Harness.ClickOn(outside);
        Harness.Wait(0.1f);
        Assert.Equal(sky, south.paintColorB);
        // Only the clicked side changes, and side A keeps white.
        Assert.Equal(Color.white, south.paintColor);
        Wall wall = IC.floors[10].floorHolderGO.GetComponentsInChildren<Wall>().Single(w => w.wallDef == south);
        // Side B's renderer is the wall object's second child.
        Assert.Equal(sky, wall.transform.GetChild(1).GetComponent<Renderer>().material.color);
        JSONNode saved = JSON.Parse(LoadSaveManager.BuildJSONFromPlan())["plan"]["floors"][10]["areas"];
        // The saved blue channel is compared to three decimals.
        Assert.Equal(sky.b, saved[0]["walls"][2]["paintColorB"]["b"].AsFloat, 3);

        Harness.Run(Product("PROD_202/PRVA_S_2002", 1));
        Harness.WaitFor(() => IC.usageMode == UsageMode.applyingWallMaterial);
        Harness.ClickOn(outside);
        Assert.Equal("BrickWall", south.materialB.name);
        // Side A had no material and remains null.
        Assert.Null(south.materialA);

        Harness.Run(Product("PROD_201/PRVA_S_2001", 2));
        Harness.WaitFor(() => IC.usageMode == UsageMode.applyingFloorMaterial);
        // The point lies inside the Kitchen, area 1.
        Harness.ClickOn(new Vector3(6.5f, 0, -2.5f));
        Assert.Equal("OakFloor", IC.floors[10].floorAreas[1].myFloorMaterial.name);
        saved = JSON.Parse(LoadSaveManager.BuildJSONFromPlan())["plan"]["floors"][10]["areas"];
        // The saved bundle name keeps the "PRVA_S_" form sent by the page, not the name requested.
        Assert.EndsWith("PRVA_S_2002.unity3d", saved[0]["walls"][2]["productB"]["assetBundleName"].Value);
        Assert.EndsWith("PRVA_S_2001.unity3d", saved[1]["flooring"]["assetBundleName"].Value);

        // A click on the empty grid ends the mode.
        Harness.ClickOn(new Vector3(-5, 0, 3));
        // Clicking empty grid returns the viewer to navigating.
        Assert.Equal(UsageMode.navigating, IC.usageMode);
    }

    [Fact]
    public void ClearScene_ReloadsEmptyScene()
    {
        LoadSample();
        // The old instance is kept, so the wait can tell when the reloaded scene has made a new
        // one.
        InputController old = IC;
        Harness.Run("WebBridge ClearScene");
        // The intro scene is present right after ClearScene, then is gone once SystemManager is
        // back and a second has passed.
        Assert.NotNull(Harness.Find<IntroScene>());
        Harness.WaitFor(() => IC != null && IC != old && Harness.Find<SystemManager>() != null);
        Harness.Wait(1);
        Assert.Null(Harness.Find<IntroScene>());
        Assert.All(IC.floors, f => Assert.Empty(f.floorAreas));
        Assert.Empty(Object.FindObjectsOfType<Furniture>());
        Assert.Empty(Object.FindObjectsOfType<Wall>());
        // Harness.Go looks objects up by hierarchy path, and no floor 10 area object survives.
        Assert.Null(Harness.Go("Floor10/Living Room"));
    }
}
