using UnityEngine;

public class TangentSolver
{
    public TangentSolver()
    {
    }

    /// <summary>
    /// Needs normals and UVs for every vertex. It sums each triangle's UV-aligned direction
    /// (array2) and cross direction (array3) into its three corners, then orthonormalizes the
    /// result against the normal.
    /// </summary>
    public static void Solve(Mesh theMesh)
    {
        int vertexCount = theMesh.vertexCount;
        Vector3[] vertices = theMesh.vertices;
        Vector3[] normals = theMesh.normals;
        Vector2[] uv = theMesh.uv;
        int[] triangles = theMesh.triangles;
        int num = triangles.Length / 3;
        Vector4[] array = new Vector4[vertexCount];
        Vector3[] array2 = new Vector3[vertexCount];
        Vector3[] array3 = new Vector3[vertexCount];
        int num2 = 0;
        for (int i = 0; i <= num - 1; i++)
        {
            int num3 = triangles[num2];
            int num4 = triangles[num2 + 1];
            int num5 = triangles[num2 + 2];
            Vector3 vector = vertices[num3];
            Vector3 vector2 = vertices[num4];
            Vector3 vector3 = vertices[num5];
            Vector2 vector4 = uv[num3];
            Vector2 vector5 = uv[num4];
            Vector2 vector6 = uv[num5];
            float num6 = vector2.x - vector.x;
            float num7 = vector3.x - vector.x;
            float num8 = vector2.y - vector.y;
            float num9 = vector3.y - vector.y;
            float num10 = vector2.z - vector.z;
            float num11 = vector3.z - vector.z;
            float num12 = vector5.x - vector4.x;
            float num13 = vector6.x - vector4.x;
            float num14 = vector5.y - vector4.y;
            float num15 = vector6.y - vector4.y;
            // A triangle whose three UVs are collinear gives a zero determinant here; it adds no
            // tangent rather than an infinite one.
            float det = num12 * num15 - num13 * num14;
            float num16 = det == 0f ? 0f : 1f / det;
            Vector3 lhs = new Vector3((num15 * num6 - num14 * num7) * num16, (num15 * num8 - num14 * num9) * num16, (num15 * num10 - num14 * num11) * num16);
            Vector3 rhs = new Vector3((num12 * num7 - num13 * num6) * num16, (num12 * num9 - num13 * num8) * num16, (num12 * num11 - num13 * num10) * num16);
            array2[num3] += lhs;
            array2[num4] += lhs;
            array2[num5] += lhs;
            array3[num3] += rhs;
            array3[num4] += rhs;
            array3[num5] += rhs;
            num2 += 3;
        }
        for (int j = 0; j <= vertexCount - 1; j++)
        {
            Vector3 inNormal = normals[j];
            Vector3 inTangent = array2[j];
            Vector3.OrthoNormalize(ref inNormal, ref inTangent);
            array[j].x = inTangent.x;
            array[j].y = inTangent.y;
            array[j].z = inTangent.z;
            // w is -1 where the UV mapping is mirrored, so shaders can rebuild the bitangent as
            // cross(normal, tangent) * w.
            int num17 = (Vector3.Dot(Vector3.Cross(inNormal, inTangent), array3[j]) < 0f) ? -1 : 1;
            array[j].w = (float)num17;
        }
        theMesh.tangents = array;
    }

    /// <summary>
    /// Gives every vertex the fixed tangent (0, 1, 0) with w 1, regardless of geometry or UVs.
    /// </summary>
    public static void OneTangents(Mesh theMesh)
    {
        int vertexCount = theMesh.vertexCount;
        Vector4[] array = new Vector4[vertexCount];
        for (int i = 0; i < vertexCount; i++)
        {
            array[i] = new Vector4(0f, 1f, 0f, 1f);
        }
        theMesh.tangents = array;
    }
}
