/*
 * Moves the object it sits on through the PathNode graph with coroutines. WalkTo heads for one
 * node. BeginWalkthrough tours every area node that has a positive walkthrough number, in order,
 * and pans the view at the first and last stops. Walkthrough and PanCamera drive inner enumerators
 * by hand, one MoveNext per frame, and AutoWalk steps TravelToNode and FaceNodeDirAtMovePercent
 * together. All of these share the moveDone, rotDone, movePercent and rotPercent fields, and the
 * rotation step reads the movePercent that the travel step wrote earlier in the same frame. The
 * pathing flag is set while a walk, pan or tour runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class PathFinder : MonoBehaviour
{
	//base speed for moving
	public float speed;
	public bool pathing { get; private set; }

	//For Auto Walk
	private List<PathNode> autoWalkNodes;


	//Keep track of internal moving and rotating
	private bool moveDone;
	private bool rotDone;
	private float dist;
	private float totalDist;
	private float movePercent;
	private float rotPercent;

	/// <summary>
	/// Once a move or rotation passes 97 percent, it jumps to the exact target and finishes.
	/// </summary>
	private const float snapPercent = 0.97f;
	/// <summary>
	/// Seconds to pause at tour stops and between pan swings.
	/// </summary>
	private const float waitTime = 1.5f;

	[SerializeField]
	private LayerMask losLayerMask;

	//Use this for initialization
	void Start()
	{
		speed = 1;
		pathing = false;
		autoWalkNodes = new List<PathNode>();
	}

	public void Stop()
	{
		// Stopping by name only affects coroutines started with the same string, which here is the
		// AutoWalk that WalkTo starts.
		StopCoroutine("AutoWalk");
	}

	public void BeginWalkthrough()
	{
		List<PathNode> toGoTo = new List<PathNode>();

		// Compile a list of the nodes with walkthrough positions
		foreach (PathNode node in PathNode.allNodes) {
			// Only area-tagged nodes numbered 1 or higher join the tour; 0 leaves a node out.
			if (node.tag == "AreaNode" && node.walkthroughNum > 0) {
				toGoTo.Add (node);
			}
		}
		
		// We only begin the walkthrough if nodes exist
		if (toGoTo.Count > 0) {
			
			// Sort the nodes by their ordering
			toGoTo.Sort(delegate(PathNode a, PathNode b) {
				// Numbers 3, 1, 2 are visited in the order 1, 2, 3; List.Sort is unstable, so
				// nodes with equal numbers have no fixed order.
				return a.walkthroughNum.CompareTo(b.walkthroughNum);
			});

			StartCoroutine(Walkthrough(toGoTo));
		}
	}

	public void GeneratePath(PathNode start, PathNode end, out List<PathNode> path)
	{
		path = start.GeneratePath(end);
	}

	public void WalkTo(PathNode target)
	{
		Stop();
		autoWalkNodes.Clear();
		PathNode initialNode = null;
		// With a clear line to the target, the walk is a single straight leg.
		if (Physics.Linecast(transform.position, target.transform.position, losLayerMask, QueryTriggerInteraction.Ignore) == false) {
			initialNode = target;
			autoWalkNodes.Add (initialNode);
		} else {
			// Otherwise the nearest visible node not tagged AreaNode becomes the entry into the
			// graph, and that node computes the rest of the path.
			float minDistance = float.MaxValue;
			foreach (PathNode node in PathNode.allNodes) {
				if (node.tag == "AreaNode") { continue; }
				float dist = Vector3.Distance (transform.position, node.transform.position);
				if (Physics.Linecast (transform.position, node.transform.position, losLayerMask, QueryTriggerInteraction.Ignore) == false && dist < minDistance) {
					minDistance = dist;
					initialNode = node;
				}
			}
			if (initialNode == null) {
				//This path fails, but generate something to be safe for now
				autoWalkNodes.Add(target);
			}else{
				autoWalkNodes = initialNode.GeneratePath(target);
			}
		}

		StartCoroutine ("AutoWalk");
	}

	private IEnumerator Walkthrough(List<PathNode> toGoTo)
	{
		pathing = true;

		int idx = 0;
		PathNode source = null;
		PathNode dest = null;

		Fader fader = GetComponentInChildren<Fader> ();
		IEnumerator fade = fader.FadeIn();
		// Each inner routine advances one step per frame here, and any wait object it yields is
		// not honored by this loop.
		while (fade.MoveNext ()) {
			yield return new WaitForEndOfFrame ();
		}
		yield return new WaitForSeconds(0.25f);
		// The capsule collider is off while the walker is placed on the first stop's position and
		// rotation.
		GetComponent<CapsuleCollider> ().enabled = false;
		transform.position = toGoTo [0].transform.position;
		transform.rotation = toGoTo [0].transform.rotation;
		GetComponent<CapsuleCollider> ().enabled = true;
		yield return new WaitForSeconds (0.25f);
		fade = fader.FadeOut();
		while (fade.MoveNext ()) {
			yield return new WaitForEndOfFrame ();
		}

		// ACTUAL START
		if (toGoTo [0].panAngle > 0) {
			IEnumerator pan = PanCamera (toGoTo [0].panAngle);
			while (pan.MoveNext ()) {
				yield return new WaitForEndOfFrame ();
			}
		} else {
			yield return new WaitForSeconds (waitTime);
		}

		// Each leg walks from stop idx to stop idx+1 along a freshly generated path, so n stops
		// give n-1 legs; with one stop there are no legs and dest stays null.
		while (idx < toGoTo.Count - 1) {

			source = toGoTo [idx];
			dest = toGoTo [idx + 1];

			autoWalkNodes.Clear();
			GeneratePath(source, dest, out autoWalkNodes);
			IEnumerator routine = AutoWalk();
			while (routine.MoveNext ()) {
				yield return new WaitForEndOfFrame ();
			}

			idx++;
		}

		// TERMINAL
		if (dest != null) {
			if (dest.panAngle >= 1) {
				IEnumerator pan = PanCamera (dest.panAngle);
				while (pan.MoveNext ()) {
					yield return new WaitForEndOfFrame ();
				}
			} else {
				yield return new WaitForSeconds (waitTime);
			}

		} else {
			yield return new WaitForSeconds (waitTime);
		}
		pathing = false;
	}

	private IEnumerator PanCamera(float deg)
	{
		Debug.Log ("Panning cam " + deg);
		pathing = true;

		// The pan swings yaw to start+deg, then to start-deg, then back to the saved rotation,
		// pausing between swings; with a start yaw of 90 and deg 30 this gives 120, 60, 90.
		Vector3 ea = transform.rotation.eulerAngles;
		Quaternion q = transform.rotation;

		float r1 = ea.y + deg;
		float r2 = ea.y - deg;
		Quaternion t1 = Quaternion.Euler(ea.x, r1, ea.z);
		Quaternion t2 = Quaternion.Euler(ea.x, r2, ea.z);

		IEnumerator rot = RotateToRotation (t1);
		// The rotation's starting orientation is only read at the first MoveNext, so it is
		// captured after this pause.
		yield return new WaitForSeconds (waitTime);
		while (rot.MoveNext ()) {
			yield return new WaitForEndOfFrame ();
		}

		yield return new WaitForSeconds (waitTime);
		rot = RotateToRotation (t2);
		while (rot.MoveNext ()) {
			yield return new WaitForEndOfFrame ();
		}

		yield return new WaitForSeconds (waitTime);
		rot = RotateToRotation (q);
		while (rot.MoveNext ()) {
			yield return new WaitForEndOfFrame ();
		}

		//Constant pause at end so things syncs
		yield return new WaitForSeconds(waitTime);
		pathing = false;

	}

	private IEnumerator TravelToNode(PathNode node)
	{
		moveDone = false;

		// Calculate the distance to the node
		dist = 0;
		// Progress is measured against the straight distance from the starting point: with a total
		// of 10 and 2 remaining, movePercent is 0.8, and it snaps once less than 0.3 remains.
		totalDist = Vector3.Distance(transform.position, node.transform.position);

		// Move towards the node
		while (!moveDone)
		{
			Vector3 dir = node.transform.position - transform.position;

			// Move the walker towards the node
			Vector3 moveDir = dir.normalized * speed * Time.deltaTime;
			transform.position += moveDir;

			// Update the move percent
			if (totalDist == 0) {
				movePercent = 1.0f;
			} else {
				dist = Vector3.Distance (transform.position, node.transform.position);
				movePercent = 1.0f - dist / totalDist;
			}

			// Snap if percentage reached snap
			if (movePercent > snapPercent)
			{
				movePercent = 1;
				transform.position = node.transform.position;
				moveDone = true;
			}

			yield return new WaitForEndOfFrame();

		}


	}

	private IEnumerator RotateToRotation(Quaternion dest)
	{
		rotDone = false;

		// Obtain the rotation from the beginning and end position
		Quaternion q = transform.rotation;

		rotPercent = 0;
		while (true)
		{
			// rotPercent grows by 0.45 per second, so every turn takes about 0.97/0.45 ≈ 2.2
			// seconds whatever its angle.
			rotPercent += 0.45f * Time.deltaTime;

			transform.rotation = Quaternion.Slerp(q, dest, rotPercent);

			// Snap the rotation if % threshold reached
			if (rotPercent >= snapPercent)
			{
				rotPercent = 1;
				transform.rotation = dest;
				rotDone = true;
				break;
			}

			yield return new WaitForEndOfFrame();
		}

	}

	private IEnumerator FaceNode(PathNode node)
	{
		// Turns toward the node's position at 1 per second, taking about one second.
		Vector3 dir = node.transform.position - transform.position;
		if (dir == Vector3.zero)
		{
			yield return null;
		}

		Quaternion startRot = transform.rotation;
		Quaternion lookRot = Quaternion.LookRotation(dir, Vector3.up);

		rotDone = false;
		rotPercent = 0f;

		while (!rotDone)
		{
			// Slerp towards the direction to the node
			rotPercent += 1f * Time.deltaTime;

			transform.rotation = Quaternion.Slerp(startRot, lookRot, rotPercent);

			// Snap the rotation if % threshold reached
			if (rotPercent > snapPercent)
			{
				rotPercent = 1;
				transform.rotation = lookRot;
				rotDone = true;
			}

			yield return new WaitForEndOfFrame();
		}

	}

	/// <summary>
	/// Blends to the node's own rotation instead of toward its position, taking about one second.
	/// </summary>
	private IEnumerator FaceNodeDir(PathNode node)
	{
		Quaternion startRot = transform.rotation;
		rotDone = false;
		rotPercent = 0f;

		while(!rotDone)
		{

			rotPercent += 1f * Time.deltaTime;
			transform.rotation = Quaternion.Slerp(startRot, node.transform.rotation, rotPercent);

			if (rotPercent > snapPercent)
			{
				rotPercent = 1;
				transform.rotation = node.transform.rotation;
				rotDone = true;				
			}

			yield return new WaitForEndOfFrame();

		}

	}

	private IEnumerator FaceNodeDirAtMovePercent(PathNode node)
	{

		Quaternion startRot = transform.rotation;
		rotDone = false;
		rotPercent = 0f;

		while(!rotDone)
		{

			//time based adjustment
			if (totalDist == 0) {
				rotPercent += Time.deltaTime;
			} else {
				//distance based at start
				if (movePercent <= 0.6f) {
					rotPercent = 0;
				} else {
					rotPercent = (movePercent - 0.6f) / (1.0f - 0.6f);
				}
			}

			transform.rotation = Quaternion.Slerp(startRot, node.transform.rotation, rotPercent);

			if (rotPercent > snapPercent)
			{
				rotPercent = 1;
				transform.rotation = node.transform.rotation;
				rotDone = true;				
			}

			yield return new WaitForEndOfFrame();

		}

	}

	private IEnumerator AutoWalk()
	{
		pathing = true;

		Vector3 startPos = Vector3.zero;
		Vector3 endPos = Vector3.zero;

		int idx = 0;

		// Start at the first node
		PathNode prev = null;
		PathNode next = null;
		// A first node within 0.1 units is treated as already reached and skipped.
		if (Vector3.Distance (transform.position, autoWalkNodes [0].transform.position) < 0.1f) {
			idx++;
		}

		// Face the first node to walk to
		IEnumerator routine = null;
		if (autoWalkNodes.Count > idx) {
			// Before walking, the walker turns in place to face the first node it will actually
			// move to.
			routine = FaceNode (autoWalkNodes [idx]);
		}
		if (routine != null) {
			while (routine.MoveNext ()) {
				yield return new WaitForEndOfFrame ();
			}
		}

		moveDone = false;
		rotDone = false;

		while (idx < autoWalkNodes.Count)
		{
			next = autoWalkNodes[idx];

			startPos = transform.position;
			if (prev != null)
			{
				startPos = prev.transform.position;
			}
			endPos = next.transform.position;

			// Move and rotate towards the node at the same time
			IEnumerator travel = TravelToNode (next);
			IEnumerator rotate = FaceNodeDirAtMovePercent (next);

			// Both enumerators advance once per frame. A finished one just returns false, and the
			// leg ends only when both flags are set; the flags are then cleared for the next leg.
			while (true) {
				travel.MoveNext ();
				rotate.MoveNext ();

				if (moveDone && rotDone) {				
					moveDone = false;
					rotDone = false;
					break;
				}

				yield return new WaitForEndOfFrame ();

			}

			//Update and move to the next node
			prev = next;

			idx++;

			yield return new WaitForEndOfFrame();
		}

		pathing = false;
	}

}
