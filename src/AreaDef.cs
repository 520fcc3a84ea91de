/*
 * Holds one area on a floor (a room, a staircase or a roof): its walls, floor, ceiling and landing
 * heights and thicknesses, label text and placement, flooring, and stair settings. The constructor
 * asks InputController.instance for a label object and the default floor material, so that
 * controller must exist before any AreaDef is made. ToJSON and FromJSON round-trip the data
 * through SimpleJSON. Stair corners are saved as the x/z of four connector objects and rebuilt on
 * load at the floor's offset height. The remaining methods derive stair edge points, the area's
 * center, the label position and a bounding box from the walls' connector transforms.
 */
using UnityEngine;

using System.Collections.Generic;
using SimpleJSON;

public class AreaDef {

    //points to parent object in scene
    public GameObject areaHolderGO;
    /// <summary>
    /// Created by the constructor through InputController.MakeAreaLabel, so every new AreaDef puts
    /// a label object into the scene.
    /// </summary>
    public GameObject areaLabel;
    public bool hasCeiling = true;
    public bool hasFloor = true;
    public List<WallDef> walls;
    public bool hasLanding = false; 

    /**************************************/
    //STAIRS DATA
    public bool isStairs = false;
    /// <summary>
    /// Indexes into walls set by SetStairStart and SetStairEnd; -1 stays when no matching wall was
    /// found.
    /// </summary>
    public int stairStart = -1;
    public int stairEnd = -1;
    public List<int> stairStartWalls;
    public List<int> stairEndWalls;
    /// <summary>
    /// Number of segments CalculateStairPoints cuts each stair edge into, giving numStairs + 1
    /// points per side; 16 gives 17 points.
    /// </summary>
    public int numStairs = 16;
    public float totalStairHeight = 1;
    public float stairStartHeight = .23f;
    public bool isRiser = true;
    public bool isRailingLeft = false;
    public bool isRailingRight = false;
    public bool isRailingRightPosts = false;
    public bool isRailingLeftPosts = false;
    /**************************************/

    public bool isRoof = false;
    public float floorY = 0;
    public int myFloorID;
    public float floorThickness = .254f;
    public float ceilingThickness = .1f;
    public float landingThickness = .1f;
    public float ceilingY = 2.48f;
    public float landingY = 1.0f;
    /// <summary>
    /// Neither ToJSON nor FromJSON touches this value.
    /// </summary>
    public float floorOffset = 99;
    public int typeID = 1;
    public string type = "Finished";
    public int roomID = 31;
    public string name = "Label";
    public string dimension1 = "W";
    public string dimension2 = "H";
    public bool showLabel = true;
    public float textSize = 20f;
    /// <summary>
    /// x/z points along the left and right stair edges, filled by CalculateStairPoints; they are
    /// not serialized, so that method must run again after a load.
    /// </summary>
    public List<UnityEngine.Vector2> leftPoints = null;
    public List<UnityEngine.Vector2> rightPoints = null;
    /// <summary>
    /// Label position on the ground plane, set by CenterLabel from the area's center.
    /// </summary>
    public float textX = 0;
    public float textZ = 0;
    /// <summary>
    /// Only stored and serialized here; nothing in this class computes it.
    /// </summary>
    public float sqft = 0;

    public ItemDetails flooring;

    /// <summary>
    /// Set by FromJSON to the same material it gives flooring.
    /// </summary>
    public Material myFloorMaterial;

    //stairs connectors!
    public Vector3 leftStairStart;
    public Vector3 leftStairEnd;
    public Vector3 rightStairStart;
    public Vector3 rightStairEnd;

    /// <summary>
    /// Chosen by clicking connectors in chooseStairCorner mode or created by FromJSON; ToJSON (when
    /// isStairs) and CalculateStairPoints read all four transforms, so all four must be set by
    /// then.
    /// </summary>
    public GameObject leftStairStartConnector = null;
    public GameObject leftStairEndConnector = null;
    public GameObject rightStairStartConnector = null;
    public GameObject rightStairEndConnector = null;

