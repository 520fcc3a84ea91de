/*
 * Keeps a static registry of waypoints and links each one both ways to every other node it has a
 * clear line of sight to. Update rebuilds a node's links whenever it moves. GeneratePath runs a
 * Dijkstra-style search over those links and skips any link marked blocked by id. The distance and
 * prev fields are per-search scratch state on every node, and they are reset at the start of each
 * search. The context menu sets the walkthrough number and pan angle, and the walker reads them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using World;

public class PathNode : Placeable
{
    public static List<PathNode> allNodes = new List<PathNode>();

    private static int nextId = 0;
    private int _id = 0;
    public int id
    {
        get { return this._id; }
        // Setting an id above nextId moves nextId past it; with nextId 0, setting 5 makes nextId
        // 6, while setting an id equal to nextId leaves it unchanged.
        set { this._id = value; if (value > nextId) { nextId = value + 1; } }
    }

    public enum Type
    {
        Area,
        Path
    }

    public Type type;

    [HideInInspector]
    public List<PathNode> connections;

    [HideInInspector]
    public List<int> blockedConnections;

    private Vector3 lastPos;

    private float distance;
    private PathNode prev;

    [SerializeField]
    private LayerMask losLayerMask;


    [HideInInspector]
    public int walkthroughNum = 0;
    [HideInInspector]
    public float panAngle = 0;

    protected override void Start()
	{
		allNodes.Add(this);
		connections = new List<PathNode>();
		// A zero lastPos makes the first Update rebuild links, unless the node sits exactly at the
		// origin.
		lastPos = Vector3.zero;
		Reset();

		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer r in renderers)
		{
			// Child meshes are hidden at runtime; the gizmos below show nodes in the editor.
			r.enabled = false;
		}
        
         base.Start();
        
    }

    protected override void OnDestroy()
    {
        if (connections != null)
        {
            // Each neighbor drops this node from its list, so none keeps a link to a destroyed
            // node.
            foreach (PathNode node in connections)
            {
                node.RemoveConnection(this);
            }
        }
        allNodes.Remove(this);
        base.OnDestroy();
    }

    protected override void Update()
    {
        // Links are recomputed only on frames where the position has changed since the last frame.
        if (lastPos != transform.position)
        {
            LoadConnections();
        }

        lastPos = transform.position;
        base.Update();
        
    }

    public void SetType(Type type)
    {
        this.type = type;
    }

    /// <summary>
    /// Every other node with a clear line of sight is linked, with no distance limit, even though
    /// the list is called inRange.
    /// </summary>
    private void LoadConnections()
    {
        // Disconnect from all current connections
        foreach (PathNode node in connections)
		{
		    node.RemoveConnection(this);
		}
		connections.Clear();

        // Check if neighboring nodes can be connected to
        PathNode[] nodes = GameObject.FindObjectsOfType<PathNode>();
		List<PathNode> inRange = new List<PathNode>();
		foreach (PathNode node in nodes)
		{
		    if (node.gameObject != this.gameObject)
		    {
                inRange.Add(node);

            }
		}

        //second part is for seeing which nodes blocked our path in terms of line of sight
		List<PathNode> blocked = new List<PathNode>();
		foreach (PathNode node in inRange)
		{
			// Check line of sight
			if (Physics.Linecast(this.transform.position, node.transform.position, losLayerMask,QueryTriggerInteraction.Ignore))
			{
                       blocked.Add(node);
            }
		}

		foreach (PathNode node in blocked)
		{
			inRange.Remove(node);
		}
		
		// Connect to the remaining nodes   

		foreach (PathNode node in inRange)
		{
                AddConnection(node);
                // Links are added on both sides; AddConnection skips duplicates.
                node.AddConnection(this);
        }

	}

	public void Reset()
	{
		distance = float.MaxValue;
		prev = null;
	}

	public void AddConnection(PathNode node)
	{
		if (!HasConnection(node))
		{
			connections.Add(node);
		}
	}

	public void RemoveConnection(PathNode node)
	{
		connections.Remove(node);
	}

	public bool HasConnection(PathNode node)
	{
		if (node == null)
		{
			return false;
		}

		foreach (PathNode currentNode in connections)
		{
			if (currentNode == node)
			{
				return true;
			}
		}

		return false;
	}

	public bool HasBlockedConnection(PathNode node)
	{
		if (node == null)
		{
			return false;
		}

		// Blocked links are kept as ids and only make the search skip an edge; the connection
		// itself stays in place.
		foreach (int i in blockedConnections)
		{
			if (i == node.id)
			{
				return true;
			}
		}

		return false;
	}

	public void BlockConnectionById(int id)
	{
		// The Contains check ends the mutual call: A blocks B, B then blocks A, and A already
		// holds B's id, so the recursion stops.
		if (!blockedConnections.Contains(id))
		{
			blockedConnections.Add(id);

			PathNode other = FindNodeById(id);
			if (other != null)
			{
				other.BlockConnectionById(this.id);
			}
		}
	}

	public PathNode FindNodeById(int id)
	{
		foreach (PathNode node in allNodes)
		{
			if (node.id == id)
			{
				return node;
			}
		}
		return null;
	}

	public List<PathNode> GeneratePath(PathNode end)
	{
		// Reset all nodes
		foreach (PathNode node in allNodes)
		{
			node.Reset();
		}

		// Add all nodes to the tovisit list
		GameObject[] nodeArray = GameObject.FindGameObjectsWithTag("PathNode");
		List<PathNode> toVisit = new List<PathNode>();
		foreach (GameObject nodeObject in nodeArray)
		{
			PathNode node = nodeObject.GetComponent<PathNode>();
			toVisit.Add(node);
		}

		// The start and end are added even when they are not tagged PathNode, such as area nodes.
		if (!toVisit.Contains(this))
		{
			toVisit.Add(this);
		}

		if (!toVisit.Contains(end))
		{
			toVisit.Add(end);
		}

		/*
         * Visit unvisited nodes and perform Dijkstra's algorithm to find the shortest path
         */
		PathNode current = this;
		// The start gets distance 0 while every other node holds float.MaxValue after Reset, so
		// the first scan keeps the start.
		current.distance = 0;
		while (toVisit.Count > 0)
		{
			// Find the closest node to visit
			foreach (PathNode node in toVisit)
			{
				// A linear scan picks the unsettled node with the smallest distance; current is
				// null on later passes, so the first node seen seeds the comparison.
				if (current == null || node.distance < current.distance)
				{
					current = node;
				}
			}

			toVisit.Remove(current);

			// Early out once the end node is in line of sight
			if (!Physics.Linecast(current.transform.position, end.transform.position, losLayerMask, QueryTriggerInteraction.Ignore))
			{
				end.prev = current;
				break;
			}

			// For each connection
			foreach (PathNode node in current.connections)
			{
				// Already-settled nodes and links this node marks as blocked are skipped.
				if (toVisit.Contains(node) == false || current.HasBlockedConnection(node))
				{
					continue;
				}

				float altDist = current.distance + Vector3.Distance(current.transform.position, node.transform.position);
				if (altDist < node.distance)
				{
					node.distance = altDist;
					node.prev = current;
				}
			}

			current = null;
		}

		// Pack the path in reverse
		List<PathNode> result = new List<PathNode>();
		PathNode pathFromHere = end;
		result.Add(end);
		// The path follows prev links back from end; Reset cleared prev on every node, so the
		// chain stops at the start.
		while (pathFromHere.prev != null)
		{
			if (pathFromHere.prev == pathFromHere)
			{
				Debug.Log("PathNode previous is itself. Infinite loop! Returning null path.");
				result.Clear();
				break;
			}
			result.Add(pathFromHere.prev);
			if (pathFromHere.prev.tag == "PathNode")
			{
				// Each path node is turned to look at the node after it, so a walker that matches
				// a node's rotation on arrival faces the next node.
				pathFromHere.prev.transform.LookAt(pathFromHere.transform);
			}
			pathFromHere = pathFromHere.prev;
		}
		// Reversed so the list runs from the start to end.
		result.Reverse();
		return result;
	}

	protected override void ShowContextMenu(bool show)
	{
		if (contextMenu != null)
		{
			contextMenu.GetComponent<PathNodeContextMenu>().currentNode = this;
			base.ShowContextMenu(show);
		}
	}

	private void OnDrawGizmos()
	{
		if (type == Type.Area)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(transform.position, 0.4f);

			Gizmos.color = Color.blue;
			Gizmos.DrawLine(transform.position, transform.position + transform.forward * 2.5f);
		}
		else
		{
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(transform.position, 0.4f);
		}

	}
}
