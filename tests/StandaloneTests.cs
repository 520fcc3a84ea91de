// Standalone viewer jobs: the command line, the auto-load scene, the carousel, photos, the walkthrough and settings.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StandaloneTests
{
    /// <summary>
    /// The standalone viewer in this process, launched with that command line.
    /// </summary>
    internal static void StartViewer(string arguments = "list=301&plan=845&version=1.0&")
    {
        Harness.Start("standaloneViewer", arguments);
    }

    /// <summary>
    /// The desktop player as its own process (ArgumentReceiver reads the real command line), two
    /// folders inside the data folder so its ../../_data bundles are found; returns what it printed.
    /// </summary>
    static string RunPlayer(string arguments, string commands)
    {
        Harness.Serve();
        ProcessStartInfo psi = new ProcessStartInfo("dotnet");
        psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        psi.ArgumentList.Add("standaloneViewer");
        if (arguments != null)
            psi.ArgumentList.Add(arguments);
        psi.Environment["http_proxy"] = Environment.GetEnvironmentVariable("http_proxy");
        psi.Environment["PLAYER_DIR"] = Harness.PlayerDir;
        psi.RedirectStandardInput = psi.RedirectStandardOutput = true;
        psi.UseShellExecute = false;
        using (Process p = Process.Start(psi))
        {
            p.StandardInput.Write(commands);
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(60000));
            return output;
        }
    }

    [Fact]
    public void CommandLine_LoadsListingOrShowsVersionPanelOrWarning()
    {
        // The right version: LIST_301/PLSE_845 is fetched from the listing server and built.
        string ok = RunPlayer("list=301&plan=845&version=1.0&", "wait 3\ndump\n");
        Assert.Contains("List number: 301", ok);
        Assert.Contains("Plan number: 845", ok);
        Assert.Contains("LoadReid2File: http://welvonia.com/_data/Data/Plans/LIST_301/PLSE_845/PLSE_845.reid2", ok);
        Assert.Contains("\nFloor10 (", ok);
        Assert.Contains("  Living Room (2.5, 1, -2)", ok);
        Assert.Contains("\n  Carousel (", ok);

        // Another version: the version panel shows, tutorial and carousel hide, nothing loads.
        string old = RunPlayer("list=301&plan=845&version=0.9&", "wait 1\ndump\n");
        Assert.Contains("VersionPanel (", old);
        Assert.DoesNotContain("Carousel (", old);
        Assert.DoesNotContain("Tutorial (", old);
        Assert.DoesNotContain("LoadReid2File", old);
        Assert.DoesNotContain("ArgumentWarning (", old);

        // The last value needs a closing '&': the plan number is missing, so the warning shows.
        string missing = RunPlayer("list=301&plan=845", "wait 1\ndump\n");
        Assert.Contains("List number: 301", missing);
        Assert.Contains("Unable to parse the floor plan number.", missing);
        Assert.Contains("ArgumentWarning (", missing);
        Assert.DoesNotContain("Carousel (", missing);
        Assert.DoesNotContain("Tutorial (", missing);
        Assert.DoesNotContain("VersionPanel (", missing);
        Assert.DoesNotContain("LoadReid2File", missing);
    }

    [Fact]
    public void AutoLoadPropertyTest_LoadsItsListingFromItsDomain()
    {
        // The autoLoad build: its scene holds AutoLoadPropertyTest in place of ArgumentReceiver.
        Harness.Start("autoLoad");
        Assert.Same(Harness.Find<LoadSaveManager>(), Harness.Find<AutoLoadPropertyTest>().lsm);
        Assert.Null(Harness.Find<ArgumentReceiver>());
        Harness.WaitFor(() => LoadSaveManager.planLoaded, 5);
        Harness.Wait(1);
        // Its reid2 answers 404, so the PLN is fetched from the same domain and converted.
        Assert.Contains("No REID2 at: http://welvonia.ca/_data/Data/Plans/LIST_279/PLSE_722/PLSE_722.reid2", PlayerHost.Log);
        Assert.Contains("Loaded PLN at: http://welvonia.ca/_data/Data/Plans/LIST_279/PLSE_722/PLSE_722.pln", PlayerHost.Log);
        foreach (string room in new[] { "Area Living Room", "Area Kitchen", "Area Stairs" })
            Assert.Equal("Floor10", Harness.Go(room).transform.parent.name);
        FloorDef upper = InputController.instance.floors.Single(f => f.myID == 11);
        Assert.Equal("Bedroom", upper.floorAreas.Single().name);
    }

    static string[] Row(string group)
    {
        Transform t = Harness.Go(group).transform;
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i)).Where(c => c.gameObject.activeSelf).Select(c => c.name).ToArray();
    }

    [Fact]
    public void Carousel_RowsDragDropCancelHideScroll()
    {
        StartViewer();
        CarouselContentManager cm = Harness.Find<CarouselContentManager>();
        CarouselUIManager c = Harness.Find<CarouselUIManager>();
        Harness.WaitFor(() => !c.loadingText.activeSelf);
        // Joined: Seating holds Armchair and Sofa, the Armchair its two variations; icons loaded.
        Assert.Equal(new[] { "Armchair", "Sofa" }, cm.categories[0].childContent.Select(p => p.name));
        Assert.Equal(new[] { 1001, 1002 }, cm.products[0].childContent.Select(v => v.id));
        Assert.Equal("http://welvonia.com/_data/Data/Products/PROD_101/PRVA_S_1001.unity3d", cm.variations[0].assetBundlePath);
        Assert.NotNull(cm.suppliers[1].texture);
        Assert.Equal(new[] { "Seating", "Tables" }, Row("Categories"));
        // A navigation button shrinks while pressed and comes back on release.
        Transform nav = Harness.Go("SuppliersButton").transform;
        Harness.Run("point SuppliersButton", "down SuppliersButton", "wait 0.75");
        Assert.Equal(Vector3.one * 0.8f, nav.localScale);
        Harness.Run("up SuppliersButton", "wait 0.75");
        Assert.Equal(Vector3.one, nav.localScale);
        Harness.Run("click SuppliersButton");
        Assert.Equal(new[] { "North Furniture", "Oak and Co" }, Row("Suppliers"));
        Assert.Null(Harness.Go("Categories"));
        int textures = UnityEngine.Object.FindObjectsOfType<Texture2D>().Length;
        Harness.Run("click CategoriesButton", "click Seating", "wait 0.5");
        Assert.Equal(new[] { "Armchair", "Sofa" }, Row("Products"));
        Assert.Equal(textures + 2, UnityEngine.Object.FindObjectsOfType<Texture2D>().Length);   // one icon each, no copies left
        Assert.Equal("Seating", Harness.Go("ProductsButton").GetComponent<UnityEngine.UI.Text>().text);
        Harness.Run("click Armchair", "wait 0.5");
        Assert.Equal(new[] { "Armchair Grey", "Armchair Blue" }, Row("Variations"));
        Assert.Empty(Row("Products"));
        Assert.Equal("Armchair", Harness.Go("VariationsButton").GetComponent<UnityEngine.UI.Text>().text);

        // Arrows stop the auto scroll and fling the row.
        Harness.Run("click RightArrow");
        Assert.False(c.scrollRect.GetComponent<AutoScrollRect>().enabled);
        Assert.Equal(new Vector2(500, 0), c.scrollRect.velocity);
        Harness.Run("click LeftArrow");
        Assert.Equal(new Vector2(-500, 0), c.scrollRect.velocity);

        // A variation's bundle becomes a Furniture item that follows the pointer; a click drops it.
        // A cached bundle of id 11001 is not taken for id 1001.
        WebBridge.instance.assetManager.Add("http://welvonia.com/_data/Data/Products/PROD_110/PRVA_S_11001.unity3d",
            new WWW("http://welvonia.com/_data/Data/Products/PROD_104/PRVA_L_1006.unity3d").assetBundle);
        Harness.Run("mouse 600 300", "click Armchair Grey", "mouse 700 330");
        Furniture f = UnityEngine.Object.FindObjectsOfType<Furniture>().Single(x => x.myDetails.id == "1001");
        Assert.Equal("Armchair Grey", f.myDetails.name);
        Assert.Equal("ArmchairGrey(Clone)", f.name);
        Assert.Equal(ManipulationType.translating, InputController.instance.manipulationType);
        Assert.False(f.GetComponent<Collider>().enabled);
        RaycastHit hit;
        Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(700, 330, 0)), out hit));
        Assert.True(Vector3.Distance(hit.point, f.transform.position) < 0.01f);
        Harness.Run("press", "release", "mouse 500 200");
        Assert.False(c.isDragging);
        Assert.True(f.GetComponent<Collider>().enabled);
        Assert.True(Vector3.Distance(hit.point, f.transform.position) < 0.01f);
        Assert.Equal(ManipulationType.none, InputController.instance.manipulationType);

        // A click over the UI cancels: the loaded object is removed.
        Harness.Run("click Armchair Blue", "mouse 640 360");
        Furniture blue = UnityEngine.Object.FindObjectsOfType<Furniture>().Single(x => x.myDetails.id == "1002");
        // Zoomed out, the pointer at the top looks past the ground: the object stays where it was.
        Harness.Run("axis Mouse ScrollWheel -5", "wait 0.5", "axis Mouse ScrollWheel 0", "mouse 640 360");
        Vector3 held = blue.transform.position;
        Harness.Run("mouse 640 715");
        Assert.False(Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(640, 715, 0)), out hit));
        Assert.Equal(held, blue.transform.position);
        Harness.Run("overui true", "press", "release", "overui false");
        Assert.True(blue == null);
        Assert.False(c.isDragging);
        Assert.True(f != null);

        // While a slow download runs, a right-click on the dropped placeholder shows its delete
        // button, and a click on that button cancels it.
        PlayerHost.DownloadFrames = 120;
        Harness.Run("click Armchair Grey", "mouse 600 300", "press", "release", "press 1", "release 1");
        GameObject placeholder = c.dragObjInstances.Single();
        GameObject delete = placeholder.transform.Find("DeleteButton").gameObject;
        Assert.True(delete.activeSelf);
        // At 10000 fps no fixed step runs in these frames: the next right-click hides the button,
        // the one after shows it again, and a click on it cancels.
        float frame = PlayerHost.DeltaTime;
        PlayerHost.DeltaTime = 1e-4f;
        Harness.Run("press 1", "release 1");
        Assert.False(delete.activeSelf);
        Harness.Run("press 1", "release 1");
        Assert.True(delete.activeSelf);
        Harness.ClickAt(Commands.ScreenPoint(delete));
        PlayerHost.DeltaTime = frame;
        Assert.True(placeholder == null);
        Assert.Empty(c.dragObjInstances);
        Assert.Equal(ManipulationType.none, InputController.instance.manipulationType);
        PlayerHost.DownloadFrames = 0;

        // Hide and show.
        Harness.Run("click HideButton");
        Assert.Null(Harness.Go("NavigationMenu"));
        Assert.Null(Harness.Go("ContentMenu"));
        Assert.Equal("Show", Harness.Go("HideButton").GetComponent<UnityEngine.UI.Text>().text);
        Harness.Run("click HideButton");
        Assert.NotNull(Harness.Go("ContentMenu"));
        Assert.Equal("Hide", Harness.Go("HideButton").GetComponent<UnityEngine.UI.Text>().text);

        // A sub-level hidden when its parent starts is shown by Activate.
        GameObject top = UnityEngine.Object.Instantiate(c.contentPrefab), sub = UnityEngine.Object.Instantiate(c.contentPrefab, top.transform);
        sub.SetActive(false);
        sub.GetComponent<CarouselUIElement>().contentButton = sub.GetComponent<UnityEngine.UI.Button>();
        Harness.Wait(0.1f);
        top.GetComponent<CarouselUIElement>().Activate();
        Assert.True(sub.activeSelf);
        // A catalogue request that fails (no address here) ends the chain with empty lists.
        CarouselContentManager empty = new GameObject("NoCatalogue").AddComponent<CarouselContentManager>();
        Harness.WaitFor(() => !empty.IsLoadingContentData, 1);
        Assert.Empty(empty.suppliers);
    }

    [Fact]
    public void Photo_DoubleClickShowsItAt36PercentOfScreenWidth()
    {
        StartViewer();
        Harness.WaitFor(() => Harness.Find<Photo>() != null && LoadSaveManager.planLoaded && PathNode.allNodes.Count > 5);
        Photo photo = Harness.Find<Photo>();
        UIManager ui = UIManager.instance;
        // in first person, on the tour's first stop, once the view faces the photo
        Harness.Run("click WalkthroughButton");
        Transform view = Camera.main.transform, living = Harness.Go("Living Room").transform;
        Harness.WaitFor(() => view.position == living.position && Mathf.Abs(Mathf.DeltaAngle(view.eulerAngles.y, 0)) < 0.1f, 12);
        Harness.ClickOn(photo.transform.position);
        Assert.Null(ui.rawImage.texture);
        Harness.ClickOn(photo.transform.position);
        Harness.WaitFor(() => ui.rawImage.texture != null, 2);
        Assert.True(ui.photoHolder.activeSelf);
        Assert.True(ui.rawImage.gameObject.activeSelf);
        Assert.Equal(photo.gameObject, InputController.instance.selectedModel);
        Texture t = ui.rawImage.texture;
        Assert.Equal(new Vector2(4, 3), new Vector2(t.width, t.height));
        Vector2 size = ui.rawImage.transform.parent.GetComponent<RectTransform>().sizeDelta;
        Assert.Equal(1280 * 0.36f, size.x, 2);
        Assert.Equal(3 * 1280 * 0.36f / 4, size.y, 2);
    }

    [Fact]
    public void Walkthrough_FadesTeleportsPansAndWalksStops()
    {
        StartViewer();
        Harness.WaitFor(() => LoadSaveManager.planLoaded && PathNode.allNodes.Count > 5);
        PathFinder finder = Harness.Find<PathFinder>();
        Transform walker = finder.transform;
        Transform living = Harness.Go("Living Room").transform, kitchen = Harness.Go("Kitchen").transform, stairs = Harness.Go("Stairs").transform;
        UnityEngine.UI.Image fade = Harness.Go("FadeImage").GetComponent<UnityEngine.UI.Image>();
        // A second area button takes over the walk: on to the Bedroom without reaching the Kitchen.
        Harness.Run("click AreaTag Kitchen");
        Harness.Wait(1.5f);
        Harness.Run("click AreaTag Bedroom");
        float farthest = 0;
        Harness.WaitFor(() =>
        {
            farthest = Mathf.Max(farthest, walker.position.x);
            return walker.position == new Vector3(2.5f, 3.8f, -2) && !finder.pathing;
        }, 8);
        Assert.True(farthest <= 2.5f, "heads on to the Kitchen first");
        Harness.Run("click WalkthroughButton");
        Assert.True(maxCamera.mcam.isFirstPerson);
        Harness.WaitFor(() => fade.color.a > 0.99f, 2);
        Assert.NotEqual(living.position, walker.position);
        Harness.WaitFor(() => walker.position == living.position, 1);
        Assert.Equal(living.rotation.eulerAngles.y, walker.rotation.eulerAngles.y, 1);
        Harness.WaitFor(() => fade.color.a < 0.01f, 2);
        // Pans by the stop's 90 degrees one way, then the other, then back.
        Harness.WaitFor(() => Mathf.Abs(Mathf.DeltaAngle(walker.eulerAngles.y, living.eulerAngles.y + 90)) < 0.1f, 6);
        Harness.WaitFor(() => Mathf.Abs(Mathf.DeltaAngle(walker.eulerAngles.y, living.eulerAngles.y - 90)) < 0.1f, 6);
        Harness.WaitFor(() => walker.position != living.position, 8);
        Harness.Wait(1);
        Assert.True(Vector3.Distance(walker.position, kitchen.position) > 0.1f, "walks, not teleports");
        Harness.WaitFor(() => walker.position == kitchen.position, 10);

        Harness.Wait(2);
        Assert.Equal(walker.position, Camera.main.transform.position);   // seen from the walker

        // An area button walks to its node.
        Harness.Run("click AreaTag Stairs");
        Harness.WaitFor(() => walker.position == stairs.position, 10);
    }

    [Fact]
    public void Settings_ApplyAtOnceSaveRestartCancel()
    {
        // The player's own settings file, beside its working folder; none at the start.
        string file = Harness.Settings;
        Assert.False(File.Exists(file));
        StartViewer();
        SettingsManager s = Harness.Find<SettingsManager>();
        QualityControl q = Harness.Find<QualityControl>();
        Assert.Equal(GraphicQualitySetting.Auto, q.graphicSetting);
        bool full = !s.fullscreenToggle.isOn;
        Harness.Run("click SettingsButton", "click fullscreenToggle");
        Assert.True(s.settingsPanel.activeSelf);
        Assert.Equal(full, Screen.fullScreen);
        s.resolutionDropdown.value = 3;
        Assert.Equal(1920, Screen.width);
        Assert.Equal(1080, Screen.height);
        Harness.Wait(17);                   // the start-up monitor runs from 10 s
        s.qualityDropdown.value = 2;
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(GraphicQualitySetting.Low, q.graphicSetting);
        // Auto: once loaded, the monitor runs and raises the level at 60 fps.
        Harness.WaitFor(() => q.loader.Loaded);
        s.qualityDropdown.value = 3;
        float auto = Time.time;
        Assert.True(q.autoQualityRunning);
        Assert.True(q.warningObject.activeSelf);
        Harness.WaitFor(() => QualitySettings.GetQualityLevel() == 1, 6);
        // Low stopped the start-up monitor, so it does not end this one about 8 s after Auto.
        Harness.Wait(auto + 9 - Time.time);
        Assert.True(q.autoQualityRunning && q.warningObject.activeSelf);
        s.qualityDropdown.value = 1;
        Assert.False(q.autoQualityRunning);
        Assert.Equal(1, QualitySettings.GetQualityLevel());

        Harness.Run("click saveButton");
        Assert.False(s.settingsPanel.activeSelf);
        GameSettings saved = JsonUtility.FromJson<GameSettings>(File.ReadAllText(file));
        Assert.Equal(new object[] { full, 3, 1 }, new object[] { saved.isFullscreen, saved.resolutionIndex, saved.quality });

        // Cancel hides the panel; the change stays applied but is not written.
        Harness.Run("click SettingsButton", "click fullscreenToggle", "click cancelButton");
        Assert.False(s.settingsPanel.activeSelf);
        Assert.Equal(!full, Screen.fullScreen);
        Assert.Equal(full, JsonUtility.FromJson<GameSettings>(File.ReadAllText(file)).isFullscreen);

        // A restart reads the file back and applies it.
        StartViewer();
        s = Harness.Find<SettingsManager>();
        Assert.Equal(full, s.fullscreenToggle.isOn);
        Assert.Equal(3, s.resolutionDropdown.value);
        Assert.Equal(1, s.qualityDropdown.value);
        Assert.Equal(new object[] { 1920, 1080, full }, new object[] { Screen.width, Screen.height, Screen.fullScreen });
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(GraphicQualitySetting.Medium, Harness.Find<QualityControl>().graphicSetting);
        File.Delete(file);
    }
}
