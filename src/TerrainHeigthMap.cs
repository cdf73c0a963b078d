using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Clase que modela un terreno a través de una textura (HeightMap).
/// Está clase hereda de la clase TerrainBase donde están las variables necesarias y los métodos básicos para generar un terreno.
/// </summary>
public class TerrainHeigthMap : TerrainBase
{
    // *** VARIABLES DE LA CLASE ***
    /// <summary>
    /// Textura 2D donde la escala de grises de los pixeles marca la altura del punto
    /// </summary>
    public Texture2D heightMap;

    // lectura de textura
    private bool isTextureReadable;
    /// <summary>
    /// The check runs once per component, so a height map assigned after the first successful or
    /// failed check is not tested again.
    /// </summary>
    private bool isTextureChecked;

    // *** MÉTODOS DE LA CLASE ***
    /// <summary>
    /// Sobreescritura del método GetY de la clase TerrainBase:
    /// Modelar la altura según la escala de grises de una textura.
    /// </summary>
    /// <param name="x">Posición en X</param>
    /// <param name="z">Posición en Z</param>
    /// <returns>Altura modelada</returns>
    public override float GetY(float x, float z)
    {
        // Comprobamos que la textura sea de lectura
        if (CheckTexture(heightMap))
        {
            // posición en porcentaje desde 0 a 1 en X e Y
            float xPercentage = x / width;
            // Start passes x from 0 to width and z from 0 to length, so both fractions run from 0
            // to 1; for example, width 10 and x 2.5 give 0.25.
            float zPercentage = z / length;

            // método interno de Unity que devuelve un Color en las coodenadas que le pasemos
            // color interpolado linealmente con los pixeles de alrededor
            Color pixel = heightMap.GetPixelBilinear(xPercentage, zPercentage);

            // escala de grises del pixel (0 en negro, 1 en blanco)
            return pixel.grayscale * height;
        }

        // altura mínima por defecto
        return 0f;
    }

    /// <summary>
    /// Declaración del método para comporbar que la textura proporcionada es de lectura
    /// </summary>
    /// <param name="texture">Textura a comprobar</param>
    /// <returns>Booleano que marca si es de lectura o no</returns>
    private bool CheckTexture(Texture2D texture)
    {
        // si ya se ha comprobado, retornamos su resultado
        if (isTextureChecked)
        {
            // Later calls reuse the cached result, whether it succeeded or failed.
            return isTextureReadable;
        }

        // si existe un heightmap se realiza el chequeo de lectura
        if (texture)
        {
            // se inidica que se comprueba
            isTextureChecked = true;

            // Reading a single pixel tests readability, because Unity throws when the texture is
            // not readable from scripts.
            try
            {
                // interno de Unity para obtener el pixel de una Texture
                texture.GetPixel(0, 0);

                // si se ha podido acceder a los pixeles es de lectura
                isTextureReadable = true;

                // el chequeo ha terminado con éxito
                return true;
            }
            catch
            {
                // The texture is already marked as checked but not readable, so this error is
                // logged only once and every later height comes out as 0.
                Debug.LogError("Read/Write may nor be enabled in the editor.");
            }
        }

        // A missing texture is not cached, so each call checks again and the height stays 0 until
        // a texture is assigned.
        return false;
    }
}
