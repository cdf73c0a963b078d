/*
 * Links UI controls to a terrain. Start reads its division count and the grass tessellation into
 * sliders normalized to 0..1. The handlers map slider positions back to 4..255 and 1..10, and copy
 * parsed non-negative sizes into the terrain.
 */
using UnityEngine;
using UnityEngine.UI;

//This class defines all elements to manage the characteristics of a HeightMap generator
//similar to the previous class
public class UIHeightMapProperties : MonoBehaviour {
    
    [Header("Terrain")]
    public TerrainBaseMaterials terrain;

    [Header("Sliders")]
    public Slider sliderLOD;
    public Slider sliderTessellation;

    private Material mat;

    private void Start() {
        // InverseLerp clamps, so 4 gives 0, 255 gives 1, and values outside the range are pinned
        // to the ends.
        sliderLOD.value = Mathf.InverseLerp(4f, 255f, terrain.numberDivisions);

        mat = GetGrassMaterial();
        if(mat != null) {
            // Skipped when the first child has no MeshRenderer or more than one material, leaving
            // the slider unchanged.
            sliderTessellation.value = Mathf.InverseLerp(1f, 10f, mat.GetFloat("_TessellationUniform"));
        }// if
    }// Start

    public void ChangeLOD() {
        // The cast truncates: a slider at 0.5 gives Lerp 129.5, which is stored as 129.
        terrain.numberDivisions = (int)Mathf.Lerp(4f, 255f, sliderLOD.value);
    }// ChangeLOD

    public void ChangeTessellationFactor() {
        Material material = GetGrassMaterial();
        if(material != null) {
            material.SetFloat("_TessellationUniform", Mathf.Lerp(1f, 10f, sliderTessellation.value));
        }// if
    }// ChangeTessellationFactor

    public void AssignWidthTerrain(InputField input) {
        // Unparsable or negative text leaves the width unchanged; the height and length handlers
        // follow the same rule.
        if(float.TryParse(input.text, out float val) && val >= 0.0f) {
            terrain.width = val;
        }// if
    }// AssignWidthTerrain

    public void AssignHeigthTerrain(InputField input) {
        if(float.TryParse(input.text, out float val) && val >= 0.0f) {
            terrain.height = val;
        }// if
    }// AssignHeigthTerrain

    public void AssignLengthTerrain(InputField input) {
        if(float.TryParse(input.text, out float val) && val >= 0.0f) {
            terrain.length = val;
        }// if
    }// AssignLengthTerrain
    
    /// <summary>
    /// Reads the MeshRenderer on the terrain's first child and returns its material only when it
    /// has exactly one, otherwise null.
    /// </summary>
    private Material GetGrassMaterial() {
        MeshRenderer renderer = terrain.transform.GetChild(0).GetComponent<MeshRenderer>();
        Material material = null;
        if(renderer && renderer.materials.Length == 1) {
            material = renderer.materials[0];
        }// if

        return material;
    }// GetGrassMaterial
}// UIHeightMapProperties
