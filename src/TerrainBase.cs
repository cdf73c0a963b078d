using UnityEngine;

/// <summary>
/// Clase abstracta para modelar un terreno básico.
/// Contiene los atributos necesarios para construir un terreno mediante programación a partir de una normal (plano) y levantar sus vértices en función de su derivada.
/// Esta clase hereda de la clase MonoBehaviour, por lo que se comportará como los scripts convencionales. 
/// </summary>
public abstract class TerrainBase : MonoBehaviour
{
    // *** VARIABLES DE LA CLASE ***
    /// <summary>
    /// Medida en horizontal del terreno
    /// </summary>
    [Header("Size")]
    public float width = 10f;
    /// <summary>
    /// Medida de altura máxima del terreno
    /// </summary>
    public float height = 2f;
    /// <summary>
    /// Medida en profundidad del terreno
    /// </summary>
    public float length = 10f;
    /// <summary>
    /// Número de divisiones para configurar el level of detail del terreno
    /// </summary>
    [Header("Level of Detail")]
    [Range(4f, 255f)]
    public int numberDivisions = 100;


    // *** MÉTODOS DE LA CLASE ***
    /// <summary>
    /// Método abstracto para calcular la altura en 'Y' según el 'X' y el 'Z'
    /// </summary>
    /// <param name="x">Posición en X</param>
    /// <param name="z">Posición en Z</param>
    /// <returns>Posición en Y</returns>
    public abstract float GetY(float x, float z);

    /// <summary>
    /// Método de la clase donde se construye el terreno
    /// </summary>
    protected virtual void Start()
    {
        // Offset inicial
        Vector3 offset = new Vector3(width * 0.5f, height * 0.5f, length * 0.5f);

        // Obtenemos la posición y desplazamos el terreno de forma que por el centro quede en la posición inicial
        Vector3 initialPos = gameObject.transform.position;
        // The grid is built from 0 to width and 0 to length in local space, so the object is moved
        // back by half its size to put the grid's centre where the object stood. For example, a
        // size of 10, 2, 10 at the origin moves the object to (-5, -1, -5), and this shift repeats
        // every time Start runs.
        gameObject.transform.position = initialPos - offset;

        // 2. Creamos la malla del plano
        // iniciamos el constructor de mallas
        MeshBuilder meshBuilder = new MeshBuilder();

        // ancho / num de divisiones añadidas
        float stepWidth = width / numberDivisions;
        // largo / num de divisiones añadidas
        float stepLength = length / numberDivisions;

        // para cada una de las divisiones en Z (de 0 a las divisiones totales)
        for (int z = 0; z <= numberDivisions; z++)
        {
            // incremento en X según el número de la división
            float incX = stepWidth * z;
            // variable donde se guarda el valor entre 0.0 - 1.0 de la división para generar un uv entre 0 y 1
            float xUvInc = (1f / numberDivisions) * z;

            // para cada una de las divisiones en X (de 0 a las divisiones totales)
            for (int x = 0; x <= numberDivisions; x++)
            {
                // coordenada z
                float incZ = stepLength * x;

                // variable donde se guarda el valor entre 0.0 - 1.0 de la división para generar un uv entre 0 y 1
                float zUvInc = (1f / numberDivisions) * x;

                // incremento en Y respecto a las coordenadas X y Z
                float incY = GetY(incX, incZ);           

                // posición de cada quad con las coordenadas obtenidas
                Vector3 pos = new Vector3(incX, incY, incZ);
                // u,v para cada quad en función del eje y con las coordenadas obtenidas
                Vector2 uv = new Vector2(xUvInc, zUvInc);

                // construimos un quad
                // 1º vertice = Posición del Quad en la coordenada
                // 1º triangulo = Añadimos quad solo a partir de un indice mayor que 0 (controlar primer quad)
                bool build = (z > 0) && (x > 0);

                // Llamamos la método para construir un quad
                BuildAdjacentQuadsGrid(meshBuilder, pos, uv, build, numberDivisions + 1);
            }
        }

        // creamos la malla
        Mesh mesh = meshBuilder.CreateMesh();

        // recalculamos las normales
        mesh.RecalculateNormals();

        // referenciamos la malla
        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
        // Only the MeshFilter receives the mesh, so without one the mesh is built but never shown.

        // editamos su reporesentacion
        if (meshFilter != null)
        {
            // Usen .sharedMesh en lugar de .mesh
            meshFilter.sharedMesh = mesh;
        }
    }

