using UnityEngine;

// NOTE: Builds the walkable surface of an environment once its structures stand. Headless the agents walk straight to
// their destinations, so there is nothing to bake; it only logs that the surface is built.
public class NavMeshBaker : MonoBehaviour
{
    public void BuildNavMesh()
    {
        Logger.Log.General.PrintDebug("NavMesh built: " + name);
    }
}
