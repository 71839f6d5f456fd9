// Headless UnityEngine stand-in: NavMeshObstacle, only switched on and off (agents walk straight through).
namespace UnityEngine.AI
{
    /// <summary>
    /// Unlike Unity's, it has no shape, size or carving.
    /// </summary>
    public class NavMeshObstacle : Behaviour
    {
    }
}