    /// <summary>
    /// Método para contruir un quad a travpes de puntos en 2 dimensiones
    /// </summary>
    /// <param name="mBuilder">Constructor de mallas</param>
    /// <param name="pos">Posición local</param>
    /// <param name="uv">Coordenadas de textura</param>
    /// <param name="build">Control de triangulación</param>
    /// <param name="vertsPerRow">Número de vértices consecutivos por columna</param>
    public void BuildAdjacentQuadsGrid(MeshBuilder mBuilder, Vector3 pos, Vector2 uv, bool build, int vertsPerRow)
    {
        // 1º Etapa: añadimos los vertices y las uvs de la división
        mBuilder.Vertices.Add(pos);
        // The vertex and its UV are added together to keep both lists the same length, which lets
        // CreateMesh assign the UVs. Vertices are added one row at a time, with vertsPerRow
        // entries in each row.
        mBuilder.Uv.Add(uv);

        // 2º Etapa: Construir la malla
        if (build)
        {
            // Iniciamos las variables
            int vertexBase = mBuilder.Vertices.Count - 1;           // último vértices y el que estamos construyendo en un principio

            // como i, i-1 y el anterior vértice al i (I): i-vertsPerRow
            int v0 = vertexBase;
            // v1 is the previous vertex in the same row, v2 is the same column in the previous
            // row, and v3 is the diagonal. For example, with 4 divisions (5 vertices per row),
            // vertex 6 gives v1 = 5, v2 = 1, v3 = 0, forming triangles (6, 0, 1) and (5, 0, 6).
            // The whole grid then has 25 vertices, 16 quads and 32 triangles.
            int v1 = vertexBase - 1;
            // build is false for the first row and column, so these subtractions never reach below
            // index 0.
            int v2 = vertexBase - vertsPerRow;

            // como i, i-1 y el anterior vértice al i-1 (I-1): i-vertsPerRow-1
            int v3 = vertexBase - vertsPerRow - 1;

            // triangulo I: i - vertsPerRow - 1 - i
            mBuilder.AddTriangle(v0, v3, v2);

            // triangulo II: i-1 - i - vertsPerRow-1
            mBuilder.AddTriangle(v1, v3, v0);
        }
    }

    /// <summary>
    /// Método para obtener la posición mundial a través del local en horizontal (X) y profundidad (Z) con un offset en vertical (Y)
    /// </summary>
    /// <param name="xPosition">Posición local en X</param>
    /// <param name="zPosition">Posición local en Z</param>
    /// <param name="yOffset">'Y' mundial</param>
    /// <returns></returns>
    public Vector3 GetWorldPosition(float xPosition, float zPosition, float yOffset)
    {
        // Rotación local
        Matrix4x4 worldToLocal = transform.worldToLocalMatrix;

        // Posición resultante tras la rotación
        Vector3 localPosRotated = worldToLocal.MultiplyPoint3x4(new Vector3(xPosition, 0f, zPosition));

        // obviamos la posición original en Z por una nueva basadas en las divisiones de Perlin
        localPosRotated.y = GetY(localPosRotated.x, localPosRotated.z) + yOffset;

        // retornamos la posición mundial a partir de las locales modificadas
        Matrix4x4 localToWorld = transform.localToWorldMatrix;
        // The world point is taken into local space, its y is replaced by GetY at the local x and
        // z plus yOffset, and the result is mapped back to world space. This samples the same
        // local grid coordinates that Start uses.
        Vector3 wPos = localToWorld.MultiplyPoint3x4(localPosRotated);

        // The returned point is in world space and lies on the terrain surface raised by yOffset.
        return wPos;
    }

    /// <summary>
    /// Every time a Script gets loaded or a value changes in the Inspector
    /// </summary>
    private void OnValidate()
    {
        // Controlamos que 'Width' no sea menor que 1
        if (width < 1f)
        {
            // Width is kept at 1 or more, and the Range attribute limits numberDivisions to 4 to
            // 255 in the inspector.
            width = 1f;
        }

        // Controlamos que 'Height' no sea menor que 1
        if (height < 1f)
        {
            // Height is kept at 1 or more; it sets the top of the height range that GetY returns.
            height = 1f;
        }
    }
}
