/*
 * Checks the procedural mesh scripts by running them in the test Scene and reading back what they
 * leave behind: vertex and index counts, positions, normals, triangles per sub mesh and the
 * renderer's material names. Build adds a script to an object with a MeshFilter and MeshRenderer,
 * applies the setup delegate and plays a frame, so fields the first build must see belong in that
 * delegate. The cylinder and MeshBuilder tests instead call builder methods directly and inspect
 * the builder's lists or the meshes it creates.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GeometryTests : Scene
{
    /// <summary>A mesh script on an object with a MeshFilter and a MeshRenderer, set up and played for one frame.</summary>
    static T Build<T>(System.Action<T> setup = null) where T : GeometryBase =>
        Started(setup, typeof(MeshFilter), typeof(MeshRenderer));

    /// <summary>
    /// Reads sharedMesh, the mesh the script assigned to the filter, without making a per-object
    /// copy.
    /// </summary>
    static Mesh MeshOf(Component c) => c.GetComponent<MeshFilter>().sharedMesh;

    /// <summary>
    /// Counts each sub mesh's triangles as its index count divided by three, in sub mesh order, so
    /// a part that built nothing still shows as a 0 in its own slot.
    /// </summary>
    static int[] TrianglesPerSubMesh(Component c) =>
        Enumerable.Range(0, MeshOf(c).subMeshCount).Select(i => MeshOf(c).GetTriangles(i).Length / 3).ToArray();

    /// <summary>
    /// A null material gives a null name here rather than an exception.
    /// </summary>
    static string[] MaterialNames(Component c) => c.GetComponent<MeshRenderer>().materials.Select(m => m?.name).ToArray();

    [Fact]
    public void BuildCube_gives_six_faces_with_outward_normals()
    {
        GameObject go = Make("Cube", true, typeof(MeshFilter), typeof(MeshRenderer));
        BuildCube cube = go.AddComponent<BuildCube>();
        cube.width = 2f;

        Play(1);

        Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
        // Faces do not share vertices, so each face carries its own normal: 6 faces × 4 = 24
        // vertices, and 6 × 2 triangles × 3 = 36 indices.
        Assert.Equal(24, mesh.vertices.Length);
        Assert.Equal(36, mesh.triangles.Length);
        Vector3[] v = mesh.vertices, n = mesh.normals;
        for (int face = 0; face < 6; face++)
        {
            // Corners 0 and 3 of each face's four are taken as opposite, so their midpoint is the
            // face centre.
            Vector3 centre = (v[face * 4] + v[face * 4 + 3]) * 0.5f;
            for (int k = 0; k < 4; k++)
            {
                // Normals are compared through ToString, so they only have to agree at the
                // precision Vector3 prints.
                Assert.Equal(n[face * 4].ToString(), n[face * 4 + k].ToString());
            }
            // The face's normal points from the cube's centre through the face.
            Assert.True(Vector3.Dot(n[face * 4], centre) > 0.49f);
        }
        // Six distinct normals means no two faces were given the same direction.
        Assert.Equal(6, Enumerable.Range(0, 6).Select(f => n[f * 4].ToString()).Distinct().Count());
    }

    [Fact]
    public void BuildCylinder_caps_close_a_rotated_cylinder_and_frustum()
    {
        // One builder for the straight cylinder and one for the frustum, so each call's caps sit
        // at the end of its own vertex list.
        MeshBuilder[] builders = { new MeshBuilder(), new MeshBuilder() };
        BuildCylinder cylinder = Make("Cylinder", true).AddComponent<BuildCylinder>();
        // A 90 degree turn about x tips the axis from up to forward, so caps built along the
        // unrotated y axis would fail the dot products below.
        Quaternion rot = Quaternion.Euler(90, 0, 0);

        cylinder.BuildCylinder(builders[0], Vector3.zero, rot, 1f, 2f, 0f, 6, 1, true);
        cylinder.BuildFrustrum(builders[1], Vector3.zero, rot, 2f, 1, 6, 1f, 1f, 0f, true);

        // The caps are the last two centres and rims of 8 vertices: across the tube's axis, the top one
        // at its height facing along it, the base one facing back.
        Vector3 axis = rot * Vector3.up;
        foreach (MeshBuilder builder in builders)
        {
            // Walks the last 16 vertices; the first 8 of them are the top cap, the last 8 the
            // base.
            for (int i = builder.Vertices.Count - 16; i < builder.Vertices.Count; i++)
            {
                bool top = i < builder.Vertices.Count - 8;
                // The dot with the axis is the height along the tube: 2 for the top, 0 for the
                // base, to four decimal places.
                Assert.Equal(top ? 2f : 0f, Vector3.Dot(builder.Vertices[i], axis), 4);
                Near(top ? axis : -axis, builder.Normals[i]);
            }
        }
    }

    [Theory]
    [InlineData(typeof(BuildCube))]
    [InlineData(typeof(BuildCone))]
    [InlineData(typeof(BuildCylinder))]
    [InlineData(typeof(BuildSphere))]
    public void A_primitive_hands_back_its_renderers_material(System.Type primitive)
    {
        // The object stays inactive and no frame is played, so BuildMaterials is called directly.
        GameObject go = Make("Primitive", false, typeof(MeshFilter), typeof(MeshRenderer), primitive);
        Material stone = Mat("Stone");
        go.GetComponent<MeshRenderer>().material = stone;

        // Assert.Single requires exactly one material, and Assert.Same requires it to be the very
        // object put on the renderer, not a copy.
        Assert.Same(stone, Assert.Single(go.GetComponent<GeometryBase>().BuildMaterials()));
    }

    [Fact]
    public void BuildCone_narrows_from_its_base_to_a_point()
    {
        Mesh mesh = MeshOf(Build<BuildCone>());

        // 5 rings of 13 and two caps of 14; 96 side triangles and 12 a cap.
        Assert.Equal(93, mesh.vertices.Length);
        // Traced: 5 × 13 + 2 × 14 = 65 + 28 = 93 vertices, and 96 + 2 × 12 = 120 triangles.
        Assert.Equal(120, mesh.triangles.Length / 3);
        // The first 65 vertices are the rings, each at radius 1 − y/2: 1 at the base y = 0, 0 at
        // the tip y = 2.
        Assert.All(mesh.vertices.Take(65), v => Assert.Equal(1f - v.y / 2f, new Vector2(v.x, v.z).magnitude, 4));
    }

    [Fact]
    public void BuildCylinder_bends_and_closes_both_ends()
    {
        Mesh mesh = MeshOf(Build<BuildCylinder>(c => c.bendingAngle = 90f));

        // 28 side vertices, then two caps of 8: index 28 starts the top cap, index 36 the base
        // cap.
        Assert.Equal(28 + 16, mesh.vertices.Length);
        Assert.Equal(36 + 12, mesh.triangles.Length / 3);
        // Bent a quarter turn over its height of 2: the top cap's centre lies on an arc of radius 2/(pi/2), facing -x.
        float r = 2f / (Mathf.PI / 2f);
        // With r = 2 / (π/2) ≈ 1.273, a quarter circle about (−r, 0, 0) carries the base at the
        // origin up and over to (−r, r, 0), where the tangent points along −x.
        Near(new Vector3(-r, r, 0), mesh.vertices[28]);
        Near(new Vector3(-1, 0, 0), mesh.normals[28]);
        // The base cap is not bent: it is centred on the pivot and faces straight down.
        Near(Vector3.zero, mesh.vertices[36]);
        Near(Vector3.down, mesh.normals[36]);
    }

    [Fact]
    public void BuildSphere_rests_on_its_pivot()
    {
        Mesh mesh = MeshOf(Build<BuildSphere>(s => s.radius = 2f));

        Assert.Equal(28, mesh.vertices.Length);
        Assert.Equal(36, mesh.triangles.Length / 3);
        // Every vertex is 2 from (0, 2, 0), so the centre is raised by the radius.
        Assert.All(mesh.vertices, v => Assert.Equal(2f, (v - new Vector3(0, 2, 0)).magnitude, 4));
        // The lowest vertex at y = 0 shows the sphere touches the pivot rather than being centred
        // on it.
        Assert.Equal(0f, mesh.vertices.Min(v => v.y), 4);
    }

    [Theory]
    [InlineData(true, 5.92f)]
    [InlineData(false, 3.85f)]
    public void PG_Cypress_grows_bezier_or_sphere_leaves_on_its_log(bool bezierLeaves, float top)
    {
        // Materials and the Bézier flag go in the setup delegate; a part without a material builds
        // nothing, as the last PG test shows.
        PG_Cypress cypress = Build<PG_Cypress>(c =>
        {
            c.logData.material = Mat("Bark");
            c.leavesData.material = Mat("Leaves");
            c.bezierData.build = bezierLeaves;
        });

        // On a log 1 high: Bézier leaves rise 5 above its top, a sphere of radius 1 stretched by 1.5 rises 3.
        Assert.Equal(new[] { 192, 192 }, TrianglesPerSubMesh(cypress));
        // Only the highest vertex is checked, which is enough to tell the two leaf shapes apart by
        // height.
        Assert.InRange(MeshOf(cypress).vertices.Max(v => v.y), top - 0.1f, top + 0.1f);
        // renderer.materials hands back instanced copies, which Unity names with an " (Instance)"
        // suffix; their order matches the sub meshes, bark first.
        Assert.Equal(new[] { "Bark (Instance)", "Leaves (Instance)" }, MaterialNames(cypress));
    }

    [Theory]
    [InlineData(true, 2304)]
    [InlineData(false, 1296)]
    public void PG_FirTree_stacks_six_rings_of_leaves(bool bezierRings, int leaves)
    {
        // Leaf triangles traced: Bézier 6 rings × 2 curves × 192 = 2304; frustum 6 × (192 + 2 ×
        // 12) = 1296; the log stays at 192 either way.
        PG_FirTree fir = Build<PG_FirTree>(f =>
        {
            f.logData.material = Mat("Bark");
            f.leavesData.material = Mat("Needles");
            f.bezierData.build = bezierRings;
        });

        // Bézier rings are two curves of 192 triangles each; frustum rings are 192 plus two caps of 12.
        Assert.Equal(new[] { 192, leaves }, TrianglesPerSubMesh(fir));
        Assert.Equal(new[] { "Bark (Instance)", "Needles (Instance)" }, MaterialNames(fir));
    }

    [Fact]
    public void PG_Flower_builds_stem_disk_petals_and_sepals()
    {
        // Four sub meshes in the order stem, disk, petals, sepals; petals come to 8 petals × 64
        // quads × 2 triangles × 2 sides = 2048.
        PG_Flower flower = Build<PG_Flower>(f =>
        {
            f.stemData.mat = Mat("Stem");
            f.diskData.mat = Mat("Disk");
            f.petalData.mat = Mat("Petal");
            f.sepalData.mat = Mat("Sepal");
        });

        // 8 petals of 8 by 8 quads, front and back.
        Assert.Equal(new[] { 64, 200, 2048, 2048 }, TrianglesPerSubMesh(flower));
        // widthPetals is not set by the test but computed: π × 0.3 shared among 8 petals, about
        // 0.1178.
        Assert.Equal(Mathf.PI * 0.3f / 8, flower.petalData.widthPetals, 5);
        Assert.Equal(4, MaterialNames(flower).Length);
    }

    [Fact]
    public void PG_Mushroom_puts_a_two_sided_cap_on_its_stem()
    {
        PG_Mushroom mushroom = Build<PG_Mushroom>(m =>
        {
            m.stemData.material = Mat("Stem");
            m.capData.material = Mat("Cap");
        });

        // The cap's 384 is twice the stem's 192, one copy for each side.
        Assert.Equal(new[] { 192, 384 }, TrianglesPerSubMesh(mushroom));
        Assert.Equal(new[] { "Stem (Instance)", "Cap (Instance)" }, MaterialNames(mushroom));
    }

    [Fact]
    public void PG_parts_are_left_out_by_their_build_flags_and_missing_materials()
    {
        // Each object lacks one thing: petals have no material, the flower's stem is switched off,
        // the firs lack the needle or bark material, the mushroom's cap and the cypress's log are
        // switched off.
        PG_Flower noPetals = Build<PG_Flower>(f =>
        {
            f.stemData.mat = Mat("Stem");
            f.diskData.mat = Mat("Disk");
            f.sepalData.mat = Mat("Sepal");
        });
        PG_Flower noStem = Build<PG_Flower>(f =>
        {
            f.stemData.build = false;
            f.diskData.mat = f.petalData.mat = f.sepalData.mat = Mat("Any");
        });
        PG_FirTree noNeedles = Build<PG_FirTree>(f => f.logData.material = Mat("Bark"));
        PG_FirTree noBark = Build<PG_FirTree>(f => f.leavesData.material = Mat("Needles"));
        PG_Mushroom noCap = Build<PG_Mushroom>(m =>
        {
            m.stemData.material = m.capData.material = Mat("Any");
            m.capData.build = false;
        });
        PG_Cypress noLog = Build<PG_Cypress>(c =>
        {
            c.logData.material = c.leavesData.material = Mat("Any");
            c.logData.build = false;
        });

        // Empty sub meshes are kept, so counts stay in slot order and only the petal slot drops to
        // 0.
        Assert.Equal(new[] { 64, 200, 0, 2048 }, TrianglesPerSubMesh(noPetals));
        // Switching the stem off empties all four sub meshes, disk, petals and sepals included,
        // though they have materials.
        Assert.Equal(new[] { 0, 0, 0, 0 }, TrianglesPerSubMesh(noStem));
        Assert.Equal(new[] { 192, 0 }, TrianglesPerSubMesh(noNeedles));
        // Without bark the needles go too though they have a material; likewise the mushroom
        // without its cap loses its stem, and the cypress without its log loses its leaves.
        Assert.Equal(new[] { 0, 0 }, TrianglesPerSubMesh(noBark));
        Assert.Equal(new[] { 0, 0 }, TrianglesPerSubMesh(noCap));
        Assert.Equal(new[] { 0, 0 }, TrianglesPerSubMesh(noLog));
    }

    [Fact]
    public void MeshBuilder_keeps_each_sub_mesh_apart()
    {
        // The argument is the sub mesh count, as split's three sub meshes show.
        var builder = new MeshBuilder(3);
        builder.Vertices.AddRange(new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.forward });
        // Only one UV for four vertices.
        builder.Uv.Add(new Vector2(0, 0));
        // The fourth argument picks the sub mesh; triangles go to sub meshes 2 and 0, leaving 1
        // empty.
        builder.AddTriangle(0, 1, 2, 2);
        builder.AddTriangle(0, 2, 3, 0);
        builder.AddTriangle(1, 2, 3);

        // Both meshes come from the same builder, so creating the split mesh leaves what
        // CreateMesh needs in place.
        Mesh split = builder.CreateMeshSubMeshes();
        Mesh single = builder.CreateMesh();

        Assert.Equal(3, split.subMeshCount);
        Assert.Equal(new[] { 0, 2, 3 }, split.GetTriangles(0));
        Assert.Empty(split.GetTriangles(1));
        Assert.Equal(new[] { 0, 1, 2 }, split.GetTriangles(2));
        // The three-index triangle goes only to CreateMesh, and a partial UV list is left out.
        Assert.Equal(new[] { 1, 2, 3 }, single.triangles);
        Assert.Empty(single.uv);
    }
}
