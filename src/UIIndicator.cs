/*
 * Wires the first Button and Image found under it at Init, sets the icon sprite from a tag and an
 * optional sub tag, and raises OnClickEvent on taps while Clickable is true. SetIndicator only
 * sets the sprite if Init has already found an Image.
 */
using UnityEngine;
using UnityEngine.UI;

// NOTE: The indicator over an element or actor (world canvas): an icon for a tag (and sub tag) that can be tapped
// (OnClickEvent with id 0). The icon is Textures/UI/ui_icon_indicator_<tag>[_<sub tag>], in lower case.
public class UIIndicator : MonoBehaviour
{
    public const int CLICK_ID = 0;

    private const string ICON_PATH = "Textures/UI/ui_icon_indicator_";

    public delegate void OnClickListener(int id);

    public event OnClickListener OnClickEvent;

    private Button m_Button;
    private Image m_Image;

    public IndicatorTag Tag { get; private set; }

    public string SubTag { get; private set; }

    public bool Clickable { get; set; }

    public bool IsActive
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    public void Init(CanvasTag canvas, bool active = true, bool clickable = true)
    {
        Clickable = clickable;

        m_Button = GetComponentInChildren<Button>(true);
        m_Image = GetComponentInChildren<Image>(true);
        if (m_Button != null)
        {
            // Clearing first means that calling Init again does not register OnClick a second time
            // and raise the event twice per tap.
            m_Button.onClick.RemoveAllListeners();
            m_Button.onClick.AddListener(OnClick);
        }

        IsActive = active;
    }

    public void SetIndicator(IndicatorTag tag, string subTag = null)
    {
        Tag = tag;
        SubTag = subTag;

        if (m_Image != null)
        {
            // The underscore and the lower-case sub tag are added only when NullOrEmpty is false
            // for subTag.
            string icon = ICON_PATH + tag.ToString().ToLower() + (subTag.NullOrEmpty() ? string.Empty : "_" + subTag.ToLower());
            m_Image.sprite = Singleton<SpriteLoader>.GetInstance().TryGetSprite(icon);
        }
    }

    public void FadeOut()
    {
        // Hides the indicator at once by deactivating its GameObject.
        IsActive = false;
    }

    private void OnClick()
    {
        // A visible indicator with Clickable false ignores taps, and the null check skips the call
        // when nothing is subscribed.
        if (Clickable && OnClickEvent != null)
        {
            OnClickEvent(CLICK_ID);
        }
    }
}
