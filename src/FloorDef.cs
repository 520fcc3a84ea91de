/*
 * Holds one floor of the plan: its areas, a root GameObject that parents its path nodes, and its
 * offset, visibility and name. ToJSON writes the floor along with each area's own JSON. FromJSON
 * rebuilds the areas, averages their centres, widens InputController's floor range, and creates
 * path nodes through InputController under the floor root. InputController.instance must therefore
 * exist before loading.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

//The FloorManager is used to organize the Project, Floor and Areas
// collecting together AreaDef and WallDef information

public class FloorDef
{
    public GameObject floorHolderGO;
    public List<AreaDef> floorAreas;
    public Vector3 floorCenter;
    public Vector3 offset = Vector3.zero;
    public int myID = -1;
    public bool visible = true;
    public string name = string.Empty;
    //constructor
    public FloorDef(int id, Vector3 off)
    {
        floorAreas = new List<AreaDef>();
        offset = off;
        // The root is created as soon as a FloorDef is constructed and is named from the id, so id
        // 2 gives Floor2.
        floorHolderGO = new GameObject("Floor" + id);
        myID = id;
    }
    public void AddArea(AreaDef area)
    {
        floorAreas.Add(area);
    }

    //Convert our view object to a JSON object
    public JSONNode ToJSON()
    {
        JSONNode o = new JSONClass();
        o["id"] = new JSONData(myID);
        // Writing through o["offset"] builds a nested offset object holding x, y and z.
        o["offset"]["x"] = new JSONData(offset.x);
        o["offset"]["y"] = new JSONData(offset.y);
        o["offset"]["z"] = new JSONData(offset.z);
        o["visible"] = new JSONData(visible);
        o["name"] = new JSONData(name);
        // Areas are written in list order, and FromJSON reads them back by index.
        o["areas"] = new JSONArray();
        for (int c = 0; c < floorAreas.Count; c++)
        {
            o["areas"][c] = floorAreas[c].ToJSON();
        }
        return o;
    }

    //Create a floor and its Areas from a JSON Object
    public void FromJSON(JSONNode node)
    {
        // myID is replaced here, but floorHolderGO keeps the name built from the constructor id.
        myID = node["id"].AsInt;
        offset = new Vector3(node["offset"]["x"].AsFloat, node["offset"]["y"].AsFloat, node["offset"]["z"].AsFloat);

        visible = node["visible"].AsBool;
        name = node["name"].Value;

        // Clearing lets the same FloorDef be reloaded without keeping the old areas.
        floorAreas.Clear();
        //check if this floor has area nodes. If it does then this is the lowest/highest floor
        if (node["areas"].Count > 0)
        {
            //update our min and max floor values based on ID
            if (InputController.instance.minFloor > myID) InputController.instance.minFloor = myID;
            // Only floors with areas widen the range: an empty floor with id 5 leaves a maximum of
            // 3 unchanged.
            if (InputController.instance.maxFloor < myID) InputController.instance.maxFloor = myID;
        }
        //calculate our center in world space (does not include floorHolderGO offset)
        Vector3 fC = Vector3.zero;
        // fA counts the areas summed into fC, so the centre is their plain mean.
        int fA = 0;
        for (int c = 0; c < node["areas"].Count; c++)
        {
            AreaDef a = new AreaDef();
            floorAreas.Add(a);
            a.FromJSON(node["areas"][c]);
            // Each area is added to the list before it loads, and floorOffset is zeroed after its
            // FromJSON has run.
            a.floorOffset = 0;
            fC += a.areaCenter;
            fA++;
        }
        if (fA > 0)
        {
            // Centres (0,0,0) and (4,0,2) average to (2,0,1).
            floorCenter = fC / fA;
        }
        else { floorCenter = Vector3.zero; }

        //Do PathNodes
        int ct = node["numAreaPathNodes"].AsInt;
        // Area path nodes are stored as flat keys areaPathNode0 to areaPathNodeN-1, with N in
        // numAreaPathNodes, rather than as an array.
        for (int i = 0; i < ct; i++)
        {
            string pn = "areaPathNode" + i;
            PathNode pnode = InputController.instance.LoadAreaPathNode(Vector3.zero, node[pn]["name"]);
            // Rotation is set before parenting, and parenting keeps world rotation. The position
            // is set after parenting, so x, y and z are taken as local to floorHolderGO.
            pnode.transform.rotation = Quaternion.Euler(new Vector3(node[pn]["rotx"].AsFloat, node[pn]["roty"].AsFloat, node[pn]["rotz"].AsFloat));
            pnode.walkthroughNum = node[pn]["walkthroughpos"].AsInt;
            pnode.panAngle = node[pn]["panAngle"].AsFloat;
            pnode.transform.parent = floorHolderGO.transform;
            pnode.transform.localPosition = new Vector3(node[pn]["x"].AsFloat, node[pn]["y"].AsFloat, node[pn]["z"].AsFloat);
            pnode.id = node[pn]["id"].AsInt;
            //Blocked connections
            int cnt2 = node[pn]["blockedCount"].AsInt;
            // Blocked ids sit under keys blocked0 to blockedN-1, with N in blockedCount, and are
            // appended in that order.
            for (int b = 0; b < cnt2; b++)
            {
                string blcID = "blocked" + b;
                pnode.blockedConnections.Add(node[pn][blcID].AsInt);
            }
        }
        // ct is reused for plain path nodes, which load only a position, an id and blocked
        // connections.
        ct = node["numPathNodes"].AsInt;
        for (int i = 0; i < ct; i++)
        {
            string pn = "pathNode" + i;
            PathNode pnode = InputController.instance.LoadPathNode(Vector3.zero);
            pnode.transform.parent = floorHolderGO.transform;
            pnode.transform.localPosition = new Vector3(node[pn]["x"].AsFloat, node[pn]["y"].AsFloat, node[pn]["z"].AsFloat);
            pnode.id = node[pn]["id"].AsInt;
            //Blocked connections
            int cnt2 = node[pn]["blockedCount"].AsInt;
            for (int b = 0; b < cnt2; b++)
            {
                string blcID = "blocked" + b;
                pnode.blockedConnections.Add(node[pn][blcID].AsInt);
            }
        }
    }

}
