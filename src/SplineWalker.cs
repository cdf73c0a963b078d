using UnityEngine;

public class SplineWalker : MonoBehaviour {
    
    /// <summary>
    /// This complex feature done in Unity allow to get
    /// different types of movements thanks to setting up a 
    /// spline drawed by the Bezier Curve method
    /// </summary>
    
    //The data attributes required for the spline
    public BezierSpline spline;
    public float duration;
    public bool lookForward;
    public SplineWalkerMode mode;

    //The specific attributes for the control of the object
    private float progress;
    private bool goingForward = true;

    //This method updtes the object on screen
    private void Update() {

        //Pass the way
        if(goingForward) {
            // duration is seconds per pass, and progress stays within [0,1].
            progress += Time.deltaTime / duration;
            if(progress > 1f) {
                if(mode == SplineWalkerMode.Once) {
                    progress = 1f;
                }else if(mode == SplineWalkerMode.Loop) {
                    // Keeps the overshoot: 1.03 becomes 0.03.
                    progress -= 1f;
                }else {
                    // Ping-pong reflects the overshoot: 1.03 becomes 0.97, then walks back.
                    progress = 2f - progress;
                    goingForward = false;
                }// if-else
            }// if
        }else {
            //Return back the pass
            progress -= Time.deltaTime / duration;
            if(progress < 0f) {
                // Reflects at the start the same way: -0.02 becomes 0.02.
                progress = -progress;
                goingForward = true;
            }// if
        }// if-else

        //Get the specific position
        Vector3 position = spline.GetPoint(progress);
        transform.localPosition = position;

        if(lookForward) {
            // Faces along the spline's direction at this point.
            transform.LookAt(position + spline.GetDirection(progress));
        }// if
    }// Update
}// SplineWalker
