using UnityEngine;
using UnityEngine.UI;

//This class defines all elements to manage the characteristics of a Diamond Square generator
public class UIDiamondSquareProperties : MonoBehaviour {

    //Defines the different types of material instances
    [Header("Terrain")]
    public DiamondSquareTerrainMaterials terrain;

    [Header("Slider")]
    public Slider sliderLOD;
    public Slider sliderTessellation;

    //Holds the material values
    private Material mat;

    //First method that init the class before the main Update method
    private void Start() {
        // The 0..1 slider spans 4..255 divisions: 129 maps to about 0.5, and out-of-range values
        // clamp.
        sliderLOD.value = Mathf.InverseLerp(4f, 255f, terrain.numberDivisions);

        mat = GetGrassMaterial();
        if(mat != null) {
            // Tessellation 1..10 maps onto the slider. Without a single-material grass renderer,
            // the slider keeps its value.
            sliderTessellation.value = Mathf.InverseLerp(1f, 10f, mat.GetFloat("_TessellationUniform"));
        }// if
    }// Start

    //Change the number of divisions when seeing the different instances
    //of chunks that compose the terrain mesh
    public void ChangeLOD() {
        // The cast truncates: 0.5 gives 129.5, stored as 129. 255 is reached only at exactly 1.
        terrain.numberDivisions = (int)Mathf.Lerp(4f, 255f, sliderLOD.value);
    }// ChangeLod

    //Change the values of the tessellate quality inside the grass
    public void ChangeTessellationFactor() {
        // Looked up again each time. Renderer.materials hands back this renderer's own instances,
        // so only this terrain changes.
        Material material = GetGrassMaterial();
        if(material != null) {
            material.SetFloat("_TessellationUniform", Mathf.Lerp(1f, 10f, sliderTessellation.value));
        }// if
    }// ChangeTessellationFactor

    //Change the different propertis of the terrain material component
    //Apply all values with changes the scripts assing different values to
    //the terrain total of width, height, length and the noise level (or roughness)
    //to look with more realistic flat.
    
    public void AssignWidthTerrain(InputField input) {
        // Bad or negative input keeps the previous value; 0 is accepted.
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

    public void AssignNoiseValue(InputField input) {
        if(float.TryParse(input.text, out float val) && val >= 0) {
            terrain.noiseLevel = val;
        }// if
    }// AssignNoiseValue
    
    //Get value inside the material component
    private Material GetGrassMaterial() {
        // Needs at least one child. Returns null unless that child has a renderer with exactly one
        // material.
        MeshRenderer renderer = terrain.transform.GetChild(0).GetComponent<MeshRenderer>();
        Material material = null;
        if(renderer && renderer.materials.Length == 1) {
            material = renderer.materials[0];
        }// if

        return material;
    }// GetGrassMaterial
}// UIDiamondSquareProperties
