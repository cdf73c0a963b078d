using UnityEngine;

/// <summary>
/// Esta clase genera la malla de un cilindro según parámetros de radio, altura y ángulo de flexión.
/// Además permite cerrar las bases mediante un booleano.
/// </summary>
public class BuildCylinder : GeometryBase
{
    /// <summary>
    /// Radio del cilindro
    /// </summary>
    public float radius = 1f;
    /// <summary>
    /// Altura del cilindro
    /// </summary>
    public float heigth = 2f;
    /// <summary>
    /// Número de divisiones radiales (en sentido horario)
    /// </summary>
    public int radialDivisions = 6;
    /// <summary>
    /// Número de divisiones de altura
    /// </summary>
    public int heigthDivisions = 3;
    /// <summary>
    /// Booleano para cerrar las bases del cilindro
    /// </summary>
    public bool closeCylinder = true;
    /// <summary>
    /// Ángulo de deformación en sentido horario del cilindro
    /// </summary>
    public float bendingAngle;

    /// <summary>
    /// Sobreescritura del BuildCylinder:
    /// Construir la malla del cilindro
    /// </summary>
    /// <returns>Malla resultante</returns>
    public override Mesh BuildMesh()
    {
        // inicializamos un constructor de mallas
        MeshBuilder mBuilder = new MeshBuilder();

        // variables descriptivas del cilindro (tupla)
        Quaternion rot = Quaternion.identity;
        // The cylinder is built around the local origin with no rotation, so it sits on the
        // object's own pivot.
        Vector3 pos = Vector3.zero;

        // llamamos al método que construye el cilindro
        this.BuildCylinder(mBuilder, pos, rot, radius, heigth, bendingAngle, radialDivisions, heigthDivisions, closeCylinder);

        // retornamos la malla del cilindro
        return mBuilder.CreateMesh();
    }
    /// <summary>
    /// Sobreescritura del BuildCylinder:
    /// Almacenar los materiales necesarios del cilindro
    /// </summary>
    public override Material[] BuildMaterials()
    {
        // There is one material slot because CreateMesh assigns a single triangle list, which
        // produces one sub-mesh.
        return new Material[] { gameObject.GetComponent<Renderer>().sharedMaterial };
    }
}
