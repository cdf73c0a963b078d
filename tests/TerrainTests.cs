/*
 * Checks the terrain builders end to end: each test builds a terrain through the Scene helpers,
 * reads back the MeshFilter's shared mesh and asserts its heights, vertex and triangle counts, and
 * how build positions are split among the height bands. Banded terrains come from Scene.Terrain
 * with Water up to 0.6, Grass up to 1.3 and Mountain up to 2, which AssertBands relies on for its
 * limits and the grass child it expects. Plain terrains go through PlainTerrain at four divisions.
 * Tests run one at a time on a fresh scene, so one can move the Resources folder aside or capture
 * the console without another test seeing it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TerrainTests : Scene
{
    /// <summary>
    /// Vertex heights in mesh order, so the two snapshots taken before and after a rebuild can be
    /// compared by Roughness.
    /// </summary>
    static float[] Heights(TerrainBaseMaterials terrain) =>
        terrain.GetComponent<MeshFilter>().sharedMesh.vertices.Select(v => v.y).ToArray();

    /// <summary>
    /// Mean absolute step between neighbours in vertex order, e.g. heights {0, 1, 0.5} give (1 +
    /// 0.5) / 2 = 0.75; it needs at least two heights.
    /// </summary>
    static float Roughness(float[] heights) =>
        Enumerable.Range(1, heights.Length - 1).Average(i => Mathf.Abs(heights[i] - heights[i - 1]));

    /// <summary>Every build position lies in its band: above the band below it, up to its own height.</summary>
    static void AssertBands(TerrainBaseMaterials terrain)
    {
        // Sixteen divisions give 16 × 16 cells, and each cell's build position lands in exactly
        // one of the three bands.
        Assert.Equal(16 * 16, terrain.areas.Sum(a => a.buildPositions.Count));
        // The band limits are 0.6 for Water and 1.3 for Grass, from Scene.Terrain; a position on a
        // limit belongs to the lower band.
        Assert.All(terrain.areas[0].buildPositions, p => Assert.True(p.y <= 0.6f));
        Assert.All(terrain.areas[1].buildPositions, p => Assert.True(p.y > 0.6f && p.y <= 1.3f));
        Assert.All(terrain.areas[2].buildPositions, p => Assert.True(p.y > 1.3f));
        // The grass child is expected as the last child, so any other children must come before
        // it.
        Assert.Equal("Grass_Terrain(Clone)", terrain.transform.GetChild(terrain.transform.childCount - 1).name);
    }

    [Fact]
    public void DiamondSquareTerrainMaterials_builds_at_start_and_again_from_UITerrain()
    {
        // Noise level 0 gives the smooth baseline whose roughness the rebuild is compared with.
        DiamondSquareTerrainMaterials terrain = Terrain<DiamondSquareTerrainMaterials>(16, t => t.noiseLevel = 0f);

        float[] heights = Heights(terrain);
        Assert.True(heights.Min() < 0.1f && heights.Max() > 1.9f, heights.Min() + ".." + heights.Max());
        AssertBands(terrain);

        UITerrain ui = Make("UI", true, typeof(UITerrain)).GetComponent<UITerrain>();
        ui.rockGenerator = Make("Rocks", true, typeof(RockGenerator)).GetComponent<RockGenerator>();
        ui.figuresGenerator = Make("Figures", true, typeof(GeometryFiguresGenerator)).GetComponent<GeometryFiguresGenerator>();
        // The noise is raised before the UI rebuild, so the rebuild has to read noiseLevel again
        // rather than reuse the first heights.
        terrain.noiseLevel = 3f;
        ui.GenerateTerrainDiamondSquare(terrain);
        Play(1);

        float[] rougher = Heights(terrain);
        // More than double the mean step between neighbouring vertices counts as visibly rougher.
        Assert.True(Roughness(rougher) > 2 * Roughness(heights));
        Assert.True(rougher.Min() < 0.1f && rougher.Max() > 1.9f);
        AssertBands(terrain);
        // After the rebuild only one child is left, so the old grass child must be removed rather
        // than kept beside the new one.
        Assert.Equal(1, terrain.transform.childCount);
        Assert.Same(terrain, ui.rockGenerator.terrainBase);
    }

    [Fact]
    public void A_terrain_without_bands_builds_one_default_band()
    {
        // With areas set to null, eight divisions give 8 × 8 = 64 positions, all in the single
        // default band.
        TerrainHeigthMapMaterials terrain = Terrain<TerrainHeigthMapMaterials>(8, t => t.areas = null);

        TerrainBaseMaterials.Areas band = Assert.Single(terrain.areas);
        Assert.Equal("default", band.name);
        Assert.Equal(64, band.buildPositions.Count);
        // Sixty-four cells with two triangles each make 128 triangles of 3 indices, all in
        // sub-mesh 0.
        Assert.Equal(128 * 3, terrain.GetComponent<MeshFilter>().sharedMesh.GetTriangles(0).Length);
    }

    /// <summary>
    /// Four divisions keep the plain meshes small: 5 × 5 vertices and 32 triangles.
    /// </summary>
    static T PlainTerrain<T>(System.Action<T> setup) where T : TerrainBase => Started<T>(terrain =>
    {
        terrain.numberDivisions = 4;
        setup(terrain);
    }, typeof(MeshFilter), typeof(MeshRenderer));

    [Fact]
    public void PerlinNoiseTerrain_raises_a_centred_grid_by_its_noise()
    {
        PerlinNoiseTerrain terrain = PlainTerrain<PerlinNoiseTerrain>(t => t.perlinNoise.seed = 3);

        Mesh mesh = terrain.GetComponent<MeshFilter>().sharedMesh;
        // Four divisions give (4 + 1)² = 25 vertices and 4 × 4 × 2 = 32 triangles.
        Assert.Equal(25, mesh.vertices.Length);
        Assert.Equal(32, mesh.triangles.Length / 3);
        // The terrain is moved by half its width and length and half its height so that its grid
        // is centred on the origin.
        Near(new Vector3(-5, -1, -5), terrain.transform.position);
        // Each vertex height must match GetY at the same local x and z, which lets callers query
        // heights without the mesh.
        Assert.All(mesh.vertices, v => Assert.Equal(terrain.GetY(v.x, v.z), v.y));
        Assert.All(mesh.vertices, v => Assert.InRange(v.y, 0f, 2f));
        // More than five distinct heights shows the noise raised the grid instead of leaving it
        // flat.
        Assert.True(mesh.vertices.Select(v => v.y).Distinct().Count() > 5);
        Assert.All(mesh.normals, n => Assert.True(n.y > 0f));
    }

    [Fact]
    public void TerrainHeigthMap_follows_its_texture_and_places_world_points_on_it()
    {
        TerrainHeigthMap terrain = PlainTerrain<TerrainHeigthMap>(t => t.heightMap = Gradient());

        Vector3[] vertices = terrain.GetComponent<MeshFilter>().sharedMesh.vertices;
        // Vertex 0 sits on the gradient's black column and vertex 24, the last of 25, on its white
        // column; scaled by the height 2, these give 0 and 2.
        Assert.Equal(0f, vertices[0].y, 4);
        Assert.Equal(2f, vertices[24].y, 4);
        // World (0, 0) is the terrain's centre, local (5, 5): half way up the gradient.
        Near(new Vector3(0, 1f + 0.5f - 1f, 0), terrain.GetWorldPosition(0f, 0f, 0.5f), 0.01f);
    }

    [Fact]
    public void An_unreadable_height_map_is_logged_once_and_leaves_the_terrain_flat()
    {
        // An unreadable texture is expected to produce a console message rather than an exception
        // from the terrain builders.
        Texture2D texture = Gradient();
        texture.isReadable = false;
        TerrainHeigthMap plain = null;
        TerrainHeigthMapMaterials banded = null;

        string log = Console(() =>
        {
            plain = PlainTerrain<TerrainHeigthMap>(t => t.heightMap = texture);
            banded = Terrain<TerrainHeigthMapMaterials>(4, t => t.heigthMap = texture);
        });

        // Splitting on the message and subtracting one counts its occurrences: one for each of the
        // two terrains.
        Assert.Equal(2, log.Split("Read/Write may nor be enabled").Length - 1);
        Assert.All(plain.GetComponent<MeshFilter>().sharedMesh.vertices, v => Assert.Equal(0f, v.y));
        // The flat terrain's heights are all 0, at or below Water's 0.6, so all 4 × 4 positions
        // fall into the first band.
        Assert.Equal(16, banded.areas[0].buildPositions.Count);
    }

    [Fact]
    public void PerlinNoiseTerrainMaterials_splits_its_noise_into_banded_sub_meshes()
    {
        PerlinNoiseTerrainMaterials terrain = Terrain<PerlinNoiseTerrainMaterials>(16, t => t.perlinNoise.scale = 3f);

        Mesh mesh = terrain.GetComponent<MeshFilter>().sharedMesh;
        // Three bands plus the appended grass copy make four sub-meshes, and the renderer gets one
        // material for each.
        Assert.Equal(4, mesh.subMeshCount);
        for (int band = 0; band < 3; band++)
        {
            // Each build position stands for one cell, whose two triangles take six indices.
            Assert.Equal(terrain.areas[band].buildPositions.Count * 6, mesh.GetTriangles(band).Length);
        }
        // The grass copy's sub-mesh stays empty, because the grass is drawn by the child object
        // instead.
        Assert.Empty(mesh.GetTriangles(3));
        Assert.True(terrain.areas.Take(3).All(a => a.buildPositions.Count > 0));
        AssertBands(terrain);
        Assert.Equal(new[] { "Sand (Instance)", "Ground (Instance)", "Rock (Instance)", "MatTerrain_Grass_Tess (Instance)" },
            terrain.GetComponent<MeshRenderer>().materials.Select(m => m.name));
    }

    [Fact]
    public void TerrainHeigthMapMaterials_takes_its_heights_from_its_texture()
    {
        TerrainHeigthMapMaterials terrain = Terrain<TerrainHeigthMapMaterials>(16, t => t.heigthMap = Gradient());

        // The texture is sampled bilinearly at the vertex position divided by the 10-unit size,
        // and its grey level is scaled by the height 2.
        Assert.All(terrain.GetComponent<MeshFilter>().sharedMesh.vertices,
            v => Assert.Equal(Gradient().GetPixelBilinear(v.x / 10f, v.z / 10f).grayscale * 2f, v.y, 4));
        AssertBands(terrain);
    }

    [Fact]
    public void Samples_above_every_band_go_to_the_highest_band()
    {
        TerrainHeigthMapMaterials terrain = Terrain<TerrainHeigthMapMaterials>(16, t =>
        {
            t.heigthMap = Gradient();
            // With only Water and Grass left, Grass becomes the highest band and also gets the
            // samples above 1.3.
            t.areas = t.areas.Take(2).ToArray();
        });

        Assert.Contains(terrain.areas[1].buildPositions, p => p.y > 1.3f);
        Assert.All(terrain.areas[1].buildPositions, p => Assert.True(p.y > 0.6f));
        // Index 2 is now the appended grass copy, which never gets build positions.
        Assert.Empty(terrain.areas[2].buildPositions);
    }

    [Theory]
    [InlineData(true, "MatTerrain_Grass_Tess")]
    [InlineData(false, "MatTerrain_Grass")]
    public void The_grass_band_gets_a_child_with_its_own_mesh_material_and_wind(bool tessellated, string material)
    {
        TerrainHeigthMapMaterials terrain = Terrain<TerrainHeigthMapMaterials>(16, t =>
        {
            t.heigthMap = Gradient();
            t.tessellatedTerrain = tessellated;
        });

        // The copy is appended after the three bands and keeps the Grass band's height; its
        // material depends on the tessellatedTerrain flag.
        TerrainBaseMaterials.Areas copy = terrain.areas[3];
        Assert.Equal("Grass_Material", copy.name);
        Assert.Equal(1.3f, copy.heigth);
        Assert.Equal(material, copy.mat.name);
        GameObject grass = terrain.transform.GetChild(0).gameObject;
        // The child's mesh covers exactly the Grass band's cells, six indices per cell.
        Assert.Equal(terrain.areas[1].buildPositions.Count * 6, grass.GetComponent<MeshFilter>().sharedMesh.triangles.Length);
        Assert.Equal(material + " (Instance)", grass.GetComponent<MeshRenderer>().material.name);
        Assert.Same(terrain.windControl, grass.GetComponent<WindTerrain>().windControl);
    }

    [Fact]
    public void Without_the_grass_resources_the_grass_band_gets_a_plain_material()
    {
        // The folder is restored in finally, so later tests still find the grass materials even if
        // building fails.
        string folder = Path.Combine(System.AppContext.BaseDirectory, "Resources");
        Directory.Move(folder, folder + ".away");
        TerrainHeigthMapMaterials terrain;
        try
        {
            terrain = Terrain<TerrainHeigthMapMaterials>(16, t => t.heigthMap = Gradient());
        }
        finally
        {
            Directory.Move(folder + ".away", folder);
        }

        AssertBands(terrain);
        Assert.Equal("Grass_Material", terrain.areas[3].name);
        Assert.NotNull(terrain.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial);
    }

    [Fact]
    public void OnValidate_keeps_sizes_and_noise_settings_in_range()
    {
        // Width 0.5 and height 0 are both expected to be raised to 1.
        TerrainHeigthMapMaterials heightMap = Terrain<TerrainHeigthMapMaterials>(4, t =>
        {
            t.width = 0.5f;
            t.height = 0f;
        });
        PerlinNoiseTerrainMaterials perlin = Terrain<PerlinNoiseTerrainMaterials>(4, t =>
        {
            t.perlinNoise.octaves = 0;
            t.perlinNoise.lacunarity = 0.5f;
        });
        // The plain Perlin terrain is checked as well, with octaves 0 expected to become 1.
        PerlinNoiseTerrain plain = PlainTerrain<PerlinNoiseTerrain>(t => t.perlinNoise.octaves = 0);

        Assert.Equal(1, plain.perlinNoise.octaves);
        Assert.Equal(1f, heightMap.width);
        Assert.Equal(1f, heightMap.height);
        Assert.Equal(1, perlin.perlinNoise.octaves);
        Assert.Equal(1f, perlin.perlinNoise.lacunarity);
    }
}