    public AreaDef() {
        walls = new List<WallDef>();
        leftPoints = new List<UnityEngine.Vector2>();
        rightPoints = new List<UnityEngine.Vector2>();
        areaLabel = InputController.instance.MakeAreaLabel();

        flooring = new ItemDetails();
        flooring.material = InputController.instance.floorMaterial;

        stairStartWalls = new List<int>();
        stairEndWalls = new List<int>();
    }

    /// <summary>
    /// Stair keys are written only when isStairs is true. Assigning under a missing key such as
    /// node["leftStairStart"]["x"] makes SimpleJSON create the nested object. Only x and z of each
    /// connector are saved, because FromJSON rebuilds y from the floor offset.
    /// </summary>
    public JSONNode ToJSON() {
        JSONNode node = new JSONClass();
        node["hasCeiling"] = new JSONData(hasCeiling);
        node["hasFloor"] = new JSONData(hasFloor);
        node["hasLanding"] = new JSONData(hasLanding);
        node["isStairs"] = new JSONData(isStairs);
        node["isRoof"] = new JSONData(isRoof);

        if (isStairs) {
            node["stairStart"] = new JSONData(stairStart);
            node["stairEnd"] = new JSONData(stairEnd);
            node["numStairs"] = new JSONData(numStairs);
            node["totalStairHeight"] = new JSONData(totalStairHeight);
            node["stairStartHeight"] = new JSONData(stairStartHeight);
            node["isRailingLeft"] = new JSONData(isRailingLeft);
            node["isRailingRight"] = new JSONData(isRailingRight);
            node["isRailingLeftPosts"] = new JSONData(isRailingLeftPosts);
            node["isRailingRightPosts"] = new JSONData(isRailingRightPosts);

            node["leftStairStart"]["x"] = new JSONData(leftStairStartConnector.transform.position.x);
            node["leftStairStart"]["z"] = new JSONData(leftStairStartConnector.transform.position.z);

            node["leftStairEnd"]["x"] = new JSONData(leftStairEndConnector.transform.position.x);
            node["leftStairEnd"]["z"] = new JSONData(leftStairEndConnector.transform.position.z);

            node["rightStairStart"]["x"] = new JSONData(rightStairStartConnector.transform.position.x);
            node["rightStairStart"]["z"] = new JSONData(rightStairStartConnector.transform.position.z);

            node["rightStairEnd"]["x"] = new JSONData(rightStairEndConnector.transform.position.x);
            node["rightStairEnd"]["z"] = new JSONData(rightStairEndConnector.transform.position.z);
        }

        node["floorThickness"] = new JSONData(floorThickness);
        node["ceilingThickness"] = new JSONData(ceilingThickness);
        node["landingThickness"] = new JSONData(landingThickness);
        node["floorY"] = new JSONData(floorY);
        node["ceilingY"] = new JSONData(ceilingY);
        node["landingY"] = new JSONData(landingY);
        node["myFloorID"] = new JSONData(myFloorID);

        // Walls are written in list order, and FromJSON adds them back in the same order, so
        // stairStart and stairEnd still point to the same walls after a load.
        node["walls"] = new JSONArray();
        for (int i = 0; i < walls.Count; i++) {
            node["walls"][i] = walls[i].ToJSON();
        }

        node["typeID"] = new JSONData(typeID);
        node["type"] = new JSONData(type);
        node["roomID"] = new JSONData(roomID);
        node["name"] = new JSONData(name);
        node["dimension1"] = new JSONData(dimension1);
        node["dimension2"] = new JSONData(dimension2);
        node["showLabel"] = new JSONData(showLabel);
        node["textSize"] = new JSONData(textSize);
        node["textX"] = new JSONData(textX);
        node["textZ"] = new JSONData(textZ);
        node["sqft"] = new JSONData(sqft);

        // Unity's JsonUtility serializes the ItemDetails fields to text, which is parsed back so
        // flooring is stored as a nested object rather than as a string.
        node["flooring"] = JSON.Parse(JsonUtility.ToJson(flooring));
        return node;
    }

