using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Complete a few buttons that open and close panels appearing on screen
/// </summary>
public class OpenAndClosePanels : MonoBehaviour {
    
    public GameObject closedPanel; // Refers to the panel that will contain the ui elements if active
    public GameObject openPanel; // Refers to the open one which will show description and elements to be opened
    public Button closePanelButton; // This is the button used when the open panel is activated, so the open panel will be desactivated
    public Button openPanelButton; // This button is used when the closed panel is active, so it will open the open panel

    /// <summary>
    /// false means the closed panel shows. It starts false, so Start shows that panel.
    /// </summary>
    private bool statePanel;

    private void Start() {
        if(!statePanel) {
            openPanel.SetActive(false);
            closedPanel.SetActive(true);
        }// if
    }// Start
    
    //This method has a fumnction when the users select any buttons
    public void ClickButton() {
        // Both buttons can call this. It flips the state whichever button was pressed, so only one
        // button should be visible at a time.
        statePanel = !statePanel;// State of the panel

        if(statePanel) {
            // Open panel with the description and more information about the object
            closedPanel.SetActive(false);
            openPanel.SetActive(true);
        }else {
            openPanel.SetActive(false);
            closedPanel.SetActive(true);
        }// if-else
    }// ClickButton
}// OpenAndClosePanels
