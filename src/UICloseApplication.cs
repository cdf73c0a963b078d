using UnityEngine;

public class UICloseApplication : MonoBehaviour {
    
    //Update the screen function
    private void Update() {
        // GetKey fires every frame while the key is held. Quit has no effect in the editor.
        if(Input.GetKey("escape")) {
            //The application is closed after pressing the buuton scape on the keyboard
            //It is defined into the build setting option
            Application.Quit();
        }// if
    }// Update
}// UICloseApplication
