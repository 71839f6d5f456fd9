// Headless UnityEngine stand-in: a graphic that masks may clip (nothing is clipped headless).
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
