// Stand-in for Unity's UnityEngine: Mesh, the components that hold meshes and materials, Material,
// Shader and Texture2D. Nothing is rendered: meshes, materials and textures only hold their data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] meshVertices = new Vector3[0];
        Vector3[] meshNormals = new Vector3[0];
        Vector2[] meshUv = new Vector2[0];
        List<int[]> subMeshes = new List<int[]> { new int[0] };

        /// <summary>A copy, as in Unity: change it and set it back.</summary>
        public Vector3[] vertices
        {
            get => (Vector3[])meshVertices.Clone();
            set => meshVertices = (Vector3[])value.Clone();
        }

        public Vector3[] normals
        {
            get => (Vector3[])meshNormals.Clone();
            set => meshNormals = (Vector3[])value.Clone();
        }

        public Vector2[] uv
        {
            get => (Vector2[])meshUv.Clone();
            set => meshUv = (Vector2[])value.Clone();
        }

        /// <summary>The triangles of every sub-mesh; setting them leaves one sub-mesh.</summary>
        public int[] triangles
        {
            get => subMeshes.SelectMany(t => t).ToArray();
            set => subMeshes = new List<int[]> { (int[])value.Clone() };
        }

        public int subMeshCount
        {
            get => subMeshes.Count;
            set
            {
                while (subMeshes.Count < value)
                {
                    subMeshes.Add(new int[0]);
                }
                subMeshes.RemoveRange(value, subMeshes.Count - value);
            }
        }

        public void SetTriangles(List<int> triangles, int submesh) => subMeshes[submesh] = triangles.ToArray();

        public int[] GetTriangles(int submesh) => (int[])subMeshes[submesh].Clone();

        /// <summary>Each vertex gets the normalised sum of the normals of the triangles that use it, weighted by their area.</summary>
        public void RecalculateNormals()
        {
            var sums = new Vector3[meshVertices.Length];
            foreach (int[] t in subMeshes)
            {
                for (int i = 0; i + 2 < t.Length; i += 3)
                {
                    Vector3 a = meshVertices[t[i]], b = meshVertices[t[i + 1]], c = meshVertices[t[i + 2]];
                    Vector3 n = Vector3.Cross(b - a, c - a);
                    sums[t[i]] += n;
                    sums[t[i + 1]] += n;
                    sums[t[i + 2]] += n;
                }
            }
            meshNormals = sums.Select(n => n.normalized).ToArray();
        }

        /// <summary>Bounds only serve culling and physics, which the stand-in has none of.</summary>
        public void RecalculateBounds()
        {
        }

        public void Clear()
        {
            meshVertices = new Vector3[0];
            meshNormals = new Vector3[0];
            meshUv = new Vector2[0];
            subMeshes = new List<int[]> { new int[0] };
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }

        public Mesh sharedMesh
        {
            get => mesh;
            set => mesh = value;
        }
    }

    public class MeshCollider : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Camera : Component
    {
    }

    public class Renderer : Component
    {
        Material[] slots = new Material[0];
        bool ownCopies;

        /// <summary>
        /// The renderer's own materials: the first read copies the assigned ones, so changing them
        /// changes this renderer only.
        /// </summary>
        public Material[] materials
        {
            get
            {
                if (!ownCopies)
                {
                    slots = slots.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    ownCopies = true;
                }
                return (Material[])slots.Clone();
            }
            set
            {
                slots = (Material[])value.Clone();
                ownCopies = false;
            }
        }

        public Material material
        {
            get => materials.FirstOrDefault();
            set => materials = new[] { value };
        }

        /// <summary>The first material as assigned (or as copied, once materials was read), without copying it.</summary>
        public Material sharedMaterial => slots.FirstOrDefault();
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class Shader : Object
    {
        /// <summary>There are no shader assets: any name gives a shader of that name.</summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public sealed class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector3> vectors = new Dictionary<string, Vector3>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            vectors = new Dictionary<string, Vector3>(source.vectors);
        }

        public Shader shader { get; }

        /// <summary>0 for a property that was never set.</summary>
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;

        public void SetFloat(string name, float value) => floats[name] = value;

        public Vector3 GetVector(string name) => vectors.TryGetValue(name, out Vector3 value) ? value : Vector3.zero;

        public void SetVector(string name, Vector3 value) => vectors[name] = value;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            name = "";
        }

        /// <summary>Host lever: a texture imported without Read/Write throws on every pixel read.</summary>
        public bool isReadable { get; set; } = true;

        public void SetPixel(int x, int y, Color color) => pixels[Index(x, y)] = color;

        public Color GetPixel(int x, int y)
        {
            if (!isReadable)
            {
                throw new InvalidOperationException("Texture '" + name + "' is not readable.");
            }
            return pixels[Index(x, y)];
        }

        /// <summary>u and v run 0..1 over the texture; the four nearest texel centres are blended, edges clamped.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x = (int)MathF.Floor(fx), y = (int)MathF.Floor(fy);
            float tx = fx - x, ty = fy - y;
            Color bottom = Color.Lerp(GetPixel(x, y), GetPixel(x + 1, y), tx);
            Color top = Color.Lerp(GetPixel(x, y + 1), GetPixel(x + 1, y + 1), tx);
            return Color.Lerp(bottom, top, ty);
        }

        int Index(int x, int y) => Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1);
    }
}
