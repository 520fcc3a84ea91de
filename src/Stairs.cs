/*
 * Builds a staircase as a tree of GameObjects from two lists of floor-plane points, lpoints for
 * the left side and rpoints for the right, where each point's x maps to world x and its y to world
 * z. CreateStairCase walks consecutive point pairs and, for each step, asks CreateCustomCuboid for
 * eight-corner boxes: a tread, an optional riser and an invisible sloped collider. It also adds
 * optional black front lines, and posts and rails made from primitive cubes. CreateCustomCuboid
 * turns eight corners into a flat-shaded mesh with planar UVs, tangents from TangentSolver and a
 * MeshCollider on the Floor layer.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class Stairs : MonoBehaviour
{
    /// <summary>
    /// Multiplies world x and z to give every cuboid's UVs. At 1, one texture repeat spans one
    /// world unit; at 2, it repeats twice per unit. It is static, so a change affects only cuboids
    /// built afterwards.
    /// </summary>
    public static float textureScale = 1f;
    public AreaDef myArea;

    public Stairs()
    {
    }

    /// <summary>
    /// Builds one step per pair of consecutive points, so n points give n-1 steps, and rpoints
    /// needs at least as many points as lpoints. With fewer than two points the loop never runs and
    /// an empty Stair object is returned. Step j's footprint is the quad lpoints[j], lpoints[j+1],
    /// rpoints[j+1], rpoints[j]. rm supplies the railing flags and InputController.instance
    /// supplies BWMode, so both must be non-null.
    /// </summary>
    public static GameObject CreateStairCase(Vector2[] lpoints, Vector2[] rpoints, bool riser, float startY, float stepHeight, float treadHeight, Material _riserMaterial, Material _treadMaterial, Vector3 offset, AreaDef rm)
    {
        // y is the top of the current tread. Example: with startY 0, stepHeight 0.2 and
        // treadHeight 0.05, step 0's tread spans 0.15 to 0.2 and step 1's spans 0.35 to 0.4,
        // because y grows by stepHeight at the end of each pass.
        float y = startY + stepHeight;
        GameObject stair = new GameObject("Stair");
        stair.layer = LayerMask.NameToLayer("Floor");
        // lastLeftRailTop and lastRightRailTop hold the previous step's left and right handrail
        // tops. Vector3.zero means there is no earlier step yet, so the first step gets posts but
        // no rail.
        Vector3 lastLeftRailTop = Vector3.zero;
        Vector3 lastRightRailTop = Vector3.zero;
        // A single scratch array serves every box, and each block below sets all eight entries
        // before its CreateCustomCuboid call. Entries 0-3 are the top face and 4-7 the bottom
        // face, in the same order: left j, left j+1, right j+1, right j.
        Vector3[] corners = new Vector3[8];
        // One black unlit material, shared by every front line of this staircase, is created
        // whether or not BWMode is on.
        Material material = new Material(Shader.Find("Unlit/Color"));
        material.color = Color.black;
        for (int j = 0; j < lpoints.Length - 1; j++)
        {
            corners[0] = new Vector3();
            corners[0].x = lpoints[j].x;
            corners[0].y = y;
            corners[0].z = lpoints[j].y;
            corners[1] = new Vector3();
            corners[1].x = lpoints[j + 1].x;
            corners[1].y = y;
            corners[1].z = lpoints[j + 1].y;
            corners[2] = new Vector3();
            corners[2].x = rpoints[j + 1].x;
            corners[2].y = y;
            corners[2].z = rpoints[j + 1].y;
            corners[3] = new Vector3();
            corners[3].x = rpoints[j].x;
            corners[3].y = y;
            corners[3].z = rpoints[j].y;
            corners[4] = new Vector3();
            corners[4].x = lpoints[j].x;
            corners[4].y = y - treadHeight;
            corners[4].z = lpoints[j].y;
            corners[5] = new Vector3();
            corners[5].x = lpoints[j + 1].x;
            corners[5].y = y - treadHeight;
            corners[5].z = lpoints[j + 1].y;
            corners[6] = new Vector3();
            corners[6].x = rpoints[j + 1].x;
            corners[6].y = y - treadHeight;
            corners[6].z = rpoints[j + 1].y;
            corners[7] = new Vector3();
            corners[7].x = rpoints[j].x;
            corners[7].y = y - treadHeight;
            corners[7].z = rpoints[j].y;

            // The tread is a slab treadHeight thick with its top at y. CreateCustomCuboid gives it
            // the floor material, which _treadMaterial then replaces.
            GameObject part = Stairs.CreateCustomCuboid(corners);
            part.GetComponent<Renderer>().material = _treadMaterial;
            part.GetComponent<Renderer>().reflectionProbeUsage = ReflectionProbeUsage.Off;
            part.transform.parent = stair.transform;
            part.tag = "Stairs";
            // Front line: a 0.05-wide strip at the j edge, running from 0.2 above the tread down
            // to its underside. It overwrites corners, so the railing code below reads tread
            // vertices only outside this mode.
            if (InputController.instance.BWMode)
            {
                // These are unit directions from the j edge toward the j+1 edge on each side. The
                // strip reaches lineWidth along them, so with 0.05 it covers the first 0.05 units
                // of the tread's depth.
                Vector2 leftDirection = new Vector2(lpoints[j + 1].x - lpoints[j].x, lpoints[j + 1].y - lpoints[j].y).normalized;
                Vector2 rightDirection = new Vector2(rpoints[j + 1].x - rpoints[j].x, rpoints[j + 1].y - rpoints[j].y).normalized;
                float lineWidth = 0.05f;
                corners[0] = new Vector3();
                corners[0].x = lpoints[j].x;
                corners[0].y = y + 0.2f;
                corners[0].z = lpoints[j].y;
                corners[1] = new Vector3();
                corners[1].x = lpoints[j].x + leftDirection.x * lineWidth;
                corners[1].y = y + 0.2f;
                corners[1].z = lpoints[j].y + leftDirection.y * lineWidth;
                corners[2] = new Vector3();
                corners[2].x = rpoints[j].x + rightDirection.x * lineWidth;
                corners[2].y = y + 0.2f;
                corners[2].z = rpoints[j].y + rightDirection.y * lineWidth;
                corners[3] = new Vector3();
                corners[3].x = rpoints[j].x;
                corners[3].y = y + 0.2f;
                corners[3].z = rpoints[j].y;
                corners[4] = new Vector3();
                corners[4].x = lpoints[j].x;
                corners[4].y = y - treadHeight;
                corners[4].z = lpoints[j].y;
                corners[5] = new Vector3();
                corners[5].x = lpoints[j].x + leftDirection.x * lineWidth;
                corners[5].y = y - treadHeight;
                corners[5].z = lpoints[j].y + leftDirection.y * lineWidth;
                corners[6] = new Vector3();
                corners[6].x = rpoints[j].x + rightDirection.x * lineWidth;
                corners[6].y = y - treadHeight;
                corners[6].z = rpoints[j].y + rightDirection.y * lineWidth;
                corners[7] = new Vector3();
                corners[7].x = rpoints[j].x;
                corners[7].y = y - treadHeight;
                corners[7].z = rpoints[j].y;
                part = Stairs.CreateCustomCuboid(corners);
                part.GetComponent<Renderer>().material = material;
                part.GetComponent<Renderer>().reflectionProbeUsage = ReflectionProbeUsage.Off;
                part.transform.parent = stair.transform;
                part.tag = "Stairs";
                part.name = "FrontLine";
            }
            if (rm.isRailingLeft || rm.isRailingRight)
            {
                if (!InputController.instance.BWMode)
                {
                    // Rail anchors start at the midpoint of each side edge of the tread's top
                    // face, and each is pulled 0.1 toward the other side so the posts stand inside
                    // the tread. Example: midpoints at x 0 and x 1 on the same z give anchors at x
                    // 0.1 and x 0.9.
                    Vector3 leftRailEnd = (corners[0] + corners[1]) / 2f;
                    Vector3 rightRailEnd = (corners[2] + corners[3]) / 2f;
                    leftRailEnd = Vector3.MoveTowards(leftRailEnd, rightRailEnd, 0.1f);
                    rightRailEnd = Vector3.MoveTowards(rightRailEnd, leftRailEnd, 0.1f);
                    if (rm.isRailingLeft && rm.isRailingLeftPosts)
                    {
                        // The post is 0.75 tall and centred 0.375 above the anchor, so it spans
                        // from the tread top to rail height. It is turned to face along the side
                        // edge.
                        GameObject post = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        post.transform.position = leftRailEnd + Vector3.up * 0.375f;
                        post.transform.localScale = new Vector3(0.03f, 0.75f, 0.03f);
                        post.transform.forward = (corners[1] - corners[0]).normalized;
                        post.transform.parent = stair.transform;
                        post.tag = "Stairs";
                    }
                    if (rm.isRailingRight && rm.isRailingRightPosts)
                    {
                        GameObject post = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        post.transform.position = rightRailEnd + Vector3.up * 0.375f;
                        post.transform.localScale = new Vector3(0.03f, 0.75f, 0.03f);
                        post.transform.forward = (corners[2] - corners[3]).normalized;
                        post.transform.parent = stair.transform;
                        post.tag = "Stairs";
                    }
                    // Rail tops sit 0.75 above the anchors, level with the post tops.
                    Vector3 leftRailTop = leftRailEnd + Vector3.up * 0.75f;
                    Vector3 rightRailTop = rightRailEnd + Vector3.up * 0.75f;
                    if (lastLeftRailTop != Vector3.zero)
                    {
                        if (rm.isRailingLeft)
                        {
                            // The rail joins the previous step's rail top to this one's. Its
                            // length gets 0.2 extra, and because it is centred on the midpoint it
                            // overhangs 0.1 at each end. Example: tops 0.3 apart horizontally and
                            // 0.2 vertically give about 0.36 + 0.2 = 0.56.
                            GameObject rail = GameObject.CreatePrimitive(PrimitiveType.Cube);
                            rail.transform.position = (lastLeftRailTop + leftRailTop) / 2f;
                            rail.transform.forward = (leftRailTop - lastLeftRailTop).normalized;
                            if (j == 1)
                            {
                                rail.transform.localScale = new Vector3(0.05f, 0.03f, (leftRailTop - lastLeftRailTop).magnitude + 0.2f);
                            }
                            else
                            {
                                rail.transform.localScale = new Vector3(0.05f, 0.03f, (leftRailTop - lastLeftRailTop).magnitude + 0.2f);
                            }
                            rail.transform.parent = stair.transform;
                            rail.tag = "Stairs";
                        }
                        if (rm.isRailingRight)
                        {
                            GameObject rail = GameObject.CreatePrimitive(PrimitiveType.Cube);
                            rail.transform.position = (lastRightRailTop + rightRailTop) / 2f;
                            rail.transform.forward = (rightRailTop - lastRightRailTop).normalized;
                            if (j == 1)
                            {
                                rail.transform.localScale = new Vector3(0.05f, 0.03f, (rightRailTop - lastRightRailTop).magnitude + 0.2f);
                            }
                            else
                            {
                                rail.transform.localScale = new Vector3(0.05f, 0.03f, (rightRailTop - lastRightRailTop).magnitude + 0.2f);
                            }
                            rail.transform.parent = stair.transform;
                            rail.tag = "Stairs";
                        }
                    }
                    // Storing this step's tops lets the next step's rails join them; this is
                    // reached only with railing on and BWMode off.
                    lastLeftRailTop = leftRailTop;
                    lastRightRailTop = rightRailTop;
                }
            }
            // The riser fills the space under the tread, from its underside at y - treadHeight
            // down to y - stepHeight, which is the previous tread's top (or startY for step 0).
            // With stepHeight 0.2 and treadHeight 0.05 it is 0.15 tall.
            if (riser)
            {
                corners[0] = new Vector3();
                corners[0].x = lpoints[j].x;
                corners[0].y = y - treadHeight;
                corners[0].z = lpoints[j].y;
                corners[1] = new Vector3();
                corners[1].x = lpoints[j + 1].x;
                corners[1].y = y - treadHeight;
                corners[1].z = lpoints[j + 1].y;
                corners[2] = new Vector3();
                corners[2].x = rpoints[j + 1].x;
                corners[2].y = y - treadHeight;
                corners[2].z = rpoints[j + 1].y;
                corners[3] = new Vector3();
                corners[3].x = rpoints[j].x;
                corners[3].y = y - treadHeight;
                corners[3].z = rpoints[j].y;
                corners[4] = new Vector3();
                corners[4].x = lpoints[j].x;
                corners[4].y = y - stepHeight;
                corners[4].z = lpoints[j].y;
                corners[5] = new Vector3();
                corners[5].x = lpoints[j + 1].x;
                corners[5].y = y - stepHeight;
                corners[5].z = lpoints[j + 1].y;
                corners[6] = new Vector3();
                corners[6].x = rpoints[j + 1].x;
                corners[6].y = y - stepHeight;
                corners[6].z = rpoints[j + 1].y;
                corners[7] = new Vector3();
                corners[7].x = rpoints[j].x;
                corners[7].y = y - stepHeight;
                corners[7].z = rpoints[j].y;

                part = Stairs.CreateCustomCuboid(corners);
                part.GetComponent<Renderer>().material = _riserMaterial;
                part.GetComponent<Renderer>().reflectionProbeUsage = ReflectionProbeUsage.Off;
                part.transform.parent = stair.transform;
                part.tag = "Stairs";
                // From the second step on, a wedge is added under the riser. Its top is at y -
                // stepHeight. Along the j edge its bottom sits a further stepHeight lower, and
                // along the j+1 edge top and bottom meet, so it has no thickness there.
                if (j > 0)
                {
                    corners[0] = new Vector3();
                    corners[0].x = lpoints[j].x;
                    corners[0].y = y - stepHeight;
                    corners[0].z = lpoints[j].y;
                    corners[1] = new Vector3();
                    corners[1].x = lpoints[j + 1].x;
                    corners[1].y = y - stepHeight;
                    corners[1].z = lpoints[j + 1].y;
                    corners[2] = new Vector3();
                    corners[2].x = rpoints[j + 1].x;
                    corners[2].y = y - stepHeight;
                    corners[2].z = rpoints[j + 1].y;
                    corners[3] = new Vector3();
                    corners[3].x = rpoints[j].x;
                    corners[3].y = y - stepHeight;
                    corners[3].z = rpoints[j].y;
                    corners[4] = new Vector3();
                    corners[4].x = lpoints[j].x;
                    corners[4].y = y - stepHeight - stepHeight;
                    corners[4].z = lpoints[j].y;
                    corners[5] = new Vector3();
                    corners[5].x = lpoints[j + 1].x;
                    corners[5].y = y - stepHeight;
                    corners[5].z = lpoints[j + 1].y;
                    corners[6] = new Vector3();
                    corners[6].x = rpoints[j + 1].x;
                    corners[6].y = y - stepHeight;
                    corners[6].z = rpoints[j + 1].y;
                    corners[7] = new Vector3();
                    corners[7].x = rpoints[j].x;
                    corners[7].y = y - stepHeight - stepHeight;
                    corners[7].z = rpoints[j].y;

                    part = Stairs.CreateCustomCuboid(corners);
                    part.GetComponent<Renderer>().material = _riserMaterial;
                    part.GetComponent<Renderer>().reflectionProbeUsage = ReflectionProbeUsage.Off;
                    part.transform.parent = stair.transform;
                    part.tag = "Stairs";
                }
            }
            // This adds a sloped box from this tread's top at the j edge up to the next tread's
            // top at the j+1 edge, with its bottom flat at y. The renderer is turned off but the
            // MeshCollider stays, giving a continuous slope for collisions. The last step has no
            // next tread and is skipped.
            if (j > -1 && j < lpoints.Length - 2)
            {
                corners[0] = new Vector3();
                corners[0].x = lpoints[j].x;
                corners[0].y = y;
                corners[0].z = lpoints[j].y;
                corners[1] = new Vector3();
                corners[1].x = lpoints[j + 1].x;
                corners[1].y = y + stepHeight;
                corners[1].z = lpoints[j + 1].y;
                corners[2] = new Vector3();
                corners[2].x = rpoints[j + 1].x;
                corners[2].y = y + stepHeight;
                corners[2].z = rpoints[j + 1].y;
                corners[3] = new Vector3();
                corners[3].x = rpoints[j].x;
                corners[3].y = y;
                corners[3].z = rpoints[j].y;
                corners[4] = new Vector3();
                corners[4].x = lpoints[j].x;
                corners[4].y = y;
                corners[4].z = lpoints[j].y;
                corners[5] = new Vector3();
                corners[5].x = lpoints[j + 1].x;
                corners[5].y = y;
                corners[5].z = lpoints[j + 1].y;
                corners[6] = new Vector3();
                corners[6].x = rpoints[j + 1].x;
                corners[6].y = y;
                corners[6].z = rpoints[j + 1].y;
                corners[7] = new Vector3();
                corners[7].x = rpoints[j].x;
                corners[7].y = y;
                corners[7].z = rpoints[j].y;

                part = Stairs.CreateCustomCuboid(corners);
                part.GetComponent<Renderer>().material = _riserMaterial;
                part.GetComponent<Renderer>().reflectionProbeUsage = ReflectionProbeUsage.Off;
                part.GetComponent<Renderer>().enabled = false;
                part.transform.parent = stair.transform;
                part.tag = "Stairs";
            }
            y += stepHeight;
        }
        // Children kept their world positions under a parent created at the origin, so moving the
        // parent by offset moves the whole staircase together.
        stair.transform.position += offset;
        return stair;
    }

    /// <summary>
    /// Expects eight corners ordered as in CreateStairCase: 0-3 are one face and 4-7 the opposite
    /// face in matching order. The triangle list indexes 0 to 7, so fewer corners fail and extra
    /// ones are left out of the flat mesh. Returns a new object on the Floor layer with
    /// InputController.instance's floor material, which callers may replace.
    /// </summary>
    public static GameObject CreateCustomCuboid(Vector3[] vertices)
    {
        GameObject cuboid = new GameObject("cube");
        cuboid.layer = LayerMask.NameToLayer("Floor");
        cuboid.AddComponent<MeshFilter>();
        cuboid.AddComponent<MeshCollider>();
        cuboid.AddComponent<MeshRenderer>();
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        // There are twelve triangles, two for each of the box's six faces.
        int[] triangles = new int[]
        {
            0, 1, 2,
            0, 2, 3,
            4, 0, 7,
            7, 0, 3,
            4, 5, 1,
            4, 1, 0,
            7, 3, 2,
            2, 6, 7,
            2, 1, 5,
            5, 6, 2,
            4, 7, 6,
            6, 5, 4
        };
        // UVs are a planar projection onto world x and z, so top and bottom faces tile by world
        // position and adjacent steps line up. On vertical faces the UVs do not change with
        // height.
        Vector2[] uvs = new Vector2[vertices.Length];
        uvs[0] = new Vector2(vertices[0].x * Stairs.textureScale, vertices[0].z * Stairs.textureScale);
        uvs[1] = new Vector2(vertices[1].x * Stairs.textureScale, vertices[1].z * Stairs.textureScale);
        uvs[2] = new Vector2(vertices[2].x * Stairs.textureScale, vertices[2].z * Stairs.textureScale);
        uvs[3] = new Vector2(vertices[3].x * Stairs.textureScale, vertices[3].z * Stairs.textureScale);
        uvs[4] = new Vector2(vertices[4].x * Stairs.textureScale, vertices[4].z * Stairs.textureScale);
        uvs[5] = new Vector2(vertices[5].x * Stairs.textureScale, vertices[5].z * Stairs.textureScale);
        uvs[6] = new Vector2(vertices[6].x * Stairs.textureScale, vertices[6].z * Stairs.textureScale);
        uvs[7] = new Vector2(vertices[7].x * Stairs.textureScale, vertices[7].z * Stairs.textureScale);
        mesh.triangles = triangles;
        mesh.uv = uvs;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        TangentSolver.Solve(mesh);
        // The mesh is unwelded: each triangle corner gets its own copy of position and UV, giving
        // 36 vertices for 12 triangles. RecalculateNormals then produces one normal per face, and
        // the box edges stay hard rather than being averaged.
        int[] sharedTriangles = mesh.GetTriangles(0);
        Vector3[] sharedVertices = mesh.vertices;
        Vector2[] sharedUv = mesh.uv;
        int[] flatTriangles = new int[sharedTriangles.Length];
        Vector3[] flatVertices = new Vector3[sharedTriangles.Length];
        Vector2[] flatUv = new Vector2[sharedTriangles.Length];
        for (int i = 0; i < sharedTriangles.Length; i++)
        {
            flatTriangles[i] = i;
            flatVertices[i] = sharedVertices[sharedTriangles[i]];
            flatUv[i] = sharedUv[sharedTriangles[i]];
        }
        Mesh flatMesh = new Mesh();
        flatMesh.vertices = flatVertices;
        flatMesh.uv = flatUv;
        flatMesh.SetTriangles(flatTriangles, 0);
        flatMesh.RecalculateNormals();
        flatMesh.RecalculateBounds();
        // Tangents are solved after RecalculateNormals because TangentSolver.Solve reads the
        // normals.
        TangentSolver.Solve(flatMesh);
        // The eight-vertex mesh only served as the source for the flat copy and is never given to
        // a component, so it is destroyed here.
        Destroy(mesh);
        cuboid.GetComponent<MeshFilter>().mesh = flatMesh;
        cuboid.GetComponent<Renderer>().material = InputController.instance.floorMaterial;
        // The collider uses the same flat mesh as the renderer, so collisions match the visible
        // box.
        cuboid.GetComponent<MeshCollider>().sharedMesh = flatMesh;
        return cuboid;
    }
}
