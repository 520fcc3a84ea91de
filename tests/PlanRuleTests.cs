// Rules the web viewer's plan loading rests on: PLN conversion, the reid2 round trip, WebBridge's
// bundle addresses and its error popup.
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// Most tests read the plan that LoadPln puts on floor 10, with areas 0 to 2 being Living Room,
/// Kitchen and Stairs.
/// </summary>
public class PlanRuleTests
{
    static InputController IC { get { return InputController.instance; } }

    /// <summary>
    /// Starts the web viewer, runs the PLN-only start-up commands, and waits up to
    /// Harness.WaitFor's default 10 s for the plan.
    /// </summary>
    static void LoadPln()
    {
        Harness.Start("webViewer");
        Harness.Run(WebViewerTests.Init(WebViewerTests.PlnOnly));
        Harness.WaitFor(() => LoadSaveManager.planLoaded);
    }

    /// <summary>
    /// Returns the first opening on that wall of that area on floor 10.
    /// </summary>
    static WallOpening Opening(int area, int wall)
    {
        return IC.floors[10].floorAreas[area].walls[wall].openings[0];
    }

    /// <summary>
    /// Checks the type, the subtype, and the two flip signs of -1 or 1.
    /// </summary>
    static void Flips(WallOpening o, OpeningType type, OpeningSubTypes sub, int h, int d)
    {
        Assert.Equal(type, o.type);
        Assert.Equal(sub, o.subType);
        Assert.Equal(h, o.horizontalFlip);
        Assert.Equal(d, o.depthFlip);
    }

    [Fact]
    public void PlnConversion_UnitsAxesOpeningsSharedWallsCeilingsStairs()
    {
        LoadPln();
        AreaDef living = IC.floors[10].floorAreas[0], kitchen = IC.floors[10].floorAreas[1], stairs = IC.floors[10].floorAreas[2];

        // cm to m, PLN y to -z, floors from id 10 at their altitude.
        Assert.Equal(new Vector3(0, 2.8f, 0), IC.floors[11].offset);
        Assert.Equal(11, IC.floors[11].myID);
        // The wall runs from (5, 0, 0) to (5, 0, -4), so PLN y maps to -z.
        Assert.Equal(new Vector3(5, 0, 0), living.walls[1].connectorA.transform.position);
        Assert.Equal(new Vector3(5, 0, -4), living.walls[1].connectorB.transform.position);
        Assert.Equal(2.5f, living.walls[0].myWallHeight, 4);
        Assert.Equal(0.15f, living.walls[0].myWallThickness, 4);
        Assert.Equal(1.5f, Opening(0, 0).offsetX, 4);
        Assert.Equal(1.2f, Opening(0, 0).height, 4);
        // The expected label values work out to about 2.502 and -1.994 m.
        Assert.Equal(197 / 2f * 2.54f / 100, living.textX, 4);
        Assert.Equal(-157 / 2f * 2.54f / 100, living.textZ, 4);
        // The dimension is written in feet and inches.
        Assert.Equal("16'5\"", living.dimension1);

        // Subtypes and flips: door dType as is, window dType + 13, null and OpeningW are openings.
        Flips(Opening(0, 0), OpeningType.window, OpeningSubTypes.Picture, 1, -1);      // left in
        Flips(Opening(1, 0), OpeningType.window, OpeningSubTypes.Picture, -1, -1);     // right in
        Flips(Opening(2, 1), OpeningType.window, OpeningSubTypes.Picture, 1, 1);       // left out
        Flips(Opening(2, 2), OpeningType.opening, OpeningSubTypes.OpeningW, -1, 1);    // right out
        Flips(Opening(0, 3), OpeningType.opening, OpeningSubTypes.NullType, 1, -1);
        Flips(Opening(1, 2), OpeningType.door, OpeningSubTypes.Double, 1, 1);          // double, direction 0
        Flips(Opening(0, 2), OpeningType.door, OpeningSubTypes.French, 1, -1);
        Flips(Opening(0, 1), OpeningType.door, OpeningSubTypes.DoubleBifold, 1, -1);

        // A shared wall is drawn by its first area only, reversed for the other, its sill raised once.
        Assert.True(living.walls[1].doDraw);
        Assert.False(kitchen.walls[3].doDraw);
        Assert.Equal(new Vector3(5, 0, -4), kitchen.walls[3].connectorA.transform.position);
        // 0.254 m is added once to each sill: the door sits at 0.254 and the 0.9 m window sill at
        // 1.154.
        Assert.Equal(0.254f, Opening(0, 1).offsetY, 4);
        Assert.Equal(0.9f + 0.254f, Opening(0, 0).offsetY, 4);
        Assert.True(kitchen.walls[1].isBorder);
        Assert.False(stairs.walls[3].doDraw);

        // Ceilings: the tallest wall plus the floor thickness when there is no offset, else the offset.
        Assert.Equal(2.5f + 0.254f, living.ceilingY, 4);
        Assert.Equal(0f, living.ceilingThickness, 4);
        Assert.Equal(2.5f + 0.254f, kitchen.ceilingY, 4);
        Assert.False(stairs.hasCeiling);

        // Stairs: count, heights and the first and last stair point pairs.
        Assert.True(stairs.isStairs);
        // The total rise of 2.8 equals floor 11's offset, and the steps start 0.254 up.
        Assert.Equal(12, stairs.numStairs);
        Assert.Equal(2.8f, stairs.totalStairHeight, 4);
        Assert.Equal(0.254f, stairs.stairStartHeight, 4);
        // The start points are 0.8 m apart at z -3.8.
        Assert.Equal(new Vector3(8.1f, 0, -3.8f), stairs.leftStairStart);
        Assert.Equal(new Vector3(8.9f, 0, -3.8f), stairs.rightStairStart);
        // The end points are read from the saved JSON: they run along z from -3.8 to -0.2.
        JSONNode saved = JSON.Parse(LoadSaveManager.BuildJSONFromPlan())["plan"]["floors"][10]["areas"][2];
        Assert.Equal(8.1f, saved["leftStairEnd"]["x"].AsFloat, 4);
        Assert.Equal(-0.2f, saved["leftStairEnd"]["z"].AsFloat, 4);
        Assert.Equal(8.9f, saved["rightStairEnd"]["x"].AsFloat, 4);
    }

