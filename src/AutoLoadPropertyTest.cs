/*
 * Loads one fixed plan at start, building the .pln and .reid2 paths from domain, listingNumber and
 * floorPlanNumber; with editorPreview off, the domain becomes "../.." so both paths are relative.
 */
using UnityEngine;

public class AutoLoadPropertyTest : MonoBehaviour {
    public LoadSaveManager lsm;
    public bool editorPreview = true;
    public string listingNumber = "279", floorPlanNumber = "722";

    public string domain = "http://welvonia.ca";

    // Use this for initialization
    void Start () {
        if (!editorPreview) {
            domain = "../..";
        }
        lsm.LoadAPlanFile( (domain + "/_data/Data/Plans/LIST_" + listingNumber + "/PLSE_" + floorPlanNumber + "/PLSE_" + floorPlanNumber + ".pln"), (domain + "/_data/Data/Plans/LIST_" + listingNumber + "/PLSE_" + floorPlanNumber + "/PLSE_" + floorPlanNumber + ".reid2"), string.Empty, string.Empty, true );
    }
}
