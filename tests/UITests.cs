/*
 * Drives the UI scripts as the player would: a handler is called with the input field, toggle or
 * slider it belongs to, and the test then checks the terrain, generator or wind fields it set.
 * TerrainUITests builds one shared scene in its constructor: three banded terrains at eight
 * divisions, a rock generator on the Perlin terrain's Grass band, a figures generator, and a
 * UITerrain whose toggles and panels pick the terrain on show. PanelTests covers the property
 * panels one at a time, using the linear slider mappings the asserts reveal, such as level of
 * detail 4 + value × 251 divisions and tessellation 1 + value × 9, and the parsing rules for bad,
 * negative or fractional text.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>UI handlers take the control that called them; an input field is one of them.</summary>
public abstract class UIScene : Scene
{
    /// <summary>
    /// An active field holding the given text, built to be passed straight to an Assign handler.
    /// </summary>
    protected static InputField Field(string text)
    {
        InputField field = Make("Field", true, typeof(InputField)).GetComponent<InputField>();
        field.text = text;
        return field;
    }
}

/// <summary>The terrain scene: three terrains, the rock and figure generators, and UITerrain's toggles and panels.</summary>
public class TerrainUITests : UIScene
{
    /// <summary>
    /// Toggles shared with UITerrain, kept here so tests can read and set their isOn directly.
    /// </summary>
    readonly Toggle heightMapToggle, perlinToggle, diamondSquareToggle;
    readonly UITerrain ui;
    readonly RockGenerator rocks;
    readonly GeometryFiguresGenerator figures;
    readonly TerrainHeigthMapMaterials heightMap;
    readonly PerlinNoiseTerrainMaterials perlin;
    readonly DiamondSquareTerrainMaterials diamondSquare;

    /// <summary>
    /// Three terrains with eight divisions each keep the shared scene cheap to build before every
    /// test.
    /// </summary>
    public TerrainUITests()
    {
        heightMap = Terrain<TerrainHeigthMapMaterials>(8, t => t.heigthMap = Gradient());
        perlin = Terrain<PerlinNoiseTerrainMaterials>(8, t => t.perlinNoise.scale = 3f);
        diamondSquare = Terrain<DiamondSquareTerrainMaterials>(8);

        // The holder stays inactive, so the rock and water templates under it are only copied and
        // never play themselves.
        GameObject holder = Make("Prefabs", false);
        GameObject rock = Make("Rock", true), water = Make("Water", true);
        rock.transform.parent = water.transform.parent = holder.transform;
        // The rock generator and the canvas stay inactive until all their fields are set, so they
        // do not wake before their references are assigned.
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
        // After this first frame the Perlin terrain is shown, with four rocks and one water under
        // the rock generator.
        Play(1);
    }

    /// <summary>
    /// Child names in order, so a test can check which clones are left and where they stand.
    /// </summary>
    string[] RockChildren() => Enumerable.Range(0, rocks.transform.childCount).Select(i => rocks.transform.GetChild(i).name).ToArray();

    /// <summary>The player turns a toggle on: the UI calls CheckToggles with it.</summary>
    void Click(Toggle toggle)
    {
        // isOn is set before CheckToggles is called, because the handler reads the toggle's state
        // when it decides what to show.
        toggle.isOn = true;
        ui.CheckToggles(toggle);
        // A frame is played so that removed or rebuilt objects are in place before the asserts.
        Play(1);
    }

    [Fact]
    public void UITerrain_switching_to_the_height_map_replaces_rocks_and_water()
    {
        // numberOfRocks is 4, so there are four rock clones, followed by the one water clone.
        Assert.Equal(new[] { "Rock(Clone)", "Rock(Clone)", "Rock(Clone)", "Rock(Clone)", "Water(Clone)" }, RockChildren());

        Click(heightMapToggle);

        // After the switch only a water clone remains under the rock generator, and the generator
        // now points at the height-map terrain.
        Assert.Equal(new[] { "Water(Clone)" }, RockChildren());
        Assert.Same(heightMap, rocks.terrainBase);
    }

    [Fact]
    public void UITerrain_keeps_one_terrain_and_panel_shown_and_points_the_generators_at_it()
    {
        // The Perlin toggle is on at the start, and its terrain and panel are the only ones shown.
        Assert.True(perlinToggle.isOn && !heightMapToggle.isOn && !diamondSquareToggle.isOn);
        Assert.Equal(new[] { false, true, false }, Shown());

        // Turning Diamond-Square on switches off the Perlin toggle, shows only the Diamond-Square
        // terrain and panel, and points both generators at that terrain.
        Click(diamondSquareToggle);

        Assert.Equal(new[] { false, false, true }, Shown());
        Assert.False(perlinToggle.isOn);
        Assert.Same(diamondSquare, rocks.terrainBase);
        Assert.Same(diamondSquare, figures.terrainBase);
        Assert.Equal(new[] { "Water(Clone)" }, RockChildren());

        // Turning off the only toggle that is on leaves no terrain or panel shown; nothing falls
        // back to a default.
        diamondSquareToggle.isOn = false;
        ui.CheckToggles(diamondSquareToggle);
        Assert.Equal(new[] { false, false, false }, Shown());
    }

    /// <summary>For the height map, Perlin and diamond-square: terrain and panel both active.</summary>
    bool[] Shown() => new[] { heightMap.gameObject, perlin.gameObject, diamondSquare.gameObject }
        .Zip(new[] { ui.panelHeightMap, ui.panelPerlin, ui.panelDiamondSquare }, (t, p) => t.activeSelf && p.activeSelf).ToArray();

    [Fact]
    public void UITerrain_regenerates_and_deletes_a_terrain_with_what_stands_on_it()
    {
        // Four divisions give a rebuilt mesh of 5 × 5 = 25 vertices, so a vertex count of 25
        // proves the rebuild ran.
        perlin.numberDivisions = 4;
        ui.GenerateTerrain(perlin);
        Play(1);

        Assert.Equal(25, perlin.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
        Assert.Equal("Grass_Terrain(Clone)", Assert.Single(Children(perlin.transform)));
        // Rocks placed on the old mesh must be gone after the rebuild, even though a water clone
        // may remain.
        Assert.DoesNotContain("Rock(Clone)", RockChildren());

        ui.DeleteTerrain(perlin);
        Play(1);

        // Deleting the terrain empties its mesh, removes its grass child, and clears everything
        // under the rock generator, water included.
        Assert.Empty(perlin.GetComponent<MeshFilter>().sharedMesh.vertices);
        Assert.Empty(Children(perlin.transform));
        Assert.Empty(RockChildren());
    }

    static string[] Children(Transform t) => Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).name).ToArray();

    [Fact]
    public void RockGenerator_sets_rocks_on_their_band_and_water_at_its_height()
    {
        // The Perlin terrain is centred at (-5, -1, -5); adding this offset turns its local build
        // positions into world positions.
        Vector3 offset = new Vector3(-5f, -1f, -5f);
        Vector3[] grass = perlin.areas[1].buildPositions.Select(p => p + offset).ToArray();
        for (int i = 0; i < 4; i++)
        {
            Transform rock = rocks.transform.GetChild(i);
            // Sunk by a tenth of its scale into the ground.
            Vector3 ground = rock.position + new Vector3(0, 0.1f * rock.localScale.x, 0);
            // Tolerance 1e-4 allows for float error in the sink offset while still matching one
            // grass cell exactly.
            Assert.Contains(grass, p => (p - ground).magnitude < 1e-4f);
            // Scaled at random from 0.1 up to the scale value of 0.5.
            Assert.InRange(rock.localScale.x, 0.1f, 0.5f);
        }
        // The water clone comes after the four rocks.
        Transform water = rocks.transform.GetChild(4);
        // Water stands at the Water band's height 0.6, moved down by the terrain's -1 offset,
        // which gives -0.4.
        Assert.Equal(0.6f - 1f, water.position.y, 4);
        Near(new Vector3(1f, 1f, 1f), water.localScale);
    }

    [Fact]
    public void RockGenerator_deletes_rocks_by_R_and_water_by_W_only()
    {
        // A child whose name starts with neither R nor W must survive both deletes.
        Make("Tree", true).transform.parent = rocks.transform;

        rocks.DeleteGeneratedRocks();
        Play(1);
        // The rocks are gone, and the water and tree remain in their original order.
        Assert.Equal(new[] { "Water(Clone)", "Tree" }, RockChildren());

        rocks.DeleteWater();
        Play(1);
        Assert.Equal(new[] { "Tree" }, RockChildren());
    }

    [Fact]
    public void RocksAndWaterUI_copies_its_fields_and_generates_on_the_one_terrain_toggled()
    {
        RocksAndWaterUI panel = Make("RocksPanel", true).AddComponent<RocksAndWaterUI>();
        panel.rockGenerator = rocks;
        panel.heightMapToggle = heightMapToggle;
        panel.perlinToggle = perlinToggle;
        panel.diamondSquareToggle = diamondSquareToggle;
        panel.terrainHeightMap = heightMap;
        panel.terrainPerlin = perlin;
        panel.terrainDiamondSquare = diamondSquare;
        Toggle on = Make("On", true, typeof(Toggle)).GetComponent<Toggle>();
        on.isOn = true;

        // Each handler copies its control's value into the matching field of the rock generator:
        // text parsed as a number or kept as a band name, and toggles as booleans.
        panel.AssignNumberInstances(Field("2"));
        panel.AssignScaleValue(Field("3"));
        panel.AssignRandomBool(on);
        panel.AssignAxesBool(on);
        panel.AssignEachRockBool(on);
        panel.AssignNameRocks(Field("Mountain"));
        Assert.Equal((2, 3f, true, true, true, "Mountain"),
            (rocks.numberOfRocks, rocks.scaleValue, rocks.scaleRandom, rocks.scaleAxesUniformed, rocks.scaleAllSameValue, rocks.nameBuildRocks));

        // Perlin is still on as well, so two toggles are on and the generator is expected to stay
        // on the Perlin terrain.
        diamondSquareToggle.isOn = true;
        panel.GenerateRocksTerrain();
        Assert.Same(perlin, rocks.terrainBase);

        // With only Diamond-Square left on, the generator switches to it and places the two rocks
        // now asked for.
        perlinToggle.isOn = false;
        panel.GenerateRocksTerrain();
        Play(1);
        Assert.Same(diamondSquare, rocks.terrainBase);
        Assert.Equal(2, RockChildren().Count(n => n == "Rock(Clone)"));
    }
}

public class PanelTests : UIScene
{
    /// <summary>
    /// A slider with the given starting value; panels are expected to overwrite it from the model
    /// when they start.
    /// </summary>
    static Slider Slider(float value = 0f)
    {
        Slider slider = Make("Slider", true, typeof(Slider)).GetComponent<Slider>();
        slider.value = value;
        return slider;
    }

    /// <summary>The terrain's grass material, the one the tessellation slider drives.</summary>
    static Material Grass(TerrainBaseMaterials terrain) => terrain.transform.GetChild(0).GetComponent<MeshRenderer>().materials[0];

    [Fact]
    public void UIPerlinProperties_fills_its_sliders_and_sets_the_noise()
    {
        // The grass tessellation is set to 4 before the panel starts, so its slider should read (4
        // - 1) / 9 = 1/3.
        PerlinNoiseTerrainMaterials terrain = Terrain<PerlinNoiseTerrainMaterials>(16);
        Grass(terrain).SetFloat("_TessellationUniform", 4f);
        UIPerlinProperties ui = Started<UIPerlinProperties>(p =>
        {
            p.terrain = terrain;
            p.sliderLOD = Slider();
            p.sliderOctaves = Slider();
            p.sliderPersistance = Slider();
            p.sliderTessellation = Slider();
        });
        // Sixteen divisions read as (16 - 4) / 251, the persistence slider shows 0.5, and the
        // octaves slider shows 0.
        Assert.Equal((12f / 251f, 0f, 0.5f, 1f / 3f), (ui.sliderLOD.value, ui.sliderOctaves.value, ui.sliderPersistance.value, ui.sliderTessellation.value));

        // The sliders are set first and the Change handlers then read them; setting value alone is
        // not expected to change the terrain.
        ui.sliderLOD.value = 0.5f;
        ui.sliderOctaves.value = 0.99f;
        ui.sliderPersistance.value = 0.3f;
        ui.sliderTessellation.value = 0.5f;
        ui.ChangeLOD();
        ui.ChangeOctaves();
        ui.ChangePersistance();
        ui.ChangeTessellationFactor();
        ui.AssignWidthTerrain(Field("20"));
        ui.AssignHeigthTerrain(Field("3"));
        ui.AssignLengthTerrain(Field("15"));
        ui.AssignScale(Field("2.5"));
        ui.AssignLacunarity(Field("2"));
        ui.AssignOffsetX(Field("4"));
        ui.AssignOffsetY(Field("6"));
        // Seed text 12.7 is expected to end up as 12: the fractional part is dropped.
        ui.AssignSeed(Field("12.7"));

        PerlinNoiseTerrainMaterials.PerlinNoiseValues noise = terrain.perlinNoise;
        // Slider 0.5 gives 4 + 0.5 × 251 = 129.5, kept as 129 divisions, and tessellation 1 + 0.5
        // × 9 = 5.5.
        Assert.Equal((129, 7, 0.3f, 5.5f), (terrain.numberDivisions, noise.octaves, noise.persistance, Grass(terrain).GetFloat("_TessellationUniform")));
        Assert.Equal((20f, 3f, 15f), (terrain.width, terrain.height, terrain.length));
        Assert.Equal((2.5f, 2f, 4f, 6f, 12), (noise.scale, noise.lacunarity, noise.offset.x, noise.offset.y, noise.seed));
    }

    [Fact]
    public void UIHeightMapProperties_sets_the_level_of_detail_size_and_tessellation()
    {
        TerrainHeigthMapMaterials terrain = Terrain<TerrainHeigthMapMaterials>(16);
        UIHeightMapProperties ui = Started<UIHeightMapProperties>(p =>
        {
            p.terrain = terrain;
            p.sliderLOD = Slider();
            // The tessellation slider starts at 0.7 but should be reset to 0 from the grass
            // material when the panel starts.
            p.sliderTessellation = Slider(0.7f);
        });
        // Sixteen divisions read as (16 - 4) / 251, compared to five places.
        Assert.Equal(12f / 251f, ui.sliderLOD.value, 5);
        Assert.Equal(0f, ui.sliderTessellation.value);

        ui.sliderLOD.value = 0.25f;
        ui.sliderTessellation.value = 1f;
        ui.ChangeLOD();
        ui.ChangeTessellationFactor();
        ui.AssignWidthTerrain(Field("12"));
        ui.AssignHeigthTerrain(Field("4"));
        // Length 0 is accepted here, unlike negative text, which is ignored.
        ui.AssignLengthTerrain(Field("0"));

        // 4 + 0.25 × 251 = 66.75 is kept as 66, and tessellation slider 1 gives 1 + 9 = 10.
        Assert.Equal((66, 10f), (terrain.numberDivisions, Grass(terrain).GetFloat("_TessellationUniform")));
        Assert.Equal((12f, 4f, 0f), (terrain.width, terrain.height, terrain.length));
    }

    [Fact]
    public void UIDiamondSquareProperties_sets_the_level_of_detail_size_noise_and_tessellation()
    {
        DiamondSquareTerrainMaterials terrain = Terrain<DiamondSquareTerrainMaterials>(16);
        // A second terrain with the same setup checks that the panel only changes the material of
        // its own terrain's grass.
        DiamondSquareTerrainMaterials other = Terrain<DiamondSquareTerrainMaterials>(16);
        UIDiamondSquareProperties ui = Started<UIDiamondSquareProperties>(p =>
        {
            p.terrain = terrain;
            p.sliderLOD = Slider();
            p.sliderTessellation = Slider();
        });

        ui.sliderLOD.value = 1f;
        ui.sliderTessellation.value = 0f;
        ui.ChangeLOD();
        ui.ChangeTessellationFactor();
        ui.AssignWidthTerrain(Field("8"));
        ui.AssignHeigthTerrain(Field("5"));
        ui.AssignLengthTerrain(Field("9"));
        ui.AssignNoiseValue(Field("0.25"));

        // Slider 1 gives the top level of detail, 4 + 251 = 255 divisions.
        Assert.Equal((255, 8f, 5f, 9f, 0.25f), (terrain.numberDivisions, terrain.width, terrain.height, terrain.length, terrain.noiseLevel));
        // Each terrain's grass has its own material: only this one changes.
        Assert.Equal(1f, Grass(terrain).GetFloat("_TessellationUniform"));
        Assert.Equal(0f, Grass(other).GetFloat("_TessellationUniform"));
    }

    [Fact]
    public void UIFigureArrangement_sets_counts_and_bands_by_slot()
    {
        GeometryFiguresGenerator figures = Make("Figures", true, typeof(GeometryFiguresGenerator)).GetComponent<GeometryFiguresGenerator>();
        // Four empty slots hold cypress, flowers, firs and mushrooms, in that order.
        figures.gInstances = new GeometryFiguresGenerator.GeometricInstances[4];
        UIFigureArrangement ui = Make("UI", true).AddComponent<UIFigureArrangement>();
        ui.figuresGenerator = figures;

        ui.AssignNumberInstancesCypress(Field("1"));
        // Text 2.9 is expected to become 2 instances, with the fraction dropped.
        ui.AssignNumberInstancesFlowers(Field("2.9"));
        ui.AssignNumberInstancesFirs(Field("3"));
        ui.AssignNumberInstancesMushrooms(Field("4"));
        ui.AssignNameTerrainCypress(Field("Grass"));
        ui.AssignNameTerrainFlower(Field("Water"));
        ui.AssignNameTerrainFirs(Field("Mountain"));
        // Band names are copied as given, even when no band has that name.
        ui.AssignNameTerrainMushrooms(Field("anything"));

        Assert.Equal(new[] { 1, 2, 3, 4 }, figures.gInstances.Select(g => g.numberInstances));
        Assert.Equal(new[] { "Grass", "Water", "Mountain", "anything" }, figures.gInstances.Select(g => g.areaName));
    }

    [Fact]
    public void Input_fields_ignore_bad_or_negative_text_and_the_rock_panel_resets()
    {
        PerlinNoiseTerrainMaterials perlin = Terrain<PerlinNoiseTerrainMaterials>(4);
        DiamondSquareTerrainMaterials diamondSquare = Terrain<DiamondSquareTerrainMaterials>(4);
        UIPerlinProperties perlinUI = Make("P", true).AddComponent<UIPerlinProperties>();
        perlinUI.terrain = perlin;
        UIHeightMapProperties heightMapUI = Make("H", true).AddComponent<UIHeightMapProperties>();
        heightMapUI.terrain = perlin;
        UIDiamondSquareProperties diamondSquareUI = Make("D", true).AddComponent<UIDiamondSquareProperties>();
        diamondSquareUI.terrain = diamondSquare;
        GeometryFiguresGenerator figures = Make("Figures", true, typeof(GeometryFiguresGenerator)).GetComponent<GeometryFiguresGenerator>();
        figures.gInstances = new GeometryFiguresGenerator.GeometricInstances[4];
        UIFigureArrangement figuresUI = Make("F", true).AddComponent<UIFigureArrangement>();
        figuresUI.figuresGenerator = figures;
        RockGenerator rocks = Make("Rocks", true).AddComponent<RockGenerator>();
        rocks.numberOfRocks = 9;
        rocks.scaleValue = 9f;
        RocksAndWaterUI rocksUI = Make("R", true).AddComponent<RocksAndWaterUI>();
        rocksUI.rockGenerator = rocks;

        // Text that does not parse and negative text are both expected to leave every field at its
        // starting value.
        foreach (string text in new[] { "abc", "-1" })
        {
            InputField bad = Field(text);
            perlinUI.AssignWidthTerrain(bad);
            perlinUI.AssignHeigthTerrain(bad);
            perlinUI.AssignLengthTerrain(bad);
            perlinUI.AssignScale(bad);
            perlinUI.AssignOffsetX(bad);
            perlinUI.AssignOffsetY(bad);
            perlinUI.AssignSeed(bad);
            heightMapUI.AssignWidthTerrain(bad);
            heightMapUI.AssignHeigthTerrain(bad);
            heightMapUI.AssignLengthTerrain(bad);
            diamondSquareUI.AssignWidthTerrain(bad);
            diamondSquareUI.AssignHeigthTerrain(bad);
            diamondSquareUI.AssignLengthTerrain(bad);
            diamondSquareUI.AssignNoiseValue(bad);
            figuresUI.AssignNumberInstancesCypress(bad);
            figuresUI.AssignNumberInstancesFlowers(bad);
            figuresUI.AssignNumberInstancesFirs(bad);
            figuresUI.AssignNumberInstancesMushrooms(bad);
        }
        // Lacunarity 0.5 is also expected to leave the value at 1.
        perlinUI.AssignLacunarity(Field("0.5"));

        PerlinNoiseTerrainMaterials.PerlinNoiseValues noise = perlin.perlinNoise;
        // These are the terrains' starting values: size 10 × 2 × 10, scale and lacunarity 1,
        // offsets and seed 0, and noise level 1.
        Assert.Equal((10f, 2f, 10f), (perlin.width, perlin.height, perlin.length));
        Assert.Equal((1f, 1f, 0f, 0f, 0), (noise.scale, noise.lacunarity, noise.offset.x, noise.offset.y, noise.seed));
        Assert.Equal((10f, 2f, 10f, 1f), (diamondSquare.width, diamondSquare.height, diamondSquare.length, diamondSquare.noiseLevel));
        Assert.All(figures.gInstances, g => Assert.Equal(0, g.numberInstances));

        // The rock panel differs: bad or negative text resets the generator to 0 rocks and scale
        // 0.5, replacing the earlier 9 and 9.
        rocksUI.AssignNumberInstances(Field("-3"));
        rocksUI.AssignScaleValue(Field("big"));
        Assert.Equal((0, 0.5f), (rocks.numberOfRocks, rocks.scaleValue));
    }

    [Fact]
    public void UIWind_maps_its_sliders_to_the_wind()
    {
        // The wind object stays inactive until its direction and magnitude are fixed and random
        // choice is turned off, so it starts with known values.
        GameObject go = Make("Wind", false, typeof(WindControl));
        WindControl wind = go.GetComponent<WindControl>();
        wind.calculateRandom = false;
        wind.directionY = 90f;
        wind.magnitude = 5f;
        go.SetActive(true);
        UIWind ui = Started<UIWind>(p =>
        {
            p.windControl = wind;
            p.sliderRotation = Slider();
            p.sliderMagnitude = Slider();
        });
        // Direction 90 of 360 reads as 0.25 and magnitude 5 reads as 0.5, so the magnitude slider
        // spans 0 to 10.
        Assert.Equal((0.25f, 0.5f), (ui.sliderRotation.value, ui.sliderMagnitude.value));

        ui.sliderRotation.value = 1f;
        ui.sliderMagnitude.value = 0.2f;
        ui.ChangeWindDirection();
        ui.ChangeWindMagnitude();

        // Slider 1 gives 359.9 rather than 360 degrees, and slider 0.2 gives magnitude 2.
        Assert.Equal((359.9f, 2f), (wind.directionY, wind.magnitude));
    }

    [Fact]
    public void OpenAndClosePanels_shows_one_panel_at_a_time()
    {
        GameObject open = Make("Open", true), closed = Make("Closed", false);
        OpenAndClosePanels ui = Started<OpenAndClosePanels>(p =>
        {
            p.openPanel = open;
            p.closedPanel = closed;
        });
        // Starting the panel script hides the open panel and shows the closed one, so the starting
        // state is fixed whatever the scene had set.
        Assert.Equal((false, true), (open.activeSelf, closed.activeSelf));

        // Each click swaps which of the two panels is active.
        ui.ClickButton();
        Assert.Equal((true, false), (open.activeSelf, closed.activeSelf));

        ui.ClickButton();
        Assert.Equal((false, true), (open.activeSelf, closed.activeSelf));
    }

    [Fact]
    public void UICloseApplication_quits_on_Escape()
    {
        Make("Camera", true, typeof(UICloseApplication));
        // Three frames without a key press must not request quitting.
        Play(3);
        Assert.False(Host.QuitRequested);

        // With Escape held, the next frame is expected to request the quit through Host.
        Input.SetKey(KeyCode.Escape, true);
        Play(1);

        Assert.True(Host.QuitRequested);
    }
}
