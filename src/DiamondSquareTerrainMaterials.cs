using UnityEngine;

/// <summary>
/// Terrain whose heights come from a square grid of 2^n+1 cells a side, built by the diamond-square
/// algorithm. noiseLevel is the roughness: it scales the random offsets, which halve at each step.
/// </summary>
public class DiamondSquareTerrainMaterials : TerrainBaseMaterials
{
    public float noiseLevel = 1f;

    private Texture2D heigthTexture;

    protected override void Awake()
    {
        // The grid is computed before the base Awake builds the terrain from it.
        CalculateHeigthTexture();
        base.Awake();
    }

    /// <summary>
    /// The grid is sampled as TerrainHeigthMapMaterials samples its texture.
    /// </summary>
    public override float GetY(float x, float z)
    {
        return heigthTexture.GetPixelBilinear(x / width, z / length).grayscale * height;
    }

    public void CalculateHeigthTexture()
    {
        // smallest 2^n + 1 side that holds one cell per vertex of the terrain
        int size = 2;
        while (size < numberDivisions)
        {
            size *= 2;
        }
        size += 1;

        float[,] grid = new float[size, size];
        int last = size - 1;
        grid[0, 0] = Random.Range(0f, 1f);
        grid[last, 0] = Random.Range(0f, 1f);
        grid[0, last] = Random.Range(0f, 1f);
        grid[last, last] = Random.Range(0f, 1f);

        float offset = noiseLevel;
        for (int step = last; step > 1; step /= 2)
        {
            int half = step / 2;

            // diamond: the centre of each square is the mean of its four corners
            for (int x = half; x < size; x += step)
            {
                for (int z = half; z < size; z += step)
                {
                    float mean = (grid[x - half, z - half] + grid[x + half, z - half] + grid[x - half, z + half] + grid[x + half, z + half]) * 0.25f;
                    grid[x, z] = mean + Random.Range(-offset, offset);
                }
            }

            // square: the middle of each edge is the mean of its neighbours inside the grid
            for (int x = 0; x < size; x += half)
            {
                for (int z = (x + half) % step; z < size; z += step)
                {
                    float sum = 0f;
                    int count = 0;
                    if (x >= half) { sum += grid[x - half, z]; count++; }
                    if (x + half < size) { sum += grid[x + half, z]; count++; }
                    if (z >= half) { sum += grid[x, z - half]; count++; }
                    if (z + half < size) { sum += grid[x, z + half]; count++; }
                    grid[x, z] = sum / count + Random.Range(-offset, offset);
                }
            }

            offset *= 0.5f;
        }

        // the values are brought into 0..1
        float min = grid[0, 0];
        float max = grid[0, 0];
        foreach (float value in grid)
        {
            if (value < min) min = value;
            if (value > max) max = value;
        }

        heigthTexture = new Texture2D(size, size);
        for (int x = 0; x < size; x++)
        {
            for (int z = 0; z < size; z++)
            {
                float value = max > min ? (grid[x, z] - min) / (max - min) : 0f;
                heigthTexture.SetPixel(x, z, new Color(value, value, value));
            }
        }
    }
}
