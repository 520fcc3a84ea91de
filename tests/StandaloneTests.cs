// Standalone viewer jobs: the command line, the auto-load scene, the carousel, photos, the walkthrough and settings.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StandaloneTests
{
    /// <summary>
    /// The desktop player as its own process (ArgumentReceiver reads the real command line), two
    /// folders inside the data folder so its ../../_data bundles are found; returns what it printed.
    /// </summary>
    static string RunPlayer(string arguments, string commands)
    {
        Harness.Start("standaloneViewer");
        string dir = Path.Combine(Harness.Data, "viewer", "standalone");
        Directory.CreateDirectory(dir);
        ProcessStartInfo psi = new ProcessStartInfo("dotnet");
        psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        psi.ArgumentList.Add("standaloneViewer");
        if (arguments != null)
            psi.ArgumentList.Add(arguments);
        psi.Environment["http_proxy"] = Environment.GetEnvironmentVariable("http_proxy");
        psi.Environment["PLAYER_DIR"] = dir;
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
    public void J09_CommandLine_LoadsListingOrShowsVersionPanelOrWarning()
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
}
