// Plug-in stand-in: UnityEngine.UI.Extensions' particle system drawn in the UI; it holds its texture, nothing is drawn.
namespace UnityEngine.UI.Extensions
{
    public class UIParticleSystem : MaskableGraphic
    {
        public Texture particleTexture;
    }
}
