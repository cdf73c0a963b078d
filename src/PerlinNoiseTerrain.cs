using System;
using UnityEngine;
using Random = System.Random;

/// <summary>
/// Clase que modela un terreno mediante la generación por ruidos de perlin.
/// Hereda de la clase TerrainBase donde están las variables necesarias y la función base para construir un terreno a través de ruidos de perlin
/// </summary>
public class PerlinNoiseTerrain : TerrainBase
{
    /// <summary>
    /// Conjunto de variables para modelar un terreno mediante ruidos de Perlin
    /// </summary>
    [System.Serializable]
    public class PerlinNoiseValues
    {
        // semilla con la que se genera el ruido
        public int seed;
        // escala de generación de ruido
        public float scale = 1.0f;
        // número de iteraciones de los ruidos
        [Range(1f, 8f)]
        public int octaves = 1;
        // cantidad de amplitud entre 0 y 1 que determina la amplitud al aumentar 'Octavas'
        [Range(0f, 1f)]
        public float persistence = 0.5f;
        // lacunarity de perlin
        public float lacunarity = 1f;
        // offset frente a la semilla generada
        public Vector2 offset = new Vector2(0f, 0f);

        // Constructor
        public PerlinNoiseValues()
        {
            // These values match the field initialisers; Unity's serialisation can later replace
            // them with the values saved in the inspector.
            scale = 1f;
            octaves = 1;
            persistence = 0.5f;
            lacunarity = 1f;
        }

        /// <summary>
        /// Método para calcular las variables del ruido de Perlin en función de una semilla y un número de capas de ruído
        /// </summary>
        /// <param name="seed">Semilla del ruido</param>
        /// <returns>Variables x,y con valores entre (-100.000) y (+100.000)</returns>
        public Vector2[] CalculateSeed(int seed)
        {
            // semilla aleatoria a partir del parámetro
            Random rnd = new Random(seed);
            // array de vectores2 donde se añadiran los valores para cada capa
            Vector2[] rndValues = new Vector2[octaves];

            // para cada octava
            for (int i = 0; i < octaves; i++)
            {
                // declaramos 2 valores aleatorios entre (-100.000) y (+100.000) para x e y
                float rndX = rnd.Next(-100000, 100000) + offset.x;
                // Next excludes its upper bound, so each value lies in -100000 to 99999 before the
                // offset is added. X is drawn before Y for each octave, so one seed always yields
                // the same terrain, and changing this order changes it. The same offset shifts
                // every octave.
                float rndY = rnd.Next(-100000, 100000) + offset.y;

                // y los asignamos por cada índice
                rndValues[i] = new Vector2(rndX, rndY);
            }

            // retornamos el array completo
            return rndValues;
        }
    }

    /// <summary>
    /// Variables de la subclase de ruidos de perlin, en forma de Header
    /// </summary>
    [Header("Perlin Noise Values")]
    // Definición de las variables de la subclase en el Inspector
    public PerlinNoiseValues perlinNoise;

    /// <summary>
    /// Sobreescritura:
    /// Get la altura en 'Y' a través de la generación de ruidos de Perlin
    /// </summary>
    /// <param name="x">Posición en X</param>
    /// <param name="z">Posición en Z</param>
    /// <returns>Posición en Y</returns>
    public override float GetY(float x, float z)
    {
        // Algoritmo de generación de ruidos

        // Obtenemos la posición Y final de la iteración
        float totalNoise = 0f;
        // Offset del ancho dividido 2
        float xWidthMiddle = width * 0.5f;
        // Offset del largo dividido 2
        float zLengthMiddle = length * 0.5f;
        // frecuencia y amplitud de perlin
        float frequency = 1f;
        // The first octave has a weight of 1 and a frequency of 1. After each octave the weight is
        // multiplied by persistence and the frequency by lacunarity.
        float amplitude = 1f;
        // valores para realizar la media de amplitudes por octava
        float amplitudeSum = 0f;
        // The normalising weights halve whatever persistence is; for example, 3 octaves give
        // amplitudeSum = 1 + 0.5 + 0.25 = 1.75. Only a persistence of 0.5 makes them equal the
        // real amplitudes. The final height is clamp((n + 1) / 2) * height, where n = totalNoise /
        // amplitudeSum, so with height 2, n = 0 gives 1 and any n above 1 is clamped to 2.
        float maxAmplitude = 1f;
        // Obtenemos los valores aleatorios por cada octava
        Vector2[] rndOctavas = perlinNoise.CalculateSeed(perlinNoise.seed);
        
        // Bucle de construcción del ruido
        for (int i = 0; i < perlinNoise.octaves; i++)
        {
            // Obtenemos las coordenadas de generación por X e Y teniendo en cuenta el offset y los múltiples de random (Factor de Lacunaridad)
            float coordX = ((x - xWidthMiddle) / perlinNoise.scale * frequency) + rndOctavas[i].x;
            // Subtracting half the size centres the pattern on the middle of the terrain (width
            // 10, x 0 gives -5). A larger scale stretches the features, and each octave's random
            // offset moves it to a different area of the noise.
            float coordZ = ((z - zLengthMiddle) / perlinNoise.scale * frequency) + rndOctavas[i].y;

            // Calculamos el ruido de Perlin
            float perlin = Mathf.PerlinNoise(coordX, coordZ) * 2 - 1f;

            // Aplicamos la fórmula de ruido en porcentaje
            // Sumamos al ruido en Y el valor del ruido en Z multiplicado por la Amplitud (Factor de Persistencia)
            totalNoise += perlin * amplitude;
            // El siguiente valor de la amplitud será el valor actual multiplicado por el persistance
            amplitude *= perlinNoise.persistence;
            // La siguiente frecuencia se multiplica por el lacunarity
            frequency *= perlinNoise.lacunarity;

            // acumulamos el peso de la octava actual
            amplitudeSum += maxAmplitude;
            // el peso de la siguiente octava es la mitad del actual
            maxAmplitude *= 0.5f;
        }

        // Escalamos el ruido en Y de forma cíclica entre [-Height, Height]
        float scale = totalNoise * height / amplitudeSum;

        // A partir del rango escalado, reducimos los valores al rango del alto del plano
        float normalScale = Mathf.InverseLerp(-height, height, scale);

        // Interpolamos valores entre [0, Height] y los escalamos según el ruido
        float finalScale = Mathf.Lerp(0f, height, normalScale);

        // Devolvemos el valor final en Y
        return finalScale;
    }

    /// <summary>
    /// Every time a Script gets loaded or a value changes in the Inspector
    /// </summary>
    private void OnValidate()
    {
        // Controlamos que 'Octaves' no sea menor que 1
        if (perlinNoise.octaves < 1)
        {
            perlinNoise.octaves = 1;
        }

        // Controlamos que 'Lacunarity' no sea menor que 1
        if (perlinNoise.lacunarity < 1f)
        {
            // Keeping lacunarity at 1 or above means the frequency never shrinks from one octave
            // to the next.
            perlinNoise.lacunarity = 1f;
        }
    }
}
