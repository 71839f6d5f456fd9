/*
 * Shows the barcode game's scanner. ActivateScanner stores the target EAN entity, fills in its
 * name and icon, starts the scanner and shows its webcam texture. Update drives the scanner every
 * frame. The close button stops the scanner and raises OnBarcodeScannerClosed. The scanner is
 * created on first use and reused across activations.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// NOTE: The scanner view of the barcode game: the camera picture, the product to find (name and icon) and a close
// button. Its Scanner reports the barcode read.
public class UIBarcode : UIComponent
{
    public const int BUTTON_CLOSE = 0;

    public delegate void OnBarcodeScannerClosedListener();

    public event OnBarcodeScannerClosedListener OnBarcodeScannerClosed;

    [SerializeField]
    private Button m_ButtonClose;
    [SerializeField]
    private RawImage m_CameraImage;
    [SerializeField]
    private Text m_TextName;
    [SerializeField]
    private Image m_ImageIcon;

    private BarcodeScanner m_Scanner;

    public BarcodeScanner Scanner
    {
        get { return m_Scanner ?? (m_Scanner = new BarcodeScanner()); }
    }

    public EANEntity Entity { get; private set; }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        // Clearing first keeps repeated Init calls from stacking listeners, so one click reports
        // once.
        m_ButtonClose.onClick.RemoveAllListeners();
        m_ButtonClose.onClick.AddListener(() => OnClick(BUTTON_CLOSE));
    }

    public void ActivateScanner(EANEntity entity)
    {
        Entity = entity;

        m_TextName.text = entity.Name;
        // The old icon was built from a texture loaded from disk, so both the sprite and the
        // texture are destroyed before the icon is replaced.
        if (m_ImageIcon.sprite != null)
        {
            Destroy(m_ImageIcon.sprite.texture);
            Destroy(m_ImageIcon.sprite);
        }
        // Null when the entity has no icon file, which leaves the image empty.
        m_ImageIcon.sprite = LoadIcon(entity);

        Scanner.Start();
        m_CameraImage.texture = Scanner.WebCam;
    }

    public void DeactivateScanner()
    {
        Scanner.Stop();
    }

    public void Update()
    {
        // Runs every frame the component is enabled, whether or not the scanner was started.
        Scanner.Update();
    }

    public override void OnClick(int id)
    {
        base.OnClick(id);

        if (id == BUTTON_CLOSE)
        {
            DeactivateScanner();
            if (OnBarcodeScannerClosed != null)
            {
                OnBarcodeScannerClosed();
            }
        }
    }

    private static Sprite LoadIcon(EANEntity entity)
    {
        // A missing path, or a path with no file on disk, gives null instead of a read error.
        if (entity.IconPath.NullOrEmpty() || !File.Exists(entity.IconPath))
        {
            return null;
        }

        // The 2x2 size is a placeholder: LoadImage resizes the texture to the image's own size.
        var texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(entity.IconPath));
        texture.name = entity.Name;
        // The sprite covers the whole texture, with its pivot at the centre.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