    /// <summary>
    /// myFloorID is read before the stair block because that block indexes
    /// InputController.instance.floors with it. Each stair corner gets a new connector from
    /// MakeUniqueConnector at the floor's offset y.
    /// </summary>
    public void FromJSON(JSONNode node) {
        hasCeiling = node["hasCeiling"].AsBool;
        hasFloor = node["hasFloor"].AsBool;
        hasLanding = node["hasLanding"].AsBool;
        isStairs = node["isStairs"].AsBool;
        myFloorID = node["myFloorID"].AsInt;
        isRoof = node["isRoof"].AsBool;

        if (isStairs) {
            stairStart = node["stairStart"].AsInt;
            stairEnd = node["stairEnd"].AsInt;
            numStairs = node["numStairs"].AsInt;
            totalStairHeight = node["totalStairHeight"].AsFloat;
            stairStartHeight = node["stairStartHeight"].AsFloat;
            isRailingLeft = node["isRailingLeft"].AsBool;
            isRailingRight = node["isRailingRight"].AsBool;
            isRailingLeftPosts = node["isRailingLeftPosts"].AsBool;
            isRailingRightPosts = node["isRailingRightPosts"].AsBool;

            float offSetFloorY = InputController.instance.floors[myFloorID].offset.y;

            leftStairStart = new Vector3(node["leftStairStart"]["x"].AsFloat, offSetFloorY, node["leftStairStart"]["z"].AsFloat);
            leftStairEnd = new Vector3(node["leftStairEnd"]["x"].AsFloat, offSetFloorY, node["leftStairEnd"]["z"].AsFloat);

            rightStairStart = new Vector3(node["rightStairStart"]["x"].AsFloat, offSetFloorY, node["rightStairStart"]["z"].AsFloat);
            rightStairEnd = new Vector3(node["rightStairEnd"]["x"].AsFloat, offSetFloorY, node["rightStairEnd"]["z"].AsFloat);

            leftStairStartConnector = InputController.instance.MakeUniqueConnector(leftStairStart, myFloorID);
            leftStairEndConnector = InputController.instance.MakeUniqueConnector(leftStairEnd, myFloorID);
            rightStairStartConnector = InputController.instance.MakeUniqueConnector(rightStairStart, myFloorID);
            rightStairEndConnector = InputController.instance.MakeUniqueConnector(rightStairEnd, myFloorID);
        }

        floorThickness = node["floorThickness"].AsFloat;
        ceilingThickness = node["ceilingThickness"].AsFloat;
        landingThickness = node["landingThickness"].AsFloat;
        floorY = node["floorY"].AsFloat;
        ceilingY = node["ceilingY"].AsFloat;
        landingY = node["landingY"].AsFloat;
        typeID = node["typeID"].AsInt;
        type = node["type"].Value;
        roomID = node["roomID"].AsInt;
        name = node["name"].Value;
        dimension1 = node["dimension1"].Value;
        dimension2 = node["dimension2"].Value;
        showLabel = node["showLabel"].AsBool;
        textSize = node["textSize"].AsFloat;
        textX = node["textX"].AsFloat;
        textZ = node["textZ"].AsFloat;
        sqft = node["sqft"].AsFloat;

        // The existing walls are dropped and rebuilt; each WallDef loads with this area's floor
        // ID, and wallScale is reset to 1.
        walls.Clear();
        Vector3 averagePosition = Vector3.zero;
        int count = 0;
        for (int i = 0; i < node["walls"].Count; i++) {
            WallDef wall = new WallDef();
            wall.FromJSON(node["walls"][i], myFloorID);
            wall.wallScale = 1;

            walls.Add(wall);

            averagePosition += wall.connectorA.transform.position;
            averagePosition += wall.connectorB.transform.position;
            count += 2;
        }
        // The mean of all wall ends equals the mean of wall midpoints that CalculateCenter
        // produces next. For walls (0,0,0)-(2,0,0) and (2,0,0)-(2,0,4), the ends sum to (6,0,4)
        // and divided by 4 give (1.5,0,1); the midpoints (1,0,0) and (2,0,2) average to the same
        // value.
        averagePosition = averagePosition / count;
        areaCenter = averagePosition;
        CalculateCenter(out areaCenter);

        // A fresh ItemDetails receives the stored fields through FromJsonOverwrite. Its material
        // is then replaced with InputController's floor material, and WebBridge is handed this
        // area to load its flooring.
        flooring = new ItemDetails();
        JsonUtility.FromJsonOverwrite(node["flooring"].ToString(), flooring);

        myFloorMaterial = flooring.material = InputController.instance.floorMaterial;
        WebBridge.instance.LoadMyFlooring(this);
    }