    [Fact]
    public void Reid2RoundTrip_SavedPlanLoadsBackToTheSameJson()
    {
        LoadPln();
        string first = LoadSaveManager.BuildJSONFromPlan();
        // Loads the built JSON back with 0 as the second argument; the wait gives the rebuild time
        // to finish before the second build.
        LoadSaveManager.instance.LoadPlanFromJSON(first, 0);
        Harness.Wait(1);
        string again = LoadSaveManager.BuildJSONFromPlan();
        // Only the plan subtree is compared.
        Assert.Equal(JSON.Parse(first)["plan"].ToString(), JSON.Parse(again)["plan"].ToString());
        Assert.Equal(new[] { "Living Room", "Kitchen", "Stairs" }, IC.floors[10].floorAreas.Select(a => a.name));
    }

    [Fact]
    public void WebBridgeUrls_RewrittenPerHostAndPlatform_And404Popup()
    {
        Harness.Start("webViewer");
        WebBridge wb = WebBridge.instance;
        // Known hosts become the relative ../../_data path, and PRVA_S becomes PRVA_L.
        Assert.Equal("../../_data/Data/Products/PROD_101/PRVA_L_1001.unity3d", wb.urlReplace("https://app.viewer.example/Data/Products/PROD_101/PRVA_S_1001.unity3d"));
        Assert.Equal("../../_data/Data/PRVA_L_1.unity3d", wb.urlReplace("http://app.studio.example/Data/PRVA_S_1.unity3d"));
        Assert.Equal("../../_data/Data/PRVA_L_1.unity3d", wb.urlReplace("http://data.studio.example/Data/PRVA_S_1.unity3d"));
        // An unknown host keeps its address, but the S to L swap still applies.
        Assert.Equal("http://other.example/PRVA_L_1.unity3d", wb.urlReplace("http://other.example/PRVA_S_1.unity3d"));
        wb.editorPreview = true;
        // In editor preview the viewer host maps to the studio host and the name keeps PRVA_S.
        Assert.Equal("http://app.studio.example/Data/PRVA_S_1.unity3d", wb.urlReplace("https://app.viewer.example/Data/PRVA_S_1.unity3d"));
        wb.editorPreview = false;

        var platforms = new[] {
            (RuntimePlatform.WebGLPlayer, "a_webgl.unity3d"), (RuntimePlatform.WindowsPlayer, "a_windows.unity3d"),
            (RuntimePlatform.WindowsEditor, "a_windows.unity3d"), (RuntimePlatform.OSXPlayer, "a_mac.unity3d"),
            (RuntimePlatform.Android, "a_android.unity3d"), (RuntimePlatform.IPhonePlayer, "a_ios.unity3d"),
            (RuntimePlatform.LinuxPlayer, "a.unity3d") };
        // Windows player and editor share one suffix, and Linux gets none.
        foreach (var p in platforms)
        {
            PlayerHost.Platform = p.Item1;
            Assert.Equal(p.Item2, wb.urlPlatform("a.unity3d"));
        }
        // Restores WebGL so the rest of the test runs on the usual platform.
        PlayerHost.Platform = RuntimePlatform.WebGLPlayer;

        // Only a 404 reaches the user.
        wb.ManageError("500 Internal Server Error", "x.unity3d");
        Assert.False(UIManager.instance.messageBox.activeSelf);
        wb.ManageError("404 Not Found", "x.unity3d");
        Assert.True(UIManager.instance.messageBox.activeSelf);
        Assert.Equal("Error 404", UIManager.instance.messageHeader.text);
        Assert.Equal("Sorry. The file for \"x.unity3d\" could not be found.", UIManager.instance.messageBody.text);
    }
}
