using UnityEngine;

// NOTE: Builds the walkable surface of an environment once its structures stand. Headless the agents walk straight to
// their destinations, so there is nothing to bake; it only records that the surface is built.
public class NavMeshBaker : MonoBehaviour
{
    public bool IsBuilt { get; private set; }

    public void BuildNavMesh()
    {
        IsBuilt = true;
        Logger.Log.General.PrintDebug("NavMesh built: " + name);
    }
}
