using UnityEngine;
using UnityEngine.Rendering;

public class Stairs : MonoBehaviour
{
    /// <summary>
    /// Read each time a cuboid is built, so changing it affects only meshes created afterwards.
    /// </summary>
    public static float textureScale = 1f;
    public AreaDef myArea;

    public Stairs()
    {
    }

    /// <summary>
    /// Builds one tread per pair of neighbouring points, so n points give n-1 steps, and rpoints
    /// needs at least as many entries as lpoints. Each Vector2's y becomes world z. With fewer than
    /// two points, the result is an empty "Stair" object moved by offset.
    /// </summary>
    public static GameObject CreateStairCase(Vector2[] lpoints, Vector2[] rpoints, bool riser, float startY, float stepHeight, float treadHeight, Material _riserMaterial, Material _treadMaterial, Vector3 offset, AreaDef rm)
    {
        // The first tread top sits one step above startY. For example, startY 0 and stepHeight 0.2
        // put tread tops at 0.2, 0.4, 0.6.
        float y = startY + stepHeight;
        GameObject gameObject = new GameObject("Stair");
        gameObject.layer = LayerMask.NameToLayer("Floor");
        // zero and vector hold the previous step's left and right handrail tops. Vector3.zero
        // means there is no earlier step yet, so the first step gets posts but no rail.
        Vector3 zero = Vector3.zero;
        Vector3 vector = Vector3.zero;
        Vector3[] array = new Vector3[8];
        // One black material per staircase, used only for the front lines.
        Material material = new Material(Shader.Find("Unlit/Color"));
        material.color = Color.black;
        for (int j = 0; j < lpoints.Length - 1; j++)
        {
            // Vertices 0-3 form the top face and 4-7 the bottom, in the order left j, left j+1,
            // right j+1, right j. CreateCustomCuboid's triangle list depends on this order.
            array[0] = new Vector3();
            array[0].x = lpoints[j].x;
            array[0].y = y;
            array[0].z = lpoints[j].y;
            array[1] = new Vector3();
            array[1].x = lpoints[j + 1].x;
            array[1].y = y;
            array[1].z = lpoints[j + 1].y;
            array[2] = new Vector3();
            array[2].x = rpoints[j + 1].x;
            array[2].y = y;
            array[2].z = rpoints[j + 1].y;
            array[3] = new Vector3();
            array[3].x = rpoints[j].x;
            array[3].y = y;
            array[3].z = rpoints[j].y;
            array[4] = new Vector3();
            array[4].x = lpoints[j].x;
            array[4].y = y - treadHeight;
            array[4].z = lpoints[j].y;
            array[5] = new Vector3();
            array[5].x = lpoints[j + 1].x;
            array[5].y = y - treadHeight;
            array[5].z = lpoints[j + 1].y;
            array[6] = new Vector3();
            array[6].x = rpoints[j + 1].x;
            array[6].y = y - treadHeight;
            array[6].z = rpoints[j + 1].y;
            array[7] = new Vector3();
            array[7].x = rpoints[j].x;
            array[7].y = y - treadHeight;
            array[7].z = rpoints[j].y;

            GameObject gameObject2 = Stairs.CreateCustomCuboid(array);
            gameObject2.GetComponent<Renderer>().material = _treadMaterial;
            gameObject2.GetComponent<Renderer>().reflectionProbeUsage = ReflectionProbeUsage.Off;
            gameObject2.transform.parent = gameObject.transform;
            gameObject2.tag = "Stairs";
            // Front line: a 0.05-wide strip at the j edge, running from 0.2 above the tread down
            // to its underside. It overwrites array, so the railing code below reads tread
            // vertices only outside this mode.
            if (InputController.instance.BWMode)
            {
                Vector2 normalized = new Vector2(lpoints[j + 1].x - lpoints[j].x, lpoints[j + 1].y - lpoints[j].y).normalized;
                Vector2 normalized2 = new Vector2(rpoints[j + 1].x - rpoints[j].x, rpoints[j + 1].y - rpoints[j].y).normalized;
                float num = 0.05f;
                array[0] = new Vector3();
                array[0].x = lpoints[j].x;
                array[0].y = y + 0.2f;
                array[0].z = lpoints[j].y;
                array[1] = new Vector3();
                array[1].x = lpoints[j].x + normalized.x * num;
                array[1].y = y + 0.2f;
                array[1].z = lpoints[j].y + normalized.y * num;
                array[2] = new Vector3();
                array[2].x = rpoints[j].x + normalized2.x * num;
                array[2].y = y + 0.2f;
                array[2].z = rpoints[j].y + normalized2.y * num;
                array[3] = new Vector3();
                array[3].x = rpoints[j].x;
                array[3].y = y + 0.2f;
                array[3].z = rpoints[j].y;
                array[4] = new Vector3();
                array[4].x = lpoints[j].x;
                array[4].y = y - treadHeight;
                array[4].z = lpoints[j].y;
                array[5] = new Vector3();
                array[5].x = lpoints[j].x + normalized.x * num;
                array[5].y = y - treadHeight;
                array[5].z = lpoints[j].y + normalized.y * num;
                array[6] = new Vector3();
                array[6].x = rpoints[j].x + normalized2.x * num;
                array[6].y = y - treadHeight;
                array[6].z = rpoints[j].y + normalized2.y * num;
                array[7] = new Vector3();
                array[7].x = rpoints[j].x;
                array[7].y = y - treadHeight;
                array[7].z = rpoints[j].y;
                gameObject2 = Stairs.CreateCustomCuboid(array);
                gameObject2.GetComponent<Renderer>().material = material;
                gameObject2.GetComponent<Renderer>().reflectionProbeUsage = ReflectionProbeUsage.Off;
                gameObject2.transform.parent = gameObject.transform;
                gameObject2.tag = "Stairs";
                gameObject2.name = "FrontLine";
            }
            if (rm.isRailingLeft || rm.isRailingRight)
            {
                if (!InputController.instance.BWMode)
                {
                    // Rail ends are the midpoints of the tread's left and right edges, each pulled
                    // 0.1 toward the other.
                    Vector3 vector2 = (array[0] + array[1]) / 2f;
                    Vector3 vector3 = (array[2] + array[3]) / 2f;
                    vector2 = Vector3.MoveTowards(vector2, vector3, 0.1f);
                    vector3 = Vector3.MoveTowards(vector3, vector2, 0.1f);
                    if (rm.isRailingLeft && rm.isRailingLeftPosts)
                    {
                        GameObject gameObject3 = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        // A cube primitive is one unit tall, so centring it at +0.375 with height
                        // 0.75 stands the post on the tread top.
                        gameObject3.transform.position = vector2 + Vector3.up * 0.375f;
                        gameObject3.transform.localScale = new Vector3(0.03f, 0.75f, 0.03f);
                        gameObject3.transform.forward = (array[1] - array[0]).normalized;
                        gameObject3.transform.parent = gameObject.transform;
                        gameObject3.tag = "Stairs";
                    }
                    if (rm.isRailingRight && rm.isRailingRightPosts)
                    {
                        GameObject gameObject3 = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        gameObject3.transform.position = vector3 + Vector3.up * 0.375f;
                        gameObject3.transform.localScale = new Vector3(0.03f, 0.75f, 0.03f);
                        gameObject3.transform.forward = (array[2] - array[3]).normalized;
                        gameObject3.transform.parent = gameObject.transform;
                        gameObject3.tag = "Stairs";
                    }
                    Vector3 vector4 = vector2 + Vector3.up * 0.75f;
                    Vector3 vector5 = vector3 + Vector3.up * 0.75f;
                    if (zero != Vector3.zero)
                    {
                        if (rm.isRailingLeft)
                        {
                            GameObject gameObject3 = GameObject.CreatePrimitive(PrimitiveType.Cube);
                            gameObject3.transform.position = (zero + vector4) / 2f;
                            gameObject3.transform.forward = (vector4 - zero).normalized;
                            if (j == 1)
                            {
                                // The extra 0.2 makes each rail segment overhang by 0.1 at both
                                // ends, so consecutive segments overlap at the joints.
                                gameObject3.transform.localScale = new Vector3(0.05f, 0.03f, (vector4 - zero).magnitude + 0.2f);
                            }
                            else
                            {
                                gameObject3.transform.localScale = new Vector3(0.05f, 0.03f, (vector4 - zero).magnitude + 0.2f);
                            }
                            gameObject3.transform.parent = gameObject.transform;
                            gameObject3.tag = "Stairs";
                        }
                        if (rm.isRailingRight)
                        {
                            GameObject gameObject3 = GameObject.CreatePrimitive(PrimitiveType.Cube);
                            gameObject3.transform.position = (vector + vector5) / 2f;
                            gameObject3.transform.forward = (vector5 - vector).normalized;
                            if (j == 1)
                            {
                                gameObject3.transform.localScale = new Vector3(0.05f, 0.03f, (vector5 - vector).magnitude + 0.2f);
                            }
                            else
                            {
                                gameObject3.transform.localScale = new Vector3(0.05f, 0.03f, (vector5 - vector).magnitude + 0.2f);
                            }
                            gameObject3.transform.parent = gameObject.transform;
                            gameObject3.tag = "Stairs";
                        }
                    }
                    // Stored for the next step, and updated only on steps where railings are
                    // built.
                    zero = vector4;
                    vector = vector5;
                }
            }
            // The riser fills the space from the tread underside down to the previous step's
            // height.
            if (riser)
            {
                array[0] = new Vector3();
                array[0].x = lpoints[j].x;
                array[0].y = y - treadHeight;
                array[0].z = lpoints[j].y;
                array[1] = new Vector3();
                array[1].x = lpoints[j + 1].x;
                array[1].y = y - treadHeight;
                array[1].z = lpoints[j + 1].y;
                array[2] = new Vector3();
                array[2].x = rpoints[j + 1].x;
                array[2].y = y - treadHeight;
                array[2].z = rpoints[j + 1].y;
                array[3] = new Vector3();
                array[3].x = rpoints[j].x;
                array[3].y = y - treadHeight;
                array[3].z = rpoints[j].y;
                array[4] = new Vector3();
                array[4].x = lpoints[j].x;
                array[4].y = y - stepHeight;
                array[4].z = lpoints[j].y;
                array[5] = new Vector3();
                array[5].x = lpoints[j + 1].x;
                array[5].y = y - stepHeight;
                array[5].z = lpoints[j + 1].y;
                array[6] = new Vector3();
                array[6].x = rpoints[j + 1].x;
                array[6].y = y - stepHeight;
                array[6].z = rpoints[j + 1].y;
                array[7] = new Vector3();
                array[7].x = rpoints[j].x;
                array[7].y = y - stepHeight;
                array[7].z = rpoints[j].y;

                gameObject2 = Stairs.CreateCustomCuboid(array);
                gameObject2.GetComponent<Renderer>().material = _riserMaterial;
                gameObject2.GetComponent<Renderer>().reflectionProbeUsage = ReflectionProbeUsage.Off;
                gameObject2.transform.parent = gameObject.transform;
                gameObject2.tag = "Stairs";
                // From the second step on, a wedge sits below the riser. Its j edge reaches one
                // more stepHeight down while its j+1 edge stays at y - stepHeight; for example,
                // with stepHeight 0.2 the j edge drops 0.2 lower.
                if (j > 0)
                {
                    array[0] = new Vector3();
                    array[0].x = lpoints[j].x;
                    array[0].y = y - stepHeight;
                    array[0].z = lpoints[j].y;
                    array[1] = new Vector3();
                    array[1].x = lpoints[j + 1].x;
                    array[1].y = y - stepHeight;
                    array[1].z = lpoints[j + 1].y;
                    array[2] = new Vector3();
                    array[2].x = rpoints[j + 1].x;
                    array[2].y = y - stepHeight;
                    array[2].z = rpoints[j + 1].y;
                    array[3] = new Vector3();
                    array[3].x = rpoints[j].x;
                    array[3].y = y - stepHeight;
                    array[3].z = rpoints[j].y;
                    array[4] = new Vector3();
                    array[4].x = lpoints[j].x;
                    array[4].y = y - stepHeight - stepHeight;
                    array[4].z = lpoints[j].y;
                    array[5] = new Vector3();
                    array[5].x = lpoints[j + 1].x;
                    array[5].y = y - stepHeight;
                    array[5].z = lpoints[j + 1].y;
                    array[6] = new Vector3();
                    array[6].x = rpoints[j + 1].x;
                    array[6].y = y - stepHeight;
                    array[6].z = rpoints[j + 1].y;
                    array[7] = new Vector3();
                    array[7].x = rpoints[j].x;
                    array[7].y = y - stepHeight - stepHeight;
                    array[7].z = rpoints[j].y;

                    gameObject2 = Stairs.CreateCustomCuboid(array);
                    gameObject2.GetComponent<Renderer>().material = _riserMaterial;
                    gameObject2.GetComponent<Renderer>().reflectionProbeUsage = ReflectionProbeUsage.Off;
                    gameObject2.transform.parent = gameObject.transform;
                    gameObject2.tag = "Stairs";
                }
            }
            // Hidden ramp whose top slopes from this tread's top at edge j to the next tread's top
            // at edge j+1. Its renderer is off but the MeshCollider stays, giving a smooth surface
            // to walk on. The last segment has no next tread, so it gets no ramp.
            if (j > -1 && j < lpoints.Length - 2)
            {
                array[0] = new Vector3();
                array[0].x = lpoints[j].x;
                array[0].y = y;
                array[0].z = lpoints[j].y;
                array[1] = new Vector3();
                array[1].x = lpoints[j + 1].x;
                array[1].y = y + stepHeight;
                array[1].z = lpoints[j + 1].y;
                array[2] = new Vector3();
                array[2].x = rpoints[j + 1].x;
                array[2].y = y + stepHeight;
                array[2].z = rpoints[j + 1].y;
                array[3] = new Vector3();
                array[3].x = rpoints[j].x;
                array[3].y = y;
                array[3].z = rpoints[j].y;
                array[4] = new Vector3();
                array[4].x = lpoints[j].x;
                array[4].y = y;
                array[4].z = lpoints[j].y;
                array[5] = new Vector3();
                array[5].x = lpoints[j + 1].x;
                array[5].y = y;
                array[5].z = lpoints[j + 1].y;
                array[6] = new Vector3();
                array[6].x = rpoints[j + 1].x;
                array[6].y = y;
                array[6].z = rpoints[j + 1].y;
                array[7] = new Vector3();
                array[7].x = rpoints[j].x;
                array[7].y = y;
                array[7].z = rpoints[j].y;

                gameObject2 = Stairs.CreateCustomCuboid(array);
                gameObject2.GetComponent<Renderer>().material = _riserMaterial;
                gameObject2.GetComponent<Renderer>().reflectionProbeUsage = ReflectionProbeUsage.Off;
                gameObject2.GetComponent<Renderer>().enabled = false;
                gameObject2.transform.parent = gameObject.transform;
                gameObject2.tag = "Stairs";
            }
            y += stepHeight;
        }
        // Children were placed in world coordinates under a parent at the origin, so moving the
        // parent afterwards shifts the whole staircase at once.
        gameObject.transform.position += offset;
        return gameObject;
    }

