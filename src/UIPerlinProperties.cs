using UnityEngine;
using UnityEngine.UI;

//This class is as previous classes for the perlin noise generator.
public class UIPerlinProperties : MonoBehaviour {

    [Header("Terrain")]
    public PerlinNoiseTerrainMaterials terrain;

    [Header("Sliders")]
    public Slider sliderLOD;
    public Slider sliderOctaves;
    public Slider sliderPersistance;
    public Slider sliderTessellation;
    private Material mat;

    /// <summary>
    /// Sliders are filled from the current terrain so the panel starts in sync.
    /// </summary>
    private void Start() {
        //Slider LOD works with placing the tick inside the pannel below of a canvas UI
        sliderLOD.value = Mathf.InverseLerp(4f, 255f, terrain.numberDivisions);

        //Slider Octaves for the different layers of noise applied
        // Octaves 1..8 share the slider's 0..1 range.
        sliderOctaves.value = Mathf.InverseLerp(1f, 8f, terrain.perlinNoise.octaves);

        //Slider Persistance of the perlin noise
        sliderPersistance.value = terrain.perlinNoise.persistance;

        mat = GetGrassMaterial();
        if(mat != null) {
            sliderTessellation.value = Mathf.InverseLerp(1f, 10f, mat.GetFloat("_TessellationUniform"));
        }// if
    }// Start

    public void ChangeTessellationFactor() {
        Material material = GetGrassMaterial();
        // Unity's bool conversion also treats a destroyed material as missing.
        if(material) {
            material.SetFloat("_TessellationUniform", Mathf.Lerp(1f, 10f, sliderTessellation.value));
        }// if
    }// ChangeTessellationFactor

    public void ChangeLOD() {
        // The cast truncates: 0.5 gives 129.5, stored as 129.
        terrain.numberDivisions = (int)Mathf.Lerp(4f, 255f, sliderLOD.value);
    }// ChangeLOD

    public void AssignWidthTerrain(InputField input) {
        if(float.TryParse(input.text, out float val) && val >= 0f) {
            terrain.width = val;
        }// if
    }// AssignWidthTerrain

    public void AssignHeigthTerrain(InputField input) {
        if(float.TryParse(input.text, out float val) && val >= 0f) {
            terrain.height = val;
        }// if
    }// AssignHeigthTerrain

    public void AssignLengthTerrain(InputField input) {
        if(float.TryParse(input.text, out float val) && val >= 0f) {
            terrain.length = val;
        }// if
    }// AssignLengthTerrain

    public void AssignScale(InputField input) {
        if(float.TryParse(input.text, out float val) && val >= 0.0f) {
            terrain.perlinNoise.scale = val;
        }// if
    }// AssignScale

    //The octaves (layers) are applied automatically where the tick
    //is placed
    public void ChangeOctaves() {
        // Because of truncation, 8 octaves appear only at slider value 1. 0.99 gives 7.93, stored
        // as 7.
        terrain.perlinNoise.octaves = (int)Mathf.Lerp(1f, 8f, sliderOctaves.value);
    }// ChangeOctaves

    public void ChangePersistance() {
        // Copied raw, so the slider's own range is the persistance range.
        terrain.perlinNoise.persistance = sliderPersistance.value;
    }// ChangePersistance

    public void AssignLacunarity(InputField input) {
        // Values below 1 are ignored, keeping the previous lacunarity.
        if(float.TryParse(input.text, out float val) && val >= 1.0f) {
            terrain.perlinNoise.lacunarity = val;
        }// if
    }// AssignLacunarity

    public void AssignOffsetX(InputField inputX) {
        // Only non-negative offsets are accepted; others keep the previous value.
        if(float.TryParse(inputX.text, out float val) && val >= 0.0f) {
            terrain.perlinNoise.offset.x = val;
        }// if
    }// AssignOffsetX

    public void AssignOffsetY(InputField inputY) {
        if(float.TryParse(inputY.text, out float val) && val >= 0.0f) {
            terrain.perlinNoise.offset.y = val;
        }// if
    }// AssignOffsetY

    public void AssignSeed(InputField input) {
        // Parsed as float and truncated: "12.7" gives seed 12.
        if(float.TryParse(input.text, out float val) && val >= 0.0f) {
            terrain.perlinNoise.seed = (int)val;
        }// if
    }// AssignSeed

    private Material GetGrassMaterial() {
        // Needs a first child. Returns null unless its renderer has exactly one material.
        MeshRenderer renderer = terrain.transform.GetChild(0).GetComponent<MeshRenderer>();
        Material material = null;
        if(renderer && renderer.materials.Length == 1) {
            material = renderer.materials[0];
        }// if

        return material;
    }// GetGrassMaterial
}// UIPerlinProperties
