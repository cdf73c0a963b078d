using System.Linq;
using UnityEngine;
using Xunit;

public class TerrainTests : Scene
{
    static float[] Heights(TerrainBaseMaterials terrain) =>
        terrain.GetComponent<MeshFilter>().sharedMesh.vertices.Select(v => v.y).ToArray();

    static float Roughness(float[] heights) =>
        Enumerable.Range(1, heights.Length - 1).Average(i => Mathf.Abs(heights[i] - heights[i - 1]));

    /// <summary>Every build position lies in its band: above the band below it, up to its own height.</summary>
    static void AssertBands(TerrainBaseMaterials terrain)
    {
        Assert.Equal(16 * 16, terrain.areas.Sum(a => a.buildPositions.Count));
        Assert.All(terrain.areas[0].buildPositions, p => Assert.True(p.y <= 0.6f));
        Assert.All(terrain.areas[1].buildPositions, p => Assert.True(p.y > 0.6f && p.y <= 1.3f));
        Assert.All(terrain.areas[2].buildPositions, p => Assert.True(p.y > 1.3f));
        Assert.Equal("Grass_Terrain(Clone)", terrain.transform.GetChild(terrain.transform.childCount - 1).name);
    }

    [Fact]
    public void DiamondSquareTerrainMaterials_builds_at_start_and_again_from_UITerrain()
    {
        DiamondSquareTerrainMaterials terrain = Terrain<DiamondSquareTerrainMaterials>(16, t => t.noiseLevel = 0f);

        float[] heights = Heights(terrain);
        Assert.True(heights.Min() < 0.1f && heights.Max() > 1.9f, heights.Min() + ".." + heights.Max());
        AssertBands(terrain);

        UITerrain ui = Make("UI", true, typeof(UITerrain)).GetComponent<UITerrain>();
        ui.rockGenerator = Make("Rocks", true, typeof(RockGenerator)).GetComponent<RockGenerator>();
        ui.figuresGenerator = Make("Figures", true, typeof(GeometryFiguresGenerator)).GetComponent<GeometryFiguresGenerator>();
        terrain.noiseLevel = 3f;
        ui.GenerateTerrainDiamondSquare(terrain);
        Play(1);

        float[] rougher = Heights(terrain);
        Assert.True(Roughness(rougher) > 2 * Roughness(heights));
        Assert.True(rougher.Min() < 0.1f && rougher.Max() > 1.9f);
        AssertBands(terrain);
        Assert.Equal(1, terrain.transform.childCount);
        Assert.Same(terrain, ui.rockGenerator.terrainBase);
    }

    [Fact]
    public void A_terrain_without_bands_builds_one_default_band()
    {
        TerrainHeigthMapMaterials terrain = Terrain<TerrainHeigthMapMaterials>(8, t => t.areas = null);

        TerrainBaseMaterials.Areas band = Assert.Single(terrain.areas);
        Assert.Equal("default", band.name);
        Assert.Equal(64, band.buildPositions.Count);
        Assert.Equal(128 * 3, terrain.GetComponent<MeshFilter>().sharedMesh.GetTriangles(0).Length);
    }
}
