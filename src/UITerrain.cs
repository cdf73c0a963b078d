/*
 * Switches between three terrains (heightmap, Perlin and diamond-square) with three toggles that
 * allow one choice at a time, and each toggle shows its own panel and terrain object. Start
 * enables only the Perlin set. When a toggle changes, the other two are cleared. If the changed
 * toggle was turned on, old rocks and water are deleted, both generators are pointed at the chosen
 * terrain's TerrainBaseMaterials, and rocks and water are regenerated for it. The Generate and
 * Delete methods take a terrain component from the UI and always remove rocks, water and figures
 * before changing the terrain itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITerrain : MonoBehaviour
{
   [Header("UI Toggles")]
    public Toggle toggleHeightMap; 
    public Toggle togglePerlin;
    public Toggle toggleDiamondSquare;
    [Header("UI Panels")]
    public GameObject panelHeightMap; 
    public GameObject panelPerlin;
    public GameObject panelDiamondSquare;
    [Header("Terrains")]
    public GameObject terrainHeightMap; 
    public GameObject terrainPerlin;
    public GameObject terrainDiamondSquare;
    [Header("Rocks and Water")]
    public RockGenerator rockGenerator;
    [Header("Figures Generator")]
    public GeometryFiguresGenerator figuresGenerator;

    /// <summary>
    /// Runs once before the first frame, so the scene opens with only the Perlin panel and terrain
    /// visible, whatever the inspector states were.
    /// </summary>
    void Start()
    {
        //Asignamos la UI y activamos Perlin 
        toggleHeightMap.isOn = false;
        toggleDiamondSquare.isOn = false;
        panelHeightMap.SetActive(false);
        panelDiamondSquare.SetActive(false);
        terrainHeightMap.SetActive(false);
        terrainDiamondSquare.SetActive(false);
        togglePerlin.isOn = true;
        panelPerlin.SetActive(true);
        terrainPerlin.SetActive(true);
    }
    /// <summary>
    /// Expects the toggle whose value just changed, and a toggle matching none of the three fields
    /// does nothing. Setting isOn from code raises that toggle's onValueChanged event. If that
    /// event is wired here, the method re-enters for each cleared toggle, which then takes its own
    /// off branch.
    /// </summary>
    public void CheckToggles(Toggle toggle)
    {
        if(toggle == toggleHeightMap)
        {
            // This clearing runs whether this toggle was turned on or off, so at most one terrain
            // set stays visible.
            if(togglePerlin.isOn || toggleDiamondSquare.isOn)
            {
                togglePerlin.isOn = false;
                toggleDiamondSquare.isOn = false;
                panelPerlin.SetActive(false);
                panelDiamondSquare.SetActive(false);
                terrainPerlin.SetActive(false);
                terrainDiamondSquare.SetActive(false);
            }
            if(toggleHeightMap.isOn)
            {
                panelHeightMap.SetActive(true);
                terrainHeightMap.SetActive(true);
                rockGenerator.DeleteGeneratedRocks();
                rockGenerator.DeleteWater();
                // The terrain component is assigned before CheckTerrain and GenerateWater run, so
                // those calls see the newly shown terrain rather than the previous one.
                rockGenerator.terrainBase = terrainHeightMap.GetComponent<TerrainBaseMaterials>();
                rockGenerator.CheckTerrain();
                rockGenerator.GenerateWater();
                figuresGenerator.terrainBase = terrainHeightMap.GetComponent<TerrainBaseMaterials>();
            }
            else
            {
                // Turning the current toggle off leaves no terrain shown, and this branch does not
                // remove rocks or water already generated.
                panelHeightMap.SetActive(false);
                terrainHeightMap.SetActive(false);
            }
        }
        if(toggle == togglePerlin)
        {
            if(toggleHeightMap.isOn || toggleDiamondSquare.isOn)
            {
                toggleHeightMap.isOn = false;
                toggleDiamondSquare.isOn = false;
                panelHeightMap.SetActive(false);
                panelDiamondSquare.SetActive(false);
                terrainHeightMap.SetActive(false);
                terrainDiamondSquare.SetActive(false);
            }
            if(togglePerlin.isOn)
            {
                panelPerlin.SetActive(true);
                terrainPerlin.SetActive(true);
                rockGenerator.DeleteGeneratedRocks();
                rockGenerator.DeleteWater();
                rockGenerator.terrainBase = terrainPerlin.GetComponent<TerrainBaseMaterials>();
                rockGenerator.CheckTerrain();
                rockGenerator.GenerateWater();
                figuresGenerator.terrainBase = terrainPerlin.GetComponent<TerrainBaseMaterials>();
            }
            else
            {
                panelPerlin.SetActive(false);
                terrainPerlin.SetActive(false);
            }
        }
        if(toggle == toggleDiamondSquare)
        {
            if(toggleHeightMap.isOn || togglePerlin.isOn)
            {
                toggleHeightMap.isOn = false;
                togglePerlin.isOn = false;
                panelHeightMap.SetActive(false);
                panelPerlin.SetActive(false);
                terrainHeightMap.SetActive(false);
                terrainPerlin.SetActive(false);
            }
            if(toggleDiamondSquare.isOn)
            {
                panelDiamondSquare.SetActive(true);
                terrainDiamondSquare.SetActive(true);
                rockGenerator.DeleteGeneratedRocks();
                rockGenerator.DeleteWater();
                rockGenerator.terrainBase = terrainDiamondSquare.GetComponent<TerrainBaseMaterials>();
                rockGenerator.CheckTerrain();
                rockGenerator.GenerateWater();
                figuresGenerator.terrainBase = terrainDiamondSquare.GetComponent<TerrainBaseMaterials>();
            }
            else
            {
                panelDiamondSquare.SetActive(false);
                terrainDiamondSquare.SetActive(false);
            }
        }
    }
    //Funciones en UI generar terrenos
    public void GenerateTerrain(TerrainBaseMaterials terrainBase)
    {
        // Rocks, water and figures are deleted before the terrain is rebuilt, so nothing from the
        // old surface is left. The rock generator is then pointed at this terrain before rocks and
        // water are regenerated.
        terrainBase.DeleteTerrain();
        rockGenerator.DeleteGeneratedRocks();
        rockGenerator.DeleteWater();
        figuresGenerator.DeleteFigures();
        terrainBase.BuildTerrain();
        rockGenerator.terrainBase = terrainBase;
        rockGenerator.CheckTerrain();
        rockGenerator.GenerateWater();
    }
    public void GenerateTerrainDiamondSquare(DiamondSquareTerrainMaterials terrainBase)
    {
        terrainBase.DeleteTerrain();
        rockGenerator.DeleteGeneratedRocks();
        rockGenerator.DeleteWater();
        figuresGenerator.DeleteFigures();
        // Only the diamond-square variant computes its height texture, and it does so before
        // BuildTerrain; the remaining steps match GenerateTerrain.
        terrainBase.CalculateHeigthTexture();
        terrainBase.BuildTerrain();
        rockGenerator.terrainBase = terrainBase;
        rockGenerator.CheckTerrain();
        rockGenerator.GenerateWater();
    }
    public void DeleteTerrain(TerrainBaseMaterials terrainBase)
    {
        // Objects placed on the terrain are removed first, then the terrain itself, and nothing is
        // regenerated afterwards.
        rockGenerator.DeleteGeneratedRocks();
        rockGenerator.DeleteWater();
        figuresGenerator.DeleteFigures();
        terrainBase.DeleteTerrain();
    }
}
