using UnityEngine;

/// <summary>
/// Esta clase construye la malla de una esfera a partir del radio y número de divisiones de la misma
/// </summary>
public class BuildSphere : GeometryBase
{
    /// <summary>
    /// Radio de la esfera
    /// </summary>
    public float radius = 1f;
    /// <summary>
    /// Número de divisiones n x n de la esfera
    /// </summary>
    public int radialDivisions = 6;
    
    /// <summary>
    /// Sobreescritura del BuildSphere:
    /// Construir la malla de la esfera
    /// </summary>
    /// <returns>Malla resultante</returns>
    public override Mesh BuildMesh()
    {
        // inicializamos un constructor de mallas
        MeshBuilder mBuilder = new MeshBuilder();

        // variables descriptivas de la esfera (tupla)
        Vector3 pos = Vector3.zero;
        // The sphere is built around the local origin with no rotation, so it sits on the object's
        // own pivot.
        Quaternion rot = Quaternion.identity;
        // This uses integer division: 6 gives 3 and 7 also gives 3, and any value below 2 gives 0.
        int heigthDivisions = radialDivisions / 2;

        // llamamos al método que construye la esfera
        this.BuildSphere(mBuilder, pos, rot, radius, radialDivisions, heigthDivisions, 1f);

        // retornamos la malla de la esfera
        return mBuilder.CreateMesh();
    }
    /// <summary>
    /// Sobreescritura del BuildSphere:
    /// Almacenar los materiales necesarios de la esfera
    /// </summary>
    public override Material[] BuildMaterials()
    {
        // There is one material slot because CreateMesh assigns a single triangle list, which
        // produces one sub-mesh.
        return new Material[] { gameObject.GetComponent<Renderer>().sharedMaterial };
    }
}
