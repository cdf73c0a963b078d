/*
 * Builds a recursive fractal: each object adds a mesh and renderer, then after half a second
 * spawns divisions children spread evenly around its top. Each child copies the parent's settings
 * at one greater depth, and spawning stops once maxDepth is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleFractal : MonoBehaviour {
    public Mesh oMesh;
    public Material mat; 
    public int maxDepth;
    public int divisions;
    public float childScale;
    public float angleX = 45.0f;
    /// <summary>
    /// Stays 0 on the root; Initialize sets it for each child.
    /// </summary>
    private int currDepth;
    // Start is called before the first frame update
    void Start() {
        // For children, Initialize has already run right after AddComponent, so oMesh and mat are
        // copied from the parent before Start uses them.
        gameObject.AddComponent<MeshFilter>().mesh = oMesh;
        gameObject.AddComponent<MeshRenderer>().material = mat;

        if(currDepth < maxDepth) {
            StartCoroutine(AddChild());
        }
    }// Start

    private IEnumerator AddChild() {
        yield return new WaitForSeconds(0.5f);

        var distance = 0.5f;
        var height = 1.25f;
        Vector3 pos = new Vector3(0.0f, height, 0.0f);

        for(int i =0; i < divisions; i++) {
            // Spaces children evenly around the vertical axis; with divisions 4, y is 0, 90, 180
            // and 270.
            var y = 360.0f * i / divisions;
            Quaternion rot = Quaternion.Euler(new Vector3(angleX, y, 0.0f));
            Vector3 cpos = pos + rot * Vector3.forward * distance * childScale;

            new GameObject("Child fractal").AddComponent<SimpleFractal>().
                Initialize(this, cpos, rot);
        }// for
    }// AddChild

    private void Initialize(SimpleFractal parent, Vector3 pos,
        Quaternion rot) {
        oMesh = parent.oMesh;
        mat = parent.mat;
        maxDepth = parent.maxDepth;
        divisions = parent.divisions;
        currDepth = parent.currDepth + 1;
        angleX = parent.angleX;
        childScale = parent.childScale;
        // The parent is assigned before the local values, so they are relative to the parent and
        // scale compounds, giving childScale squared at depth 2.
        transform.parent = parent.transform;
        transform.localScale = Vector3.one * childScale;
        transform.localPosition = pos;
        transform.localRotation = rot;
    }// Initialize
}// SimpleFractal
