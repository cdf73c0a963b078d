using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clase que permite generar mallas de primitivas geométricas por programación a través de sus vértices
/// </summary>
public class MeshBuilder : MonoBehaviour
{
    /// <summary>
    /// Lista de vértices por Submesh
    /// </summary>
    public List<Vector3>[] verticesSubMesh;
    /// <summary>
    /// Lista de normales por Submesh
    /// </summary>
    public List<Vector3>[] normalsSubMesh;
    /// <summary>
    /// Lista de UVs por Submesh
    /// </summary>
    public List<Vector2>[] uvSubMesh;
    /// <summary>
    /// Lista de indices de los triángulos de cada Submesh
    /// </summary>
    public List<int>[] indexesSubMesh;
    /// <summary>
    /// Lista de vertices de la malla
    /// </summary>
    List<Vector3> m_Vertices = new List<Vector3>();
    /// <summary>
    /// Lista de normales de la malla
    /// </summary>
    List<Vector3> m_Normals = new List<Vector3>();
    /// <summary>
    /// Lista de UVs de la malla
    /// </summary>
    List<Vector2> m_Uv = new List<Vector2>();
    /// <summary>
    /// Lista de indices de los triángulos de la malla
    /// </summary>
    List<int> indexes = new List<int>();

    // constructor
    public MeshBuilder() { }

    /// <summary>
    /// Constructor pasando el numero de Submeshs
    /// </summary>
    /// <param name="numberSubMeshes">Numero de sub mallas para crear</param>
    public MeshBuilder(int numberSubMeshes)
    {
        // Each array is sized by the count given here, so zero gives empty arrays and a negative
        // count throws when the arrays are allocated.
        verticesSubMesh = new List<Vector3>[numberSubMeshes];
        normalsSubMesh = new List<Vector3>[numberSubMeshes];
        uvSubMesh = new List<Vector2>[numberSubMeshes];
        indexesSubMesh = new List<int>[numberSubMeshes];

        for (int i = 0; i < numberSubMeshes; i++)
        {
            // Every slot gets its own list, so the sub-mesh overload of AddTriangle can append
            // without creating one first.
            verticesSubMesh[i] = new List<Vector3>();
            normalsSubMesh[i] = new List<Vector3>();
            uvSubMesh[i] = new List<Vector2>();
            indexesSubMesh[i] = new List<int>();
        }
    }

    /// <summary>
    /// Getter de la lista de vertices
    /// </summary>
    public List<Vector3> Vertices
    {
        // This returns the live list, so callers add vertices to it directly and a vertex's index
        // is its position at the moment it was added.
        get { return m_Vertices; }
    }
    /// <summary>
    /// Getter de la lista de normales
    /// </summary>
    public List<Vector3> Normals
    {
        // This is the live list; CreateMesh uses these normals only when this list holds exactly
        // one normal per vertex.
        get { return m_Normals; }
    }
    /// <summary>
    /// Getter de la lista de UVs
    /// </summary>
    public List<Vector2> Uv
    {
        // This is the live list; UVs are used only when there is exactly one per vertex, so a
        // caller must add a UV with every vertex or none at all.
        get { return m_Uv; }
    }

    /// <summary>
    /// Añadir un triangulo
    /// </summary>
    /// <param name="index0">Indice del primer vértice</param>
    /// <param name="index1">Indice del segundo vértice</param>
    /// <param name="index2">Indice del tercer vértice</param>
    public void AddTriangle(int index0, int index1, int index2)
    {
        // The three indices point into Vertices, and their order sets the winding; Unity treats
        // clockwise triangles as front faces.
        indexes.Add(index0);
        indexes.Add(index1);
        indexes.Add(index2);
    }
    /// <summary>
    /// Añadir un triángulo pasando el índice de la submesh
    /// </summary>
    /// <param name="index0">Indice del primer vértice</param>
    /// <param name="index1">Indice del segundo vértice</param>
    /// <param name="index2">Indice del tercer vértice</param>
    /// <param name="indexSubMesh">Indice de la SubMesh</param>
    public void AddTriangle(int index0, int index1, int index2, int indexSubMesh)
    {
        // si no hay submeshes
        if (indexesSubMesh == null)
        {
            // creamos una nueva
            indexesSubMesh = new List<int>[] { new List<int>() };
        }

        // añadimos un nuevo triangula
        indexesSubMesh[indexSubMesh].Add(index0);
        // indexSubMesh must be below the sub-mesh count passed to the constructor, and each
        // triangle goes only to that sub-mesh's list.
        indexesSubMesh[indexSubMesh].Add(index1);
        // CreateMeshSubMeshes reads only these per-sub-mesh lists and ignores triangles added
        // through the three-argument overload.
        indexesSubMesh[indexSubMesh].Add(index2);
    }

    /// <summary>
    /// Crear una malla en base a todos los datos añadidos
    /// </summary>
    /// <returns></returns>
    public Mesh CreateMesh()
    {
        // creamos una nueva malla
        Mesh mesh = new Mesh();
        // añadimos los vertices
        mesh.vertices = m_Vertices.ToArray();
        // añadimos los triangulos
        mesh.triangles = indexes.ToArray();

        // si tenemos normales ha añadir
        if (m_Normals.Count == m_Vertices.Count)
        {
            // añadimos las normales
            mesh.normals = m_Normals.ToArray();
        }

        // si tenemos uvs ha añadir
        if (m_Uv.Count == m_Vertices.Count)
        {
            // añadimos los uvs
            mesh.uv = m_Uv.ToArray();
        }

        // calculamos los limites de la malla
        mesh.RecalculateBounds();

        // retornamos la malla
        return mesh;
    }
    /// <summary>
    /// Crear una malla en base a todos los datos añadidos, creando además submeshes
    /// </summary>
    /// <returns></returns>
    public Mesh CreateMeshSubMeshes()
    {
        // creamos una nueva malla
        Mesh mesh = new Mesh();

        // añadimos los vertices
        mesh.vertices = m_Vertices.ToArray();
        // si tenemos normales ha añadir
        if (m_Normals.Count == m_Vertices.Count)
        {
            // añadimos las normales
            mesh.normals = m_Normals.ToArray();
        }

        // si tenemos uvs ha añadir
        if (m_Uv.Count == m_Vertices.Count)
        {
            // añadimos los uvs
            mesh.uv = m_Uv.ToArray();
        }

        // establecemos la cantidad de submeshes
        mesh.subMeshCount = indexesSubMesh.Length;
        // establecemos los triangulos de cada submeshe
        for (int i = 0; i < indexesSubMesh.Length; i++)
        {
            // submesh de la malla
            mesh.SetTriangles(indexesSubMesh[i], i);
        }

        // calculamos los limites de la malla
        mesh.RecalculateBounds();

        // retornamos la malla
        return mesh;
    }
}
