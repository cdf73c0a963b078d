/*
 * Scatters rock prefabs over one named terrain area and places a single water object at the height
 * of another. CheckTerrain scans the terrain's areas, copying the rock area's build positions and
 * deriving the water height. GenerateRocks and GenerateWater then instantiate children of this
 * object from that state, so CheckTerrain must run first, as Start does. Rebuilding rocks deletes
 * the earlier ones and rescans; children are told apart only by the first letter of their names.
 */
using UnityEngine;

public class RockGenerator : MonoBehaviour
{
    [Header("Names for rocks and water")]
    public string nameBuildRocks = "Mountain";
    /// <summary>
    /// Not serialized, so the water area is always looked up under this name.
    /// </summary>
    string nameBuildWater = "Water";

    [Header("Terrain")]
    public TerrainBaseMaterials terrainBase;

    [Header("Number Of Rocks")]
    public int numberOfRocks = 1;

    [Header("Scale Properties")]
    public bool scaleRandom = true;
    public float scaleValue = 0.5f;
    public bool scaleAxesUniformed = true;

    [Header("GameObjects")]
    public GameObject[] rocks;
    public GameObject water;
    public bool scaleAllSameValue;
    Vector3[] positionRocks;
    bool rocksExist;
    bool waterExist;
    float waterHeigth;

    bool generatedRocks;
    bool generatedWater;

    // Start is called before the first frame update
    void Start()
    {
        CheckTerrain();
        GenerateRocks();

        GenerateWater();
    }

    public void CheckTerrain()
    {
        rocksExist = false;
        waterExist = false;
        // Reset before the scan so a terrain without a rock area leaves no stale positions or
        // flags.
        positionRocks = new Vector3[0];
        //If we have rocks and terrainBase active
        if (rocks != null && terrainBase != null)
        {
            for (int j = 0; j < terrainBase.areas.Length; j++)
            {
                if (terrainBase.areas[j].name == nameBuildRocks && terrainBase.areas[j].buildPositions.Count > 0)
                {
                    positionRocks = terrainBase.areas[j].buildPositions.ToArray();
                    rocksExist = true;
                }

                if (terrainBase.areas[j].name == nameBuildWater && terrainBase.areas[j].buildPositions.Count > 0)
                {
                    //Terrain is created at the middle of the gameobject so heigth of area that is max needs to be taken that into account
                    waterHeigth = terrainBase.areas[j].heigth - (terrainBase.height * 0.5f);
                    waterExist = true;
                }
            }
        }
    }

    public void GenerateRocks()
    {
        float tempScaleValue = scaleValue;

        if (scaleRandom)
        {
            // Picked once here. When scaleAllSameValue is set or scaleRandom is off, every rock in
            // this pass keeps this value.
            tempScaleValue = Random.Range(0.1f, scaleValue);
        }

        // Deleting and rescanning lets a later call replace the rocks instead of adding to them.
        // The scale chosen above is kept.
        if (generatedRocks)
        {
            DeleteGeneratedRocks();
            CheckTerrain();
        }
        if (rocksExist)
        {
            for (int n = 0; n < numberOfRocks; n++)
            {
                if (!scaleAllSameValue && scaleRandom)
                {
                    tempScaleValue = Random.Range(0.1f, scaleValue);
                }
                
                int randomPos = Random.Range(0, positionRocks.Length);
                Vector3 buildPos = positionRocks[randomPos];
                // Besides the half-extent shift that matches the terrain's offset, each rock sinks
                // by a tenth of its scale, for example 0.05 for scale 0.5.
                buildPos += new Vector3(-terrainBase.width * 0.5f, -terrainBase.height * 0.5f - 0.1f * tempScaleValue, -terrainBase.length * 0.5f);
                Quaternion buildRot = Quaternion.Euler(0, Random.Range(0f, 360f), 0);

                int randomRock = Random.Range(0, rocks.Length);
                if (scaleAxesUniformed)
                {
                    // The scale is set on the prefab itself before Instantiate, so the copy
                    // inherits it and the prefab keeps the last value.
                    rocks[randomRock].transform.localScale = new Vector3(tempScaleValue, tempScaleValue, tempScaleValue);
                }
                else
                {
                    // Each axis gets its own draw, so the rock can be stretched unevenly. This
                    // ignores tempScaleValue.
                    rocks[randomRock].transform.localScale = new Vector3(Random.Range(0.1f, scaleValue), Random.Range(0.1f, scaleValue), Random.Range(0.1f, scaleValue));
                }

                Instantiate(rocks[randomRock], buildPos, buildRot, gameObject.transform);
            }
        }
        generatedRocks = true;
    }

    public void DeleteGeneratedRocks()
    {
        if (generatedRocks)
        {
            int limit = transform.childCount;
            for(int k = 0; k < limit; k++)
            {
                // Only children whose name starts with 'R' are removed, so the water and other
                // children stay. Destroy is deferred, so the indices stay valid during the loop.
                if(transform.GetChild(k).gameObject.name[0] == 'R')
                {
                    Destroy(transform.GetChild(k).gameObject);
                }
            }
            generatedRocks = false;
        }
    }


    public void GenerateWater()
    {
        if (waterExist)
        {
            // Scale follows the terrain's footprint at a tenth of its size: width 10 and length 10
            // give 1 on both axes.
            water.transform.localScale = new Vector3(terrainBase.width * 0.1f, 1, terrainBase.length * 0.1f);
            Vector3 buildPos = new Vector3(gameObject.transform.position.x, waterHeigth, gameObject.transform.position.z);
            Instantiate(water, buildPos, gameObject.transform.rotation, gameObject.transform);
        }
        // Set even when no water was placed, so DeleteWater still scans the children.
        generatedWater = true;
    }

    public void DeleteWater()
    {
        if (generatedWater)
        {
            int limit = transform.childCount;
            for (int k = 0; k < limit; k++)
            {
                if (transform.GetChild(k).gameObject.name[0] == 'W')
                {
                    Destroy(transform.GetChild(k).gameObject);
                }
            }
        }
    }
}
