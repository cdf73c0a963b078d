/*
 * Drives the spline, curve, extrusion and camera scripts frame by frame and compares where objects
 * end up with values worked out from each script's inputs. Spline builds a two-curve spline whose
 * transform is moved and turned, so any mix-up of local and world space shows in the results. Most
 * objects are made inactive and activated only after their fields are set, so the scripts start
 * with the test's values. Frame counts are read at a step of 0.02 s a frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MotionTests : Scene
{
    /// <summary>Two curves, moved and turned so that local and world space differ.</summary>
    static BezierSpline Spline()
    {
        BezierSpline spline = Make("Spline", true, typeof(BezierSpline)).GetComponent<BezierSpline>();
        // Seven points make two cubic curves sharing point 3: points 0 to 3 and 3 to 6.
        spline.points = new[]
        {
            new Vector3(0, 0, 0), new Vector3(1, 2, 0), new Vector3(3, 2, 0), new Vector3(4, 0, 0),
            new Vector3(5, -2, 0), new Vector3(7, -2, 0), new Vector3(8, 0, 0)
        };
        spline.transform.position = new Vector3(10, 0, 0);
        spline.transform.rotation = Quaternion.Euler(0, 90, 0);
        return spline;
    }

    [Theory]
    [InlineData(SplineWalkerMode.Once, 60, 6)]
    [InlineData(SplineWalkerMode.Loop, 75, 3)]
    [InlineData(SplineWalkerMode.PingPong, 75, 3)]
    public void SplineWalker_follows_the_spline_in_each_mode(SplineWalkerMode mode, int frames, int point)
    {
        BezierSpline spline = Spline();
        GameObject go = Make("Walker", false, typeof(SplineWalker));
        SplineWalker walker = go.GetComponent<SplineWalker>();
        walker.spline = spline;
        walker.duration = 1f;
        walker.mode = mode;
        walker.lookForward = true;
        // Activated only after spline, duration, mode and lookForward are set.
        go.SetActive(true);

        // A 1 s pass takes 50 frames. Once: 60 frames run past the end and it holds at t = 1,
        // point 6. Loop: 75 frames are a pass and a half, t = 0.5, point 3. PingPong: 50 out and
        // 25 back also lands on t = 0.5.
        Play(frames);

        // 1 s a pass at 0.02 s a frame: Once stops at the end, Loop starts over, PingPong comes back.
        Near(spline.transform.TransformPoint(spline.points[point]), go.transform.position, 0.01f);
        // With lookForward the walker faces the spline's direction at t = point / 6: 1 for point
        // 6, 0.5 for point 3.
        Near(spline.GetDirection(point / 6f), go.transform.rotation * Vector3.forward, 0.05f);
    }

    [Theory]
    [InlineData(false, 0.5f)]
    [InlineData(true, 1f / 3f)]
    public void SplineDecorator_spaces_its_items_along_the_spline(bool closed, float step)
    {
        BezierSpline spline = Spline();
        // Loop joins the spline's end to its start, which changes how the items are spaced.
        spline.Loop = closed;
        Transform item = Make("Item", true).transform;
        GameObject go = Make("Decorator", false, typeof(SplineDecorator));
        SplineDecorator decorator = go.GetComponent<SplineDecorator>();
        decorator.spline = spline;
        decorator.frequency = 1;
        // The same template three times with frequency 1 gives three copies, parented to the
        // decorator.
        decorator.items = new[] { item, item, item };
        go.SetActive(true);

        Assert.Equal(3, go.transform.childCount);
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal("Item(Clone)", go.transform.GetChild(i).name);
            // Open: t = 0, 0.5, 1, so the items reach both ends. Closed: t = 0, 1/3, 2/3, since t
            // = 1 would land back on the first item.
            Near(spline.GetPoint(i * step), go.transform.GetChild(i).position);
        }
        if (closed)
        {
            Near(spline.GetPoint(0f), spline.GetPoint(1f));
        }
    }
}

/// <summary>
/// Checks BezierCurve, which maps its local control points through its transform, and Curve, a
/// quadratic through three points.
/// </summary>
public class CurveTests : Scene
{
    [Fact]
    public void BezierCurve_gives_world_points_and_directions_along_its_four_points()
    {
        BezierCurve curve = Make("Curve", true).AddComponent<BezierCurve>();
        curve.points = new[] { Vector3.zero, Vector3.up, new Vector3(1, 1, 0), Vector3.right };
        curve.transform.position = new Vector3(1, 2, 3);
        curve.transform.rotation = Quaternion.Euler(0, 90, 0);
        curve.transform.localScale = Vector3.one * 2f;

        // Local (0.5, 0.75, 0), heading +x: scaled by 2, turned to -z, moved by (1, 2, 3).
        Near(new Vector3(1, 3.5f, 2), curve.GetPoint(0.5f));
        // The derivative at 0.5 is 3 × (0.25 × (0,1,0) + 0.5 × (1,0,0) + 0.25 × (1,−1,0)) = (2.25,
        // 0, 0), along +x before turning, and it comes back as a unit vector.
        Near(new Vector3(0, 0, -1), curve.GetDirection(0.5f));
        // t = 2 lands on the last point: (1, 0, 0) scaled to (2, 0, 0), turned to (0, 0, −2),
        // moved to (1, 2, 1), so t past 1 is held at the end.
        Near(new Vector3(1, 2, 1), curve.GetPoint(2f));
    }

    [Fact]
    public void Curve_is_a_quadratic_through_its_ends_drawn_in_ten_segments()
    {
        Curve curve = null;
        // Console captures what the constructor writes while it runs, here with the last argument
        // true.
        string log = Console(() => curve = new Curve(Vector3.zero, new Vector3(1, 2, 0), new Vector3(2, 0, 0), true));

        // At t = 0.5 the quadratic weights 0.25, 0.5, 0.25 give 0.5 × (1, 2, 0) + 0.25 × (2, 0, 0)
        // = (1, 1, 0).
        Near(new Vector3(1, 1, 0), curve.GetPoint(0.5f));
        // t = 3 stays on the end point.
        Near(new Vector3(2, 0, 0), curve.GetPoint(3f));
        // Other output lines are ignored; only those starting with "Line" count.
        Assert.Equal(11, log.Split('\n').Count(l => l.StartsWith("Line")));
    }
}

/// <summary>
/// Runs Extrusion on a one-triangle mesh and steps it with a single Space press.
/// </summary>
public class ExtrusionTests : Scene
{
    static Extrusion Extrusion(Extrusion.AlgorythmType algorithm)
    {
        // Inactive while the mesh, algorithm and iteration count are set, then activated.
        GameObject go = Make("Extrusion", false, typeof(MeshFilter), typeof(MeshRenderer));
        go.GetComponent<MeshFilter>().sharedMesh = new Mesh
        {
            vertices = new[] { Vector3.zero, Vector3.right, Vector3.forward },
            triangles = new[] { 0, 2, 1 }
        };
        Extrusion extrusion = go.AddComponent<Extrusion>();
        extrusion.algorithmType = algorithm;
        extrusion.numberOfIterations = 2;
        go.SetActive(true);
        return extrusion;
    }

    /// <summary>
    /// Reads the filter's mesh property, the object's own instance, rather than sharedMesh.
    /// </summary>
    static Mesh MeshOf(Extrusion extrusion) => extrusion.GetComponent<MeshFilter>().mesh;

    /// <summary>
    /// Expected totals: Fan 8 + 2 × 16 + 6 = 46 triangles, Centroid 12 + 2 × 18 = 48; the vertex
    /// counts are the distinct sizes seen, in order.
    /// </summary>
    [Theory]
    [InlineData(global::Extrusion.AlgorythmType.Fan, new[] { 12, 18, 24, 25 }, 8 + 2 * 16 + 6)]
    [InlineData(global::Extrusion.AlgorythmType.Centroid, new[] { 14, 21, 28 }, 12 + 2 * 18)]
    public void Extrusion_grows_under_Space_until_its_tip(Extrusion.AlgorythmType algorithm, int[] vertexCounts, int triangles)
    {
        Extrusion extrusion = Extrusion(algorithm);
        // One frame first, so the starting mesh is built before Space is read.
        Play(1);

        // Space once: each extrusion starts the next when its interpolation ends, up to the tip.
        Input.SetKey(KeyCode.Space, true);
        // The list starts with the size before the press.
        var seen = new List<int> { MeshOf(extrusion).vertices.Length };
        for (int frame = 0; frame < 300; frame++)
        {
            Play(1);
            // Space is released after one frame, so the script sees a single press; later growth
            // comes from the chain of extrusions alone.
            Input.SetKey(KeyCode.Space, false);
            // Only changes are recorded, so a size held for many frames counts once.
            if (MeshOf(extrusion).vertices.Length != seen[seen.Count - 1])
            {
                seen.Add(MeshOf(extrusion).vertices.Length);
            }
        }

        Assert.Equal(vertexCounts, seen);
        Assert.Equal(triangles * 3, MeshOf(extrusion).triangles.Length);
        // The tip, the last vertex, has eased most of the way to 1.25 times the direction of growth, past every ring.
        Vector3[] vertices = MeshOf(extrusion).vertices;
        Vector3 tip = vertices[vertices.Length - 1];
        Near(extrusion.directionOfGrowth * 1.25f, tip, 0.25f);
        for (int i = 0; i < vertices.Length - 1; i++)
        {
            Assert.True(vertices[i].y < tip.y);
        }
    }

    [Fact]
    public void Extrusion_back_face_uses_its_own_flipped_vertices()
    {
        Extrusion extrusion = Extrusion(global::Extrusion.AlgorythmType.Fan);
        Play(1);

        Mesh mesh = MeshOf(extrusion);
        // Skipping the first 12 indices, the front's four triangles, leaves the back face's.
        int[] back = mesh.triangles.Skip(12).ToArray();
        Vector3[] normals = mesh.normals;
        Assert.Equal(12, back.Length);
        // The back face's copies are vertices 6 to 11, wound the other way, with the front's normals negated.
        Assert.All(back, i => Assert.InRange(i, 6, 11));
        Assert.Equal(new[] { 11, 6, 7 }, back.Take(3));
        for (int i = 0; i < 6; i++)
        {
            // Front vertices 0 to 5 pair with their back copies 6 to 11 by an offset of 6.
            Near(-normals[i], normals[i + 6]);
        }
    }
}

public class CameraTests : Scene
{
    [Fact]
    public void CameraMovement_moves_a_few_units_for_a_held_axis()
    {
        // The vertical axis is held at 1 for all 30 frames.
        GameObject go = Make("Camera", true, typeof(Camera), typeof(CameraMovement));
        Input.SetAxisRaw("Vertical", 1f);

        // Speed goes 0.4, 0.8 and so on, reaching 10 at step 25: 0.02 × 0.4 × (1 + … + 25) = 2.6
        // units, then 5 steps at 10 × 0.02 = 0.2 add 1.0, for 3.6.
        Play(30);

        // 30 steps of 0.02 s speeding up by 0.4 a step, to 10 at most: 3.6 units forward.
        Near(new Vector3(0, 0, 3.6f), go.transform.position, 0.01f);
    }
}
