using UnityEngine;
using ZXing;
using ZXing.Common;

// NOTE: Not of the game: the host's "scan EAN". Draws the barcode of an EAN (EAN-13 from 12 or 13 digits, EAN-8 from
// 7 or 8) with ZXing, black on white, and holds it before the camera (Headless.ShowToCamera).
public static class BarcodeCamera
{
    public const int WIDTH = 400;
    public const int HEIGHT = 200;
    public const int MARGIN = 20;

    public static void Show(string ean)
    {
        var writer = new BarcodeWriterGeneric
        {
            Format = ean.Length <= 8 ? BarcodeFormat.EAN_8 : BarcodeFormat.EAN_13,
            Options = new EncodingOptions { Width = WIDTH, Height = HEIGHT, Margin = MARGIN, PureBarcode = true }
        };
        BitMatrix matrix = writer.Encode(ean);

        int width = matrix.Width;
        int height = matrix.Height;
        var pixels = new Color32[width * height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                byte value = matrix[x, height - 1 - y] ? (byte)0 : (byte)255;
                pixels[y * width + x] = new Color32(value, value, value, 255);
            }
        }

        Headless.ShowToCamera(pixels, width, height);
    }
}
