using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slots are fixed by index: 0 cypress, 1 flowers, 2 firs, 3 mushrooms. gInstances therefore needs
/// at least four entries.
/// </summary>
public class UIFigureArrangement : MonoBehaviour {
    /// <summary>
    /// Important: All strings values are into index of an array that defines all instances of figures 
    ///             in the project, the cypress is on the position [0] whereas the mushroom is [3]
    ///             to edit values of these arrays only assign the new text values into this array
    /// </summary>

    //Define the Geometry Figure Generator
    [Header("Object Generator")]
    public GeometryFiguresGenerator figuresGenerator;

    //This method takes the input field elements wiith the text in the canvas to setting new values of the different
    //objects that are generated into the scene
    public void AssignNumberInstancesCypress(InputField input) {

        //Only convert into float numbers
        if(float.TryParse(input.text, out float val) && val >= 0.0f) {
            //The value it must be convert into an int number
            figuresGenerator.gInstances[0].numberInstances = (int)val;
        }
    }// AssignNumberInstancesCypress

    /// <summary>
    /// Counts are parsed as float and truncated: "7.9" places 7. Bad or negative input keeps the
    /// old count.
    /// </summary>
    public void AssignNumberInstancesFlowers(InputField input) {
        if(float.TryParse(input.text, out float val) && val >= 0.0f) {
            figuresGenerator.gInstances[1].numberInstances = (int)val;
        }// if
    }// AssignNumberInstancesFlowers

    public void AssignNumberInstancesFirs(InputField input) {
        if(float.TryParse(input.text, out float val) && val >= 0.0f) {
            figuresGenerator.gInstances[2].numberInstances = (int) val;
        }// if
    }// AssignNumberInstancesFirs

    public void AssignNumberInstancesMushrooms(InputField input) {
        if(float.TryParse(input.text, out float val) && val >= 0.0f) {
            figuresGenerator.gInstances[3].numberInstances = (int) val;
        }// if
    }// AssignNumberInstancesMushrooms

    //This section is for the name of the terrains objects that exist on the scene so
    //they spawn where the user wants between the names area1, area2, area3 and area4

    public void AssignNameTerrainCypress(InputField input) {
        // Stored as typed, with no check against existing area names.
        figuresGenerator.gInstances[0].areaName = input.text;
    }// AssignNameTerrainCypress

    public void AssignNameTerrainFlower(InputField input) {
        figuresGenerator.gInstances[1].areaName = input.text;
    }// AssignNameTerrainFlower

    public void AssignNameTerrainFirs(InputField input) {
        figuresGenerator.gInstances[2].areaName = input.text;
    }// AssignNameTerrainFirs

    public void AssignNameTerrainMushrooms(InputField input) {
        figuresGenerator.gInstances[3].areaName = input.text;
    }// AssignNameTerrainMushrooms
}// UIFigureArrangement
