/*
 * Scatters objects with the terrain figure generator and the grass script, grows a fractal, and
 * drives wind through WindControl, WindForce and WindTerrain, then checks positions, counts,
 * rotations and shader values after a known number of frames. Most objects are created inactive,
 * configured, then activated so their first update uses the test's values. Expected numbers are
 * traced from the inputs at 0.02 s a frame, with random flags off and seeds fixed so results
 * repeat.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScatterTests : Scene
{
    [Fact]
    public void GeometryFiguresGenerator_places_figures_on_their_bands_and_hands_on_the_wind()
    {
        // With no height map the terrain is flat, so every band sits at a single height.
        TerrainHeigthMapMaterials terrain = Terrain<TerrainHeigthMapMaterials>(8, t => t.heigthMap = null);
        GameObject holder = Make("Prefabs", false);
        // The template is an active child of an inactive holder; its WindForce is what the
        // generator should wire to the terrain's wind.
        GameObject prefab = Make("Tree", true, typeof(WindForce));
        prefab.transform.parent = holder.transform;
        GameObject go = Make("Figures", false);
        GeometryFiguresGenerator figures = go.AddComponent<GeometryFiguresGenerator>();
        figures.terrainBase = terrain;
        figures.windControl = terrain.windControl;
        // Two entries share the Water band, 3 + 2 = 5 figures; the Nowhere band does not exist
        // here, so its 4 are placed nowhere.
        figures.gInstances = new[]
        {
            new GeometryFiguresGenerator.GeometricInstances { areaName = "Water", numberInstances = 3, figures = new[] { prefab } },
            new GeometryFiguresGenerator.GeometricInstances { areaName = "Water", numberInstances = 2, figures = new[] { prefab } },
            new GeometryFiguresGenerator.GeometricInstances { areaName = "Nowhere", numberInstances = 4, figures = new[] { prefab } }
        };
        go.SetActive(true);
        Play(1);

        // A flat terrain: every figure stands on the water band at the terrain's base, and none on a band it lacks.
        Assert.Equal(5, go.transform.childCount);
        for (int i = 0; i < 5; i++)
        {
            Transform figure = go.transform.GetChild(i);
            Assert.Equal("Tree(Clone)", figure.name);
            Assert.Equal(-1f, figure.position.y, 4);
            // Each clone's WindForce gets the WindControl the generator was given.
            Assert.Same(terrain.windControl, figure.GetComponent<WindForce>().windControl);
        }

        figures.DeleteFigures();
        // The children are counted only after one more frame has run.
        Play(1);
        Assert.Equal(0, go.transform.childCount);
    }

    [Theory]
    [InlineData(1.5f, 19)]
    [InlineData(0f, 1)]
    public void Grass_places_clumps_in_rings_around_its_centre(float distance, int clumps)
    {
        // Copies are looked for among root objects, not under the grass object.
        GameObject clump = Make("Clump", true);
        GameObject go = Make("Grass", false);
        go.transform.position = new Vector3(2, 1, 3);
        Grass grass = go.AddComponent<Grass>();
        grass.sphereTest = clump;
        grass.radius = 0.5f;
        // Traced: 1 + 6 + 12 = 19 clumps at distance 1.5; with distance 0 only the centre clump is
        // placed.
        grass.numberRings = 2;
        grass.distanceBetweenRings = distance;
        go.SetActive(true);
        Play(1);

        Transform[] copies = Host.RootObjects.Where(o => o.name == "Clump(Clone)").Select(o => o.transform).ToArray();
        Assert.Equal(clumps, copies.Length);
        // Ring n lies radius * n * distance from the centre: one clump in the middle, 6 on the first ring, 12 on the second.
        float[] rings = copies.Select(c => (c.position - go.transform.position).magnitude / (0.5f * distance)).ToArray();
        // GroupBy keeps first-seen order, so this also checks creation order: centre, first ring,
        // second ring. With distance 0 the division yields no ring number, but the one clump forms
        // one group, which is all that is compared.
        Assert.Equal(new[] { 1, 6, 12 }.Take(clumps == 1 ? 1 : 3), rings.GroupBy(r => Mathf.FloorToInt(r + 0.5f)).Select(g => g.Count()));
        // Each copy is scaled to the radius, 0.5, on every axis.
        Assert.All(copies, c => Near(Vector3.one * 0.5f, c.localScale));
    }

    [Fact]
    public void SimpleFractal_grows_divisions_children_a_level_every_half_second()
    {
        // A named mesh, so the reference check below has a distinct object to find.
        var mesh = new Mesh { name = "Node" };
        GameObject go = Make("Fractal", false);
        SimpleFractal fractal = go.AddComponent<SimpleFractal>();
        fractal.oMesh = mesh;
        fractal.mat = Mat("Fractal");
        fractal.maxDepth = 2;
        fractal.divisions = 3;
        fractal.childScale = 0.5f;
        go.SetActive(true);

        // 20 frames are 0.4 s, short of half a second, so no level has grown yet.
        Play(20);
        Assert.Equal(0, go.transform.childCount);
        // 200 more frames leave time for both levels of maxDepth 2.
        Play(200);

        Assert.Equal(3, go.transform.childCount);
        Transform child = go.transform.GetChild(1);
        Assert.Equal(3, child.childCount);
        // Grandchildren have no children: growth stops at depth 2.
        Assert.Equal(0, child.GetChild(0).childCount);
        Assert.Same(mesh, child.GetChild(0).GetComponent<MeshFilter>().mesh);
        // The child's material is an instanced copy of mat, named with " (Instance)".
        Assert.Equal("Fractal (Instance)", child.GetComponent<MeshRenderer>().material.name);
        Near(Vector3.one * 0.5f, child.localScale);
        // The second of three children turns 120 degrees about y, leaning 45 degrees out.
        Near(new Vector3(0, 1.25f, 0) + Quaternion.Euler(45, 120, 0) * Vector3.forward * 0.25f, child.localPosition);
    }
}

public class WindTests : Scene
{
    static WindControl Wind(float direction, float magnitude)
    {
        GameObject go = Make("Wind", false, typeof(WindControl));
        WindControl wind = go.GetComponent<WindControl>();
        // Random off so direction and magnitude stay as the test gives them.
        wind.calculateRandom = false;
        wind.directionY = direction;
        wind.magnitude = magnitude;
        go.SetActive(true);
        return wind;
    }

    [Fact]
    public void WindControl_faces_the_wind_and_pulses_with_its_magnitude()
    {
        WindControl wind = Wind(90f, 5f);
        Play(10);

        Near(new Vector3(0, 0, -1), wind.transform.rotation * Vector3.forward);
        // Scale z pulses as 1 + sin(time × magnitude) × 0.5; after 10 frames time is 0.2, so 1 +
        // sin(1) × 0.5 ≈ 1.42.
        Assert.Equal(1f + Mathf.Sin(10 * 0.02f * 5f) * 0.5f, wind.transform.localScale.z, 4);

        wind.directionY = 0f;
        wind.magnitude = -3f;
        Play(1);
        // Direction 0 turns the forward axis to −x, against the −z given by 90, and the negative
        // magnitude is clamped to 0 within one frame.
        Near(new Vector3(-1, 0, 0), wind.transform.rotation * Vector3.forward);
        Assert.Equal(0f, wind.magnitude);
    }

    [Fact]
    public void WindForce_sways_toward_the_wind_by_pulse_and_noise()
    {
        WindControl wind = Wind(90f, 1f);
        GameObject go = Make("Tree", false, typeof(WindForce));
        WindForce force = go.GetComponent<WindForce>();
        force.windControl = wind;
        // A fixed Perlin seed, so the tilt can be computed here.
        force.randomPerlinSeed = false;
        force.seedPerlin = new Vector2(3.3f, 7.7f);
        go.SetActive(true);

        Play(25);

        // A wind from 90 degrees tilts about x alone, by up to 45 degrees.
        float m = 25 * 0.02f;
        // With m = 25 × 0.02 = 0.5, |sin 0.5| ≈ 0.479, so the tilt is at most about 21.6 degrees,
        // scaled down by the noise.
        float tilt = Mathf.Abs(Mathf.Sin(m)) * 45f * Mathf.PerlinNoise(3.3f + m, 7.7f + m);
        // Guards against a zero tilt passing the rotation check trivially.
        Assert.True(tilt > 1f);
        Near(Quaternion.Euler(tilt, 0, 0) * Vector3.up, go.transform.rotation * Vector3.up);
    }

    [Fact]
    public void WindTerrain_passes_the_wind_to_its_grass_material()
    {
        // The terrain helper supplies a WindControl; child 0's first material receives the wind
        // values.
        TerrainHeigthMapMaterials terrain = Terrain<TerrainHeigthMapMaterials>(4);
        WindControl wind = terrain.windControl;
        wind.directionY = 90f;
        wind.magnitude = 3f;
        wind.frequencyWaves = 1f;
        wind.amplitudeWaves = 1f;

        Play(2);

        Material grass = terrain.transform.GetChild(0).GetComponent<MeshRenderer>().materials[0];
        // A wind from 90 degrees reaches the shader as (1, 0, 0); magnitude passes unchanged,
        // while frequency 1 arrives as 0.1 and amplitude 1 as 0.5.
        Near(new Vector3(1, 0, 0), grass.GetVector("_WindDirection"), 1e-4f);
        Assert.Equal(3f, grass.GetFloat("_WindMagnitude"));
        Assert.Equal(0.1f, grass.GetFloat("_WindWavesFrequency"), 5);
        Assert.Equal(0.5f, grass.GetFloat("_WindAmplitudeWaves"));

        // Turned to exactly 0, the direction gets a tiny yaw and lift in place of (0, 0, -1).
        wind.directionY = 0f;
        Play(1);
        Near(new Vector3(0.000175f, 0.01f, -1f), grass.GetVector("_WindDirection"), 1e-5f);

        // A wind at exactly 0 from the start gets that vector too; an object with no renderer is left alone.
        WindControl still = Wind(0f, 1f);
        GameObject plain = Make("Plain", false, typeof(MeshRenderer), typeof(WindTerrain));
        plain.GetComponent<MeshRenderer>().material = Mat("Grass");
        GameObject bare = Make("Bare", false, typeof(WindTerrain));
        plain.GetComponent<WindTerrain>().windControl = bare.GetComponent<WindTerrain>().windControl = still;
        plain.SetActive(true);
        bare.SetActive(true);

        // An empty string means neither object wrote to the console during two frames.
        Assert.Equal("", Console(() => Play(2)));
        Near(new Vector3(0.000175f, 0.01f, -1f), plain.GetComponent<MeshRenderer>().materials[0].GetVector("_WindDirection"), 1e-5f);
    }
}
