using UnityEngine;

public static class TextureExtensions
{
    // NOTE: A copy of the texture resampled to the given size (nearest pixel for Point, else bilinear).
    public static Texture2D Scale(this Texture2D source, int width, int height, FilterMode filterMode)
    {
        var result = new Texture2D(width, height, TextureFormat.ARGB32, false);
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                float u = (x + 0.5f) / width;
                float v = (y + 0.5f) / height;
                result.SetPixel(x, y, filterMode == FilterMode.Point
                    ? source.GetPixel((int)(u * source.width), (int)(v * source.height))
                    : source.GetPixelBilinear(u, v));
            }
        }
        result.filterMode = filterMode;
        result.Apply();
        return result;
    }
}
