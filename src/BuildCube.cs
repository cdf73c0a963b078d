using UnityEngine;

/// <summary>
/// Esta clase construye una malla de un cubo según parámetros de tamaño (ancho, alto y largo)
/// </summary>
public class BuildCube : GeometryBase
{
    /// <summary>
    /// Posicion del cubo
    /// </summary>
    [HideInInspector]
    public Vector3 positionToBuild;
    /// <summary>
    /// Ancho del cubo
    /// </summary>
    public float width = 1f;
    /// <summary>
    /// Altura del cubo
    /// </summary>
    public float heigth = 1f;
    /// <summary>
    /// Largo del cubo
    /// </summary>
    public float length = 1f;
    

    /// <summary>
    /// Sobreescritura del BuildCube:
    /// Construir la malla del cubo
    /// </summary>
    /// <returns>Malla resultante</returns>
    public override Mesh BuildMesh()
    {
        // inicializamos un constructor de mallas
        MeshBuilder mBuilder = new MeshBuilder();

        // desplazamiento para construir cada lado del cubo
        Vector3 hOffset = (Vector3.up * heigth);
        // These edge vectors span the full size, while v0 and v1 are set half a size from the
        // centre, so a width of 2 spans x from -1 to 1.
        Vector3 wOffset = (Vector3.right * width);
        // The first three faces start at v0 and the last three start at the opposite corner v1
        // with negated edges, so all six faces of the box are covered.
        Vector3 lOffset = (Vector3.forward * length);

        // esquina inferior del cubo respecto a su centro
        Vector3 v0 = new Vector3(-width * .5f, -heigth * .5f, -length * .5f);

        // diagonal opuesta a v0
        Vector3 v1 = (wOffset * .5f) + (hOffset * .5f) + (lOffset * .5f);

        // 1º cara del cubo: desde la posicion del centro desplazada la mitad de la medida
        BuildQuad(mBuilder, positionToBuild + v0, Quaternion.identity, lOffset, wOffset);

        // 2º cara del cubo: desde la posicion del centro desplazada la mitad de la medida
        BuildQuad(mBuilder, positionToBuild + v0, Quaternion.identity, wOffset, hOffset);

        // 3º cara del cubo: desde la posicion del centro desplazada la mitad de la medida
        BuildQuad(mBuilder, positionToBuild + v0, Quaternion.identity, hOffset, lOffset);

        // 4º cara del cubo: desde la posicion del centro desplazada la mitad de la medida
        BuildQuad(mBuilder, positionToBuild + v1, Quaternion.identity, -wOffset, -lOffset);

        // 5º cara del cubo: desde la posicion del centro desplazada la mitad de la medida
        BuildQuad(mBuilder, positionToBuild + v1, Quaternion.identity, -hOffset, -wOffset);

        // 6º cara del cubo: desde la posicion del centro desplazada la mitad de la medida
        BuildQuad(mBuilder, positionToBuild + v1, Quaternion.identity, -lOffset, -hOffset);

        // obtenemos la malla creada
        Mesh meshBuilt = mBuilder.CreateMesh();

        // recalculamos sus normales
        meshBuilt.RecalculateNormals();

        // retonamos la malla creada
        return meshBuilt;
    }

    /// <summary>
    /// Sobreescritura del BuildCube:
    /// Almacenar los materiales necesarios del cubo
    /// </summary>
    public override Material[] BuildMaterials()
    {
        // There is one material slot because CreateMesh assigns a single triangle list, which
        // produces one sub-mesh.
        return new Material[] { gameObject.GetComponent<Renderer>().sharedMaterial };
    }
}
