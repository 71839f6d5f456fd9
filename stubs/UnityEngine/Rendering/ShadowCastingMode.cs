// Headless UnityEngine stand-in: UnityEngine.Rendering.ShadowCastingMode; the game only imports the namespace, so this keeps it in being.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}
