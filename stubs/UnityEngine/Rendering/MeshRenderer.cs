// Headless UnityEngine stand-in: MeshRenderer (nothing is drawn).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
