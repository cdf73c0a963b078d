/*
 * Sways its object with the wind from WindControl. Each fixed step, the direction becomes a
 * horizontal vector, and that vector, scaled by a sway amount, is applied as Euler angles. The
 * phase advances at the wind magnitude, and a per-object Perlin seed, random by default, varies
 * the amount between objects.
 */
using UnityEngine;

public class WindForce : MonoBehaviour
{
    public WindControl windControl;
    [Header("Perlin Noise")] 
    public bool randomPerlinSeed = true;
    public Vector2 seedPerlin;
    [Range(0, 5)]public float intensityPerlin = 1;
    public float maxValueRotation = 45;

    private float magnitudeWindPerTime;
    void Awake()
    {
        if (randomPerlinSeed)
        {
            seedPerlin = new Vector2(Random.Range(0, 10000f), Random.Range(0, 10000f));
        }
    }

    void FixedUpdate()
    {
        if (maxValueRotation > 0 && windControl)
        {
            float dt = Time.deltaTime;

            float acumulativeRadiant = 2 * Mathf.PI * windControl.directionY / 360;
            // Direction 90 gives (1, 0, 0), so the sway is a rotation about the x axis, while 0
            // gives (0, 0, -1), a rotation about z.
            Vector3 rotationDirection = new Vector3(Mathf.Sin(acumulativeRadiant), 0, -Mathf.Cos(acumulativeRadiant));

            magnitudeWindPerTime += dt * windControl.magnitude;

            float positiveSin = Mathf.Abs(Mathf.Sin(magnitudeWindPerTime));

            float positiveNoisePerlin = Mathf.PerlinNoise((seedPerlin.x + magnitudeWindPerTime) * intensityPerlin, (seedPerlin.y + magnitudeWindPerTime) * intensityPerlin);

            // The |sin| value and the Perlin sample both scale maxValueRotation down; for example,
            // 0.5 and 0.6 with 45 give 13.5 degrees.
            float intensitySway = positiveSin * maxValueRotation * positiveNoisePerlin;

            Vector3 finalRotation = rotationDirection * intensitySway;


            // The rotation is set outright each step rather than added, so the tilt does not
            // accumulate and any rotation set elsewhere is overwritten.
            gameObject.transform.rotation = Quaternion.Euler(finalRotation);
        }
    }

}
