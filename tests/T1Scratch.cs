using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class T1Scratch
{
    const string Init = "WebBridge InitProperty {\"PlanFile\":\"../../_data/Data/Plans/LIST_301/PLSE_845/PLSE_845.pln\",\"ReidFile\":\"../../_data/Data/Plans/LIST_301/PLSE_845/PLSE_845.reid2\",\"PlanFile2\":\"../../_data/Data/Plans/LIST_279/PLSE_722/PLSE_722.pln\",\"ReidFile2\":\"../../_data/Data/Plans/LIST_279/PLSE_722/PLSE_722.reid2\",\"PlseID\":845,\"ListID\":301}";
    [Fact]
    public void Explore()
    {
        var sb = new System.Text.StringBuilder();
        Harness.Start("webViewer");
        Player.Output = s => sb.AppendLine(s);
        int fired = 0;
        EventsController.Instance.GetEvent("doneAssetLoad").OnEvent += e => fired++;
        Harness.Run(Init);
        Harness.Wait(0.9f);
        for (int i = 0; i < 60; i++) {
            PlayerHost.Frame();
            var l = LoadSaveManager.instance;
            var bar = UIManager.instance.loadBar;
            sb.AppendLine("frame " + Time.frameCount + " t=" + Time.time + " step " + l.curStep + "/" + l.maxSteps + " wait " + WebBridge.instance.waitPreload + " loading " + bar.IsLoading + " " + bar.titleText.text + " " +bar.titleText.gameObject.activeInHierarchy+ " fired " + fired + " tut " + UIManager.instance.tutorialUI.activeSelf);
        }
        var ic = InputController.instance;
        foreach (var a in ic.floors[10].floorAreas) sb.AppendLine(a.name + " " + a.isStairs + " walls " + a.walls.Count + " mat " + (a.myFloorMaterial ? a.myFloorMaterial.name : "null") + " " + string.Join(",", a.walls.Select(w => (w.materialA? w.materialA.name:"-") + "/" + (w.materialB?w.materialB.name:"-") + " op" + w.openings.Count)));
        sb.AppendLine("connectors " + UnityEngine.Object.FindObjectsOfType<Connector>().Length + " nodes " + PathNode.allNodes.Count + " " + string.Join(",", PathNode.allNodes.Select(n => n.name)));
        sb.AppendLine("openings " + string.Join(",", UnityEngine.Object.FindObjectsOfType<MoveableOpening>().Select(m => m.name)));
        System.IO.File.WriteAllText("/tmp/t1scratch/out.txt", sb.ToString());
    }
}
