// Display and effects jobs: view options, doors and animated furniture, the FPS readout, small UI effects, events.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DisplayTests
{
    const string Plan845 = "WebBridge InitProperty {\"PlanFile\":\"../../_data/Data/Plans/LIST_301/PLSE_845/PLSE_845.pln\",\"ReidFile\":\"../../_data/Data/Plans/LIST_301/PLSE_845/PLSE_845.reid2\",\"PlseID\":845,\"ListID\":301}";

    [Fact]
    public void ViewOptions_ChangeTheView()
    {
        Harness.Start("fullApp");
        UIManager ui = UIManager.instance;
        Harness.Run("WebBridge InitProperty {\"PlanFile\":\"" + Harness.Listing(301, 845, "pln") + "\",\"ReidFile\":\"" + Harness.Listing(301, 845, "reid2") + "\"}");
        Harness.WaitFor(() => LoadSaveManager.planLoaded && !ui.tutorialUI.activeSelf, 20);
        Harness.Wait(0.5f);
        System.Func<bool, int> surfaces = ceiling => Object.FindObjectsOfType<FloorClass>().Count(f => f.isCeiling == ceiling);
        int ceilings = surfaces(true), floors = surfaces(false);
        Assert.InRange(ceilings, 2, floors - 1);
        Harness.Run("UIManager ToggleCeilings false");
        Assert.Equal(0, surfaces(true));
        Assert.Equal(floors, surfaces(false));
        Harness.Run("UIManager ToggleFloor false");
        Assert.Equal(0, surfaces(false));
        Harness.Run("UIManager ToggleCeilings true", "UIManager ToggleFloor true");
        Assert.Equal(ceilings, surfaces(true));
        Assert.Equal(floors, surfaces(false));

        // Black and white: plain white surfaces on a white background; off brings the skybox back.
        Harness.Run("UIManager ToggleBWMode true");
        Assert.All(Object.FindObjectsOfType<FloorClass>().SelectMany(f => f.GetComponentsInChildren<Renderer>()),
            r => Assert.Equal("Unlit/Color", r.sharedMaterial.shader.name));
        Assert.Equal(CameraClearFlags.SolidColor, Camera.main.clearFlags);
        Assert.Equal(Color.white, Camera.main.backgroundColor);
        Harness.Run("UIManager ToggleBWMode false");
        Assert.DoesNotContain(Object.FindObjectsOfType<FloorClass>().SelectMany(f => f.GetComponentsInChildren<Renderer>()),
            r => r.sharedMaterial.shader.name == "Unlit/Color");
        Assert.Equal(CameraClearFlags.Skybox, Camera.main.clearFlags);
        Assert.Equal(Color.white, Camera.main.backgroundColor);

        Light sun = Harness.Go("Directional Light").GetComponent<Light>();
        Harness.Run("UIManager ToggleSunShadows false");
        Assert.Equal(LightShadows.None, sun.shadows);
        Harness.Run("UIManager ToggleSunShadows true", "UIManager SetSunBrightness 0.4", "UIManager SetAmbientBrightness 0.7");
        Assert.Equal(LightShadows.Soft, sun.shadows);
        Assert.Equal(0.4f, sun.intensity);
        Assert.Equal(0.7f, RenderSettings.ambientIntensity);
        Assert.Equal(0.7f, RenderSettings.reflectionIntensity);

        Harness.Run("UIManager ToggleOptions");
        Assert.True(ui.optionsMenu.activeSelf);
        Harness.Run("UIManager ToggleOptions", "UIManager InfoButtonClicked");
        Assert.False(ui.optionsMenu.activeSelf);
        Assert.True(ui.tutorialUI.activeSelf);
        ui.ShowPopupMessage("Error 404", "Not found");
        Assert.True(ui.messageBox.activeSelf);
        Assert.Equal("Error 404", ui.messageHeader.text);
        Assert.Equal("Not found", ui.messageBody.text);

        // Corners of the shown floor hide with the connectors toggle and come back with it.
        Connector[] corners = Object.FindObjectsOfType<Connector>().Where(c => c.myFloor == 10).ToArray();
        Assert.NotEmpty(corners);
        Assert.All(corners, c => Assert.True(c.GetComponent<Renderer>().enabled));
        Harness.Run("UIManager ToggleConnectors false", "UIManager ToggleGridRenderer false", "wait 0.1");
        Assert.All(corners, c => Assert.False(c.GetComponent<Renderer>().enabled || c.GetComponent<Collider>().enabled));
        Assert.False(ui.showGrid);
        Harness.Run("UIManager ToggleConnectors true", "wait 0.1");
        Assert.All(corners, c => Assert.True(c.GetComponent<Renderer>().enabled));

        // Quit in the editor build only stops the manager's coroutines.
        int ticks = 0;
        ui.StartCoroutine(Count(() => ticks++));
        Harness.Wait(0.1f);
        Assert.NotEqual(0, ticks);
        Harness.Run("UIManager QuitButtonPressed");
        int stopped = ticks;
        Harness.Wait(0.1f);
        Assert.Equal(stopped, ticks);
    }

    static System.Collections.IEnumerator Count(System.Action tick)
    {
        while (true)
        {
            tick();
            yield return null;
        }
    }

    [Fact]
    public void DoorsAndAnimatedFurniture_SwingAndPlay()
    {
        Harness.Start("webViewer");
        Harness.Run(Plan845);
        Harness.WaitFor(() => LoadSaveManager.planLoaded, 20);
        Harness.Wait(1);

        // The sample cabinet door placed by the page: its bundle brings the clip "Take 001" (1 s)
        // and DoorOpenClose. The dropping click lands on the model, so it opens the door; a click
        // closes it, the next opens it.
        Harness.Run("WebBridge PlaceProduct {\"URL\":\"https://app.viewer.example/Data/Products/PROD_104/PRVA_S_1006.unity3d\",\"ProdID\":\"104\",\"ProdType\":0}");
        Harness.WaitFor(() => InputController.instance.usageMode == UsageMode.placingModel);
        GameObject cabinet = InputController.instance.selectedModel;
        Harness.ClickOn(new Vector3(1, 0, -1));
        DoorOpenClose door = cabinet.GetComponent<DoorOpenClose>();
        AnimationState take = cabinet.GetComponent<Animation>()["Take 001"];
        Harness.Wait(1.1f);
        Assert.True(door.open);
        Vector3 at = Commands.ScreenPoint(cabinet);
        for (int i = 0; i < 2; i++)
        {
            Harness.ClickAt(at);
            Harness.Wait(0.5f);
            Assert.Equal(i == 1, door.open);
            Assert.Equal(i == 1 ? 1f : -1f, take.speed);
            Assert.InRange(take.time, 0.4f, 0.6f);
            Harness.Wait(0.6f);
            Assert.False(take.enabled);
        }

        // PlayAnimation plays it forward from the start, then back from the end.
        Harness.Run(cabinet.name + " PlayAnimation", "wait 0.3");
        Assert.Equal(1f, take.speed);
        Assert.InRange(take.time, 0.3f, 0.34f);
        Harness.Run("wait 1", cabinet.name + " PlayAnimation", "wait 0.3");
        Assert.Equal(-1f, take.speed);
        Assert.InRange(take.time, 0.66f, 0.7f);

        // In first person (the walkthrough button) door frames take no clicks, so a click swings a
        // leaf open and the next closes it: the tour ends in the kitchen, a drag turns to the door.
        PathFinder walker = Harness.Find<PathFinder>();
        Harness.Run("click WalkthroughButton");
        Harness.WaitFor(() => walker.transform.position == Harness.Go("Kitchen").transform.position && !walker.pathing, 30);
        Harness.Run("mouse 5 5", "press", "axis Mouse X 45", "axis Mouse X 0", "release");
        DoorController leaf = Harness.Go("Double Door").GetComponentInChildren<DoorController>();
        Harness.Wait(0.1f);
        at = Camera.main.WorldToScreenPoint(leaf.transform.position);
        Harness.ClickAt(at);
        Harness.Wait(3);
        Assert.InRange(leaf.transform.localEulerAngles.y, 85f, 90.01f);
        Harness.ClickAt(at);
        Harness.Wait(3);
        Assert.InRange(Mathf.DeltaAngle(0, leaf.transform.localEulerAngles.y), -0.01f, 5f);
    }

    [Fact]
    public void ShiftF_TogglesFpsLabel()
    {
        Harness.Start("webViewer");
        Harness.Wait(3f);
        Assert.Null(GUI.lastLabel);
        Harness.Run("keydown LeftShift", "keydown F", "keyup F");
        // The average of 1/60 s frames.
        Assert.Equal("16.7 ms (60 fps)", GUI.lastLabel);
        Harness.Run("keydown F", "keyup F", "keyup LeftShift");
        GUI.lastLabel = null;
        Harness.Wait(0.2f);
        Assert.Null(GUI.lastLabel);
        Harness.Run("keydown F", "keyup F");
        Assert.Null(GUI.lastLabel);
    }

    [Fact]
    public void SmallUiEffects()
    {
        Harness.Start("fullApp");
        UIManager ui = UIManager.instance;
        // Tooltip: shown 0.5 s after the call, 40 px below the pointer, pushed back on screen.
        TooltipView tip = TooltipView.Instance;
        Assert.False(tip.IsActive);
        Harness.Run("overui true", "mouse 1275 20");
        tip.ShowTooltip("Rotate", Vector3.zero);
        Harness.Wait(0.4f);
        Assert.False(tip.IsActive);
        Harness.Wait(0.2f);
        Assert.True(tip.IsActive);
        Assert.Equal("Rotate", tip.tooltipText.text);
        Assert.Equal(new Vector3(1180, 0, 0), tip.transform.position);
        tip.HideTooltip();
        tip.ShowTooltip("Move", Vector3.zero);
        Harness.Run("press", "wait 0.6", "release");
        Assert.False(tip.IsActive);

        // Icon hover: the label shows and the icon fades to 15% over 0.35 s; leaving reverses both.
        ToolTipTrigger trigger = ui.feetButton.GetComponent<ToolTipTrigger>();
        Assert.False(trigger.iconText.enabled);
        Harness.Run("point feetButton", "enter feetButton", "wait 0.4");
        Assert.True(trigger.iconText.enabled);
        Assert.Equal("feetButton", trigger.iconText.text);
        Assert.Equal(0.15f, trigger.iconImage.canvasRenderer.GetAlpha(), 3);
        Harness.Run("exit feetButton", "wait 0.4");
        Assert.False(trigger.iconText.enabled);
        Assert.Equal(1f, trigger.iconImage.canvasRenderer.GetAlpha(), 3);

        // Blinking text fades its own material copy down to 0 and back up at 1 per second.
        Material shared = ui.TopText.material;
        ui.TopText.gameObject.AddComponent<BlinkingText>().target2dText = ui.TopText;
        Harness.Wait(0.5f);
        Assert.NotSame(shared, ui.TopText.material);
        Assert.Equal(1f, shared.color.a);
        Assert.InRange(ui.TopText.material.color.a, 0.4f, 0.6f);
        Harness.Wait(1f);
        float a = ui.TopText.material.color.a;
        Assert.InRange(a, 0.4f, 0.6f);
        Harness.Wait(0.1f);
        Assert.True(ui.TopText.material.color.a > a);

        // Auto-scrolling row: 10 px/s over its 100 px content, turning at the end, stopped by a drag.
        GameObject list = Harness.Go("ItemDatabase");
        ScrollRect row = list.AddComponent<ScrollRect>();
        row.content = Harness.Go("GridLayout").GetComponent<RectTransform>();
        AutoScrollRect auto = list.AddComponent<AutoScrollRect>();
        auto.horizontal = true;
        row.horizontalNormalizedPosition = 0;
        Harness.Wait(1f);
        Assert.InRange(row.horizontalNormalizedPosition, 0.09f, 0.11f);
        row.horizontalNormalizedPosition = 0.95f;
        Harness.Wait(0.75f);
        Assert.InRange(row.horizontalNormalizedPosition, 0.965f, 0.985f);
        Harness.Run("drag ItemDatabase");
        float stopped = row.horizontalNormalizedPosition;
        Harness.Wait(0.5f);
        Assert.Equal(stopped, row.horizontalNormalizedPosition);

        // Button press shrinks the button to 0.8 over 0.7 s; release brings it back.
        ButtonPressEffects press = ui.meterButton.gameObject.AddComponent<ButtonPressEffects>();
        Harness.Run("down meterButton", "wait 0.33");
        Assert.InRange(press.transform.localScale.x, 0.88f, 0.92f);
        Harness.Wait(0.4f);
        Assert.Equal(new Vector3(0.8f, 0.8f, 0.8f), press.transform.localScale);
        Harness.Run("up meterButton", "wait 0.75");
        Assert.Equal(Vector3.one, press.transform.localScale);

        // Screen fader: black in at 2 per second, then clear again.
        Fader fader = Harness.Find<Fader>();
        Image black = Harness.Go("FadeImage").GetComponent<Image>();
        Assert.Equal(0f, black.color.a);
        fader.StartCoroutine(fader.FadeIn());
        Harness.Wait(0.25f);
        Assert.InRange(black.color.a, 0.4f, 0.6f);
        Harness.Wait(0.35f);
        Assert.Equal(1f, black.color.a);
        fader.StartCoroutine(fader.FadeOut());
        Harness.Wait(0.6f);
        Assert.Equal(0f, black.color.a);

        // Billboards face the main camera: a loaded plan's photo marker.
        Harness.Run("WebBridge InitProperty {\"PlanFile\":\"" + Harness.Listing(301, 845, "pln") + "\",\"ReidFile\":\"" + Harness.Listing(301, 845, "reid2") + "\"}");
        Harness.WaitFor(() => Harness.Go("Marker") != null, 20);
        Transform board = Harness.Go("Marker").transform;
        Harness.Wait(0.1f);
        Assert.InRange(Vector3.Angle(board.forward, Camera.main.transform.position - board.position), 0f, 0.5f);

        // ZFighter shifts material i by i, and the next call shifts it back.
        ZFighter z = Harness.Find<ZFighter>();
        Material[] mats = Object.FindObjectsOfType<Material>();
        int[] queues = mats.Select(m => m.renderQueue).ToArray();
        z.FixRenderQueue();
        Assert.Equal(queues.Select((q, i) => q + i), mats.Select(m => m.renderQueue));
        Assert.True(z.isFixed);
        z.FixRenderQueue();
        Assert.Equal(queues, mats.Select(m => m.renderQueue));

        // Two presses within 0.2 s are one double click, reported for one frame; a single one is none.
        Harness.Run("press", "release", "press", "release");
        Harness.WaitFor(() => Util.doubleClick, 0.5f);
        Harness.Run("wait 0.02");
        Assert.False(Util.doubleClick);
        Harness.Run("press", "release");
        Assert.False(PlayerHost.RunUntil(() => Util.doubleClick, 0.5f));
        // The window is 0.2 s of real time at any frame rate: at 240 fps, presses 0.1 s apart count.
        float frame = PlayerHost.DeltaTime;
        PlayerHost.DeltaTime = 1f / 240;
        Harness.Run("press", "release", "wait 0.1", "press", "release");
        bool twice = PlayerHost.RunUntil(() => Util.doubleClick, 0.5f);
        PlayerHost.DeltaTime = frame;
        Assert.True(twice);
    }

    [Fact]
    public void Events_RegisterTriggerDisableDelay_ColorBlendSteps()
    {
        Harness.Start("webViewer");
        EventsController events = EventsController.Instance;
        Assert.Same(Harness.Find<SystemManager>().evtcontrols, events);
        // ColorController's "doneAssetLoad" fires once when a plan's assets are loaded.
        int loaded = 0;
        events.GetEvent("doneAssetLoad").OnEvent += e => loaded++;
        Harness.Run(Plan845);
        Harness.WaitFor(() => loaded == 1, 20);
        Harness.Wait(0.5f);
        Assert.Equal(1, loaded);

        int fired = 0;
        SystemEventT evt = new SystemEventT("photoShown");
        evt.OnEvent += e => fired++;
        events.TriggerEvent("photoShown");
        Assert.Equal(1, fired);
        new SystemEventT("photoShown");
        Assert.Same(evt, events.GetEvent("photoShown"));
        Assert.Contains(PlayerHost.Log, l => l.EndsWith("Event: photoShown -- already exists"));
        events.SetEventState("photoShown", false);
        events.TriggerEvent("photoShown");
        Assert.Equal(1, fired);
        events.SetEventState("photoShown", true);
        events.TriggerEvent("unknown");
        evt.WaitTrigger(0.5f);
        Harness.Wait(0.45f);
        Assert.Equal(1, fired);
        Harness.Wait(0.1f);
        Assert.Equal(2, fired);
        Harness.Wait(0.1f);
        Assert.Null(Harness.Go("SystemManager").GetComponent<EventsInterfaceT>());

        // The colour grading blends in 0.05 s steps: 0.2 s from 1 to 0 sets 1, 0.75, 0.5, 0.25 and,
        // in the same frame as the last step, 0.
        ColorController colors = Harness.Find<ColorController>();
        colors.postColors.BlendAmount = 0.5f;
        colors.LerpBlend(1, 0, 0.2f);
        var seen = new System.Collections.Generic.List<float> { colors.postColors.BlendAmount };
        for (int i = 0; i < 30; i++)
        {
            PlayerHost.Frame();
            if (colors.postColors.BlendAmount != seen[seen.Count - 1])
                seen.Add(colors.postColors.BlendAmount);
        }
        Assert.Equal(new[] { 0.5f, 1f, 0.75f, 0.5f, 0f }, seen);
    }
}
