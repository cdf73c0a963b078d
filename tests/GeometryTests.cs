using System.Linq;
using UnityEngine;
using Xunit;

public class GeometryTests : Scene
{
    [Fact]
    public void BuildCube_gives_six_faces_with_outward_normals()
    {
        GameObject go = Make("Cube", true, typeof(MeshFilter), typeof(MeshRenderer));
        BuildCube cube = go.AddComponent<BuildCube>();
        cube.width = 2f;

        Play(1);

        Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal(24, mesh.vertices.Length);
        Assert.Equal(36, mesh.triangles.Length);
        Vector3[] v = mesh.vertices, n = mesh.normals;
        for (int face = 0; face < 6; face++)
        {
            Vector3 centre = (v[face * 4] + v[face * 4 + 3]) * 0.5f;
            for (int k = 0; k < 4; k++)
            {
                Assert.Equal(n[face * 4].ToString(), n[face * 4 + k].ToString());
            }
            // The face's normal points from the cube's centre through the face.
            Assert.True(Vector3.Dot(n[face * 4], centre) > 0.49f);
        }
        Assert.Equal(6, Enumerable.Range(0, 6).Select(f => n[f * 4].ToString()).Distinct().Count());
    }

    [Fact]
    public void BuildCylinder_base_cap_closes_a_rotated_cylinder()
    {
        var builder = new MeshBuilder();
        BuildCylinder cylinder = Make("Cylinder", true).AddComponent<BuildCylinder>();
        Quaternion rot = Quaternion.Euler(90, 0, 0);

        cylinder.BuildCylinder(builder, Vector3.zero, rot, 1f, 2f, 0f, 6, 1, true);

        // The base cap is the last centre and rim: 8 vertices across the tube's axis, facing back along it.
        Vector3 axis = rot * Vector3.up;
        for (int i = builder.Vertices.Count - 8; i < builder.Vertices.Count; i++)
        {
            Assert.Equal(0f, Vector3.Dot(builder.Vertices[i], axis), 4);
            Near(-axis, builder.Normals[i]);
        }
    }
}
