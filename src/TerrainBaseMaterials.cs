/*
 * Builds a grid terrain mesh whose heights come from the abstract GetY, split into one submesh per
 * height band so each band gets its own material. Awake records the object's position and calls
 * BuildTerrain. BuildTerrain recenters the object, prepares the areas array, samples GetY on a
 * (numberDivisions + 1)² grid, and records interior vertices per area as spawn positions for other
 * generators. An area named Grass also gets a second mesh on a child object, with its own material
 * and a wind component. DeleteTerrain undoes this, and the terrainCreated flag keeps BuildTerrain
 * from running again until then.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TerrainBaseMaterials : MonoBehaviour
{
    [Header("Size")]
    public float width = 10f;
    public float height = 2f;
    public float length = 10f;

    [Header("Level of Detail")]
    [Range(4, 255)]
    public int numberDivisions = 100;
    public bool tessellatedTerrain = true;

    //Areas of terrain
    [Header("Areas")]
    public Areas[] areas;

    //Wind Control for LOD of nature
    [Header("Wind Control")]
    public WindControl windControl;

    //Work variables
    private Vector3 terrainPos;
    /// <summary>
    /// Index of the area with the greatest heigth. Vertices above every band fall back to it.
    /// </summary>
    int indexHeightArea;
    protected bool terrainCreated;
    
    /// <summary>
    /// Returns the surface height for a grid point given in local units, x from 0 to width and z
    /// from 0 to length.
    /// </summary>
    public abstract float GetY(float x, float z);

    protected virtual void Awake()
    {
        terrainPos = SaveTerrainPosition();
        BuildTerrain();
    }

    public void BuildTerrain()
    {
        if (!terrainCreated)
        {
            Vector3 centerOffset = new Vector3(width * 0.5f, height * 0.5f, length * 0.5f);

            // The grid's vertices span 0 to width and 0 to length, so shifting by half the extents
            // puts the middle of the grid at the saved position.
            gameObject.transform.position = terrainPos - centerOffset;

            //if we have areas defined we build one terrain and two materials
            //if we have no areas we build only one material for terrain
            if (areas != null)
            {
                float tempHeigthMax = 0;

                for (int i = 0; i < areas.Length; i++)
                {
                    //Add the second material for grass that will be a copy of below grass
                    if (areas[i].name == "Grass")
                    {
                        // The array grows while the loop runs. The loop bound is reread each pass,
                        // so the appended copy is also visited, but its name does not match and
                        // nothing more is appended.
                        int indexMat = areas.Length;
                        System.Array.Resize(ref areas, indexMat + 1);
                        areas[indexMat].name = "Grass_Material";
                        areas[indexMat].heigth = areas[i].heigth;
                        Material mat = Resources.Load("MatTerrain_Grass") as Material;
                        if (tessellatedTerrain)
                        {
                            // The tessellated variant replaces the plain material when
                            // tessellatedTerrain is set. If the chosen resource is missing, a
                            // Standard-shader material is used.
                            mat = Resources.Load("MatTerrain_Grass_Tess") as Material;
                        }
                        if (!mat)
                        {
                            mat = new Material(Shader.Find("Standard"));
                        }
                        areas[indexMat].mat = mat;
                    }

                    // The strict comparison from a start of 0 means ties keep the earlier area, so
                    // the appended copy never takes over from Grass. If no heigth is above 0, the
                    // index keeps its previous value.
                    if (areas[i].heigth > tempHeigthMax)
                    {
                        tempHeigthMax = areas[i].heigth;
                        indexHeightArea = i;
                    }

                    areas[i].buildPositions = new List<Vector3>();
                }
            }
            else
            {
                // Without areas, the whole terrain is one band named default whose heigth equals
                // the terrain height.
                areas = new Areas[1];
                areas[0].name = "default";
                areas[0].heigth = height;
                areas[0].mat = new Material(Shader.Find("Standard"));
                areas[0].buildPositions = new List<Vector3>();
            }

            MeshBuilder meshBuilder = new MeshBuilder(areas.Length);
            MeshBuilder meshBuilderGrass = new MeshBuilder();

            float width_split = width / numberDivisions;
            float length_split = length / numberDivisions;

            // x is the outer loop, so vertex index is x·(numberDivisions + 1) + z and each x forms
            // one row of the grid.
            for (int x = 0; x <= numberDivisions; x++)
            {
                float x_pos = width_split * x;
                float x_uv = 1.0f / numberDivisions * x;

                for (int z = 0; z <= numberDivisions; z++)
                {
                    float z_pos = length_split * z;
                    float z_uv = 1.0f / numberDivisions * z;

                    float tempHeigth = GetY(x_pos, z_pos);

                    int indexSubMesh = indexHeightArea;

                    // Areas are tested in array order, and the first whose heigth is at least the
                    // sample wins, so bands listed in rising order give contiguous ranges. With
                    // Water 0.3, Grass 1 and Mountain 2, a height of 0.8 lands in Grass, and 2.5
                    // goes to the fallback band.
                    for (int k = 0; k < areas.Length; k++)
                    {
                        if (tempHeigth <= areas[k].heigth)
                        {
                            indexSubMesh = k;
                            break;
                        }
                    }

                    Vector3 pos = new Vector3(x_pos, tempHeigth, z_pos);
                    Vector2 uv = new Vector2(x_uv, z_uv);

                    //Populate special areas for colliders
                    bool insideArea = false; //We don't want at the start of lines
                    // The first row and column have no quad behind them, so they get no triangles
                    // and are not recorded as build positions. Each stored position is the far
                    // corner of one quad.
                    if (x > 0 && z > 0)
                    {
                        insideArea = true;
                        areas[indexSubMesh].buildPositions.Add(pos);
                    }
                    BuildAdjacentQuadsGrid(meshBuilder, pos, uv, insideArea, numberDivisions + 1, indexSubMesh);


                    //Build Grass Mesh if this level is Grass
                    bool buildGrass = false;
                    if (areas[indexSubMesh].name == "Grass" && insideArea)
                    {
                        buildGrass = true;
                    }
                    // The grass builder receives every vertex too, which keeps its indices equal
                    // to the main mesh's. It only gets triangles where the quad belongs to Grass.
                    BuildAdjacentQuadsGrid(meshBuilderGrass, pos, uv, buildGrass, numberDivisions + 1);
                }
            }

            //BuildMesh
            Mesh mesh = meshBuilder.CreateMeshSubMeshes();
            mesh.RecalculateNormals();

            MeshFilter meshFilter = GetComponent<MeshFilter>();
            Renderer meshRenderer = GetComponent<Renderer>();

            if (meshFilter != null)
            {
                meshFilter.sharedMesh = mesh;
            }

            //Set materials
            if (areas.Length > 0)
            {
                Material[] mats = new Material[areas.Length];
                for (int k = 0; k < areas.Length; k++)
                {
                    // Material k matches submesh k, since each triangle was added with its area
                    // index as the submesh.
                    mats[k] = areas[k].mat;
                    if (areas[k].name == "Grass")
                    {
                        //Build GrassMesh
                        GameObject grassTemplate = new GameObject("Grass_Terrain");
                        // The instance is named Grass_Terrain(Clone), the name DeleteTerrain looks
                        // for. The template itself is destroyed.
                        GameObject gameObject_Grass = Instantiate(grassTemplate, gameObject.transform.position, gameObject.transform.rotation, gameObject.transform);
                        Destroy(grassTemplate);
                        gameObject_Grass.AddComponent<MeshFilter>();
                        gameObject_Grass.AddComponent<MeshRenderer>();
                        MeshFilter mf = gameObject_Grass.GetComponent<MeshFilter>();
                        MeshRenderer mr = gameObject_Grass.GetComponent<MeshRenderer>();
                        Mesh mesh_grass = meshBuilderGrass.CreateMesh();
                        mesh_grass.RecalculateNormals();
                        if (mf != null)
                        {
                            mf.sharedMesh = mesh_grass;
                        }
                        if (mr != null)
                        {
                            // The last area entry is the Grass_Material copy appended above.
                            mr.material = areas[areas.Length - 1].mat;
                        }
                        gameObject_Grass.AddComponent<WindTerrain>();
                        gameObject_Grass.GetComponent<WindTerrain>().windControl = windControl;
                    }
                }

                meshRenderer.materials = mats;
            }
        }
        // Set outside the guard, so every call leaves the flag true; a rebuild needs DeleteTerrain
        // first.
        terrainCreated = true;
    }

    public void DeleteTerrain()
    {
        if (terrainCreated)
        {
            // Clearing empties the shared mesh but keeps the Mesh object assigned to the filter.
            gameObject.GetComponent<MeshFilter>().sharedMesh.Clear();
            if(transform.childCount > 0)
            {
                int limit = transform.childCount;
                for(int k = 0; k < limit; k++)
                {
                    if(transform.GetChild(k).gameObject.name == "Grass_Terrain(Clone)")
                    {
                        Destroy(transform.GetChild(k).gameObject);
                    }
                }
            }

            // The grass copy that BuildTerrain appended is dropped, so a rebuild appends it once again.
            if (areas[areas.Length - 1].name == "Grass_Material")
            {
                System.Array.Resize(ref areas, areas.Length - 1);
            }
        }
        terrainCreated = false;
    }
    
    private Vector3 SaveTerrainPosition()
    {
        return gameObject.transform.position;
    }

    /// <summary>
    /// Adds one grid vertex and, when build is set, the two triangles of the quad that ends at it.
    /// With 101 vertices per row, vertex 102 joins left 101, back 1 and diagonal 0.
    /// </summary>
    public void BuildAdjacentQuadsGrid(MeshBuilder mBuilder, Vector3 pos, Vector2 uv, bool build, int vertsPerRow)
    {
        mBuilder.Vertices.Add(pos);
        mBuilder.Uv.Add(uv);

        if (build)
        {
            int index = mBuilder.Vertices.Count - 1;
            int end = index;
            int left = index - 1;
            int backOne = index - vertsPerRow;
            int diag = index - vertsPerRow - 1;

            mBuilder.AddTriangle(end, diag, backOne);
            mBuilder.AddTriangle(left, diag, end);
        }
    }

    /// <summary>
    /// Same quad construction as the overload above, with both triangles assigned to the given
    /// submesh.
    /// </summary>
    public void BuildAdjacentQuadsGrid(MeshBuilder mBuilder, Vector3 pos, Vector2 uv, bool build, int vertsPerRow, int indexSubMesh)
    {
        mBuilder.Vertices.Add(pos);
        mBuilder.Uv.Add(uv);

        if (build)
        {
            int index = mBuilder.Vertices.Count - 1;
            int end = index;
            int left = index - 1;
            int backOne = index - vertsPerRow;
            int diag = index - vertsPerRow - 1;

            mBuilder.AddTriangle(end, diag, backOne, indexSubMesh);
            mBuilder.AddTriangle(left, diag, end, indexSubMesh);
        }
    }

    private void OnValidate()
    {
        // Runs in the editor when values change. Width and height below 1 are raised to 1, while
        // length is not clamped.
        if (width < 1)
        {
            width = 1;
        }
        if (height < 1)
        {
            height = 1;
        }
    }

    [System.Serializable]
    public struct Areas
    {
        public string name;
        public float heigth;
        public Material mat;
        [HideInInspector]
        public List<Vector3> buildPositions;
    }

}
