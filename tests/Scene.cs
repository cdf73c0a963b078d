using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene, so the tests run one at a time, each on an empty scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of every test: a fresh scene, a fixed random seed, and the host's part in short.</summary>
public abstract class Scene
{
    protected Scene()
    {
        Host.Reset();
        UnityEngine.Random.InitState(12345);
    }

    /// <summary>An object with the given components; inactive ones wait for SetActive(true) to wake.</summary>
    protected static GameObject Make(string name, bool active, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        foreach (Type t in components)
        {
            typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(go, null);
        }
        return go;
    }

    /// <summary>A script set up on an inactive object, activated as the scene loads it, and played for one frame.</summary>
    protected static T Started<T>(Action<T> setup, params Type[] components) where T : MonoBehaviour
    {
        GameObject go = Make(typeof(T).Name, false, components);
        T script = go.AddComponent<T>();
        setup?.Invoke(script);
        go.SetActive(true);
        Play(1);
        return script;
    }

    protected static void Play(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.PlayFrame();
        }
    }

    /// <summary>What the scripts write to the console while action runs.</summary>
    protected static string Console(Action action)
    {
        TextWriter old = System.Console.Out;
        var writer = new StringWriter();
        System.Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            System.Console.SetOut(old);
        }
        return writer.ToString();
    }

    protected static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };

    /// <summary>Grey levels rising along x from 0 to 1.</summary>
    protected static Texture2D Gradient()
    {
        var texture = new Texture2D(8, 8) { name = "Gradient" };
        for (int x = 0; x < 8; x++)
        {
            for (int y = 0; y < 8; y++)
            {
                texture.SetPixel(x, y, new Color(x / 7f, x / 7f, x / 7f));
            }
        }
        return texture;
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
        Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + ", got " + actual);

    /// <summary>A terrain of height 2 with the bands Water, Grass and Mountain, built as the scene loads it.</summary>
    protected static T Terrain<T>(int divisions = 16, Action<T> setup = null) where T : TerrainBaseMaterials
    {
        GameObject go = Make(typeof(T).Name, false, typeof(MeshFilter), typeof(MeshRenderer));
        T terrain = go.AddComponent<T>();
        terrain.numberDivisions = divisions;
        terrain.windControl = Make("Wind", true, typeof(WindControl)).GetComponent<WindControl>();
        terrain.areas = new[]
        {
            new TerrainBaseMaterials.Areas { name = "Water", heigth = 0.6f, mat = Mat("Sand") },
            new TerrainBaseMaterials.Areas { name = "Grass", heigth = 1.3f, mat = Mat("Ground") },
            new TerrainBaseMaterials.Areas { name = "Mountain", heigth = 2f, mat = Mat("Rock") }
        };
        setup?.Invoke(terrain);
        go.SetActive(true);
        return terrain;
    }
}
