// Display and effects jobs: view options, doors and animated furniture, the FPS readout, small UI effects, events.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DisplayTests
{
    const string Plan845 = "WebBridge InitProperty {\"PlanFile\":\"../../_data/Data/Plans/LIST_301/PLSE_845/PLSE_845.pln\",\"ReidFile\":\"../../_data/Data/Plans/LIST_301/PLSE_845/PLSE_845.reid2\",\"PlseID\":845,\"ListID\":301}";

    [Fact]
    public void J26_ShiftF_TogglesFpsLabel()
    {
        Harness.Start("webViewer");
        Harness.Wait(0.5f);
        Assert.Null(GUI.lastLabel);
        Harness.Run("keydown LeftShift", "keydown F", "keyup F");
        Assert.Matches(@"^\d+\.\d ms \(\d+ fps\)$", GUI.lastLabel);
        Assert.Equal("16.7 ms (60 fps)", GUI.lastLabel);
        Harness.Run("keydown F", "keyup F", "keyup LeftShift");
        GUI.lastLabel = null;
        Harness.Wait(0.2f);
        Assert.Null(GUI.lastLabel);
        Harness.Run("keydown F", "keyup F");
        Assert.Null(GUI.lastLabel);
    }

    [Fact]
    public void J25_DoorsAndAnimatedFurniture_SwingAndPlay()
    {
        Harness.Start("webViewer");
        Harness.Run(Plan845);
        // The sofa as its bundle would bring it: an Animation with "Take 001", there before its Start.
        Harness.WaitFor(() => Harness.Find<Furniture>() != null, 20);
        Furniture sofa = Harness.Find<Furniture>();
        Animation sofaAnim = Clip(sofa.gameObject);
        Harness.WaitFor(() => LoadSaveManager.planLoaded, 20);
        Harness.Wait(1);
        AnimationState take = sofaAnim["Take 001"];
        Assert.False(sofaAnim.isPlaying);
        sofa.PlayAnimation();
        Assert.True(take.enabled);
        Assert.Equal(1f, take.speed);
        Assert.Equal(0f, take.time);
        Harness.Wait(0.5f);
        Assert.InRange(take.time, 0.4f, 0.6f);
        sofa.PlayAnimation();
        Assert.Equal(-1f, take.speed);
        Assert.Equal(1f, take.time);
        Harness.Wait(0.5f);
        Assert.InRange(take.time, 0.4f, 0.6f);

        // A door leaf swings open on a click and closed on the next.
        DoorController leaf = Harness.Find<DoorController>();
        Animation doorAnim = Clip(leaf.gameObject);
        DoorOpenClose door = leaf.gameObject.AddComponent<DoorOpenClose>();
        Harness.Wait(0.1f);
        Vector3 at = Camera.main.WorldToScreenPoint(leaf.transform.position);
        Harness.ClickAt(at);
        Harness.Wait(3);
        Assert.InRange(leaf.transform.localEulerAngles.y, 85f, 90.01f);
        Assert.True(door.open);
        Assert.Equal(1f, doorAnim["Take 001"].speed);
        Harness.ClickAt(at);
        Harness.Wait(3);
        Assert.InRange(Mathf.DeltaAngle(0, leaf.transform.localEulerAngles.y), -0.01f, 5f);
        Assert.False(door.open);
        Assert.Equal(-1f, doorAnim["Take 001"].speed);
    }

    static Animation Clip(GameObject go)
    {
        Animation anim = go.AddComponent<Animation>();
        anim.AddClip(new AnimationClip { name = "Take 001", length = 1f }, "Take 001");
        return anim;
    }

    [Fact]
    public void Explore()
    {
        Harness.Start("webViewer");
        Harness.Run(Plan845);
        Harness.WaitFor(() => LoadSaveManager.planLoaded, 20);
        Harness.Wait(3);
        System.IO.File.WriteAllText("/tmp/t4/dump.txt", Commands.Dump() + "\n" + string.Join("\n", PlayerHost.Log));
    }
}
