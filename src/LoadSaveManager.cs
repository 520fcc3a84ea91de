/*
 * Loads floor plans into the scene and turns the current scene back into JSON. LoadAPlanFile
 * records the plan paths and starts LoadReid2File, which downloads a saved plan and hands it to
 * LoadPlanFromJSON, or falls back to LoadPLNFile when the request errors. LoadPLNFile converts the
 * PLN layout into the same plan JSON shape and loads it from floor index 10. LoadPlanFromJSON
 * always wipes the scene first, then rebuilds floors, products and photos through InputController,
 * WebBridge and MakePhoto. The static path fields are shared state read by BuildJSONFromPlan,
 * SwitchToAlternate and the PLN fallback, and a small IMGUI file browser with list-selection
 * helpers sits alongside.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;


/// <summary>
/// Start stores this component in the static instance, so other scripts reach it through
/// LoadSaveManager.instance once Start has run.
/// </summary>
public class LoadSaveManager : MonoBehaviour
{

    public string lastJSON;
    public List<string> undoBuffer;
    public List<string> undoBufferNames;
    public int maxUndoLevels = 20;
    /// <summary>
    /// Assigned in Start, not Awake, so it is still null for any caller that runs before this
    /// component's Start.
    /// </summary>
    public static LoadSaveManager instance;
    public bool dirty;
    public int PlseID;
    public int ListID;
    public int TerrID = 1;
    public int ReusID1;
    public int ReusID2;
    public GameObject reimagineButton;

    /// <summary>
    /// Set true at the end of LoadPlanFromJSON and written as "1" or "0" into the planLoaded key of
    /// BuildJSONFromPlan's output.
    /// </summary>
    public static bool planLoaded = false;


    /// <summary>
    /// Once LoadAPlanFile runs, this holds the part of the REID2 path from "/Data/" onward, and
    /// BuildJSONFromPlan writes it as filePath.
    /// </summary>
    public static string loadedPlanName = "/_data/Data/Plans/LIST_0/PLSE_0/PLSE_0.reid2"; // quick and dirty plan path string passed to standalone viewer
    /// <summary>
    /// PLN path remembered by LoadAPlanFile; LoadReid2File falls back to it when the REID2 request
    /// errors.
    /// </summary>
    public static string loadedPLNFile = string.Empty;
    public static string loadedREID2File = "/_data/Data/Plans/LIST_0/PLSE_0/PLSE_0.reid2";

    /// <summary>
    /// Alternate pair swapped in by SwitchToAlternate; a non-empty value in either one makes
    /// LoadAPlanFile show the reimagine button.
    /// </summary>
    public static string alternatePLN = string.Empty;
    public static string alternateREID = string.Empty;

	private bool shouldReload = true;
	private bool firstTime = true;
    private bool reidfailed;

    /// <summary>
    /// Both are reset to 1 each time LoadPlanFromJSON runs.
    /// </summary>
    public int curStep = 1;
    public int maxSteps = 1;

    private void Start()
    {
        instance = this;
        undoBuffer = new List<string> ();
        undoBufferNames = new List<string>();

		// The button is optional; it starts hidden and only LoadAPlanFile turns it on.
		if (reimagineButton != null)
			reimagineButton.SetActive (false);
    }

    /// <summary>
    /// Stores all four paths in the static fields before starting the download, because the
    /// fallback in LoadReid2File reads loadedPLNFile rather than a parameter. The load runs in a
    /// coroutine, so the plan is not in the scene when this method returns.
    /// </summary>
    public void LoadAPlanFile(string plnfilename, string reid2filename, string _alternatePLN, string _alternateREID, bool reload)
    {
		if (reimagineButton != null) {
			// A null alternate also compares unequal to string.Empty, so it shows the button too.
			if (_alternatePLN != string.Empty || _alternateREID != string.Empty)
				reimagineButton.SetActive (true);
			else
				reimagineButton.SetActive (false);
		}
        loadedPLNFile = plnfilename;
        loadedREID2File = reid2filename;
        alternatePLN = _alternatePLN;
        alternateREID = _alternateREID;
        shouldReload = reload;

        //need to extract part as data
        loadedPlanName = reid2filename.Substring(Mathf.Max(0, reid2filename.IndexOf("/Data/")));
        StartCoroutine(LoadReid2File(reid2filename));
    }

    /// <summary>
    /// Swaps the current and alternate plans by passing the current paths in as the new alternates,
    /// so a second call switches back. The scene is wiped before the new download starts and stays
    /// empty until the coroutine loads the other plan.
    /// </summary>
    public void SwitchToAlternate()
    {
        WipeCurrentPlan();
        LoadAPlanFile(alternatePLN, alternateREID, loadedPLNFile, loadedREID2File, false);
    }

    public void ShowStandaloneViewerStuff()
    {
		// The options button is hidden on the first call only; the camera and load cover steps
		// below run on every call.
		if (firstTime) {
			UIManager.instance.optionsButton.gameObject.SetActive (false);
			firstTime = false;
		}
        Camera.main.clearFlags = CameraClearFlags.SolidColor;
        UIManager.instance.loadCover.SetActive(false);
    }

    /// <summary>
    /// Returns a string of the form {"filePath", "plan": {"floors", "products"}, "planLoaded"}.
    /// Floors come from each FloorDef's ToJSON in list order, and products from every Furniture
    /// found in the scene.
    /// </summary>
    public static string BuildJSONFromPlan()
    {
        //need to get all floors
        JSONClass ret = new JSONClass();
        JSONNode outJSON = new JSONClass();

        outJSON["floors"] = new JSONArray();

        //turn all floors on just for this, then turn them back as they were
        List<bool> wasActive = new List<bool>();
        // This also matters for the FindObjectsOfType call further down, which returns only active
        // objects; wasActive is filled in the same order as floors so the restore loop can match
        // by index.
        foreach (FloorDef f in InputController.instance.floors)
        {
            wasActive.Add(f.floorHolderGO.activeSelf);
            f.floorHolderGO.SetActive(true);
        }

        for (int i = 0; i < InputController.instance.floors.Count; i++)
            outJSON["floors"].Add(InputController.instance.floors[i].ToJSON());

        outJSON["products"] = new JSONArray();

        Furniture[] fItems = GameObject.FindObjectsOfType<Furniture>();
        foreach (Furniture item in fItems)
            outJSON["products"].Add(item.ToJSON());

        // Restores each floor's earlier active state by index, which relies on the floors list not
        // changing between the two loops.
        for (int i = 0; i < InputController.instance.floors.Count; i++)
            InputController.instance.floors[i].floorHolderGO.SetActive(wasActive[i]);

        ret["filePath"] = new JSONData(loadedPlanName);
        ret["plan"] = outJSON;
        ret["planLoaded"] = planLoaded ? "1" : "0";

        return ret.ToString();
    }

    /// <summary>
    /// Clears the scene before a new plan is loaded. Furniture and area objects go through Unity's
    /// Destroy, which takes effect at the end of the frame, so they still exist for the rest of the
    /// current frame.
    /// </summary>
    public void WipeCurrentPlan()
    {
        //destroy connectors
        Connector[] allConnectors = GameObject.FindObjectsOfType<Connector>();
        for (int j = 0; j < allConnectors.Length; j++)
        {
            // Connectors are not destroyed here: each is moved to 9999 on every axis and flagged
            // with markForDeath.
            allConnectors[j].transform.position = Vector3.one * 9999;
            allConnectors[j].markForDeath = true;
        }

        Furniture[] allFurniture = GameObject.FindObjectsOfType<Furniture>();
        for (int i = 0; i < allFurniture.Length; i++)
            Destroy(allFurniture[i].gameObject);

        //also need to destroy areaDefs which are in a list
        if (InputController.instance != null)
        {
            // Only the area GameObjects are destroyed; the floorAreas lists keep their AreaDef
            // entries.
            for (int z = 0; z < InputController.instance.floors.Count; z++)
                foreach (AreaDef A in InputController.instance.floors[z].floorAreas)
                {
                    Destroy(A.areaLabel);
                    Destroy(A.areaHolderGO);
                }
        }
    }

    /// <summary>
    /// Wipes the scene and rebuilds it from planStr, which has the shape BuildJSONFromPlan writes.
    /// JSON floor f goes into InputController floor f + startFloor, so the floors list needs at
    /// least startFloor plus the JSON floor count entries; the REID2 path passes 0 and the PLN path
    /// passes 10.
    /// </summary>
    public void LoadPlanFromJSON(string planStr, int startFloor)
    {
        WipeCurrentPlan();

        curStep = 1;
        maxSteps = 1;

        JSONNode loadedJSON = JSON.Parse(planStr);

        // Viewer modes start from an inverted range, 99 above -99, while the other modes get the
        // fixed range 0 to 19.
        if (InputController.instance.applicationMode == ApplicationMode.standaloneViewer || InputController.instance.applicationMode == ApplicationMode.webViewer)
        {
            InputController.instance.minFloor = 99;
            InputController.instance.maxFloor = -99;
        }
        else
        {
            InputController.instance.minFloor = 0;
            InputController.instance.maxFloor = 19;
        }

        for (int f = 0; f < loadedJSON["plan"]["floors"].Count; f++)
        {
            //clear floors
            foreach (Transform child in InputController.instance.floors[f + startFloor].floorHolderGO.transform)
                Destroy(child.gameObject);

            // Each target floor's holder children are destroyed first, and then FromJSON fills the
            // floor from the matching JSON floor.
            InputController.instance.floors[f + startFloor].FromJSON(loadedJSON["plan"]["floors"][f]);
        }

        for (int p = 0; p < loadedJSON["plan"]["products"].Count; p++)
            WebBridge.instance.LoadMyProduct(loadedJSON["plan"]["products"][p]);

        // Each photo node is turned back into JSON text with ToString, because MakePhoto takes a
        // string.
        for (int x = 0; x < loadedJSON["plan"]["photos"].Count; x++)
            MakePhoto(loadedJSON["plan"]["photos"][x].ToString());

        // These run once, after all floors, products and photos are in place, so connector heights
        // and areas are computed over the complete plan.
        InputController.instance.UpdateConnectorHeights();
        InputController.instance.DrawAreas();
        InputController.instance.ResetFloorVisibilities();

        InputController.instance.usageMode = UsageMode.navigating;

        // A missing defaultFloor key reads as 0, and 0 leaves the current floor unchanged, so
        // floor 0 cannot be chosen as the default through this key.
        int defaultFloor = loadedJSON["defaultFloor"].AsInt;
        if (defaultFloor != 0)
        {
            InputController.instance.defaultFloor = defaultFloor;
            InputController.instance.SetCurrentFloor(defaultFloor);
        }

        // Editor mode always initialises the display model; in the other modes only the standalone
        // viewer gets its viewer setup, and only while doUndo is false.
        if (InputController.instance.applicationMode == ApplicationMode.editor)
        {
            UIManager.instance.InitDisplayModel();
        }
        else if (!doUndo)
            if(InputController.instance.applicationMode == ApplicationMode.standaloneViewer)
                ShowStandaloneViewerStuff();

        // Reached only after every step above has completed.
        planLoaded = true;
    }

    /// <summary>
    /// The photo is spawned at the origin and added to allCameras before FromJSON applies its
    /// stored state.
    /// </summary>
    public void MakePhoto(string json)
    {
        GameObject go = GameObject.Instantiate(InputController.instance.photoPrefab, Vector3.zero, Quaternion.identity);
        InputController.instance.allCameras.Add(go);
        go.GetComponent<Photo>().FromJSON(json);
    }

    public void StoreUndo(string desc)
    {
    }

    bool doUndo = false;

    public void Undo()
    {
    }

    //load in source plan and source reidataset from the Server
    private IEnumerator LoadReid2File(string filename)
    {
        
        // Waits one second before hiding the start tooltip and requesting the file.
        yield return new WaitForSeconds(1f);
        UIManager.instance.HideStartToolTip();

        Debug.Log("LoadReid2File: " + filename);
        // Yielding the WWW object below resumes this coroutine once the download has finished.
        WWW request = new WWW(filename);

        yield return request;

        // A reply under 10 characters without an error is treated as no saved plan, and the camera
        // is centred without loading anything or falling back to the PLN file.
        if (request.text.Length < 10 && string.IsNullOrEmpty(request.error))
            InputController.instance.CenterOnFloor(10);
        else if (request.error == null || request.error == string.Empty)
        {
            //succesful load is better than reloading PLN
            LoadPlanFromJSON(request.text, 0);
            InputController.instance.CenterOnFloor(10);
        }
        else
        {
            Debug.Log("No REID2 at: " + filename);
            // Uses the static loadedPLNFile, which LoadAPlanFile set alongside this REID2 path.
            StartCoroutine(LoadPLNFile(loadedPLNFile));
        }
    }

    /// <summary>
    /// Downloads a PLN file, rebuilds it as plan JSON in LoadPlanFromJSON's format and loads it
    /// from floor index 10. Lengths arrive in centimetres and are divided by 100, and PLN y
    /// coordinates are negated into Unity z. On a request error no plan is built, and only the
    /// display model is initialised.
    /// </summary>
    private IEnumerator LoadPLNFile(string plnFile)
    {
        yield return new WaitForSeconds(1f);
        UIManager.instance.HideStartToolTip();

        WWW request = new WWW(plnFile);

        yield return request;

        //this will contain the data needed for pln-compat reid11 plan
        JSONNode outJSON = new JSONClass();
        outJSON["plan"]["floors"] = new JSONArray();

        // Holds the walls of the current floor in PLN order; rooms refer to them by this index
        // through their wbs entries, so the list is cleared per floor, not per room.
        List<WallDef> tempWalls = new List<WallDef>();
        int acnt = 0;

        if (request.error == null || request.error == string.Empty)
        {
            Debug.Log("Loaded PLN at: " + plnFile);
            JSONNode plnJson = JSON.Parse(request.text);
            JSONNode plans = plnJson["plans"];

            //for each floor
            for (int f = 0; f < plans.Count; f++)
            {
                JSONNode p = plans[f];

                //create a new floor (this is flat data that will be passed into LoadPlanFromJSON)
                JSONNode floorJson = new JSONClass();
                outJSON["plan"]["floors"][f] = floorJson;

                floorJson["name"] = p["name"];
                floorJson["offset"]["x"] = new JSONData(0.0f);
                // For example, cmAltitude 280 gives a floor offset y of 2.8.
                floorJson["offset"]["y"] = new JSONData(p["cmAltitude"].AsFloat / 100);
                floorJson["offset"]["z"] = new JSONData(0.0f);
                floorJson["visible"] = new JSONData(true);
                // Ids run from 10, the same offset passed as startFloor below, so PLN floor 0 has
                // id 10 and loads into floors[10].
                floorJson["id"] = new JSONData(f + 10);

                floorJson["areas"] = new JSONArray();

                //walls
                float max_height = 0;
                tempWalls.Clear();
                for (int w = 0; w < p["walls"].Count; w++)
                {
                    JSONNode wall = p["walls"][w];

                    WallDef wd = new WallDef();
                    // PLN points are 2D in centimetres: x maps to x and the negated y maps to z,
                    // so (150, 300) becomes (1.5, 0, -3).
                    wd.pointA = new Vector3(wall["cmPtC"][0]["x"].AsFloat / 100, 0, -wall["cmPtC"][0]["y"].AsFloat / 100);
                    wd.pointB = new Vector3(wall["cmPtC"][1]["x"].AsFloat / 100, 0, -wall["cmPtC"][1]["y"].AsFloat / 100);

                    string wbType = wall["wbType"].Value;
                    // Only "W" and "B" are mapped; any other wbType keeps WallDef's default type.
                    if (wbType == "W")
                        wd.wType = WallType.wall;
                    else if (wbType == "B")
                    {
                        wd.wType = WallType.border;
                        wd.isBorder = true;
                    }

                    wd.myWallHeight = wall["cmHeight"].AsFloat / 100;
                    wd.myWallThickness = wall["cmDepth"].AsFloat / 100;
                    wd.isExterior = wall["exterior"].AsBool;

                    // max_height ends as the tallest wall on this floor and feeds the ceilingY and
                    // ceilingThickness of every area on it.
                    wd.doDraw = true;

                    //capture roof height
                    if (max_height < wd.myWallHeight)
                        max_height = wd.myWallHeight;

                    //openings
                    for (int o = 0; o < wall["openings"].Count; o++)
                    {
                        JSONNode op = wall["openings"][o];

                        WallOpening w_o = new WallOpening();

                        // "D" uses dType directly as the door subtype, while "W" shifts it into
                        // the window range.
                        if (op["dwType"].Value == "D")
                        {
                            w_o.type = OpeningType.door;
                            w_o.subType = (OpeningSubTypes) op["dType"].AsInt;
                        }
                        else if (op["dwType"].Value == "W")
                        {
                            w_o.type = OpeningType.window;
                            // Window types start at OpeningW (13) within OpeningSubTypes, so
                            // window dType 0 becomes OpeningW.
                            w_o.subType = (OpeningSubTypes) (op["dType"].AsInt + (int)OpeningSubTypes.OpeningW);
                        }

                        // Doors of NullType and windows with dType 0 are turned into plain
                        // openings.
                        if (w_o.subType == OpeningSubTypes.NullType || w_o.subType == OpeningSubTypes.OpeningW)
                            w_o.type = OpeningType.opening;

                        int o_dir = op["openDirection"].AsInt;

                        // For DoubleBifold, Double and French, openDirection 0 gives depthFlip 1
                        // and any other value gives -1, with horizontalFlip always 1; direction 0
                        // therefore has the opposite depth sign to the single-leaf branch below.
                        if (w_o.subType == OpeningSubTypes.DoubleBifold ||
                            w_o.subType == OpeningSubTypes.Double ||
                            w_o.subType == OpeningSubTypes.French)
                        {
                            //item specific
                            if (o_dir == 0)
                            {
                                //left in
                                w_o.horizontalFlip = 1;
                                w_o.depthFlip = 1;
                            }
                            else
                            {
                                w_o.horizontalFlip = 1;
                                w_o.depthFlip = -1;
                            }
                        }
                        else
                        {
                            // Single openings map openDirection 0 to 3 onto four flip pairs, and
                            // any value above 2 is treated as 3, so 5 gives (-1, 1).
                            if (o_dir == 0)
                            {
                                //left in
                                w_o.horizontalFlip = 1;
                                w_o.depthFlip = -1;
                            }
                            else if (o_dir == 1)
                            {
                                //right in
                                w_o.horizontalFlip = -1;
                                w_o.depthFlip = -1;
                            }
                            else if (o_dir == 2)
                            {
                                //left out
                                w_o.horizontalFlip = 1;
                                w_o.depthFlip = 1;
                            }
                            else
                            {
                                //right out
                                w_o.horizontalFlip = -1;
                                w_o.depthFlip = 1;
                            }
                        }


                        w_o.offsetX = op["cmDistanceStart"].AsFloat / 100;
                        // offsetY starts as the sill height here and is raised by the room's floor
                        // thickness when the wall is first attached to an area below.
                        w_o.offsetY = op["cmFloorHeight"].AsFloat / 100; //cmFloorHeight orcmFloorSillHeight
                        w_o.width = op["cmWidth"].AsFloat / 100;
                        w_o.height = op["cmHeight"].AsFloat / 100;
                        w_o.myWall = wd;

                        wd.openings.Add(w_o);
                    }

                    // Openings are sorted per wall before the wall is stored, so every area copy
                    // receives them in sorted order.
                    wd.SortWallOpenings();
                    tempWalls.Add(wd);
                }


                //"rooms" is actually areas
                //it seems like there's probably a needed 1:1 mapping of areas to walls for reid2
                for (int r = 0; r < p["rooms"].Count; r++)
                {
                    // Each entry in a room's areas yields its own area JSON, and the room-level
                    // fields such as stairs, railings and the label are copied into each one.
                    for (int ro = 0; ro < p["rooms"][r]["areas"].Count; ro++)
                    {
                        JSONNode plnArea = p["rooms"][r];
                        JSONNode areaInfo = p["rooms"][r]["areas"][ro];

                        JSONNode area; //current area of floor we're working on
                        float floorThickness = plnArea["cmFloorThickness"].AsFloat / 100;

                        area = new JSONClass();
                        floorJson["areas"][acnt++] = area;

                        area["hasCeiling"] = new JSONData(plnArea["isCeiling"].AsBool);
                        area["hasFloor"] = new JSONData(plnArea["isFloor"].AsBool);
                        area["hasLanding"] = new JSONData(plnArea["isLanding"].AsBool);
                        area["isStairs"] = new JSONData(plnArea["isStairs"].AsBool);
                        area["isRoof"] = new JSONData(plnArea["isRoof"].AsBool);

                        // stairStart and stairEnd are fixed at 0 and 2 for every area.
                        area["stairStart"] = new JSONData(0);
                        area["stairEnd"] = new JSONData(2);

                        area["numStairs"] = new JSONData(plnArea["numStairs"].AsInt);


                        // For example, cmStairStartHeight 0, cmStairEndHeight 270 and
                        // cmFloorThickness 20 give totalStairHeight 2.7 and stairStartHeight 0.2.
                        area["totalStairHeight"] = new JSONData(plnArea["cmStairEndHeight"].AsFloat / 100 - plnArea["cmStairStartHeight"].AsFloat / 100);
                        area["stairStartHeight"] = new JSONData(plnArea["cmStairStartHeight"].AsFloat / 100 + floorThickness);


                        area["isRailingLeft"] = new JSONData(plnArea["isRailingLeft"].AsBool);
                        area["isRailingRight"] = new JSONData(plnArea["isRailingRight"].AsBool);
                        area["isRailingLeftPosts"] = new JSONData(plnArea["isRailingLeftPosts"].AsBool);
                        area["isRailingRightPosts"] = new JSONData(plnArea["isRailingRightPosts"].AsBool);



                        area["floorThickness"] = new JSONData(floorThickness);
                        area["landingThickness"] = new JSONData(plnArea["cmLandingThickness"].AsFloat / 100);



                        area["floorY"] = new JSONData(plnArea["cmFloorOffset"].AsFloat / 100 + 0.001f);


                        area["typeID"] = new JSONData(plnArea["typeID"].AsInt);
                        area["type"] = new JSONData(plnArea["type"].Value);
                        area["roomID"] = new JSONData(plnArea["roomID"].AsInt);
                        area["name"] = new JSONData(plnArea["name"].Value);
                        string d = plnArea["dimension1"].Value;
                        string d1 = plnArea["dimension2"].Value;
                        // Turns &quot; entities back into double quotes before the dimensions are
                        // stored.
                        d = d.Replace("&quot;", "\"");
                        d1 = d1.Replace("&quot;", "\"");
                        area["dimension1"] = new JSONData(d);
                        area["dimension2"] = new JSONData(d1);

                        area["showLabel"] = new JSONData(plnArea["showInPlan"].AsBool);
                        area["textSize"] = new JSONData(plnArea["textSize"].AsFloat);

                        // For the label position, textPt is halved and scaled by 2.54/100, with y
                        // negated into z, so an x of 200 becomes 2.54.
                        area["textX"] = new JSONData(plnArea["textPt"]["x"].AsFloat / 2 * 2.54f / 100);
                        area["textZ"] = new JSONData(-plnArea["textPt"]["y"].AsFloat / 2 * 2.54f / 100);

                        area["sqft"] = new JSONData(areaInfo["totalArea"].AsFloat);


                        // When cmCeilingOffset is 0, the subtracted term is 0 and the ceiling sits
                        // at the tallest wall plus floor thickness; max_height 2.5 and thickness
                        // 0.2 give 2.7.
                        if (plnArea["cmCeilingOffset"].AsFloat == 0)
                        {
                            //hack for pln compat - there isn't always a cmCeilingOffset...
                            area["ceilingY"] = new JSONData(max_height + floorThickness - plnArea["cmCeilingOffset"].AsFloat / 100);
                        }
                        else
                        {
                            // For example, cmCeilingOffset 240 with thickness 0.2 gives ceilingY
                            // 2.6.
                            area["ceilingY"] = new JSONData(plnArea["cmCeilingOffset"].AsFloat / 100 + floorThickness);
                        }

                        // Roof areas get a fixed thickness of 0.6. Other areas fill the space from
                        // ceilingY up to max_height plus floor thickness: 2.7 minus 2.6 gives 0.1,
                        // and a zero offset gives 0.
                        if (plnArea["isRoof"].AsBool)
                        {
                            //hack for default roof sizes
                            area["ceilingThickness"] = new JSONData(.6f);
                        }
                        else
                        {
                            area["ceilingThickness"] = new JSONData(max_height + floorThickness - area["ceilingY"].AsFloat);
                        }



                        area["landingY"] = new JSONData(plnArea["cmLandingOffset"].AsFloat / 100);

                        area["myFloorID"] = new JSONData(f + 10);

                        //add in walls
                        area["walls"] = new JSONArray();
                        for (int wb = 0; wb < areaInfo["wbs"].Count; wb++)
                        {
                            // wb indexes this floor's tempWalls; an end of 0 keeps the wall's
                            // direction, and any other value swaps pointA and pointB.
                            int wbIndex = areaInfo["wbs"][wb]["wb"].AsInt;
                            int endIndex = areaInfo["wbs"][wb]["end"].AsInt;

                            //duplicate
                            WallDef tempwd = new WallDef();

                            if (endIndex == 0)
                            {
                                tempwd.pointA = tempWalls[wbIndex].pointA;
                                tempwd.pointB = tempWalls[wbIndex].pointB;
                            }
                            else
                            {
                                tempwd.pointA = tempWalls[wbIndex].pointB;
                                tempwd.pointB = tempWalls[wbIndex].pointA;
                            }
                            tempwd.wType = tempWalls[wbIndex].wType;
                            tempwd.isBorder = tempWalls[wbIndex].isBorder;
                            tempwd.isExterior = tempWalls[wbIndex].isExterior;

                            tempwd.myWallHeight = tempWalls[wbIndex].myWallHeight;
                            tempwd.myWallThickness = tempWalls[wbIndex].myWallThickness;
                            tempwd.doDraw = tempWalls[wbIndex].doDraw;


                            // The copy shares the source wall's WallOpening objects, so the
                            // offsetY change below shows up in every area that uses that wall.
                            for (int o = 0; o < tempWalls[wbIndex].openings.Count; o++)
                            {
                                // doDraw stays true only until the first area takes the wall,
                                // since it is cleared after the copy, so sills are raised once, by
                                // the first area's floor thickness.
                                if (tempWalls[wbIndex].doDraw)
                                    tempWalls[wbIndex].openings[o].offsetY += plnArea["cmFloorThickness"].AsFloat / 100; //adjust for floor sill heights

                                tempwd.openings.Add(tempWalls[wbIndex].openings[o]);
                            }

                            area["walls"].Add(tempwd.ToJSON());
                            // Later areas that reference this wall copy doDraw as false, so only
                            // the first area draws it.
                            tempWalls[wbIndex].doDraw = false;
                        }


                        //lead stairs left - low offsets first
                        float lsx1 = plnArea["cmStairPts"][0][0]["x"].AsFloat / 100;
                        float lsz1 = -plnArea["cmStairPts"][0][0]["y"].AsFloat / 100;

                        float rsx1 = plnArea["cmStairPts"][0][1]["x"].AsFloat / 100;
                        float rsz1 = -plnArea["cmStairPts"][0][1]["y"].AsFloat / 100;

                        int idx = plnArea["numStairs"].AsInt;

                        float lsx2 = plnArea["cmStairPts"][idx][0]["x"].AsFloat / 100;
                        float lsz2 = -plnArea["cmStairPts"][idx][0]["y"].AsFloat / 100;

                        float rsx2 = plnArea["cmStairPts"][idx][1]["x"].AsFloat / 100;
                        float rsz2 = -plnArea["cmStairPts"][idx][1]["y"].AsFloat / 100;

                        area["leftStairStart"]["x"] = new JSONData(lsx1);
                        area["leftStairStart"]["z"] = new JSONData(lsz1);

                        area["rightStairStart"]["x"] = new JSONData(rsx1);
                        area["rightStairStart"]["z"] = new JSONData(rsz1);

                        area["leftStairEnd"]["x"] = new JSONData(lsx2);
                        area["leftStairEnd"]["z"] = new JSONData(lsz2);

                        area["rightStairEnd"]["x"] = new JSONData(rsx2);
                        area["rightStairEnd"]["z"] = new JSONData(rsz2);
                    }
                }
            }

            // The floors were built with ids from 10, so they load into floors[10] onward and the
            // camera centres on floor 10.
            LoadPlanFromJSON(outJSON.ToString(), 10);
            InputController.instance.CenterOnFloor(10);
        }
        else
        {
            //doesn't matter, it's a new plan
            Debug.Log("That's a brand new plan");
            // A failed request means no plan: nothing is loaded and planLoaded keeps its previous
            // value.
            UIManager.instance.InitDisplayModel();
        }
    }

    /// <summary>
    /// Basic file browser for testing currently unused
    /// </summary>
    private string location = "/";
    private Vector2 directoryScroll = new Vector2(100, 100);
    private Vector2 fileScroll = new Vector2(200, 200);
    private bool fileBrowser = false;

    /// <summary>
    /// Immediate-mode browser drawn once per OnGUI pass. location selects the directory to list;
    /// clicking a directory or file puts its full path into location, and the editable text area
    /// can change it too. Returns true only in the pass in which Select was pressed.
    /// </summary>
    public static bool FileBrowser(ref string location, ref Vector2 directoryScroll, ref Vector2 fileScroll)
    {
        bool wasFileSelected = false;

        DirectoryInfo currentDirectory;
        FileInfo selectedFile = new FileInfo(location);
        // A path that carries the Directory attribute is listed itself; otherwise its parent
        // directory is listed.
        if ((selectedFile.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
        {
            currentDirectory = new DirectoryInfo(location);
        }
        else
        {
            currentDirectory = selectedFile.Directory;
        }
        // Hidden at the root "/"; anywhere else it moves location up to the parent directory.
        if (location != "/" && GUI.Button(new Rect(10, 20, 410, 20), "Up one level"))
        {
            currentDirectory = currentDirectory.Parent;
            location = currentDirectory.FullName;
        }
        GUILayout.BeginArea(new Rect(10, 40, 200, 300));
        GUILayout.Label("Directories:");
        directoryScroll = GUILayout.BeginScrollView(directoryScroll);
        // Passing null as selected means SelectList returns only the entry clicked in this pass,
        // or null.
        DirectoryInfo selectedDirectory = SelectList(currentDirectory.GetDirectories(), null, new GUIStyle(), new GUIStyle()) as DirectoryInfo;
        GUILayout.EndScrollView();
        GUILayout.EndArea();
        if (selectedDirectory != null)
        {
            location = selectedDirectory.FullName;
        }
        GUILayout.BeginArea(new Rect(220, 40, 200, 300));
        GUILayout.Label("Files:");
        fileScroll = GUILayout.BeginScrollView(fileScroll);
        selectedFile = SelectList(currentDirectory.GetFiles(), null, new GUIStyle(), new GUIStyle()) as FileInfo;
        GUILayout.EndScrollView();
        GUILayout.EndArea();
        if (selectedFile != null)
        {
            location = selectedFile.FullName;
        }
        GUILayout.BeginArea(new Rect(10, 350, 410, 20));
        GUILayout.BeginHorizontal();
        location = GUILayout.TextArea(location);
        // The button width is measured from the Select label, which leaves the rest of the row to
        // the text area.
        int buttonWidth = (int)GUI.skin.GetStyle("Button").CalcSize(new GUIContent("Select")).x;
        if (GUILayout.Button("Select", GUILayout.Width(buttonWidth)))
        {
            wasFileSelected = true;
        }
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
        return wasFileSelected;
    }

    /// <summary>
    /// Window callback that closes the browser once FileBrowser reports that Select was pressed.
    /// </summary>
    public void FileBrowserWindow(int idx)
    {
        if (FileBrowser(ref location, ref directoryScroll, ref fileScroll))
        {
            fileBrowser = false;
        }
    }

    public void OnGUI()
    {
        if (fileBrowser)
        {
            // Draws a 430 by 380 window centred on the screen; the return skips any later GUI in
            // this pass.
            GUI.Window(0, new Rect((Screen.width - 430) / 2, (Screen.height - 380) / 2, 430, 380), FileBrowserWindow, "Browse");
            return;
        }
    }

    public delegate bool OnListItemGUI(object item, bool selected, ICollection list);

    /// <summary>
    /// Draws one button per item and returns the updated selection: clicking the selected item
    /// clears it, and clicking any other item selects it.
    /// </summary>
    public static object SelectList(ICollection list, object selected, GUIStyle defaultStyle, GUIStyle selectedStyle)
    {
        foreach (object item in list)
        {
            if (GUILayout.Button(item.ToString(), selected == item ? selectedStyle : defaultStyle))
            {
                if (selected == item)
                {
                    selected = null;
                }
                else
                {
                    selected = item;
                }
            }
        }
        return selected;
    }

    /// <summary>
    /// The handler draws each item and returns whether it should be selected; a false return for
    /// the current selection clears it. The list is copied into an ArrayList first, so changes the
    /// handler makes to the original list do not disturb the loop.
    /// </summary>
    public static object SelectList(ICollection list, object selected, OnListItemGUI itemHandler)
    {
        ArrayList l = new ArrayList(list);
        foreach (object item in l)
        {
            if (itemHandler(item, item == selected, list))
            {
                selected = item;
            }
            else if (selected == item)
            {
                selected = null;
            }
        }
        return selected;
    }
}
