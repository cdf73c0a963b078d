/*
 * Feeds WindControl's direction, magnitude and wave settings into the grass material on this
 * object every fixed step. The direction vector is rebuilt only when directionY changes, with a
 * separate case for exactly 0. The wave values are rescaled before being sent as shader
 * properties.
 */
using UnityEngine;

public class WindTerrain : MonoBehaviour
{
    public WindControl windControl;

    Material grassMaterial;

    Vector3 directionWind;
    float windDirectionY;

    void Start()
    {
        MeshRenderer mr = GetComponent<MeshRenderer>();
        // Renderer.materials returns per-renderer copies. The material is kept only when there is
        // exactly one; otherwise no shader values are ever sent.
        if (mr && mr.materials.Length == 1)
        {
            grassMaterial = mr.materials[0];
        }

        directionWind = Vector3.one;
        // NaN differs from every direction, so the first step always sets the wind vector.
        windDirectionY = float.NaN;
    }

    void FixedUpdate()
    {
        if(windDirectionY != windControl.directionY)
        {
            if (windControl.directionY == 0)
            {
                // At exactly 0, the angle used is 0.01 degrees and y is 0.01, giving about
                // (0.00017, 0.01, -1) instead of (0, 0, -1).
                float robustRadiant = 0.01f;

                float roubustSquareRadiant = 2 * Mathf.PI * robustRadiant / 360;

                directionWind = new Vector3(Mathf.Sin(roubustSquareRadiant), robustRadiant, -Mathf.Cos(roubustSquareRadiant));

                windDirectionY = windControl.directionY;
            }
            else
            {
                float acumulativeRadiant = 2 * Mathf.PI * windControl.directionY / 360;

                directionWind = new Vector3(Mathf.Sin(acumulativeRadiant), 0, -Mathf.Cos(acumulativeRadiant));

                windDirectionY = windControl.directionY;
            }
        }

        // An amplitude setting of 1 becomes 0.5, and a frequency of 2 becomes 0.2.
        float amplitudeWaves = Mathf.Lerp(0, 0.5f, windControl.amplitudeWaves);

        float frequencyWaves = windControl.frequencyWaves * 0.1f;

        // The direction cache is updated before this check, so it stays current even when no
        // material was found.
        if (!grassMaterial)
        {
            return;
        }
        grassMaterial.SetVector("_WindDirection", directionWind);
        grassMaterial.SetFloat("_WindMagnitude", windControl.magnitude);
        grassMaterial.SetFloat("_WindWavesFrequency", frequencyWaves);
        grassMaterial.SetFloat("_WindAmplitudeWaves", amplitudeWaves);
    }

    void OnDestroy()
    {
        // The copy that materials made in Start is not freed with the object.
        if (grassMaterial)
        {
            Destroy(grassMaterial);
        }
    }
}
