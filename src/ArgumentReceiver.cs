/*
 * Reads the command line at start and pulls list, plan and version values out of it. When list and
 * plan parse and VersionControl accepts the version, it loads the matching plan files through
 * LoadSaveManager. When list or plan is missing, it shows the warning object and hides the
 * carousel and tutorial instead. The remaining public methods end the process, one of them after
 * opening the web site.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public class ArgumentReceiver : MonoBehaviour {
    // Client side script to capture query string

    public LoadSaveManager lsm;

    public GameObject warningObj;

    string listNumber = string.Empty, floorPlanNumber = string.Empty;

    void Start() {
        string[] args = Environment.GetCommandLineArgs();
        UnityEngine.Debug.Log( "Arguments received: " + string.Join( ", ", args ) );

        // Arguments are joined with no separator, so keys are found anywhere in the combined text,
        // and each value ends at the next '&'.
        string fullString = string.Empty;
        for (int i = 0; i < args.Length;i++) {
            fullString+=args[i];
        }
        if (GetListNumber( fullString ) && GetPlanNumber( fullString )) {
            
            // A rejected version returns without loading and without showing the warning.
            if (FindObjectOfType<VersionControl>().Validate( GetVersion( fullString ) )) {
                Load();
            } else {
                return;
            }

        } else {
            warningObj.SetActive( true );
            FindObjectOfType<CarouselUIManager>().gameObject.SetActive( false );
            FindObjectOfType<TutorialController>().gameObject.SetActive( false );
        }
    }

    string GetVersion(string input) {
        try {
            // Takes the text between "version=" and the next '&'; when Substring throws, an empty
            // string goes to Validate.
            int index = input.IndexOf( "version=" ) + 8;
            int index2 = input.IndexOf( '&', index );
            string vers = input.Substring( index, index2 - index );
            return vers;
        } catch (ArgumentOutOfRangeException) {
            UnityEngine.Debug.LogError( "Unable to parse the version number." );
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns false when Substring throws, as it does for an absent key (no end is looked for) or
    /// a value with no closing '&amp;'. Example: "list=279&amp;plan=722&amp;" gives "279".
    /// </summary>
    bool GetListNumber(string input) {
        try {
            int index = input.IndexOf( "list=" ) + 5;
            int index2 = index < 5 ? -1 : input.IndexOf( '&', index );
            listNumber = input.Substring( index, index2 - index );
            UnityEngine.Debug.Log( "List number: " + listNumber );
            return true;
        } catch (ArgumentOutOfRangeException) {
            UnityEngine.Debug.LogError( "Unable to parse the listing number." );
            return false;
        }
    }
    /// <summary>
    /// Parses "plan=" the same way GetListNumber parses "list=", storing the value in
    /// floorPlanNumber.
    /// </summary>
    bool GetPlanNumber(string input) {
        try {
            int index = input.IndexOf( "plan=" ) + 5;
            int index2 = index < 5 ? -1 : input.IndexOf( '&', index );
            floorPlanNumber = input.Substring( index, index2 - index );
            UnityEngine.Debug.Log( "Plan number: " + floorPlanNumber );
            return true;
        } catch (ArgumentOutOfRangeException) {
            UnityEngine.Debug.LogError( "Unable to parse the floor plan number." );
            return false;
        }
    }

    void Load() {
        // Both files sit in LIST_<list>/PLSE_<plan>/ and are named PLSE_<plan>, one .pln and one
        // .reid2; for list 279 and plan 722 that is LIST_279/PLSE_722/PLSE_722.pln.
        lsm.LoadAPlanFile( ("http://welvonia.com/_data/Data/Plans/LIST_" + listNumber + "/PLSE_" + floorPlanNumber + "/PLSE_" + floorPlanNumber + ".pln"), ("http://welvonia.com/_data/Data/Plans/LIST_" + listNumber + "/PLSE_" + floorPlanNumber + "/PLSE_" + floorPlanNumber + ".reid2"), string.Empty, string.Empty, true );
    }

    public void GoToWebSite() {
        Application.OpenURL("http://welvonia.com");
        QuitApplication();
    }

    public void ExitButtonClick() {
        QuitApplication();
    }

    void QuitApplication() {
        // Kills the current process directly, so the application ends at once without Unity's
        // normal quit sequence.
        Process.GetCurrentProcess().Kill();
    }
}
