using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Grows a stalac/stalag from the object's mesh. A starting circle is extruded ring by ring, one
/// ring per step, each animated into place, and finally closed into a point.
/// </summary>
public class Extrusion : MonoBehaviour 
{
    /*
        Extrusion of a face.
    */
    public enum AlgorythmType {Fan, Centroid, none};

    public int numberOfIterations;
    public float heightInTesselation = 1.0f;
    public float distancePerExtrusion = 1.0f;
    public float timeGrowth = 1.0f;
    /// <summary>
    /// Used as an absolute position. CalculateNormal adds one step to it before each extrusion, and
    /// the new ring's pivot is moved onto it.
    /// </summary>
    [HideInInspector]
    public Vector3 directionOfGrowth = Vector3.up;
    public bool recalculateManuallyNormals = true;
    public bool activateBackFace = true;
    public AlgorythmType algorithmType = AlgorythmType.none;
    public int numberOfDivisionsCircle = 6;
    public float radiusCircle = 1;
    //Out of inspector...
    [HideInInspector]
    public Vector3[] vertices;
    [HideInInspector]
    public int[] triangles;
    [HideInInspector]
    public Mesh cMesh;

    private Mesh oMesh;
    private MeshFilter mFilter;
    private int[] lastIndexes;
    private int numberOfVertex;
    int nIterations = 0;
    bool isGrowing = true;
    bool stopGrowing = false;
     
    void Start () 
    {
        mFilter = GetComponent<MeshFilter>();
        InitializateMesh(mFilter);

        if (numberOfIterations == 0)
        {
            Debug.Log("The number of iterations is missing.");
        }
    }

