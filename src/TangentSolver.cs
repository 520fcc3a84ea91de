/*
 * Computes per-vertex tangents for a mesh from its positions, normals, UVs and triangles, and
 * writes them back to the mesh. OneTangents instead gives every vertex one fixed tangent.
 */
using UnityEngine;

public class TangentSolver
{
    public TangentSolver()
    {
    }

    /// <summary>
    /// Needs normals and UVs for every vertex. It sums each triangle's UV-aligned direction
    /// (uDirections) and cross direction (vDirections) into its three corners, then
    /// orthonormalizes the result against the normal.
    /// </summary>
    public static void Solve(Mesh theMesh)
    {
        int vertexCount = theMesh.vertexCount;
        Vector3[] vertices = theMesh.vertices;
        Vector3[] normals = theMesh.normals;
        Vector2[] uv = theMesh.uv;
        int[] triangles = theMesh.triangles;
        int triangleCount = triangles.Length / 3;
        Vector4[] tangents = new Vector4[vertexCount];
        Vector3[] uDirections = new Vector3[vertexCount];
        Vector3[] vDirections = new Vector3[vertexCount];
        int triangleStart = 0;
        for (int i = 0; i <= triangleCount - 1; i++)
        {
            int i1 = triangles[triangleStart];
            int i2 = triangles[triangleStart + 1];
            int i3 = triangles[triangleStart + 2];
            Vector3 v1 = vertices[i1];
            Vector3 v2 = vertices[i2];
            Vector3 v3 = vertices[i3];
            Vector2 uv1 = uv[i1];
            Vector2 uv2 = uv[i2];
            Vector2 uv3 = uv[i3];
            float x1 = v2.x - v1.x;
            float x2 = v3.x - v1.x;
            float y1 = v2.y - v1.y;
            float y2 = v3.y - v1.y;
            float z1 = v2.z - v1.z;
            float z2 = v3.z - v1.z;
            float s1 = uv2.x - uv1.x;
            float s2 = uv3.x - uv1.x;
            float t1 = uv2.y - uv1.y;
            float t2 = uv3.y - uv1.y;
            // A triangle whose three UVs are collinear gives a zero determinant here; it adds no
            // tangent rather than an infinite one.
            float det = s1 * t2 - s2 * t1;
            float r = det == 0f ? 0f : 1f / det;
            // These lines solve the 2x2 UV system for each triangle. uDirection is the edge
            // combination along which u rises by one while v stays fixed, and vDirection is the
            // same for v. Example: edges (1,0,0) and (0,0,1) with UV deltas (1,0) and (0,1) give
            // det 1, uDirection (1,0,0) and vDirection (0,0,1).
            Vector3 uDirection = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
            Vector3 vDirection = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);
            // A vertex shared by several triangles sums their contributions, and the loop below
            // normalizes the sum, so only its direction counts.
            uDirections[i1] += uDirection;
            uDirections[i2] += uDirection;
            uDirections[i3] += uDirection;
            vDirections[i1] += vDirection;
            vDirections[i2] += vDirection;
            vDirections[i3] += vDirection;
            triangleStart += 3;
        }
        for (int j = 0; j <= vertexCount - 1; j++)
        {
            Vector3 inNormal = normals[j];
            Vector3 inTangent = uDirections[j];
            // OrthoNormalize normalizes the normal, then strips from the tangent its part along
            // the normal and normalizes what remains.
            Vector3.OrthoNormalize(ref inNormal, ref inTangent);
            tangents[j].x = inTangent.x;
            tangents[j].y = inTangent.y;
            tangents[j].z = inTangent.z;
            // w is -1 when normal cross tangent points away from the summed v direction, which
            // marks mirrored UVs; shaders use this sign to flip the bitangent.
            int handedness = (Vector3.Dot(Vector3.Cross(inNormal, inTangent), vDirections[j]) < 0f) ? -1 : 1;
            tangents[j].w = handedness;
        }
        theMesh.tangents = tangents;
    }

    /// <summary>
    /// Gives every vertex the tangent (0, 1, 0) with w 1, without reading normals or UVs.
    /// </summary>
    public static void OneTangents(Mesh theMesh)
    {
        int vertexCount = theMesh.vertexCount;
        Vector4[] tangents = new Vector4[vertexCount];
        for (int i = 0; i < vertexCount; i++)
        {
            tangents[i] = new Vector4(0f, 1f, 0f, 1f);
        }
        theMesh.tangents = tangents;
    }
}