    /// <summary>
    /// Needs exactly eight vertices: top face 0-3 and bottom 4-7, each wound left j, left j+1,
    /// right j+1, right j. Fewer than eight throws at the UV assignment. Swapping the left and
    /// right points reverses every winding and turns the faces inward.
    /// </summary>
    public static GameObject CreateCustomCuboid(Vector3[] vertices)
    {
        GameObject gameObject = new GameObject("cube");
        gameObject.layer = LayerMask.NameToLayer("Floor");
        gameObject.AddComponent<MeshFilter>();
        gameObject.AddComponent<MeshCollider>();
        gameObject.AddComponent<MeshRenderer>();
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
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
        Vector2[] array = new Vector2[vertices.Length];
        // UVs are a top-down projection of x and z; for example, textureScale 1 maps (2, y, 3) to
        // (2, 3). Vertical faces have corners that share x and z, so their mapping collapses or
        // stretches.
        array[0] = new Vector2(vertices[0].x * Stairs.textureScale, vertices[0].z * Stairs.textureScale);
        array[1] = new Vector2(vertices[1].x * Stairs.textureScale, vertices[1].z * Stairs.textureScale);
        array[2] = new Vector2(vertices[2].x * Stairs.textureScale, vertices[2].z * Stairs.textureScale);
        array[3] = new Vector2(vertices[3].x * Stairs.textureScale, vertices[3].z * Stairs.textureScale);
        array[4] = new Vector2(vertices[4].x * Stairs.textureScale, vertices[4].z * Stairs.textureScale);
        array[5] = new Vector2(vertices[5].x * Stairs.textureScale, vertices[5].z * Stairs.textureScale);
        array[6] = new Vector2(vertices[6].x * Stairs.textureScale, vertices[6].z * Stairs.textureScale);
        array[7] = new Vector2(vertices[7].x * Stairs.textureScale, vertices[7].z * Stairs.textureScale);
        mesh.triangles = triangles;
        mesh.uv = array;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        TangentSolver.Solve(mesh);
        // Expands the mesh to one vertex per triangle corner (36 vertices), so RecalculateNormals
        // gives flat per-face normals instead of averaging them across the box corners.
        int[] triangles2 = mesh.GetTriangles(0);
        Vector3[] vertices2 = mesh.vertices;
        Vector2[] uv = mesh.uv;
        int[] array2 = new int[triangles2.Length];
        Vector3[] array3 = new Vector3[triangles2.Length];
        Vector2[] array4 = new Vector2[triangles2.Length];
        for (int i = 0; i < triangles2.Length; i++)
        {
            array2[i] = i;
            array3[i] = vertices2[triangles2[i]];
            array4[i] = uv[triangles2[i]];
        }
        Mesh mesh2 = new Mesh();
        mesh2.vertices = array3;
        mesh2.uv = array4;
        mesh2.SetTriangles(array2, 0);
        mesh2.RecalculateNormals();
        mesh2.RecalculateBounds();
        TangentSolver.Solve(mesh2);
        Destroy(mesh);
        // The same mesh feeds both rendering and collision. floorMaterial is only a default, which
        // the callers replace.
        gameObject.GetComponent<MeshFilter>().mesh = mesh2;
        gameObject.GetComponent<Renderer>().material = InputController.instance.floorMaterial;
        gameObject.GetComponent<MeshCollider>().sharedMesh = mesh2;
        return gameObject;
    }
}
