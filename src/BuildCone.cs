using UnityEngine;

/// <summary>
/// Esta clase genera la malla de un cono según parámetros de radio de la base, radio del extremo, cantidad de divisiones radiales y en altura;
/// además de un ángulo de deformación.
/// </summary>
public class BuildCone : GeometryBase
{
    /// <summary>
    /// Radio de la base del cono
    /// </summary>
    public float radiusBase = 1f;
    /// <summary>
    /// Radio del superior del cono
    /// </summary>
    public float radiusEnd;
    /// <summary>
    /// Altura del cono
    /// </summary>
    public float heigth = 2f;
    /// <summary>
    /// Número de divisiones radiales
    /// </summary>
    public int radialDivisions = 12;
    /// <summary>
    /// Número de divisiones de altura
    /// </summary>
    public int heigthDivisions = 4;
    /// <summary>
    /// Ángulo de deformación en sentido horario
    /// </summary>
    public float angleDegrees;

    /// <summary>
    /// Sobreescritura del BuildCone:
    /// Construir la malla del cono
    /// </summary>
    /// <returns>Malla resultante</returns>
    public override Mesh BuildMesh()
    {
        // inicializamos un constructor de mallas
        MeshBuilder mBuilder = new MeshBuilder();

        // inicializamos una nueva tupla vacía
        GeometryBase.PassData pData = new GeometryBase.PassData();

        // construimos un tronco de cono inferior a partir de la posición y rotación actuales
        pData = BuildFrustrum(mBuilder, pData.pos, pData.rot, heigth, heigthDivisions, radialDivisions, radiusBase, radiusEnd, angleDegrees, true);

        // malla actual del cono
        return mBuilder.CreateMesh();
    }
    /// <summary>
    /// Sobreescritura del BuildCone:
    /// Almacenar los materiales necesarios del cono
    /// </summary>
    public override Material[] BuildMaterials()
    {
        // There is one material slot because CreateMesh assigns a single triangle list, which
        // produces one sub-mesh.
        return new Material[] { gameObject.GetComponent<Renderer>().sharedMaterial };
    }
}
