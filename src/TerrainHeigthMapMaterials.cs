/*
 * Terrain whose heights come from a grayscale heightmap, stretched over the whole terrain and
 * scaled by height.
 */
using UnityEngine;


public class TerrainHeigthMapMaterials : TerrainBaseMaterials
{
    public Texture2D heigthMap;

    private bool isTextureReadable;
    private bool isTextureChecked;

    public override float GetY(float x, float z)
    {
        if (CheckTexture(heigthMap))
            return heigthMap.GetPixelBilinear(x / width, z / length).grayscale * height;
        return 0;
    }

    private bool CheckTexture(Texture2D texture)
    {
        if (isTextureChecked)
        {
            return isTextureReadable;
        }
        if (texture)
        {
            // The result is cached after the first non-null texture, so later changes in
            // readability are not picked up. A null texture is rechecked on every call and gives
            // height 0.
            isTextureChecked = true;
            try
            {
                texture.GetPixel(0, 0);
                isTextureReadable = true;
                return true;
            }
            catch
            {
                Debug.LogError("Read/Write may nor be enabled in the editor.");
            }
        }
        return false;
    }

}