    void Update()
    {
        // Space only counts before the first step. Clearing isGrowing is what FixedUpdate waits
        // for.
        if (isGrowing && nIterations == 0)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                isGrowing = false;
            }
        }
    }
    void FixedUpdate()
    {
        if (!isGrowing && !stopGrowing)
        {
            // Setting isGrowing here blocks further steps until the InterpolationExtrusion
            // coroutine finishes and clears it. Each physics tick starts at most one step, and
            // steps never overlap.
            isGrowing = true;
            nIterations++;
            
            // With numberOfIterations N, steps 1 to N extrude a new ring and step N + 1 closes the
            // tip and sets stopGrowing. With N = 3 the fourth step stellates; with N = 0 the first
            // step goes straight to the tip.
            if (nIterations >= (numberOfIterations+1))
            {
                lastIndexes = StellateOneFace(cMesh, lastIndexes, heightInTesselation, algorithmType, directionOfGrowth);
                //Interpolation to the position of the tip of the stalac/stalag.
                Vector3 topPosition = Vector3.zero;
                // The tip goes 25% past the growth point: a directionOfGrowth of (0, 4, 0) puts it
                // at (0, 5, 0). With two divisions only the y part is used, matching the edge
                // extrusion.
                if (numberOfDivisionsCircle == 2)
                {
                    topPosition = Vector3.up * (directionOfGrowth.y*1.25f);
                }
                else
                {
                    topPosition = directionOfGrowth;
                    topPosition *= 1.25f;
                }
                // lastIndexes now holds only the apex. For a single vertex
                // ApplyTranslationRotationScaleMatrix uses that vertex as its own pivot, so the
                // apex lands exactly on topPosition whatever the rotation and scale.
                StartCoroutine(InterpolationExtrusion(cMesh, lastIndexes, topPosition, algorithmType, timeGrowth, radiusCircle));
                //Interpolation to the last position of the point to make a point.
                stopGrowing = true;
                return;
            }
            
            
            // Two divisions grow an edge instead of a ring; this path expects lastIndexes to hold
            // two indices.
            if (numberOfDivisionsCircle == 2)
            {
                //Calculate the normals in diecrtion of extrusion.
                CalculateNormal();
                lastIndexes = ExtrudeEdge(cMesh, mFilter, 2, radiusCircle, lastIndexes, radiusCircle);

                //Prepare the release for the next cycle.
                StartCoroutine(InterpolationExtrusion(cMesh, lastIndexes, Vector3.up * directionOfGrowth.y, algorithmType, timeGrowth, radiusCircle));
            }
            else
            {               
                // Random.Range with floats includes both ends, so radiusCircle 1 gives a scale
                // between 0.75 and 1.25. The scale acts on the previous ring rather than on the
                // first circle, so rings compound: two steps at 0.8 leave 0.64 of the starting
                // radius.
                float randomScale = UnityEngine.Random.Range(radiusCircle - 0.25f, radiusCircle + 0.25f);
                switch (algorithmType)
                {
                    case AlgorythmType.Fan:
                    //Calculate the normals in diecrtion of extrusion.
                    CalculateNormal();
                    lastIndexes = ExtrudeMeshFan(cMesh, lastIndexes, randomScale, numberOfDivisionsCircle);

                    //Prepare the release for the next cycle.
                    StartCoroutine(InterpolationExtrusion(cMesh, lastIndexes, directionOfGrowth, algorithmType, timeGrowth, randomScale));
                    
                    break;
                    case AlgorythmType.Centroid:
                    //Calculate the normals in diecrtion of extrusion.
                    CalculateNormal();
                    lastIndexes = ExtrudeMeshCentroid(cMesh, lastIndexes, randomScale, numberOfDivisionsCircle);

                    //Prepare the release for the next cycle.
                    StartCoroutine(InterpolationExtrusion(cMesh, lastIndexes, directionOfGrowth, algorithmType, timeGrowth, randomScale));

                    break;
                    default:
                    Debug.Log("There was some type of mistake at choosing the algorythm.");
                    break;
                }
            }    
        }
    }
    /*
        The main purpose of this function is to extrude the faces in a way proper of a stalac/stalag.
        Input: Original Mesh, Last Indexes of the vertex from the origin mesh, scale, division of the extrusion the direction will be calculated from normals.
        Output: The indixes of the last position of the mesh, and the updated mesh and other innecesary data.
    */
    private int[] ExtrudeMeshCentroid(Mesh oMesh, int[] lIndexes, float scale, int nDivisionExtrusion)
    {
        // Expects the ring followed by its centre, n + 1 indices, as one run ending at the mesh's
        // last vertex. The wrap tests below rely on that layout. Any other count returns null,
        // which FixedUpdate stores as lastIndexes.
        if (lIndexes.Length == nDivisionExtrusion + 1)
        {
            Mesh nMesh = oMesh;

            /* 1) Save actual positions in new array and 
               2) Save the indexes of the vertices to asociate as triangle.
            */

            Vector3[] nVertices = new Vector3[nDivisionExtrusion+1];
            Vector3 observerForAntisense = Vector3.zero;
            int[] nVIndices = new int[nDivisionExtrusion+1];            
            // New vertices are appended, so their indices start at the current count. They start
            // on the old ring's positions, giving zero-area side faces until
            // InterpolationExtrusion moves them. The transformed positions computed below only
            // feed the normals.
            int indexDiff = oMesh.vertices.Length;
            
            for (int i = 0; i < nDivisionExtrusion; i++)
            {
                nVertices[i] = oMesh.vertices[lIndexes[i]];
                nVIndices[i] = indexDiff;
                indexDiff++;
            }           
            //Place for the point of the polygon.
            nVertices[nDivisionExtrusion] = oMesh.vertices[lIndexes[nDivisionExtrusion]];
            nVIndices[nDivisionExtrusion] = indexDiff;

            //Add new vertices to the mesh.
            nMesh = AddGroupOfVertex(nMesh, nVertices);
            
            //Behavior of the normals when stellating.
            observerForAntisense = oMesh.normals[lIndexes[nDivisionExtrusion-1]];

            //Movement and scale to apply. Matrix thing must be applied here.
            nVertices = ApplyTranslationRotationScaleMatrix(nVertices, directionOfGrowth, algorithmType, observerForAntisense, scale);
                      
            //Save new triangles in new Array.
            int[] newTriangles = new int[((nDivisionExtrusion*3)*3)];
            // The array above holds 3n triangles, two per side quad plus n around the new centre:
            // 9n indices, 54 for n = 6.
            int iterTris = 0;
            
            int lastGenIndex = nMesh.vertices.Length;
            int lastIndex = lIndexes[0];
            int lastSecondGenIndex = nVIndices[0];
            int nextSecondGenIndex = nVIndices[1];
            int nextIndex = lIndexes[1];
            for (int i = 0; i < nDivisionExtrusion; i++)
            {
                // lastGenIndex - 1 is the new centre, so reaching it wraps to the first new ring
                // vertex. With n = 6 and 14 vertices before the step, the old ring is 7..12 with
                // centre 13, the new ring is 14..19 with centre 20, and lastGenIndex is 21.
                if (nextSecondGenIndex >= (lastGenIndex -1))
                {
                    nextSecondGenIndex = nVIndices[0];
                }
                // lastGenIndex - n - 2 is the previous centre, 13 in that example, so nextIndex
                // wraps from there back to lIndexes[0].
                if (nextIndex >= (lastGenIndex - nDivisionExtrusion - 2))
                {
                    nextIndex = lIndexes[0];
                }
                newTriangles[iterTris] = lastIndex;
                iterTris++;
                newTriangles[iterTris] = lastSecondGenIndex;
                iterTris++;
                newTriangles[iterTris] = nextSecondGenIndex;
                iterTris++;

                newTriangles[iterTris] = lastIndex;
                iterTris++;
                newTriangles[iterTris] = nextSecondGenIndex;
                iterTris++;
                newTriangles[iterTris] = nextIndex;
                iterTris++;

                lastIndex++;
                nextSecondGenIndex++;
                lastSecondGenIndex++;
                nextIndex++;
            }
            // The cap fans around the new centre. vIndexNextSecondGen wraps when it reaches the
            // centre, closing the last triangle onto the first ring vertex.
            int vIndexRemaining = lastGenIndex-1;
            int vIndexNextSecondGen = nVIndices[1];
            int vIndexNextSecondGen2 = nVIndices[0];
            for (int i = 0; i < nDivisionExtrusion; i++)
            {
                if (vIndexNextSecondGen >= (lastGenIndex - 1))
                {
                    vIndexNextSecondGen = nVIndices[0];
                }
                newTriangles[iterTris] = vIndexRemaining;
                iterTris++;
                newTriangles[iterTris] =  vIndexNextSecondGen;
                iterTris++;
                newTriangles[iterTris] = vIndexNextSecondGen2;
                iterTris++;
                vIndexNextSecondGen2++;
                vIndexNextSecondGen++;
            }

            //Add the array to the mesh to complete the fan.
            nMesh = AddGroupOfTris(nMesh, newTriangles);
                        
            //Calculate normals and register them in the Mesh.
            Vector3[] ntNormals = nMesh.normals;
            Vector3 nSurfaceNormal = Vector3.zero;
            // The resize keeps the old normals and leaves the new slots at zero until they are
            // filled below.
            Array.Resize<Vector3>(ref ntNormals, lastGenIndex);
            
            // Under the run layout this equals lIndexes[0], so the side normals are stored on the
            // previous ring; 7 in the example above.
            int secDiff = lastGenIndex-(nDivisionExtrusion*2)-2;
            int itor = lIndexes[0];
            int itor2 = 0;
            int itor3 = 1;
            for (int i = 0; i < nDivisionExtrusion; i++)
            {
                if (itor3 >= (nVertices.Length-1))
                {
                    itor3 = 0;
                }
                nSurfaceNormal = GetSurfaceNormal(nMesh.vertices[itor], nVertices[itor2],nVertices[itor3]);
                ntNormals[secDiff] = nSurfaceNormal;
                secDiff++;
                itor++;
                itor2++;
                itor3++;
            }
            itor = lastGenIndex-1;
            itor2 = nVIndices[0];
            itor3 = nVIndices[1];
            // After the side loop secDiff points at the previous centre. The loop below then
            // writes this same cap normal to the new ring and centre, covering every slot up to
            // lastGenIndex - 1.
            nSurfaceNormal = GetSurfaceNormal(nMesh.vertices[itor3], nMesh.vertices[itor2], nMesh.vertices[itor]);
            ntNormals[secDiff] = nSurfaceNormal;
            secDiff++;
            for (int i = 0; i < (nDivisionExtrusion+1); i++)
            {
                ntNormals[secDiff] = nSurfaceNormal;
                secDiff++;
            }
            nMesh.normals = ntNormals;
            // Only the returned mesh carries the result; cMesh becomes a new instance.
            cMesh = PassMeshDataToAnotherMesh(oMesh, nMesh, recalculateManuallyNormals);
            
            return nVIndices;
        }
        else
        {
            Debug.Log("The number of vertices don't match the subdivisions to do.");
            return null;
        }
    }
    /*
        The main purpose of this function is to extrude the faces in a way proper of a stalac/stalag.
        Input: Original Mesh, Last Indexes of the vertex from the origin mesh, scale, division of the extrusion the direction will be calculated from normals.
        Output: The indixes of the last position of the mesh, and the updated mesh and other innecesary data.
    */
    private int[] ExtrudeMeshFan(Mesh oMesh, int[] lIndexes, float scale, int nDivisionExtrusion)
    {
        // Expects exactly n ring indices, with no centre, as one run ending at the mesh's last
        // vertex.
        if (lIndexes.Length == nDivisionExtrusion)
        {
            Mesh nMesh = oMesh;

            /* 1) Save actual positions in new array and 
               2) Save the indexes of the vertices to asociate as triangle.
            */
            Vector3[] nVertices = new Vector3[nDivisionExtrusion];
            Vector3 observerForAntisense = Vector3.zero;
            int[] nVIndices = new int[nDivisionExtrusion];            
            int indexDiff = oMesh.vertices.Length;
            for (int i = 0; i < nDivisionExtrusion; i++)
            {
                nVertices[i] = oMesh.vertices[lIndexes[i]];
                nVIndices[i] = indexDiff;
                indexDiff++;
            }           

            //Add new vertices to the mesh.
            nMesh = AddGroupOfVertex(nMesh, nVertices);

            //Behavior of the normals when stellating.
            observerForAntisense = oMesh.normals[lIndexes[nDivisionExtrusion-1]];

            //Movement and scale to apply. Matrix thing must be applied here.
            nVertices = ApplyTranslationRotationScaleMatrix(nVertices, directionOfGrowth, algorithmType, observerForAntisense, scale);
                      
            //Save new triangles in new Array.
            int[] newTriangles = new int[((nDivisionExtrusion*3)*3-6)];
            // The array above holds 2n side triangles plus an n - 2 triangle cap: 9n - 6 indices,
            // 48 for n = 6.
            int iterTris = 0;
            
            int lastGenIndex = nMesh.vertices.Length;
            
            int lastIndex = lIndexes[0];
            int lastSecondGenIndex = nVIndices[0];
            int nextSecondGenIndex = nVIndices[1];
            int nextIndex = lIndexes[1];
            for (int i = 0; i < nDivisionExtrusion; i++)
            {
                if (nextSecondGenIndex >= lastGenIndex)
                {
                    nextSecondGenIndex = nVIndices[0];
                }
                // lastGenIndex - n is the vertex count before this step, one past the old ring's
                // last index, so nextIndex wraps there.
                if (nextIndex >= (lastGenIndex - nDivisionExtrusion))
                {
                    nextIndex = lIndexes[0];
                }
                newTriangles[iterTris] = lastIndex;
                iterTris++;
                newTriangles[iterTris] = lastSecondGenIndex;
                iterTris++;
                newTriangles[iterTris] = nextSecondGenIndex;
                iterTris++;

                newTriangles[iterTris] = lastIndex;
                iterTris++;
                newTriangles[iterTris] = nextSecondGenIndex;
                iterTris++;
                newTriangles[iterTris] = nextIndex;
                iterTris++;

                lastIndex++;
                nextSecondGenIndex++;
                lastSecondGenIndex++;
                nextIndex++;
            }
            // The cap fans from the last new ring vertex, as in TransformMeshInCircleFan. For n =
            // 6 it gives ring positions (5,1,0), (5,2,1), (5,3,2) and (5,4,3).
            int vIndexRemaining = nVIndices[nVIndices.Length-1];
            int vIndexNextSecondGen = nVIndices[1];
            int vIndexNextSecondGen2 = nVIndices[0];
            for (int i = 0; i < (nDivisionExtrusion-2); i++)
            {
                newTriangles[iterTris] = vIndexRemaining;
                iterTris++;
                newTriangles[iterTris] =  vIndexNextSecondGen;
                iterTris++;
                newTriangles[iterTris] = vIndexNextSecondGen2;
                iterTris++;
                vIndexNextSecondGen2++;
                vIndexNextSecondGen++;
            }

            //Add the array to the mesh to complete the fan.
            nMesh = AddGroupOfTris(nMesh, newTriangles);
            
            //Calculate normals and register them in the Mesh.
            Vector3[] ntNormals = nMesh.normals;
            Vector3 nSurfaceNormal = Vector3.zero;
            Array.Resize<Vector3>(ref ntNormals, lastGenIndex);
            
            int itor = lIndexes[0];
            int itor2 = 0;
            int itor3 = 1;
            for (int i = 0; i < nDivisionExtrusion; i++)
            {
                nSurfaceNormal = GetSurfaceNormal(nMesh.vertices[itor], nVertices[itor2],nVertices[itor3]);
                ntNormals[itor] = nSurfaceNormal;
                itor++;
                itor2++;
                itor3++;
                if (itor3 >= nDivisionExtrusion)
                {
                    itor3 = 0;
                }
            }
            // The new ring still sits on the old ring's positions here, so this cap normal is the
            // plane normal of the previous ring.
            itor = nVIndices[0];
            itor2 = nVIndices[1];
            itor3 = nVIndices[2];
            nSurfaceNormal = GetSurfaceNormal(nMesh.vertices[itor3], nMesh.vertices[itor2], nMesh.vertices[itor]);
            for (int i = 0; i < nDivisionExtrusion; i++)
            {
                ntNormals[itor] = nSurfaceNormal;
                itor++;
            }
            nMesh.normals = ntNormals;
            cMesh = PassMeshDataToAnotherMesh(oMesh, nMesh, recalculateManuallyNormals);

            return nVIndices;
        }
        else
        {
            Debug.Log("The differences of number of vertices to extrude and the number of divisions is not the same.");
            return null;
        }
    }
    /*
        The main purpose of this function is to extrude the faces in a way proper of a stalac/stalag.
        Input: Original Mesh, Last Indexes of the vertex from the origin mesh, scale, division of the extrusion the direction will be calculated from normals.
        Output: The indixes of the last position of the mesh, and the updated mesh and other innecesary data.
    */
    private int[] ExtrudeEdge(Mesh oMesh, MeshFilter mFilter, int nDivisions, float radius, int[] lIndexes, float scale)
    {
        // In two-division mode the pair of indices is an edge, and each step adds one quad above
        // it.
        if (lIndexes.Length == 2 && nDivisions == 2)
        {
            Mesh nMesh = oMesh;
            int[] nVIndices = new int[nDivisions];

            Vector3[] cMeshVertices = new Vector3[2];
            int[] cMeshIndices = new int[2];

            //Add new vertices.
            cMeshVertices[0] = oMesh.vertices[lIndexes[0]];
            cMeshVertices[1] = oMesh.vertices[lIndexes[1]];
            cMeshIndices[0] = oMesh.vertices.Length;
            cMeshIndices[1] = oMesh.vertices.Length+1;
            nMesh = AddGroupOfVertex(nMesh, cMeshVertices);
            
            //New goal, just to move in y-axis.
            Vector3 nGoalOfMatrix = Vector3.up * directionOfGrowth.y;
            // Only the y part of directionOfGrowth is used above, so the edge rises vertically.
            // Vector3.up as the rotation input keeps the rotation the same on every step.
            Vector3 observerForAntisense = Vector3.up;

            //Movement and scale to apply. Matrix thing must be applied here.
            cMeshVertices = ApplyTranslationRotationScaleMatrix(cMeshVertices, nGoalOfMatrix, algorithmType, observerForAntisense, scale);

            int lastGenIndex = nMesh.vertices.Length;
            int[] newTriangles = 
            {
                //Triangle 1
                lIndexes[0], lIndexes[1], cMeshIndices[1],
                //Triangle 2
                lIndexes[0], cMeshIndices[1], cMeshIndices[0]
            }; 
            
            //Add triangle to Mesh.
            nMesh = AddGroupOfTris(nMesh, newTriangles);

            //Calculate normals and register them in the Mesh.
            Vector3[] ntNormals = nMesh.normals;
            Vector3 nSurfaceNormal = Vector3.zero;
            Array.Resize<Vector3>(ref ntNormals, lastGenIndex);

            // One normal serves the whole quad and is shared by its four corners.
            nSurfaceNormal = GetSurfaceNormal(cMeshVertices[0], oMesh.vertices[lIndexes[0]], cMeshVertices[1]);

            ntNormals[lIndexes[0]] = nSurfaceNormal;
            ntNormals[lIndexes[1]] = nSurfaceNormal;
            ntNormals[cMeshIndices[0]] = nSurfaceNormal;
            ntNormals[cMeshIndices[1]] = nSurfaceNormal;
            
            nMesh.normals = ntNormals;

            nVIndices[0] = cMeshIndices[0];
            nVIndices[1] = cMeshIndices[1];
            
            cMesh = PassMeshDataToAnotherMesh(oMesh, nMesh, recalculateManuallyNormals);
            
            return nVIndices;
        }
        else
        {
            Debug.Log("There was some type of mistake at: vIndices Length: they weren't 2 indixes.");
            return null;
        }
    }

    /// <summary>
    /// Builds a working copy of the shared mesh so the mesh asset is not written, then replaces it
    /// with the starting circle. Without numberOfDivisionsCircle of at least 2 and a Fan or
    /// Centroid type, lastIndexes stays null.
    /// </summary>
    private void InitializateMesh(MeshFilter mFilter)
    {
        
      mFilter = GetComponent<MeshFilter>();
      oMesh = mFilter.sharedMesh; 
      
      cMesh = new Mesh();
      cMesh.name = "clone";
      cMesh.vertices = oMesh.vertices;
      cMesh.triangles = oMesh.triangles;
      cMesh.normals = oMesh.normals;
      cMesh.uv = oMesh.uv;
      mFilter.mesh = cMesh;
      
      vertices = cMesh.vertices;
      triangles = cMesh.triangles;
      
      numberOfVertex = cMesh.vertices.Length;
      
      if (numberOfDivisionsCircle >= 2)
      {
          switch (algorithmType)
          {
              case AlgorythmType.Fan:
              lastIndexes = TransformMeshInCircleFan(cMesh, numberOfDivisionsCircle);
              break;
              case AlgorythmType.Centroid:
              lastIndexes = TransformMeshInCircleCentroid(cMesh, numberOfDivisionsCircle);
              break;
              default:
              Debug.Log("There was some type of mistake at choosing the algorythm.");
              break;
          }    
      }
      else
      {
          Debug.Log("The number of divisions is less than 2. We can't create a mesh with that.");
      }
      // The back face is only added once a circle exists.
      if (activateBackFace && lastIndexes != null)
      {
          lastIndexes = ActivateBackFaceInitialization(cMesh, lastIndexes);
      }
    }
    /*
      With this function we need to transform the original mesh in a circle with n divisions that it will be required becaucse not matter the type of shape it needs to be proper for extrusion. 
      Input: Original mesh and the amount of the divisions to convert the mesh in.
      Output: The Array of Ints related with the original position in the mesh.
    */
    private int[] TransformMeshInCircleCentroid(Mesh oMesh, int nDivisions)
    {
        Mesh nMesh = new Mesh();
        // This assignment has to come before the AddOneTris calls below, since AddOneTris appends
        // to whatever mesh the MeshFilter holds.
        GetComponent<MeshFilter>().mesh = nMesh;

        // n ring vertices plus a centre at index n.
        int nVertices = nDivisions+1;
        Vector3[] nVertx = new Vector3[nVertices];
        int[] nVIndices = new int[nVertices];

        //Remodel Ori mesh.
        float arc = (2.0f*Mathf.PI)/nDivisions;
        // The ring lies on the XZ plane at radiusCircle, with one vertex every 2π/n radians
        // starting on +X. For n = 6, vertex 1 sits at (0.5r, 0, 0.866r).
        float nPoT = 0.0f;
       
        //Remodel original vertices.
        for (int i = 0; i < nDivisions; i++)
        {
            //Calculating vertices to the points of the circle.
            nVertx[i] = new Vector3(Mathf.Cos(nPoT)*radiusCircle, 0.0f, Mathf.Sin(nPoT)*radiusCircle);
            nPoT += arc;
            nVIndices[i] = i;
        }

        nVertx[nDivisions] = Vector3.zero;
        nVIndices[nDivisions] = nDivisions;

        /*
            In this section we will create the other faces of the circle and fill them with triangles.
        */
        nMesh = AddGroupOfVertex(nMesh, nVertx);        

        //Add triangles.
        int secondLastIndex =  nDivisions;

        // Triangles are (centre, i + 1, i), the last one closing back onto vertex 0.
        int nextIndex = 1;
        for (int i = 0; i < nDivisions; i++)
        {
            if (nextIndex >= nDivisions)
            {
                nextIndex = 0;
            }

            nMesh = AddOneTris(nMesh, secondLastIndex, nextIndex, i);
            nextIndex++;
        }


        /*
            Normals calculate.
        */
        Vector3[] nNormals = new Vector3[nVertices];
        // For n = 2 the two ring points and the centre lie on one line, and the cross product
        // would be zero, so up is set directly. For n ≥ 3 this winding gives +Y.
        if (nDivisions>2)
        {
            Vector3 oSurfaceNormal = GetSurfaceNormal(nVertx[2], nVertx[1], nVertx[0]);
            for (int i = 0; i < nVertices; i++)
            {
                nNormals[i] = oSurfaceNormal;
            }
        }
        else
        {
            nNormals[0] = Vector3.up;
            nNormals[1] = Vector3.up;
            nNormals[2] = Vector3.up;
        }
        nMesh.normals = nNormals;
        cMesh = PassMeshDataToAnotherMesh(oMesh, nMesh, recalculateManuallyNormals);
        return nVIndices;
    }

    /// <summary>
    /// Fan variant: n ring vertices and n - 2 triangles, all sharing vertex n - 1. For n = 2 there
    /// are no triangles, just an edge.
    /// </summary>
    private int[] TransformMeshInCircleFan(Mesh oMesh, int nDivisions)
    {
        Mesh nMesh = new Mesh();
        GetComponent<MeshFilter>().mesh = nMesh;

        int nVertices = nDivisions;
        Vector3[] nVertx = new Vector3[nVertices];
        int[] nVIndices = new int[nVertices];

        //Remodel Ori mesh.
        float arc = (2.0f*Mathf.PI)/nDivisions;
        float nPoT = 0.0f;
       
        //Remodel original vertices.
        for (int i = 0; i < nDivisions; i++)
        {
            //Calculating vertices to the points of the circle.
            nVertx[i] = new Vector3(Mathf.Cos(nPoT)*radiusCircle, 0.0f, Mathf.Sin(nPoT)*radiusCircle);
            nPoT += arc;
            nVIndices[i] = i;
        }

        /*
            In this section we will create the other faces of the circle and fill them with triangles.
        */
        nMesh = AddGroupOfVertex(nMesh, nVertx);        

        //Add Fan. ... Mostly we just need to make the fan model counter to others.
        int fan = nDivisions - 2;
        int lastIndex = nDivisions - 1;
        int nextIndex = 1;
        for (int i = 0; i < fan; i++)
        {
            nMesh = AddOneTris(nMesh, lastIndex, nextIndex, i);
            nextIndex++;
        }

        /*
            Normals calculate.
        */
        Vector3[] nNormals = new Vector3[nVertices];
        if (nDivisions>2)
        {
            Vector3 oSurfaceNormal = GetSurfaceNormal(nVertx[2], nVertx[1], nVertx[0]);
            for (int i = 0; i < nVertices; i++)
            {
                nNormals[i] = oSurfaceNormal;
            }
        }
        else
        {
            nNormals[0] = Vector3.up;
            nNormals[1] = Vector3.up;
        }
        nMesh.normals = nNormals;
        cMesh = PassMeshDataToAnotherMesh(cMesh, nMesh, recalculateManuallyNormals);
        return nVIndices;
    }
    
    /// <summary>
    /// Closes the last ring into a point. Fan, or a mesh of only two vertices, gets a new apex at
    /// the ring's average. Centroid reuses the last mesh vertex, the ring's centre, as the apex.
    /// Returns the apex as a one-element array.
    /// </summary>
    private int[] StellateOneFace(Mesh oMesh, int[] lIndexes, float distance, AlgorythmType aType, Vector3 nDirection)
    {
        //In order to do this i will need an array with all the points in stalac/stalag.
        Mesh nMesh = oMesh;
        Vector3 centerPoint = new Vector3();
        int lenghtLIndex = lIndexes.Length;

        int olength = nMesh.vertices.Length;
        int[] nVertex = new int[1];

        // Make sure that if someone has selected an algorithm, there is a new point to joint. 
        if (aType == AlgorythmType.Fan || olength == 2)
        {
            //New vertex.
            nVertex[0] = olength;

            for (int i = 0; i < lenghtLIndex; i++)
            {
                centerPoint += nMesh.vertices[lIndexes[i]];
            }
            centerPoint /= lenghtLIndex;

            nMesh = AddOneVertex(nMesh, (centerPoint));
            olength++;
        }
        else if (aType == AlgorythmType.Centroid)
        {
            //Vertex is the last one.
            nVertex[0] = olength-1;
            centerPoint = nMesh.vertices[lIndexes[lenghtLIndex-1]];
        }
        else
        {
            //There was a mistake.
            Debug.Log("Error: bad type of algorythm.");
        }


        if (aType == AlgorythmType.Fan && lenghtLIndex > 2)
        {
            //In this part i'm going to add the Triangles.
            int[] nTriangles = new int[lenghtLIndex * 3];

            int firstIndex = lIndexes[0];
            int nextIndex = lIndexes[1];
            int index = 0;

            // Triangles are (apex, next, current) around the run, the last wrapping to
            // lIndexes[0]. Fan with two indices takes the single-triangle branch below instead.
            for (int i = 0; i < lenghtLIndex; i++)
            {
                if (i == lenghtLIndex-1)
                {
                    nextIndex = lIndexes[0];
                }

                nTriangles[index] = nVertex[0];
                index++;
                nTriangles[index] = nextIndex;
                index++;
                nTriangles[index] = firstIndex;
                index++;
                firstIndex++;
                nextIndex++;
            }

            nMesh = AddGroupOfTris(nMesh, nTriangles);

        }
        else if (lenghtLIndex == 2)
        {
            int[] nTriangles = new int[3];
            nTriangles[0] = lIndexes[0];
            nTriangles[1] = lIndexes[1];
            nTriangles[2] = nVertex[0];
            
            nMesh = AddGroupOfTris(nMesh, nTriangles);
        }

        //Normals.
        Vector3[] nNormals = nMesh.normals;
        // Sized to include the new apex when one was added; its normal is the last slot.
        Array.Resize<Vector3>(ref nNormals, olength);
        int fsDif = lIndexes[0];
        int ssDif = lIndexes[0];
        int tsDif = lIndexes[1];
        if (lenghtLIndex != 2 && aType == AlgorythmType.Fan)
        {
            for (int i = 0; i < lenghtLIndex; i++)
            {
                if (i == lenghtLIndex-1)
                {
                    tsDif = lIndexes[0];
                }      

                nNormals[fsDif] = GetSurfaceNormal(nMesh.vertices[nVertex[0]], nMesh.vertices[tsDif], nMesh.vertices[ssDif]);
                fsDif++;
                ssDif++;
                tsDif++;
            }
            // The apex normal takes the growth direction.
            nNormals[nNormals.Length-1] = nDirection;
        }
        else
        {
            nNormals[nNormals.Length-1] = nMesh.normals[lIndexes[0]];
        }
        nMesh.normals = nNormals;
        cMesh = PassMeshDataToAnotherMesh(oMesh, nMesh, recalculateManuallyNormals);

        return nVertex;
    }
    //Getting the organic feeling...
    IEnumerator InterpolationExtrusion(Mesh oMesh, int[] lIndexes, Vector3 dirToExtrude, AlgorythmType aType, float time, float scale)
    {
        // Animates the vertices in lIndexes from their current place toward the transformed target
        // over time seconds. The rotation input is the normal of the mesh's last vertex.
        int vLength = lIndexes.Length;
        int oVLength = oMesh.vertices.Length;
        
        Vector3[] nVertices = new Vector3[vLength];
        for (int k = 0; k < vLength; k++)
        {
            nVertices[k] = oMesh.vertices[lIndexes[k]];
        }

        //Calculation of new values and storage of actual vertices.
        Vector3[] dVertices = nVertices;
        // The clone keeps the start positions. dVertices is replaced by the array the transform
        // returns, so it does not stay tied to nVertices.
        Vector3[] oVertices = (Vector3[])nVertices.Clone();
        
        //Behavior of the normals when stellating.
        Vector3 observerForAntisense = oMesh.normals[oVLength-1];

        //Update of the values.
        dVertices = ApplyTranslationRotationScaleMatrix(dVertices, dirToExtrude, aType, observerForAntisense, scale);
        
        //Interpolation
        float rate = 1.0f/time;
        float i = 0.0f;
        while(i <= 1.0f)
        {
            // t is this frame's share of the duration: time 2 at a deltaTime of 0.02 gives 0.01,
            // about 100 frames. The loop advances once per rendered frame, not per physics tick.
            float t = Time.deltaTime * rate;
            for (int j = 0; j < vLength; j++)
            {
                float easedProgress = Easing.Cubic.Out(i + t);
                nVertices[j] = Vector3.Lerp(oVertices[j], dVertices[j], easedProgress);
            }
            
            //Implementing the position to the OGObject.
            Vector3[] tVertices = oMesh.vertices;
            int first = lIndexes[0];
            int itor = 0;
            // Writes back to lIndexes[0] and the following slots, so lIndexes has to be one run.
            for (int j = first; j < first+vLength; j++)
            {
               tVertices[j] = nVertices[itor];
               itor++;
            }
            oMesh.vertices = tVertices;

            i += t;
            yield return null;
        }
        // Hands control back to FixedUpdate, which starts the next step on its following tick.
        // cMesh is replaced by a fresh Mesh on every step, and this coroutine keeps writing to the
        // instance it was given. That instance is still the displayed one only because the next
        // step waits for this flag.
        isGrowing = false;
    }
    
    IEnumerator OrganicExtrusionInterpolation(Mesh oMesh, int[] lIndexes, Vector3 dirToExtrude, AlgorythmType aType, float time, float scale)
    {
        int vLength = lIndexes.Length;
        int oVLength = oMesh.vertices.Length;
        
        Vector3[] nVertices = new Vector3[vLength];
        Vector3 avgVertice = Vector3.zero;
        
        for (int k = 0; k < vLength; k++)
        {
            nVertices[k] = oMesh.vertices[lIndexes[k]];
            avgVertice += nVertices[k];
        }

        avgVertice /= vLength;

        //Calculation of new values and storage of actual vertices.
        Vector3[] dVertices = nVertices;
        Vector3[] oVertices = nVertices;
        
        //Behavior of the normals when stellating.
        Vector3 observerForAntisense = oMesh.normals[oVLength-1];

        //Update of the values.
        dVertices = ApplyTranslationRotationScaleMatrix(dVertices, dirToExtrude, aType, observerForAntisense, scale);
        
        //Interpolation
        float rate = 1.0f/time;
        float i = 0.0f;
        while(i <= 1.0f)
        {
            float t = Time.deltaTime * rate;
            for (int j = 0; j < vLength; j++)
            {
                float easedProgress = Easing.Linear(i + t);
                nVertices[j] = Vector3.Lerp(oVertices[j], dVertices[j], easedProgress);
                //Getting all the vetices together vertical wise.
                nVertices[j] = new Vector3(avgVertice.x,nVertices[j].y,avgVertice.z);
            }
            
            //Implementing the position to the OGObject.
            Vector3[] tVertices = oMesh.vertices;
            int first = lIndexes[0];
            int itor = 0;
            for (int j = first; j < first+vLength; j++)
            {
               tVertices[j] = nVertices[itor];
               itor++;
            }
            oMesh.vertices = tVertices;

            i += t;
            yield return null;
        }

        Debug.Log("Vertical Interpolation finished.");

        //Interpolate the rest from the point being together to the new one.
        rate = 1.0f/time;
        i = 0;
        while(i <= 1.0f)
        {
            float t = Time.deltaTime * rate;
            for (int j = 0; j < vLength; j++)
            {
                float easedProgress = Easing.Linear(i + t);
                nVertices[j] = Vector3.Lerp(oVertices[j], dVertices[j], easedProgress);
            }
            
            //Implementing the position to the OGObject.
            Vector3[] tVertices = oMesh.vertices;
            int first = lIndexes[0];
            int itor = 0;
            for (int j = first; j < first+vLength; j++)
            {
               tVertices[j] = nVertices[itor];
               itor++;
            }
            oMesh.vertices = tVertices;

            i += t;
            yield return null;
        }

        isGrowing = false;
    }

    IEnumerator InterpolationInitialization(Mesh oMesh, float radius, float time, int nDivisions)
    {
        int vLength = oMesh.vertices.Length;
        
        Vector3[] nVertices = new Vector3[vLength];
        Vector3[] oVertices = new Vector3[vLength];
        Vector3[] dVertices = new Vector3[vLength];

        for (int j = 0; j < vLength; j++)
        {
            dVertices[j] = oMesh.vertices[j];
            oVertices[j] = Vector3.zero;
        }
        
        oMesh.vertices = oVertices;

        float rate = 1.0f/time;
        float i = 0.0f;
        while(i <= 1.0f)
        {
            float t = Time.deltaTime * rate;
            for (int j = 0; j < vLength; j++)
            {
                float easedProgress = Easing.Linear(i + t);
                nVertices[j] = Vector3.Lerp(oVertices[j], dVertices[j], easedProgress);
                Debug.Log("Value nVertices["+j+"]: "+nVertices[j]);
            }
            
            //Implementing the position to the OGObject.
            Vector3[] tVertices = oMesh.vertices;
            int first = 0;
            int itor = 0;
            for (int j = first; j < first+vLength; j++)
            {
               tVertices[j] = nVertices[itor];
               itor++;
            }
            oMesh.vertices = tVertices;

            i += t;
            yield return null;
        }
        Debug.Log("interpolation finished");
    }

    //Calculate the normal of the direction of the stalac/stalag to have the correct behavior on cicle extrusion.
    private void CalculateNormal()
    {
       
        // The int overload of Random.Range excludes its upper bound, so each component is 3, 4 or
        // 5 and every step points into the positive octant. Normalizing makes each step exactly
        // distancePerExtrusion long; (3, 4, 5) becomes about (0.42, 0.57, 0.71).
        Vector3 rnd = new Vector3(UnityEngine.Random.Range(3,6),UnityEngine.Random.Range(3,6),UnityEngine.Random.Range(3,6));
        directionOfGrowth += (rnd.normalized * distancePerExtrusion);
    }
    
    /*
        This gets the normal of the surface defined by three points.
    */
    public Vector3 GetSurfaceNormal(Vector3 p1, Vector3 p2, Vector3 p3)
    {
        // The result follows the winding. (0,0,0), (1,0,0), (0,0,1) gives (0, -1, 0), and swapping
        // the last two points gives (0, 1, 0). Collinear points give a zero vector.
        Vector3 U = p2-p1;
        Vector3 V = p3-p1;

        Vector3 normal = Vector3.Cross(U,V);
        return normal.normalized;
    }

    public Vector3 ShowNormalIndex(int index)
    {
        MeshFilter mFilter = GetComponent<MeshFilter>();
        Mesh cOriMesh = mFilter.sharedMesh;
        Vector3[]  normals = cOriMesh.normals;

        return normals[index];
    }
    

    /*
        Adders to the mesh. Cerate some functions to modify the original everytime it needs to be updated/modified.
    */
    public Mesh AddOneTris(Mesh oMesh,int t1, int t2, int t3)
    {       
        // The triangle goes onto the mesh currently held by the MeshFilter, not onto the oMesh
        // argument. Callers therefore assign their new Mesh to the filter before calling this.
        Mesh nMesh = GetComponent<MeshFilter>().mesh;
        int[] aTris = nMesh.triangles;

        int len = aTris.Length;
        int newLen= aTris.Length+3;

        Array.Resize<int>(ref aTris, newLen);
        aTris[len] = t1;
        aTris[len+1] = t2;
        aTris[len+2] = t3;

        nMesh.triangles = aTris;
        return nMesh;
    }

    /// <summary>
    /// Changes the given mesh in place and returns the same instance, so callers may ignore the
    /// return value.
    /// </summary>
    public Mesh AddGroupOfTris(Mesh oMesh,int[] tArray)
    {
        Mesh nGOTM = oMesh;
        int[] aTris = nGOTM.triangles;
        
        int nlength = aTris.Length;
        int toLen= aTris.Length+tArray.Length;
        Array.Resize<int>(ref aTris, toLen);
        
        int itor2 = 0;
        for (int i = nlength; i < toLen; i++)
        {
            aTris[i] = tArray[itor2];
            itor2++;
        }

        // Unity rejects triangle indices past the vertex array, so vertices are appended before
        // the triangles that use them.
        nGOTM.triangles = aTris;
        return nGOTM;
    }

    public Mesh AddOneVertex(Mesh oMesh , Vector3 v)
    {            
        Mesh nMOV = oMesh;
        Vector3[] nVertices = nMOV.vertices;

        int nLenght = nVertices.Length;
        int nnLen = nVertices.Length+1;

        Array.Resize<Vector3>(ref nVertices, nnLen);
        nVertices[nLenght] = v;
        numberOfVertex++;
        nMOV.vertices = nVertices;
        
        return nMOV;
    }

    /// <summary>
    /// Changes the mesh in place, like AddGroupOfTris; numberOfVertex tracks the running total.
    /// </summary>
    public Mesh AddGroupOfVertex(Mesh oMesh, Vector3[] vArray)
    {
        Mesh nGOVM = oMesh;
        Vector3[] nVertices = nGOVM.vertices;

        int nlength = nVertices.Length;
        int toLen= nVertices.Length+vArray.Length;
        Array.Resize<Vector3>(ref nVertices, toLen);
        
        int itor2 = 0;
        for (int i = nlength; i < toLen; i++)
        {
            nVertices[i] = vArray[itor2];
            itor2++;
        }
        numberOfVertex += vArray.Length;
        nGOVM.vertices = nVertices;

        return nGOVM;
    }
    
    /*
        Helpers, troubleshooter of the code...
    */
    public void ResetMesh()
    {
        cMesh = new Mesh();
        MeshFilter mFilter = GetComponent<MeshFilter>();
        MeshCollider mCollider = GetComponent<MeshCollider>();
        
        // cMesh was just created, so only oMesh decides this; oMesh is set in Start.
        if (cMesh != null && oMesh != null)
        {
            cMesh.name = "Original";
            cMesh.vertices = oMesh.vertices;
            cMesh.triangles = oMesh.triangles;
            cMesh.normals = oMesh.normals;
            cMesh.uv = oMesh.uv;
            mFilter.mesh = cMesh;
            // Unlike PassMeshDataToAnotherMesh, this expects a MeshCollider on the object.
            mCollider.sharedMesh = cMesh;
            
            vertices = cMesh.vertices;
            triangles = cMesh.triangles;

            numberOfVertex = vertices.Length;
        }
    }

    /*
        Update MeshCollider and Meshfilter with new information.
     */
    private Mesh PassMeshDataToAnotherMesh(Mesh meshDestination, Mesh meshOrigin, bool recalculateNormals)
    {
        // The passed destination is replaced by a fresh Mesh here, so the argument has no effect
        // and callers must use the returned mesh.
        meshDestination = new Mesh();
        meshDestination.vertices = meshOrigin.vertices;
        meshDestination.triangles = meshOrigin.triangles;
        meshDestination.normals = meshOrigin.normals;
        meshDestination.uv = meshOrigin.uv;
        GetComponent<MeshFilter>().mesh = meshDestination;

        MeshCollider mCollider = GetComponent<MeshCollider>();
        if (mCollider)
        {
            mCollider.sharedMesh = meshDestination;
        }
        
        numberOfVertex = meshDestination.vertices.Length;

        // The flag means the normals were computed by hand; Unity's RecalculateNormals runs only
        // when it is false.
        if (!recalculateNormals)
        {
            meshDestination.RecalculateNormals();
        }

        return meshDestination;
    }
    /*
        Apply Movement and scale to the targeted vertex from MESH.
    */
    private Vector3[] ApplyTranslationRotationScaleMatrix(Vector3[] vertexToModify, Vector3 oNormal, AlgorythmType aType, Vector3 nFaceDirection, float scaleFactor)
    {
        // Moves the pivot to the origin, rotates and uniformly scales around it, then places it at
        // oNormal, so oNormal is a target position and not an offset. The pivot is the last vertex
        // for Centroid and the average for Fan. With no rotation, pivot (0, 0, 0), scale 0.5 and
        // oNormal (0, 3, 0), the vertex (1, 0, 0) ends at (0.5, 3, 0).
        int vSize = vertexToModify.Length;
        Vector3 pointToModifyZero = Vector3.zero;
        Matrix4x4 nMTranslation = Matrix4x4.identity;
        //Make vertex at the origin in triangle stalac/stalag.
        if (aType == AlgorythmType.Centroid)
        {
            // The centre stays in the array and is transformed too; it only stops counting toward
            // the pivot.
            vSize = vSize-1;
            pointToModifyZero = vertexToModify[vSize];
        }
        else
        {
            for (int i = 0; i < vSize; i++)
            {
                pointToModifyZero += vertexToModify[i];
            }
            pointToModifyZero /= vSize;
        }

        //Translation Matrix. So we just have to sustract to the vertices the displacement.
        nMTranslation = MatrixTranslation(-(pointToModifyZero));

        //Rotation matrix.
        Quaternion rot = Quaternion.Euler(nFaceDirection * Mathf.Deg2Rad);

        //Scalation matrix.    
        Vector3 dilation = new Vector3(scaleFactor, scaleFactor, scaleFactor);

        //Combined matrix.
        Matrix4x4 oNMatrix = Matrix4x4.TRS(oNormal, rot, dilation) * nMTranslation;

        //Set the last vertices in array as vertices modified.
        vSize = vertexToModify.Length;
        // Only Fan and Centroid fill this array; for any other type every returned point is
        // Vector3.zero.
        Vector3[] nVertex = new Vector3[vSize];

        switch (aType){
            case AlgorythmType.Fan:
                for (int i = 0; i < vSize; i++)
                { 
                    nVertex[i] = oNMatrix.MultiplyPoint3x4(vertexToModify[i]);
                }
                break;
            case AlgorythmType.Centroid:
                for (int i = 0; i < vSize; i++)
                { 
                    nVertex[i] = oNMatrix.MultiplyPoint3x4(vertexToModify[i]);           
                }
                break;
            default:
                Debug.Log("There was some problem at matrix TRS: selection of Algorythm.");
                break;
        }
        
        return nVertex;
    }

    /// <summary>
    /// Mirrors the starting circle: copies its vertices, adds each triangle again with reversed
    /// winding and negated normals, and returns the copies so growth continues from them. Assumes
    /// the mesh holds only the circle at indices 0 to len - 1, since copies are numbered from len
    /// and triangles are shifted by len.
    /// </summary>
    private int[] ActivateBackFaceInitialization(Mesh oMesh, int[] lIndexes)
    {
        /*
            Make a copy of the vertices and the triangles that conform the figures in lIndixes but in reverse orientation.
        */
        Mesh nMesh = oMesh;
        int len = lIndexes.Length;
        int[] perpVertices = new int[len];
        Vector3[] vertices = new Vector3[len];
        int itor = len;
        for (int i = 0; i < len; i++)
        {
            vertices[i] = oMesh.vertices[lIndexes[i]];
            perpVertices[i] = itor;
            itor++;
        }
        AddGroupOfVertex(nMesh, vertices);
        
        //Start flipping the figure... (Triangle section)
        int tri = oMesh.triangles.Length;
        int[] perpTries = new int[tri];

        //Temporal stuff 
        int tmp = 0;
        int tmp2=0;
        int tmp3=0;

        for (int i = 0; i < tri; i+=3)
        {
            tmp = oMesh.triangles[i];
            tmp2 = oMesh.triangles[i+1];
            tmp3 = oMesh.triangles[i+2];

            // Swapping the last two corners flips the winding, so the copy faces the other way.
            perpTries[i] = tmp + len;
            perpTries[i+1] = tmp3 + len;
            perpTries[i+2] = tmp2 + len;
        }
        AddGroupOfTris(nMesh, perpTries);

        //Create array of normals.
        Vector3[] norms = new Vector3[nMesh.vertices.Length];
        int l = len;
        Vector3 tmpVe;
        for (int i = 0; i < len; i++)
        {
            tmpVe = oMesh.normals[i];
            norms[l] = tmpVe*-1;
            norms[i] = tmpVe;
            l++;
        }

        nMesh.normals = norms;
        cMesh = PassMeshDataToAnotherMesh(cMesh, nMesh, recalculateManuallyNormals);
        return perpVertices;
    }

    private int[] ActivatebackFaceExtrusion(Mesh oMesh, int[] lIndexes)
    {
        return lIndexes;
    }

    /*
        Lazy creation and retrieving of the documentation's matrix.
    */
    private static Matrix4x4 TRS(Vector3 aPos, Vector3 aEuler, Vector3 aScale)
    {
        return MatrixTranslation(aPos)*MatrixRotation(aEuler)*MatrixScale(aScale);
    }

    /// <summary>
    /// Unity matrices act on column vectors, so the offset goes in the fourth column, which
    /// MultiplyPoint3x4 adds.
    /// </summary>
    private static Matrix4x4 MatrixTranslation(Vector3 aPosition)
    {
        Matrix4x4 m = Matrix4x4.identity;
        m.m03 = aPosition.x;
        m.m13 = aPosition.y;
        m.m23 = aPosition.z;
        return m;
    }

    private static Matrix4x4 MatrixRotation(Vector3 aEulerAngles)
    {
        Vector3 a = aEulerAngles * Mathf.Deg2Rad;
        // With column vectors the rightmost factor acts first: Z, then X, then Y.
        return RotateY(a.y)*RotateX(a.x)*RotateZ(a.z);
    }

    private static Matrix4x4 RotateY(float aAngleRad) 
    {
        Matrix4x4 m = Matrix4x4.identity;
        m.m00 = m.m22 = Mathf.Cos(aAngleRad);
        m.m02 = Mathf.Sin(aAngleRad);
        m.m20 = -m.m02;
        return m;
    }

    private static Matrix4x4 RotateX(float aAngleRad) 
    {
        Matrix4x4 m = Matrix4x4.identity;
        m.m11 = m.m22 = Mathf.Cos(aAngleRad);
        m.m21 = Mathf.Sin(aAngleRad);
        m.m12 = -m.m21;
        return m;
    }

    private static Matrix4x4 RotateZ(float aAngleRad) 
    {
        Matrix4x4 m = Matrix4x4.identity;
        m.m00 = m.m11 = Mathf.Cos(aAngleRad);
        m.m10 = Mathf.Sin(aAngleRad);
        m.m01 = -m.m10;
        return m;
    }

    private static Matrix4x4 MatrixScale(Vector3 aScale)
    {
        Matrix4x4 m = Matrix4x4.identity;
        m.m00 = aScale.x;
        m.m11 = aScale.y;
        m.m22 = aScale.z;
        return m;
    }
}
