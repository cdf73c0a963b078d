/*
 * Spawns randomly chosen prefabs at random points of named terrain areas, as children of this
 * object. CheckAndBuildFigures first clears any earlier spawn through DeleteFigures. It then takes
 * each GeometricInstances entry in turn, copies the matching area's buildPositions into the shared
 * positionFigures array, and instantiates numberInstances copies there with a random yaw. The
 * terrainExist flag records that some area matched, and DeleteFigures only does its cleanup while
 * the flag is set.
 */
using UnityEngine;

public class GeometryFiguresGenerator : MonoBehaviour
{
    [Header("Terrain")]
    public TerrainBaseMaterials terrainBase;

    [Header("Wind")]
    public WindControl windControl;

    [Header("Geometric Figures")]
    public GeometricInstances[] gInstances;
    /// <summary>
    /// Overwritten for each entry, so it holds the positions of the area found for the entry being
    /// spawned.
    /// </summary>
    Vector3[] positionFigures;
    bool terrainExist;

    // Start is called before the first frame update
    void Start()
    {
        CheckAndBuildFigures();
    }

    public void CheckAndBuildFigures()
    {
        if (terrainExist)
        {
            DeleteFigures();
        }
        //if we have geometric instances
        if (gInstances != null && terrainBase != null)
        {
            //search the terrain areas for the ones that we choose for spawning objects
            for (int i = 0; i < gInstances.Length; i++)
            {
                bool areaExist = false;
                for (int j = 0; j < terrainBase.areas.Length; j++)
                {
                    // If several areas share the name, the last one that has positions wins. An
                    // area with no positions leaves areaExist false, and that entry spawns
                    // nothing.
                    if (terrainBase.areas[j].name == gInstances[i].areaName && terrainBase.areas[j].buildPositions.Count > 0)
                    {
                        positionFigures = terrainBase.areas[j].buildPositions.ToArray();
                        terrainExist = true;
                        areaExist = true;
                    }
                }

                if (areaExist)
                {
                    //for each terrainarea we spawn the figures
                    for (int n = 0; n < gInstances[i].numberInstances; n++)
                    {
                        int randomPos = Random.Range(0, positionFigures.Length);
                        Vector3 buildPos = positionFigures[randomPos];
                        // Build positions run from 0 to the terrain's size, so subtracting half of
                        // each extent matches the shift the terrain applies to its own transform.
                        // With width 10, x 7.5 becomes 2.5.
                        buildPos += new Vector3(-terrainBase.width * 0.5f, -terrainBase.height * 0.5f, -terrainBase.length * 0.5f);
                        Quaternion buildRot = Quaternion.Euler(0, Random.Range(0f, 360f), 0);

                        int randomFig = Random.Range(0, gInstances[i].figures.Length);

                        //Add Wind Control for LOD of wind
                        if (gInstances[i].figures[randomFig].GetComponent<WindForce>())
                        {
                            // The reference is written onto the prefab's component before
                            // Instantiate, so the new copy carries it.
                            gInstances[i].figures[randomFig].GetComponent<WindForce>().windControl = windControl;
                        }

                        Instantiate(gInstances[i].figures[randomFig], buildPos, buildRot, gameObject.transform);
                    }
                }

            }
        }
    }
    public void DeleteFigures()
    {
        if (terrainExist)
        {
            int limit = transform.childCount;
            for (int k = 0; k < limit; k++)
            {
                // Destroy takes effect later in the frame, so child indices stay valid for the
                // whole loop, even with the count read up front.
                Destroy(transform.GetChild(k).gameObject);
            }
            positionFigures = new Vector3[0];
            terrainExist = false;
        }
    }

    [System.Serializable]
    public struct GeometricInstances
    {
        public string figure;
        public string areaName;
        public int numberInstances;
        public GameObject[] figures;
    }

}
