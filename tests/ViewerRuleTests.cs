// The viewer's own rules: the version check, path finding over the node graph, automatic quality steps.
// ArgumentReceiver's parsing is checked in StandaloneTests.CommandLine_LoadsListingOrShowsVersionPanelOrWarning
// (it reads the real process command line).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ViewerRuleTests
{
    [Fact]
    public void VersionControl_Validate_OnlyTheExactVersionPasses()
    {
        StandaloneTests.StartViewer();
        VersionControl v = Harness.Find<VersionControl>();
        GameObject carousel = Harness.Find<CarouselUIManager>().gameObject;
        Assert.Equal("Version: 1.0", v.uiTextField.text);
        Assert.True(v.Validate("1.0"));
        Assert.False(v.uiVersionControl.activeSelf);
        Assert.True(carousel.activeSelf && v.uiTutorial.activeSelf);
        // Older, newer or longer versions all block: panel on, tutorial and carousel off.
        foreach (string other in new[] { "0.9", "1.1", "1.0.0", "" })
        {
            v.uiVersionControl.SetActive(false);
            v.uiTutorial.SetActive(true);
            Assert.False(v.Validate(other));
            Assert.True(v.uiVersionControl.activeSelf);
            Assert.False(v.uiTutorial.activeSelf);
        }
        Assert.False(carousel.activeSelf);
        // The carousel found by the first failure is kept, and an assigned one is hidden too.
        Assert.Same(carousel, v.uiCarousel);
        carousel.SetActive(true);
        Assert.False(v.Validate("2.0"));
        Assert.False(carousel.activeSelf);
    }

    static PathNode Node(float x, float z, int id)
    {
        PathNode n = InputController.instance.LoadPathNode(new Vector3(x, 1, z));
        n.id = id;
        n.name = "Node" + id;
        return n;
    }

    [Fact]
    public void PathNode_GeneratePath_LineOfSightShortestAndBlockedLinks()
    {
        Harness.Start("fullApp");
        // A wall on the Walls layer across the straight line from a to e.
        GameObject wall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        wall.layer = LayerMask.NameToLayer("Walls");
        wall.transform.position = new Vector3(5, 1, 0);
        wall.transform.localScale = new Vector3(0.2f, 3, 2);
        PathNode a = Node(0, 0, 1), e = Node(10, 0, 2), near = Node(5, 2, 3), far = Node(5, -5, 4), open = Node(-6, 0, 5);
        Harness.Wait(0.1f);
        Assert.DoesNotContain(e, a.connections);
        Assert.Contains(near, a.connections);

        // In sight: straight there.
        Assert.Equal(new[] { a, open }, a.GeneratePath(open));
        // Behind the wall: round its nearer end.
        Assert.Equal(new[] { a, near, e }, a.GeneratePath(e));
        Assert.Equal(new Vector3(10, 1, 0), near.transform.position + near.transform.forward * Vector3.Distance(near.transform.position, e.transform.position), new Vec3Comparer());
        // A blocked link (both ways) is not walked: round the far end.
        a.BlockConnectionById(3);
        Assert.Contains(1, near.blockedConnections);
        Assert.Equal(new[] { a, far, e }, a.GeneratePath(e));
        // The early out on sight of the end ignores blocks: back from e the last hop is by sight.
        Assert.Equal(new[] { e, near, a }, e.GeneratePath(a));
        // Moving a node behind a second wall drops its links.
        GameObject wall2 = Object.Instantiate(wall);
        wall2.transform.position = new Vector3(5, 1, -5);
        wall2.transform.localScale = new Vector3(4, 3, 0.2f);
        far.transform.position = new Vector3(5, 1, -7);
        Harness.Wait(0.1f);
        Assert.DoesNotContain(far, a.connections);
    }

    class Vec3Comparer : IEqualityComparer<Vector3>
    {
        public bool Equals(Vector3 x, Vector3 y) { return Vector3.Distance(x, y) < 0.01f; }
        public int GetHashCode(Vector3 v) { return 0; }
    }

    [Fact]
    public void QualityControl_Monitor_RaisesAt30LowersAt20HoldsBetween_ThreePasses()
    {
        // Saved Medium (level 1): nothing automatic starts.
        File.WriteAllText(Harness.Settings, "{\"isFullscreen\":false,\"resolutionIndex\":1,\"quality\":1}");
        float frame = PlayerHost.DeltaTime;
        try
        {
            PlayerHost.DeltaTime = 1f / 45;
            StandaloneTests.StartViewer();
            QualityControl q = Harness.Find<QualityControl>();
            Harness.WaitFor(() => q.loader.Loaded);
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.False(q.autoQualityRunning);
            // 45 fps: one step up each 5 s pass; three passes only.
            q.ChangeQuality(3);
            Assert.True(q.warningObject.activeSelf);
            Harness.Wait(5.1f);
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Harness.Wait(10.5f);
            Assert.Equal(4, QualitySettings.GetQualityLevel());
            Assert.False(q.autoQualityRunning);
            Assert.False(q.warningObject.activeSelf);
            Assert.Equal(3, PlayerHost.Log.Count(l => l.StartsWith("QualityMonitor pass")));
            // 25 fps: held.
            PlayerHost.DeltaTime = 1f / 25;
            Harness.Wait(3);
            q.ChangeQuality(3);
            Harness.Wait(15.5f);
            Assert.Equal(6, PlayerHost.Log.Count(l => l.StartsWith("QualityMonitor pass")));
            Assert.Equal(4, QualitySettings.GetQualityLevel());
            // 16 fps: one step down each pass.
            PlayerHost.DeltaTime = 1f / 16;
            Harness.Wait(3);
            q.ChangeQuality(3);
            Harness.Wait(5.2f);
            Assert.Equal(3, QualitySettings.GetQualityLevel());
            Harness.Wait(10.5f);
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.False(q.autoQualityRunning);
        }
        finally
        {
            PlayerHost.DeltaTime = frame;
            File.Delete(Harness.Settings);
        }
    }
}
