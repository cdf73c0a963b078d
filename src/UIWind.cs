/*
 * Links two 0–1 sliders to the shared WindControl. Start maps directionY from 0–360 and magnitude
 * from 0–10 onto slider positions, and the two change handlers map slider values back; for
 * example, directionY 90 gives 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWind : MonoBehaviour
{
    public WindControl windControl;
    public Slider sliderRotation;
    public Slider sliderMagnitude;
    // Start is called before the first frame update
    void Start()
    {
        float remapRotation = Mathf.InverseLerp(0, 360, windControl.directionY);
        float remapMagnitude = Mathf.InverseLerp(0, 10, windControl.magnitude);
        sliderRotation.value = remapRotation;
        sliderMagnitude.value = remapMagnitude;
    }

    public void ChangeWindDirection()
    {
        // The upper end of 359.9 keeps slider value 1 just short of a full turn, and 0.5 gives
        // 179.95 degrees.
        windControl.directionY = Mathf.Lerp(0, 359.9f, sliderRotation.value);
    }
    public void ChangeWindMagnitude()
    {
        windControl.magnitude = Mathf.Lerp(0, 10, sliderMagnitude.value);
    }
}
