using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The terrain scene: three terrains, the rock and figure generators, and UITerrain's toggles and panels.</summary>
public class TerrainUITests : Scene
{
    readonly Toggle heightMapToggle, perlinToggle, diamondSquareToggle;
    readonly UITerrain ui;
    readonly RockGenerator rocks;
    readonly GeometryFiguresGenerator figures;
    readonly TerrainHeigthMapMaterials heightMap;
    readonly PerlinNoiseTerrainMaterials perlin;
    readonly DiamondSquareTerrainMaterials diamondSquare;

    public TerrainUITests()
    {
        var texture = new Texture2D(8, 8);
        for (int x = 0; x < 8; x++)
        {
            for (int y = 0; y < 8; y++)
            {
                texture.SetPixel(x, y, new Color(x / 7f, x / 7f, x / 7f));
            }
        }
        heightMap = Terrain<TerrainHeigthMapMaterials>(8, t => t.heigthMap = texture);
        perlin = Terrain<PerlinNoiseTerrainMaterials>(8, t => t.perlinNoise.scale = 3f);
        diamondSquare = Terrain<DiamondSquareTerrainMaterials>(8);

        GameObject holder = Make("Prefabs", false);
        GameObject rock = Make("Rock", true), water = Make("Water", true);
        rock.transform.parent = water.transform.parent = holder.transform;
        GameObject rockObject = Make("Rocks", false, typeof(RockGenerator));
        rocks = rockObject.GetComponent<RockGenerator>();
        rocks.terrainBase = perlin;
        rocks.nameBuildRocks = "Grass";
        rocks.numberOfRocks = 4;
        rocks.rocks = new[] { rock };
        rocks.water = water;
        figures = Make("Figures", true, typeof(GeometryFiguresGenerator)).GetComponent<GeometryFiguresGenerator>();

        GameObject canvas = Make("Canvas", false);
        ui = canvas.AddComponent<UITerrain>();
        ui.toggleHeightMap = heightMapToggle = Make("HeightMap", true, typeof(Toggle)).GetComponent<Toggle>();
        ui.togglePerlin = perlinToggle = Make("Perlin", true, typeof(Toggle)).GetComponent<Toggle>();
        ui.toggleDiamondSquare = diamondSquareToggle = Make("DiamondSquare", true, typeof(Toggle)).GetComponent<Toggle>();
        ui.panelHeightMap = Make("PanelHeightMap", true);
        ui.panelPerlin = Make("PanelPerlin", true);
        ui.panelDiamondSquare = Make("PanelDiamondSquare", true);
        ui.terrainHeightMap = heightMap.gameObject;
        ui.terrainPerlin = perlin.gameObject;
        ui.terrainDiamondSquare = diamondSquare.gameObject;
        ui.rockGenerator = rocks;
        ui.figuresGenerator = figures;
        rockObject.SetActive(true);
        canvas.SetActive(true);
        Play(1);
    }

    string[] RockChildren() => Enumerable.Range(0, rocks.transform.childCount).Select(i => rocks.transform.GetChild(i).name).ToArray();

    /// <summary>The player turns a toggle on: the UI calls CheckToggles with it.</summary>
    void Click(Toggle toggle)
    {
        toggle.isOn = true;
        ui.CheckToggles(toggle);
        Play(1);
    }

    [Fact]
    public void UITerrain_switching_to_the_height_map_replaces_rocks_and_water()
    {
        Assert.Equal(new[] { "Rock(Clone)", "Rock(Clone)", "Rock(Clone)", "Rock(Clone)", "Water(Clone)" }, RockChildren());

        Click(heightMapToggle);

        Assert.Equal(new[] { "Water(Clone)" }, RockChildren());
        Assert.Same(heightMap, rocks.terrainBase);
    }
}
