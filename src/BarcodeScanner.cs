using UnityEngine;
using ZXing;

// NOTE: The scanner of the barcode game: while scanning it reads the camera (WebCamTexture) every SCAN_INTERVAL
// seconds and decodes the picture with ZXing; the first barcode read ends the scan and is reported as a BarcodeEvent.
public class BarcodeScanner
{
    public const float SCAN_INTERVAL = 0.2f;

    public delegate void OnBarcodeRecognizedListener(BarcodeEvent barcodeEvent);

    public event OnBarcodeRecognizedListener OnBarcodeRecognized;

    private WebCamTexture m_Camera;
    private BarcodeReaderGeneric m_Reader;
    private float m_LatestScanTime = float.MinValue;

    public WebCamTexture WebCam
    {
        get { return m_Camera ?? (m_Camera = new WebCamTexture()); }
    }

    public bool IsScanning { get; private set; }

    private BarcodeReaderGeneric Reader
    {
        get
        {
            if (m_Reader == null)
            {
                m_Reader = new BarcodeReaderGeneric();
                m_Reader.Options.PossibleFormats = new[] { BarcodeFormat.EAN_13, BarcodeFormat.EAN_8, BarcodeFormat.UPC_A };
                m_Reader.Options.TryHarder = true;
            }
            return m_Reader;
        }
    }

    public void Start()
    {
        WebCam.Play();
        IsScanning = true;
    }

    public void Stop()
    {
        IsScanning = false;
        if (m_Camera != null)
        {
            m_Camera.Stop();
        }
    }

    public void Update()
    {
        if (!IsScanning || !WebCam.didUpdateThisFrame || Time.unscaledTime - m_LatestScanTime < SCAN_INTERVAL)
        {
            return;
        }

        m_LatestScanTime = Time.unscaledTime;

        string code = Decode(WebCam.GetPixels32(), WebCam.width, WebCam.height);
        if (code == null)
        {
            return;
        }

        IsScanning = false;
        if (OnBarcodeRecognized != null)
        {
            OnBarcodeRecognized(new BarcodeEvent(code));
        }
    }

    // NOTE: The pixels come bottom-up, as WebCamTexture gives them; ZXing reads grey values top-down.
    private string Decode(Color32[] pixels, int width, int height)
    {
        var luminances = new byte[width * height];
        for (int y = 0; y < height; y++)
        {
            int row = (height - 1 - y) * width;
            for (int x = 0; x < width; x++)
            {
                Color32 pixel = pixels[row + x];
                luminances[y * width + x] = (byte)((pixel.r * 299 + pixel.g * 587 + pixel.b * 114) / 1000);
            }
        }

        Result result = Reader.Decode(new RGBLuminanceSource(luminances, width, height, RGBLuminanceSource.BitmapFormat.Gray8));
        return result != null ? result.Text : null;
    }
}
