using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Copies panel input into rockGenerator and starts generation on the terrain picked by the
/// toggles.
/// </summary>
public class RocksAndWaterUI : MonoBehaviour {

    //Define the type fo terrain and their toggles
    [Header("Rock Generator")]
    public RockGenerator rockGenerator;

    [Header("Toggles")]
    public Toggle heightMapToggle;
    public Toggle perlinToggle;
    public Toggle diamondSquareToggle;

    [Header("Terrains")]
    public TerrainBaseMaterials terrainHeightMap;
    public TerrainBaseMaterials terrainPerlin;
    public TerrainBaseMaterials terrainDiamondSquare;

    /// <summary>
    /// This functions are completed thie homewrok 5 to setting up the parameters
    /// to create rocks on the scene. These functions with the "assign" term are
    /// to apply changes to the values of the type instances.
    /// </summary>

    public void AssignNumberInstances(InputField input) {
        // Bad or negative input resets the count to 0 instead of keeping the old value.
        if(int.TryParse(input.text, out int val) && val >= 0) {
            rockGenerator.numberOfRocks = val;
        }else {
            rockGenerator.numberOfRocks = 0;
        }// if-else
    }// AssingNumberInstances

    public void AssignScaleValue(InputField input) {
        // Bad or negative input falls back to 0.5.
        if(float.TryParse(input.text, out float val) && val >= 0.0f) {
            rockGenerator.scaleValue = val;
        }else {
            rockGenerator.scaleValue = 0.5f;
        }// if-else
    }// AssignScaleValue

    public void AssignRandomBool(Toggle toggle) {
        // Each toggle's isOn is copied straight into the generator with no checks.
        rockGenerator.scaleRandom = toggle.isOn;
    }// AssignRandomBool

    public void AssignAxesBool(Toggle toggle) {
        rockGenerator.scaleAxesUniformed = toggle.isOn;
    }// AsignAxesBool

    public void AssignEachRockBool(Toggle toggle) {
        rockGenerator.scaleAllSameValue = toggle.isOn;
    }// AssignEachRockBool

    public void GenerateRocksTerrain() {
        // Exactly one toggle must be on. With none or several on, rockGenerator is left untouched.
        if(heightMapToggle.isOn && !perlinToggle.isOn && !diamondSquareToggle.isOn) {
            rockGenerator.terrainBase = terrainHeightMap.GetComponent<TerrainBaseMaterials>();
            rockGenerator.CheckTerrain();
            rockGenerator.GenerateRocks();
        }else if(!heightMapToggle.isOn && perlinToggle.isOn && !diamondSquareToggle.isOn) {
            rockGenerator.terrainBase = terrainPerlin.GetComponent<TerrainBaseMaterials>();
            rockGenerator.CheckTerrain();
            rockGenerator.GenerateRocks();
        }else if(!heightMapToggle.isOn && !perlinToggle.isOn && diamondSquareToggle.isOn) {
            rockGenerator.terrainBase = terrainDiamondSquare.GetComponent<TerrainBaseMaterials>();
            rockGenerator.CheckTerrain();
            rockGenerator.GenerateRocks();
        }// if
    }// GenerateRocksTerrain

    public void AssignNameRocks(InputField input) {
        // Stored as typed, with no check.
        rockGenerator.nameBuildRocks = input.text;
    }// AssignNameRocks
}// RocksAndWaterUI
