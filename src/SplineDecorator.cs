/*
 * On Awake, places frequency copies of each item, in order, at evenly spaced spline parameters.
 * Each copy can face along the curve and is parented to this object.
 */
using UnityEngine;

public class SplineDecorator : MonoBehaviour {
    
    public BezierSpline spline;
    public int frequency;
    public bool lookForward;
    public Transform[] items;

    private void Awake() {
        if(frequency <= 0 || items == null || items.Length == 0) {
            return;
        }// if

        float stepSize = frequency * items.Length;

        // With frequency 2 and 3 items there are 6 placements. An open spline uses a step of 1/5
        // so both ends are covered, while a looping one uses 1/6 so the start point is not
        // repeated. A single placement uses a step of 1, avoiding a division by zero.
        if(spline.Loop || stepSize == 1) {
            stepSize = 1f / stepSize;
        }else {
            stepSize = 1f / (stepSize - 1);
        }// if-else

        int i = 0;
        for(int p = 0; p < frequency; p++) {
            for(int j = 0; j < items.Length; j++) {

                //Create Instance
                Transform item = Instantiate(items[j]);
                Vector3 position = spline.GetPoint(i * stepSize);
                item.transform.localPosition = position;

                if(lookForward) {
                    item.transform.LookAt(position + spline.GetDirection(i * stepSize));
                }// if

                item.transform.parent = transform;
                i += 1;
            }// for
        }// for
    }// Awake
}// SplineDecorator
