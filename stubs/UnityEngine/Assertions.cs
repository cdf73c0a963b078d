// Stand-in for Unity's UnityEngine.Assertions: PG_FirTree imports the namespace and calls nothing in it.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
