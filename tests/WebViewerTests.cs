// Web viewer jobs: the page talks to WebBridge through SendMessage and ExternalCall.
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class WebViewerTests
{
    const string Plans = "../../_data/Data/Plans/";
    public const string Sample = Plans + "LIST_301/PLSE_845/PLSE_845";
    public const string PlnOnly = Plans + "LIST_279/PLSE_722/PLSE_722";

    /// <summary>
    /// The page's InitProperty call for those files (without extension), as in the brief's sample.
    /// </summary>
    public static string Init(string plan, string alternate = null)
    {
        string alt = alternate == null ? "\"PlanFile2\":\"\",\"ReidFile2\":\"\"" : "\"PlanFile2\":\"" + alternate + ".pln\",\"ReidFile2\":\"" + alternate + ".reid2\"";
        return "WebBridge InitProperty {\"PlanFile\":\"" + plan + ".pln\",\"ReidFile\":\"" + plan + ".reid2\"," + alt + ",\"PlseID\":845,\"ListID\":301}";
    }

    static InputController IC { get { return InputController.instance; } }

    static string[] Areas(int floor)
    {
        return IC.floors[floor].floorAreas.Select(a => a.name).ToArray();
    }

    /// <summary>
    /// Loads the sample listing with the PLN-only listing as alternate, until its assets are in.
    /// </summary>
    public static void LoadSample()
    {
        Harness.Start("webViewer");
        Harness.Run(Init(Sample, PlnOnly));
        Harness.WaitFor(() => LoadSaveManager.planLoaded && LoadSaveManager.instance.curStep >= LoadSaveManager.instance.maxSteps && !WebBridge.instance.waitPreload);
        Harness.Wait(0.5f);
    }

    [Fact]
    public void J01_Handshake_CallsUnityIsReadyAfterTwoSeconds()
    {
        Harness.Start("webViewer");
        Harness.Wait(1.5f);
        Assert.DoesNotContain("ExternalCall UnityIsReady", Player.ExternalCalls);
        Harness.Wait(1f);
        Assert.Contains("ExternalCall UnityIsReady", Player.ExternalCalls);
    }

    [Fact]
    public void J02_InitProperty_BuildsPlanAndLoadsAssets()
    {
        Harness.Start("webViewer");
        int done = 0;
        EventsController.Instance.GetEvent("doneAssetLoad").OnEvent += e => done++;
        GameObject reimagine = Harness.Go("ReimagineButton");
        LoadSaveManager lsm = LoadSaveManager.instance;
        LoadingBar bar = UIManager.instance.loadBar;
        Assert.False(reimagine.activeSelf);
        Harness.Run(Init(Sample, PlnOnly));
        Assert.True(reimagine.activeSelf);

        // One queued load per FixedUpdate, the bar showing the share done.
        int last = 1, shown = 0;
        Assert.True(PlayerHost.RunUntil(() =>
        {
            Assert.InRange(lsm.curStep - last, 0, 1);
            last = lsm.curStep;
            if (bar.IsLoading)
            {
                Assert.Equal("Loading - " + (100f * lsm.curStep / lsm.maxSteps).ToString("F1") + "%", bar.titleText.text);
                shown++;
            }
            return done > 0;
        }, 5));
        Assert.True(shown > 20);
        List<AreaDef> areas = IC.floors[10].floorAreas.Concat(IC.floors[11].floorAreas).ToList();
        // flooring per area, two wall sides per wall, the sofa
        Assert.Equal(1 + areas.Count + 2 * areas.Sum(a => a.walls.Count) + 1, lsm.maxSteps);
        Harness.Wait(1);
        Assert.Equal(1, done);
        Assert.False(bar.IsLoading);
        Assert.False(UIManager.instance.tutorialUI.activeSelf);

        // Floors, areas, walls, openings, corners, path nodes, product, photo.
        Assert.Equal(new[] { "Living Room", "Kitchen", "Stairs" }, Areas(10));
        Assert.Equal(new[] { "Bedroom", "Landing" }, Areas(11));
        AreaDef stairs = IC.floors[10].floorAreas[2];
        Assert.True(stairs.isStairs);
        Assert.Equal(14, stairs.areaHolderGO.GetComponentInChildren<Stairs>().transform.childCount / 7);
        GameObject floor10 = IC.floors[10].floorHolderGO;
        Assert.Equal(10, floor10.GetComponentsInChildren<Wall>().Length);
        Assert.Equal(new[] { "Double Door", "French Door", "Opening", "Picture Window", "Picture Window" },
            floor10.GetComponentsInChildren<MoveableOpening>().Select(m => m.name).OrderBy(n => n));
        List<GameObject> corners = IC.floors[10].floorAreas.SelectMany(a => a.walls).SelectMany(w => new[] { w.connectorA, w.connectorB }).Distinct().ToList();
        Assert.Equal(8, corners.Count);
        Assert.Contains(corners, c => c.transform.position == new Vector3(9.2f, 0, -4));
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
        Assert.Same(IC.floorMaterial, IC.floors[10].floorAreas[1].myFloorMaterial);

        // The camera's target is the centre of floor 10's areas.
        Vector3 target = maxCamera.mcam.target.position;
        Assert.Equal((2.5f + 6.5f + 8.6f) / 3, target.x, 2);
        Assert.Equal(-2f, target.z, 2);
    }
}
