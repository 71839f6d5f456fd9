// Headless UnityEngine stand-in: Material, the colour and main texture of a renderer (no shader runs).
namespace UnityEngine
{
    public class Material : Object
    {
        internal Material()
        {
            color = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }

        public Color color { get; set; }

        public Texture mainTexture { get; set; }
    }
}
