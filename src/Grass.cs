/*
 * Places copies of sphereTest in concentric rings around this object's position, each with a
 * random yaw. Start scales the template by radius, then PopulateOnARadius puts one copy at the
 * center. When distanceBetweenRings is nonzero, it also fills rings 0 through numberRings.
 */
using UnityEngine;

public class Grass : MonoBehaviour
{
    public GameObject sphereTest;

    public float radius = 1f;
    public int numberRings = 1;
    public float distanceBetweenRings;

    float totalCirc = 2 * Mathf.PI;
    float positionY;
    int circlesPerRing;

    // Start is called before the first frame update
    void Start()
    {
        sphereTest.transform.localScale = Vector3.one * radius;
        sphereTest.transform.rotation = CalculateRandomRotation();

        positionY = transform.position.y;
        PopulateOnARadius();
    }

    public void PopulateOnARadius()
    {
        Vector3 center = new Vector3(gameObject.transform.position.x, positionY, gameObject.transform.position.z);

        //if distance between rings is 0 only build one grass node
        if (distanceBetweenRings == 0)
        {
            Instantiate(sphereTest, center, CalculateRandomRotation());
        }
        else
        {
            Instantiate(sphereTest, center, CalculateRandomRotation());
            //With the other centers
            if (numberRings > 0)
            {
                // The loop runs numberRings + 1 times, but ring n = 0 has zero perimeter, gives
                // circlesPerRing 0 and places nothing.
                for (int n = 0; n < numberRings + 1; n++)
                {
                    float circle = 2 * radius;
                    float totalPerim = totalCirc * 2 * radius * n;


                    // The count is how many diameters fit on a circle of radius 2·radius·n. With
                    // radius 1 and n 2, 8π/2 ≈ 12.57 floors to 12 copies spaced 30 degrees apart.
                    circlesPerRing = Mathf.FloorToInt(totalPerim / circle);

                    float circleRad = totalCirc / circlesPerRing;

                    float angleStart = 0;
                    for (int k = 0; k < circlesPerRing; k++)
                    {
                        // Ring n sits at distance radius·n·distanceBetweenRings from the center,
                        // independent of the spacing used to count the copies.
                        var vector = new Vector3(center.x + Mathf.Cos(angleStart) * radius * n * distanceBetweenRings, positionY, center.z + Mathf.Sin(angleStart) * radius * n * distanceBetweenRings);
                        Instantiate(sphereTest, vector, CalculateRandomRotation());
                        angleStart += circleRad;
                    }
                }
            }
        }
    }


    public Quaternion CalculateRandomRotation()
    {
        // The integer overload of Random.Range excludes its maximum, so yaw is a whole degree from
        // 1 to 359, with a fixed one-degree tilt on x and z.
        return Quaternion.Euler(new Vector3(1, Random.Range(1, 360), 1));
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
