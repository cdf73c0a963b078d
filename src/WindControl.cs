/*
 * Holds the wind direction in degrees around Y and the wind magnitude, which other components
 * read, and shows both on its own transform. The object is yawed to face the direction, and its
 * local z scale pulses with the wind. Awake may pick a random direction. FixedUpdate and
 * OnValidate reapply the rotation only when directionY differs from the last applied value kept in
 * checkDirectionY.
 */
using UnityEngine;

public class WindControl : MonoBehaviour
{
    public bool calculateRandom = true;
    public float directionY;
    public float magnitude = 1;
    [Header("Grass parameters")]
    [Range(0, 2)] public float frequencyWaves;
    [Range(0, 1)] public float amplitudeWaves = 1;

    float checkDirectionY;
    float radianScaleValuePerTime;
    void Awake()
    {
        if (calculateRandom)
        {
            directionY = Random.Range(0f, 359.99f);
        }
        SetDirectionWind(directionY);
    }
    void FixedUpdate()
    {
        float dt = Time.deltaTime;

        if (magnitude <= 0)
        {
            magnitude = 0;
        }
        if (checkDirectionY != directionY)
        {
            SetDirectionWind(directionY);
        }
        radianScaleValuePerTime += dt * magnitude;

        float positiveSin = Mathf.Abs(Mathf.Sin(radianScaleValuePerTime));

        // With magnitude 1 the z scale swings between 1 and 1.1, and at magnitude 0 the phase
        // stops and the scale stays at 1.
        float scale = 1f + positiveSin * magnitude * .1f;
        gameObject.transform.localScale = new Vector3(1, 1, scale);
    }
    public void SetDirectionWind(float rotationY)
    {
        // Direction 0 gives a yaw of -90 degrees and 90 gives -180. Recording the value in
        // checkDirectionY lets the per-step check skip unchanged directions.
        Quaternion target = Quaternion.Euler(0, -rotationY - 90, 0);
        transform.rotation = target;
        checkDirectionY = rotationY;
    }
    void OnValidate()
    {
        if (checkDirectionY != directionY)
        {
            SetDirectionWind(directionY);
        }
        if (magnitude <= 0)
        {
            magnitude = 0;
        }
    }
}
