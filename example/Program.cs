// The start. In Unity the engine loads the scripts from a scene and calls them; here this program does
// the host's part through the engine stand-in: it makes the objects a scene would hold, with the values
// their fields need, activates them, and plays frames as a player's input comes in, until
// UICloseApplication quits on Escape. Nothing is rendered, so it ends by printing what was built.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Holder of every prefab. Main makes it and deactivates it before any Prefab call, and Prefab
    /// parents into it, so it must exist before the first Prefab.
    /// </summary>
    static GameObject prefabs;

    static void Main()
    {
        // Seeds UnityEngine.Random so every draw through it repeats from run to run, including the
        // diamond-square grid's corners and offsets.
        UnityEngine.Random.InitState(2026);

        // Prefabs sit under an inactive holder, so that only their clones run.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        // Made first because its WindControl is handed to the three terrains, the figures
        // generator and UIWind below.
        var wind = Make("Wind");
        wind.AddComponent<WindControl>();
        wind.SetActive(true);
        WindControl windControl = wind.GetComponent<WindControl>();

        // Terrains
        var heightMap = new Texture2D(64, 64) { name = "HeightMap" };
        for (int x = 0; x < 64; x++)
        {
            for (int y = 0; y < 64; y++)
            {
                // Sin times Cos stays in -1..1, so g stays in 0..1. At x=0 the sine is 0, so g is
                // 0.5 down the whole column. A grey pixel's grayscale is g itself, since its
                // weights 0.299, 0.587 and 0.114 sum to 1.
                float g = 0.5f + 0.5f * Mathf.Sin(x * 0.15f) * Mathf.Cos(y * 0.1f);
                heightMap.SetPixel(x, y, new Color(g, g, g));
            }
        }
        // The three terrains stand 30 units apart on z. Each comes back inactive from MakeTerrain,
        // so heigthMap, the Perlin settings and noiseLevel are set before any of them wakes.
        TerrainHeigthMapMaterials terrainHeightMap = MakeTerrain<TerrainHeigthMapMaterials>("TerrainHeightMap", new Vector3(0, 0, 30), windControl);
        terrainHeightMap.heigthMap = heightMap;
        PerlinNoiseTerrainMaterials terrainPerlin = MakeTerrain<PerlinNoiseTerrainMaterials>("TerrainPerlin", Vector3.zero, windControl);
        terrainPerlin.perlinNoise.scale = 4f;
        terrainPerlin.perlinNoise.octaves = 3;
        DiamondSquareTerrainMaterials terrainDiamondSquare = MakeTerrain<DiamondSquareTerrainMaterials>("TerrainDiamondSquare", new Vector3(0, 0, -30), windControl);
        // DiamondSquare's Awake reads this. With numberDivisions 32 its grid side is 32+1 = 33,
        // and it takes steps 32, 16, 8, 4 and 2, with offsets 0.5, 0.25, 0.125, 0.0625 and
        // 0.03125.
        terrainDiamondSquare.noiseLevel = 0.5f;
        // Activated together, only after every field above is set.
        foreach (TerrainBaseMaterials terrain in new TerrainBaseMaterials[] { terrainHeightMap, terrainPerlin, terrainDiamondSquare })
        {
            terrain.gameObject.SetActive(true);
        }

        // Rocks and water
        var rocks = Make("RockGenerator");
        RockGenerator rockGenerator = rocks.AddComponent<RockGenerator>();
        rockGenerator.terrainBase = terrainPerlin;
        rockGenerator.numberOfRocks = 5;
        rockGenerator.scaleValue = 1.5f;
        // One prefab in the array; it stays asleep under the inactive holder.
        rockGenerator.rocks = new[] { Prefab<BuildSphere>("Rock", Mat("Stone")).gameObject };
        // The water is a flat box from BuildCube rather than a mesh asset.
        BuildCube waterPlane = Prefab<BuildCube>("Water", Mat("Water"));
        // A Unity plane spans 10 units, which RockGenerator scales to the terrain.
        waterPlane.width = 10f;
        waterPlane.heigth = 0.01f;
        waterPlane.length = 10f;
        // Both prefabs are handed over before the generator's object is activated on the next
        // line.
        rockGenerator.water = waterPlane.gameObject;
        rocks.SetActive(true);

        // Figures, in UIFigureArrangement's order: cypress, flowers, firs, mushrooms
        var figures = Make("FiguresGenerator");
        GeometryFiguresGenerator figuresGenerator = figures.AddComponent<GeometryFiguresGenerator>();
        figuresGenerator.terrainBase = terrainPerlin;
        figuresGenerator.windControl = windControl;
        // Figure prefabs take a null renderer material, because each of their parts gets its own
        // material below.
        PG_Cypress cypress = Prefab<PG_Cypress>("Cypress", null);
        cypress.logData.material = Mat("Bark");
        cypress.leavesData.material = Mat("Leaves");
        PG_Flower flower = Prefab<PG_Flower>("Flower", null);
        flower.stemData.mat = Mat("Stem");
        flower.diskData.mat = Mat("Disk");
        flower.petalData.mat = Mat("Petal");
        flower.sepalData.mat = Mat("Sepal");
        PG_FirTree fir = Prefab<PG_FirTree>("Fir", null);
        fir.logData.material = Mat("Bark");
        fir.leavesData.material = Mat("Needles");
        PG_Mushroom mushroom = Prefab<PG_Mushroom>("Mushroom", null);
        mushroom.stemData.material = Mat("Stem");
        mushroom.capData.material = Mat("Cap");
        // Each area name used here, Grass or Mountain, is one of the Areas names MakeTerrain gives
        // every terrain.
        figuresGenerator.gInstances = new[]
        {
            Figures("cypress", "Grass", 3, cypress),
            Figures("flowers", "Grass", 4, flower),
            Figures("firs", "Mountain", 3, fir),
            Figures("mushrooms", "Grass", 2, mushroom)
        };
        figures.SetActive(true);

        // The UI
        var canvas = Make("Canvas");
        Toggle toggleHeightMap = Control<Toggle>("ToggleHeightMap", canvas);
        Toggle togglePerlin = Control<Toggle>("TogglePerlin", canvas);
        Toggle toggleDiamondSquare = Control<Toggle>("ToggleDiamondSquare", canvas);
        // UITerrain gets all three toggles, panels and terrain objects, plus both generators.
        // RocksAndWaterUI below shares the same toggles.
        UITerrain uiTerrain = canvas.AddComponent<UITerrain>();
        uiTerrain.toggleHeightMap = toggleHeightMap;
        uiTerrain.togglePerlin = togglePerlin;
        uiTerrain.toggleDiamondSquare = toggleDiamondSquare;
        uiTerrain.panelHeightMap = Panel("PanelHeightMap", canvas);
        uiTerrain.panelPerlin = Panel("PanelPerlin", canvas);
        uiTerrain.panelDiamondSquare = Panel("PanelDiamondSquare", canvas);
        uiTerrain.terrainHeightMap = terrainHeightMap.gameObject;
        uiTerrain.terrainPerlin = terrainPerlin.gameObject;
        uiTerrain.terrainDiamondSquare = terrainDiamondSquare.gameObject;
        uiTerrain.rockGenerator = rockGenerator;
        uiTerrain.figuresGenerator = figuresGenerator;

        UIPerlinProperties uiPerlin = canvas.AddComponent<UIPerlinProperties>();
        uiPerlin.terrain = terrainPerlin;
        // Each terrain's sliders sit inside that terrain's panel rather than directly on the
        // canvas.
        uiPerlin.sliderLOD = Control<Slider>("PerlinLOD", uiTerrain.panelPerlin);
        uiPerlin.sliderOctaves = Control<Slider>("PerlinOctaves", uiTerrain.panelPerlin);
        uiPerlin.sliderPersistance = Control<Slider>("PerlinPersistance", uiTerrain.panelPerlin);
        uiPerlin.sliderTessellation = Control<Slider>("PerlinTessellation", uiTerrain.panelPerlin);
        UIHeightMapProperties uiHeightMap = canvas.AddComponent<UIHeightMapProperties>();
        uiHeightMap.terrain = terrainHeightMap;
        uiHeightMap.sliderLOD = Control<Slider>("HeightMapLOD", uiTerrain.panelHeightMap);
        uiHeightMap.sliderTessellation = Control<Slider>("HeightMapTessellation", uiTerrain.panelHeightMap);
        UIDiamondSquareProperties uiDiamondSquare = canvas.AddComponent<UIDiamondSquareProperties>();
        uiDiamondSquare.terrain = terrainDiamondSquare;
        uiDiamondSquare.sliderLOD = Control<Slider>("DiamondSquareLOD", uiTerrain.panelDiamondSquare);
        uiDiamondSquare.sliderTessellation = Control<Slider>("DiamondSquareTessellation", uiTerrain.panelDiamondSquare);
        canvas.AddComponent<UIFigureArrangement>().figuresGenerator = figuresGenerator;
        RocksAndWaterUI uiRocks = canvas.AddComponent<RocksAndWaterUI>();
        uiRocks.rockGenerator = rockGenerator;
        uiRocks.heightMapToggle = toggleHeightMap;
        uiRocks.perlinToggle = togglePerlin;
        uiRocks.diamondSquareToggle = toggleDiamondSquare;
        uiRocks.terrainHeightMap = terrainHeightMap;
        uiRocks.terrainPerlin = terrainPerlin;
        uiRocks.terrainDiamondSquare = terrainDiamondSquare;
        UIWind uiWind = canvas.AddComponent<UIWind>();
        uiWind.windControl = windControl;
        uiWind.sliderRotation = Control<Slider>("WindRotation", canvas);
        uiWind.sliderMagnitude = Control<Slider>("WindMagnitude", canvas);
        OpenAndClosePanels panels = canvas.AddComponent<OpenAndClosePanels>();
        panels.closedPanel = Panel("ClosedPanel", canvas);
        panels.openPanel = Panel("OpenPanel", canvas);
        // Crossed on purpose: the close button sits in the open panel and the open button in the
        // closed one.
        panels.closePanelButton = Control<Button>("CloseButton", panels.openPanel);
        panels.openPanelButton = Control<Button>("OpenButton", panels.closedPanel);
        canvas.SetActive(true);

        // Camera, movement and quit-on-Escape share one object, which is activated only after all
        // three components are added.
        var camera = Make("Main Camera");
        camera.transform.position = new Vector3(0, 10, -20);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraMovement>();
        camera.AddComponent<UICloseApplication>();
        camera.SetActive(true);

        // Shapes and the other scripts
        Shape<BuildCube>("Cube", new Vector3(-20, 0, 0));
        Shape<BuildCone>("Cone", new Vector3(-20, 0, 5));
        Shape<BuildCylinder>("Cylinder", new Vector3(-20, 0, 10)).bendingAngle = 30f;
        Shape<BuildSphere>("Sphere", new Vector3(-20, 0, 15));

        // This one and the next are built and activated by hand rather than through MakeTerrain,
        // with 32 divisions each. The second reuses the height map texture drawn above.
        var perlinNoiseTerrain = Make("PerlinNoiseTerrain", typeof(MeshFilter), typeof(MeshRenderer));
        perlinNoiseTerrain.transform.position = new Vector3(30, 0, 0);
        perlinNoiseTerrain.AddComponent<PerlinNoiseTerrain>().numberDivisions = 32;
        perlinNoiseTerrain.SetActive(true);
        var terrainHeigthMap = Make("TerrainHeigthMap", typeof(MeshFilter), typeof(MeshRenderer));
        terrainHeigthMap.transform.position = new Vector3(30, 0, 20);
        TerrainHeigthMap heigthMapTerrain = terrainHeigthMap.AddComponent<TerrainHeigthMap>();
        heigthMapTerrain.heightMap = heightMap;
        heigthMapTerrain.numberDivisions = 32;
        terrainHeigthMap.SetActive(true);

        var grass = Make("Grass");
        grass.transform.position = new Vector3(-10, 0, -10);
        Grass grassRings = grass.AddComponent<Grass>();
        // The clump is a sphere prefab shrunk to the same 0.3 radius that is given to Grass.
        BuildSphere clump = Prefab<BuildSphere>("GrassClump", Mat("Grass"));
        clump.radius = 0.3f;
        grassRings.sphereTest = clump.gameObject;
        grassRings.radius = 0.3f;
        grassRings.numberRings = 1;
        grassRings.distanceBetweenRings = 1.5f;
        grass.SetActive(true);

        var fractal = Make("Fractal");
        fractal.transform.position = new Vector3(-30, 0, 0);
        SimpleFractal simpleFractal = fractal.AddComponent<SimpleFractal>();
        // Pyramid builds a new mesh on each call, so the fractal and the extrusion never share one
        // Mesh object.
        simpleFractal.oMesh = Pyramid();
        simpleFractal.mat = Mat("Fractal");
        simpleFractal.maxDepth = 2;
        simpleFractal.divisions = 3;
        simpleFractal.childScale = 0.5f;
        fractal.SetActive(true);

        var splineObject = Make("Spline");
        BezierSpline spline = splineObject.AddComponent<BezierSpline>();
        // Seven points make (7-1)/3 = 2 curves. Tracing ToCurve, t = 0.75 becomes 1.5, which
        // selects curve 1 at local t 0.5 and uses points 3 to 6.
        spline.points = new[]
        {
            new Vector3(0, 0, 0), new Vector3(2, 2, 0), new Vector3(4, 2, 0), new Vector3(6, 0, 0),
            new Vector3(8, -2, 0), new Vector3(10, -2, 0), new Vector3(12, 0, 0)
        };
        splineObject.transform.position = new Vector3(0, 5, 20);
        splineObject.SetActive(true);
        var walker = Make("SplineWalker");
        SplineWalker splineWalker = walker.AddComponent<SplineWalker>();
        splineWalker.spline = spline;
        splineWalker.duration = 3f;
        splineWalker.lookForward = true;
        splineWalker.mode = SplineWalkerMode.PingPong;
        walker.SetActive(true);
        var decorator = Make("SplineDecorator");
        SplineDecorator splineDecorator = decorator.AddComponent<SplineDecorator>();
        splineDecorator.spline = spline;
        splineDecorator.frequency = 2;
        splineDecorator.lookForward = true;
        BuildCube item = Prefab<BuildCube>("Item", Mat("Item"));
        // A chained assignment: all three sizes become 0.3.
        item.width = item.heigth = item.length = 0.3f;
        splineDecorator.items = new[] { item.transform };
        decorator.SetActive(true);

        var curve = Make("BezierCurve");
        curve.AddComponent<BezierCurve>().Reset();
        curve.SetActive(true);

        var extrusionObject = Make("Extrusion", typeof(MeshFilter), typeof(MeshRenderer));
        extrusionObject.transform.position = new Vector3(0, 0, 40);
        // Sets the mesh on the filter before Extrusion is added and the object activated.
        extrusionObject.GetComponent<MeshFilter>().sharedMesh = Pyramid();
        Extrusion extrusion = extrusionObject.AddComponent<Extrusion>();
        extrusion.algorithmType = Extrusion.AlgorythmType.Fan;
        extrusion.numberOfIterations = 3;
        extrusionObject.SetActive(true);

        // Play, with input as a player gives it: the camera moves forward for 30 frames, Space starts
        // the extrusion (which then grows by itself to its tip), then Escape quits.
        int frame = 0;
        // No frame limit applies: the loop stops only when QuitRequested turns true.
        while (!Host.QuitRequested)
        {
            // Counted before the input is set, so the first PlayFrame is frame 1, which matches
            // Host's frameCount as both start at 0.
            frame++;
            Input.SetAxisRaw("Vertical", frame <= 30 ? 1f : 0f);
            // Each key is true on exactly one frame and false on every other, so it reads as held
            // for one frame only.
            Input.SetKey(KeyCode.Space, frame == 40);
            Input.SetKey(KeyCode.Escape, frame == 400);
            Host.PlayFrame();
        }

        Console.WriteLine("Quit after " + frame + " frames.");
        // Roots come in the order they were made, the inactive prefab holder included.
        foreach (GameObject root in Host.RootObjects)
        {
            Console.WriteLine(Describe(root));
        }
    }

    /// <summary>The object's position, mesh and children; children of one name are told once, with their count.</summary>
    static string Describe(GameObject go, string indent = "", string count = "")
    {
        // The root call passes an empty count, so only child lines carry the "n x " prefix.
        string text = indent + count + go.name + " at " + go.transform.position;
        Mesh mesh = go.GetComponent<MeshFilter>()?.sharedMesh;
        if (mesh != null)
        {
            // A triangle is three indices, so a Pyramid's 12 indices count as 4 triangles.
            text += ", mesh " + mesh.vertices.Length + " vertices, " + mesh.triangles.Length / 3 + " triangles";
            if (mesh.subMeshCount > 1)
            {
                // With more than one submesh, each submesh's count is listed in order, joined by "
                // + ".
                text += " (" + string.Join(" + ", Enumerable.Range(0, mesh.subMeshCount).Select(i => mesh.GetTriangles(i).Length / 3)) + ")";
            }
        }
        if (go.transform.childCount > 0)
        {
            text += ", " + go.transform.childCount + " children";
            // Children sharing a name are grouped. Only the first of each group is described,
            // along with its own subtree. For instance, children A, A and B print as "2 x A" and
            // "1 x B".
            foreach (var group in Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject).GroupBy(c => c.name))
            {
                text += "\n" + Describe(group.First(), indent + "    ", group.Count() + " x ");
            }
        }
        return text;
    }

    /// <summary>An inactive object, so that its scripts wake only once their fields are set.</summary>
    static GameObject Make(string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in components)
        {
            // The component types arrive as Type values, so the generic AddComponent is closed
            // over each type and invoked by reflection.
            typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(go, null);
        }
        return go;
    }

    static T MakeTerrain<T>(string name, Vector3 position, WindControl windControl) where T : TerrainBaseMaterials
    {
        var go = Make(name, typeof(MeshFilter), typeof(MeshRenderer));
        go.transform.position = position;
        T terrain = go.AddComponent<T>();
        // Set before the caller activates the object, as the terrain builds at Awake.
        terrain.numberDivisions = 32;
        terrain.windControl = windControl;
        // Each terrain gets its own three Areas with fresh materials, in rising heigth order:
        // 0.85, 1.2 and 2.
        terrain.areas = new[]
        {
            new TerrainBaseMaterials.Areas { name = "Water", heigth = 0.85f, mat = Mat("Sand") },
            new TerrainBaseMaterials.Areas { name = "Grass", heigth = 1.2f, mat = Mat("Ground") },
            new TerrainBaseMaterials.Areas { name = "Mountain", heigth = 2f, mat = Mat("Rock") }
        };
        return terrain;
    }

    /// <summary>A prefab with a mesh-building script, a MeshFilter, a MeshRenderer and a WindForce.</summary>
    static T Prefab<T>(string name, Material material) where T : GeometryBase
    {
        // Not made through Make. The object stays asleep only because it is parented under the
        // inactive holder.
        var go = new GameObject(name);
        go.transform.parent = prefabs.transform;
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>().material = material;
        go.AddComponent<WindForce>();
        // The mesh-building script is added last, after the filter, renderer and WindForce.
        return go.AddComponent<T>();
    }

    /// <summary>
    /// One prefab per entry, wrapped in a one-element array.
    /// </summary>
    static GeometryFiguresGenerator.GeometricInstances Figures(string figure, string area, int count, GeometryBase prefab) =>
        new GeometryFiguresGenerator.GeometricInstances { figure = figure, areaName = area, numberInstances = count, figures = new[] { prefab.gameObject } };

    static T Shape<T>(string name, Vector3 position) where T : GeometryBase
    {
        var go = Make(name, typeof(MeshFilter), typeof(MeshRenderer));
        go.transform.position = position;
        T shape = go.AddComponent<T>();
        go.SetActive(true);
        return shape;
    }

    static T Control<T>(string name, GameObject parent) where T : Component
    {
        // Not deactivated itself; it stays asleep only while its parent is inactive.
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    static GameObject Panel(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// A new Material on each call, so two calls with the same name, such as Bark for cypress and
    /// fir, give two distinct materials.
    /// </summary>
    static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };

    /// <summary>
    /// Four vertices: a base triangle at y 0 and an apex at y 1. The four index triples give the
    /// base and three sides.
    /// </summary>
    static Mesh Pyramid() => new Mesh
    {
        name = "Pyramid",
        vertices = new[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(0.5f, 0, -0.5f), new Vector3(0, 0, 0.5f), new Vector3(0, 1, 0) },
        triangles = new[] { 0, 2, 1, 0, 1, 3, 1, 2, 3, 2, 0, 3 }
    };
}