    /// <summary>
    /// Matches by reference and keeps the first hit; if the wall is not in this area, stairStart is
    /// left unchanged.
    /// </summary>
    public void SetStairStart(WallDef wall) {
        for (int i = 0; i < walls.Count; i++) {
            if (wall == walls[i]) {
                stairStart = i;
                break;
            }
        }
    }

    public void SetStairEnd(WallDef wall) {
        for (int i = 0; i < walls.Count; i++) {
            if (wall == walls[i]) {
                stairEnd = i;
                break;
            }
        }
    }

    /// <summary>
    /// Splits each stair edge into numStairs equal steps and records the x/z of every step start
    /// plus the end point; y is dropped. With numStairs 2, a left edge from (0,0,0) to (0,0,4) has
    /// a step of (0,0,2) and yields (0,0), (0,2) and (0,4).
    /// </summary>
    public void CalculateStairPoints() {
        leftPoints.Clear();
        rightPoints.Clear();

        Vector3 leftStart = leftStairStartConnector.transform.position;
        Vector3 leftEnd = leftStairEndConnector.transform.position;

        Vector3 rightStart = rightStairStartConnector.transform.position;
        Vector3 rightEnd = rightStairEndConnector.transform.position;

        Vector3 leftSeg = (leftEnd - leftStart) / numStairs;
        Vector3 rightSeg = (rightEnd - rightStart) / numStairs;

        for (int i = 0; i < numStairs; i++) {
            leftPoints.Add(new UnityEngine.Vector2(leftStart.x, leftStart.z));
            rightPoints.Add(new UnityEngine.Vector2(rightStart.x, rightStart.z));
            leftStart += leftSeg;
            rightStart += rightSeg;
        }

        leftPoints.Add(new UnityEngine.Vector2(leftStart.x, leftStart.z));
        rightPoints.Add(new UnityEngine.Vector2(rightStart.x, rightStart.z));
    }

    /// <summary>
    /// Set by CalculateCenter and by FromJSON.
    /// </summary>
    public Vector3 areaCenter = Vector3.zero;
    /// <summary>
    /// Averages the midpoints of all walls and writes the result to both areaCenter and the out
    /// parameter.
    /// </summary>
    public void CalculateCenter(out Vector3 center) {
        int count = 0;
        Vector3 avePosition = new Vector3();
        foreach (WallDef wall in walls) {
            avePosition += (wall.connectorA.transform.position + wall.connectorB.transform.position) / 2.0f;
            count += 1;
        }
        avePosition = avePosition / count;

        areaCenter = avePosition;
        center = avePosition;
    }

    /// <summary>
    /// Moves the label to the area's center in x and z, then redraws all areas so the change shows.
    /// </summary>
    public void CenterLabel() {
        int count = 0;
        Vector3 avePosition = new Vector3();
        foreach (WallDef wall in walls) {
            avePosition += (wall.connectorA.transform.position + wall.connectorB.transform.position) / 2.0f;
            count += 1;
        }
        avePosition = avePosition / count;
        CalculateCenter(out avePosition);
        textX = avePosition.x;
        textZ = avePosition.z;
        InputController.instance.DrawAreas();
    }

    public Bounds CalculateBounds() {
        // The box starts at the first corner found, so it holds only the walls' corners.
        Bounds bounds = new Bounds();
        bool first = true;

        foreach (WallDef wall in walls) {
            // Walls missing either connector are skipped and do not affect the box.
            if (wall.connectorA != null && wall.connectorB != null) {
                Vector3 posA = wall.connectorA.transform.position;
                Vector3 posB = wall.connectorB.transform.position;
                if (first) {
                    bounds = new Bounds(posA, Vector3.zero);
                    first = false;
                }
                bounds.Encapsulate(posA);
                // The top of each wall end is added too, so the box reaches up by that wall's
                // height.
                bounds.Encapsulate(posA + new Vector3(0, wall.myWallHeight, 0));
                bounds.Encapsulate(posB);
                bounds.Encapsulate(posB + new Vector3(0, wall.myWallHeight, 0));
            }
        }

        // If no wall had both connectors, this is a default Bounds at the origin with zero size.
        return bounds;
    }

}
