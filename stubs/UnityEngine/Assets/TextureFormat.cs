// Headless UnityEngine stand-in: TextureFormat, FilterMode and TextureWrapMode, the texture settings enums.
namespace UnityEngine
{
    /// <summary>
    /// Texture setting enums; TextureFormat holds only a subset of Unity's formats.
    /// </summary>
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        R16 = 9,
        DXT1 = 10,
        DXT5 = 12,
        RGBA4444 = 13,
        BGRA32 = 14,
        RFloat = 18,
        RGBAFloat = 20,
        ETC_RGB4 = 34,
        ETC2_RGBA8 = 47
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }
}
