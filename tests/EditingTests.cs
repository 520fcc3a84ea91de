// Editing jobs (fullApp): selecting and moving items, corners, drawing rooms and stairs, openings, the item panel, navigation and the camera.
using System.Linq;
using UnityEngine;
using Xunit;

public class EditingTests
{
    [Fact]
    public void Explore()
    {
        Harness.Start("fullApp");
        System.IO.Directory.SetCurrentDirectory(System.IO.Path.Combine(Harness.Data, "_data", "Data"));
        Harness.Run("WebBridge InitProperty {\"PlanFile\":\"" + Harness.Listing(301, 845, "pln") + "\",\"ReidFile\":\"" + Harness.Listing(301, 845, "reid2") + "\",\"PlanFile2\":\"\",\"ReidFile2\":\"\",\"PlseID\":845,\"ListID\":301}");
        Harness.Wait(8);
        System.IO.File.WriteAllText("/tmp/t3/dump.txt", Commands.Dump("Floor10") + "\n" + Commands.Dump("Main Camera") + string.Join("\n", Object.FindObjectsOfType<Connector>().Select(c => c.name + " " + c.transform.position + " " + c.myFloor)) + "\n----\n" + string.Join("\n", PlayerHost.Log));
    }
}
