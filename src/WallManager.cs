/*
 * Describes walls and the openings cut into them, and converts both to and from SimpleJSON.
 * WallDef holds its end points, size, paint, materials and products for both faces, and its
 * openings. FromJSON resolves connectors through InputController, loads materials through
 * WebBridge and sorts the openings. CheckForOverlaps tests a proposed opening against the wall
 * length and the existing openings. WallOpening stores placement, type and flips, and takes its
 * prefab from InputController's doorTypes on load.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

//The WallManager is used to organize the Project, Floor and Areas
// collecting together AreaDef and WallDef information




public class WallDef
{
    /// <summary>
    /// When connectorA is set, the world positions of both connectors define the wall ends; when it
    /// is null, pointA and pointB do.
    /// </summary>
    public GameObject connectorA;
    public GameObject connectorB;
    public List<WallOpening> openings;
    public WallType wType;
    public float myWallHeight;
    public float myWallThickness;
    public float myCornerThickness;
    public float wallScale = 0.1f; //defaults to 10 cm.
    /// <summary>
    /// paintColor belongs to face A and paintColorB to face B; both are saved as r, g, b and a
    /// values.
    /// </summary>
    public Color paintColor;
    public Color paintColorB;
    public Material materialA;
    public Material materialB;
    /// <summary>
    /// Products are saved through JsonUtility, so only the ItemDetails fields that JsonUtility
    /// serializes survive a save.
    /// </summary>
    public ItemDetails productA;
    public ItemDetails productB;

    //defined when wall is created
    public GameObject wallGO;
    public bool doDraw = true;
    public bool isBorder = false;
    public bool isExterior = false;
    public bool wasDrawn = false;

    //only used for free draw walls
    public Vector3 pointA;
    public Vector3 pointB;

    /// <summary>
    /// White paint and empty products let ToJSON run before anything else is assigned.
    /// </summary>
    public WallDef()
    {
        openings = new List<WallOpening>();
        wallScale = 0.1f;
        paintColor = Color.white;
        paintColorB = Color.white;
        productA = new ItemDetails();
        productB = new ItemDetails();
    }

    //Convert our view object to a JSON object
    public JSONNode ToJSON()
    {
        JSONNode o = new JSONClass();

        o["wallHeight"] = new JSONData(myWallHeight);
        o["wallThickness"] = new JSONData(myWallThickness);
        o["cornerThickness"] = new JSONData(myCornerThickness);
        o["isBorder"] = new JSONData(isBorder);
        o["isExterior"] = new JSONData(isExterior);

        o["paintColorA"]["r"] = new JSONData(paintColor.r);
        o["paintColorA"]["g"] = new JSONData(paintColor.g);
        o["paintColorA"]["b"] = new JSONData(paintColor.b);
        o["paintColorA"]["a"] = new JSONData(paintColor.a);
        o["paintColorB"]["r"] = new JSONData(paintColorB.r);
        o["paintColorB"]["g"] = new JSONData(paintColorB.g);
        o["paintColorB"]["b"] = new JSONData(paintColorB.b);
        o["paintColorB"]["a"] = new JSONData(paintColorB.a);

        // connectorB is read whenever connectorA is non-null, so the two must be set together.
        if (connectorA != null)
        {
            o["connectorA"]["x"] = new JSONData(connectorA.transform.position.x);
            o["connectorA"]["y"] = new JSONData(connectorA.transform.position.y);
            o["connectorA"]["z"] = new JSONData(connectorA.transform.position.z);
            o["connectorB"]["x"] = new JSONData(connectorB.transform.position.x);
            o["connectorB"]["y"] = new JSONData(connectorB.transform.position.y);
            o["connectorB"]["z"] = new JSONData(connectorB.transform.position.z);
        }
        else
        {
            // Free-draw walls save pointA and pointB under the connector keys, so after FromJSON
            // every loaded wall has connector GameObjects.
            o["connectorA"]["x"] = new JSONData(pointA.x);
            o["connectorA"]["y"] = new JSONData(pointA.y);
            o["connectorA"]["z"] = new JSONData(pointA.z);
            o["connectorB"]["x"] = new JSONData(pointB.x);
            o["connectorB"]["y"] = new JSONData(pointB.y);
            o["connectorB"]["z"] = new JSONData(pointB.z);

        }

        o["doDraw"] = new JSONData(doDraw);

        o["openings"] = new JSONArray();
        for (int c = 0; c < openings.Count; c++)
        {
            o["openings"][c] = openings[c].ToJSON();
        }

        // The JsonUtility text is reparsed with SimpleJSON so each product nests as an object
        // rather than an escaped string.
        o["productA"] = JSON.Parse(JsonUtility.ToJson(productA));
        o["productB"] = JSON.Parse(JsonUtility.ToJson(productB));
        return o;
    }

    //Create a wall and its openings from a JSON Object
    public void FromJSON(JSONNode node, int floor)
    {
        myWallHeight = node["wallHeight"].AsFloat;
        myWallThickness = node["wallThickness"].AsFloat;
        myCornerThickness = node["cornerThickness"].AsFloat;
        isBorder = node["isBorder"].AsBool;
        isExterior = node["isExterior"].AsBool;
        doDraw = node["doDraw"].AsBool;

        paintColor = new Color(node["paintColorA"]["r"].AsFloat, node["paintColorA"]["g"].AsFloat, node["paintColorA"]["b"].AsFloat, node["paintColorA"]["a"].AsFloat);
        paintColorB = new Color(node["paintColorB"]["r"].AsFloat, node["paintColorB"]["g"].AsFloat, node["paintColorB"]["b"].AsFloat, node["paintColorB"]["a"].AsFloat);

        Vector3 cA = new Vector3(node["connectorA"]["x"].AsFloat, node["connectorA"]["y"].AsFloat, node["connectorA"]["z"].AsFloat);
        Vector3 cB = new Vector3(node["connectorB"]["x"].AsFloat, node["connectorB"]["y"].AsFloat, node["connectorB"]["z"].AsFloat);

        // Each end position is handed to InputController together with the floor index, and the
        // GameObject it returns becomes that end of the wall.
        connectorA = InputController.instance.MakeUniqueConnector(cA, floor);
        connectorB = InputController.instance.MakeUniqueConnector(cB, floor);
        for (int c = 0; c < node["openings"].Count; c++)
        {
            WallOpening o = new WallOpening();
            o.FromJSON(node["openings"][c]);
            // Each opening gets a back reference to this wall, since WallOpening.FromJSON does not
            // set one.
            o.myWall = this;
            openings.Add(o);
        }
        productA = new ItemDetails();
        // Filling a fresh ItemDetails means fields absent from the text keep their constructor
        // defaults.
        JsonUtility.FromJsonOverwrite(node["productA"].ToString(), productA);
        productB = new ItemDetails();
        JsonUtility.FromJsonOverwrite(node["productB"].ToString(), productB);

        // Material loading receives the whole wall, so it runs after the products and openings
        // have been read.
        WebBridge.instance.LoadMyWallMaterial(this);
        SortWallOpenings();
    }

    public void SortWallOpenings()
    {
        // Ascending offsetX order: offsets 3, 0.5 and 1.2 become 0.5, 1.2 and 3.
        openings.Sort((WallOpening x, WallOpening y) =>
        {
            return x.offsetX.CompareTo(y.offsetX);
        });
    }

    /// <summary>
    /// Returns true when the opening does not fit. On a wall 4 long, an opening at offsetX 3.5 with
    /// width 1 ends at 4.5 and fails the length test before the other openings are checked.
    /// </summary>
    public bool CheckForOverlaps(WallOpening op)
    {
        // Rect.Overlaps uses strict comparisons, so edges that only touch would not count. The
        // extra 0.02 on the right makes an existing opening that starts where this one ends count
        // as overlapping. An opening that ends where this one starts still passes.
        Rect newDoorBnds = new Rect(op.offsetX, op.offsetY, op.width + 0.02f, op.height);
        // Length comes from the connectors when they exist, otherwise from pointA and pointB.
        float wallLen = connectorA != null ? Vector3.Distance(connectorA.transform.position, connectorB.transform.position) : Vector3.Distance(pointA, pointB);
        // The end check uses the unwidened width, so an opening may end exactly at the wall end.
        if (op.offsetX < 0 || op.offsetX + op.width > wallLen)
        {
            return true;
        }
        for (int c = 0; c < openings.Count; c++)
        {
            WallOpening o = openings[c];
            Rect wBnds = new Rect(o.offsetX, o.offsetY, o.width, o.height);
            if (newDoorBnds.Overlaps(wBnds))
            {
                return true;
            }
        }
        return false;
    }

}




/// <summary>
/// Defaults describe a new 1 by 1 picture window placed at offsetX 1.
/// </summary>
[System.Serializable]
public class WallOpening
{
    public float offsetX = 1f;
    public float offsetY = 0;
    public float width = 1f;
    public float height = 1f;
    public GameObject sourcePrefab;
    public OpeningType type = OpeningType.window;
    public OpeningSubTypes subType = OpeningSubTypes.Picture;

    /// <summary>
    /// Not saved by ToJSON; the caller sets it after loading, as WallDef.FromJSON does.
    /// </summary>
    public WallDef myWall;

    //defaults for new openings
    public int horizontalFlip = 1;
    public int depthFlip = 1;

    public string name = "Picture Window";

    //Convert our view object to a JSON object
    public JSONNode ToJSON()
    {
        JSONNode o = new JSONClass();
        o["offsetX"] = new JSONData(offsetX);
        o["offsetY"] = new JSONData(offsetY);
        o["width"] = new JSONData(width);
        o["height"] = new JSONData(height);
        // Enums are stored as integers, so reordering OpeningType or OpeningSubTypes changes how
        // saved files load.
        o["type"] = new JSONData((int)type);
        o["subtype"] = new JSONData((int)subType);
        o["hflip"] = new JSONData(horizontalFlip);
        o["dflip"] = new JSONData(depthFlip);
        // The string converts implicitly to a SimpleJSON data node.
        o["name"] = name;
        return o;
    }

    //Create a window from a JSON Object
    public void FromJSON(JSONNode node)
    {
        offsetX = node["offsetX"].AsFloat;
        offsetY = node["offsetY"].AsFloat;
        width = node["width"].AsFloat;
        height = node["height"].AsFloat;
        type = (OpeningType)node["type"].AsInt;
        subType = (OpeningSubTypes)node["subtype"].AsInt;
        // sourcePrefab is not saved; subType is used as an index into doorTypes, so each saved
        // subtype needs a matching entry there.
        sourcePrefab = InputController.instance.doorTypes[(int)subType].sourcePrefab;
        horizontalFlip = node["hflip"].AsInt;
        depthFlip = node["dflip"].AsInt;
        name = node["name"].Value;
    }
}
