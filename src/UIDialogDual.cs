/*
 * Provides a general dialog with a title, a message, an optional icon and positive and negative
 * buttons. Subclasses add content by calling CreateCustomComponent with a prefab id and overriding
 * InitCustomComponent. The prefab is placed under the layout element named "custom", and the
 * dialog panel is then resized to fit it.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogDual : UIDialog
{
    /// <summary>
    /// Selects which buttons show: positive only, negative only, or both for MODE_DUAL.
    /// </summary>
    public const int MODE_POSTIVE = 0;
    public const int MODE_NEGATIVE = 1;
    public const int MODE_DUAL = 2;

    public const int BUTTON_POSITIVE = 1;
    public const int BUTTON_NEGATIVE = 2;

    public const int TEXT_TITLE = 0;
    public const int TEXT_MESSAGE = 1;

    private Image m_ImageIcon;
    protected Transform m_CustomGroup;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        m_Buttons = GetComponentsInChildren<Button>().ToList();
        m_Buttons.ForEach(delegate (Button b) { b.onClick.RemoveAllListeners(); });

        // Button order matters: index 0 sends id 0, index 1 positive, and index 2 negative.
        m_Buttons[0].onClick.AddListener(delegate { OnButtonClick(0); });
        m_Buttons[1].onClick.AddListener(delegate { OnButtonClick(BUTTON_POSITIVE); });
        m_Buttons[2].onClick.AddListener(delegate { OnButtonClick(BUTTON_NEGATIVE); });

        m_Texts = GetComponentsInChildren<LocalizedText>();

        var layouts = GetComponentsInChildren<LayoutElement>();
        // Requires a LayoutElement named "custom" (compared case-insensitively); if none exists,
        // reading .transform throws.
        m_CustomGroup =
            layouts.FirstOrDefault(e => e.name.ToLower() == "custom")
                   .transform;

        var images = GetComponentsInChildren<Image>();
        m_ImageIcon = images.FirstOrDefault(i => i.name.ToLower() == "icon");
    }

    public virtual void Init(
        string title,
        string message,
        int mode,
        DialogManager.OnDialogClickListener listener,
        string iconResId = null,
        bool cancelable = true,
        bool uiSensitive = true)
    {
        Init(listener, cancelable, false, false, uiSensitive);

        // A null title or message is shown as empty text.
        m_Texts[TEXT_TITLE].text = title != null ? title : string.Empty;
        m_Texts[TEXT_MESSAGE].text = message != null ? message : string.Empty;

        // The icon changes only when a non-empty resource id is given; m_ImageIcon is whichever
        // child is named "icon".
        if (!iconResId.NullOrEmpty())
        {
            m_ImageIcon.sprite = SpriteLoader.GetInstance().TryGetSprite(iconResId);
        }

        // MODE_NEGATIVE hides the positive button and MODE_POSTIVE hides the negative one;
        // MODE_DUAL shows both.
        SetButtonVisibility(BUTTON_POSITIVE, mode != MODE_NEGATIVE);
        SetButtonVisibility(BUTTON_NEGATIVE, mode != MODE_POSTIVE);
    }

    public virtual void InitCustomComponent(GameObject obj)
    {
    }

    /// <summary>
    /// If the group already has a child, it is re-initialised rather than instantiated again, so
    /// reopening the dialog does not stack clones.
    /// </summary>
    protected void CreateCustomComponent(string id)
    {
        if (m_CustomGroup.childCount == 0)
        {
            StartCoroutine(CreateCustomComponentRoutine(id));
        }
        else
        {
            InitCustomComponent(m_CustomGroup.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Instantiates the prefab one fixed update later, parents it while keeping local layout, and
    /// initialises it. Two short waits then let the layout update before the group's minHeight is
    /// set from the clone's first child. Finally the panel at CanvasGroup child 1 takes the
    /// vertical layout's preferred height.
    /// </summary>
    private IEnumerator CreateCustomComponentRoutine(string id)
    {
        yield return new WaitForFixedUpdate();

        var prefab = ResourceManager.GetInstance().GetPrefab(id);
        var clone = Instantiate(prefab);
        clone.transform.SetParent(m_CustomGroup, false);

        InitCustomComponent(clone);

        yield return new WaitForSeconds(.01f);

        var height = clone.transform.GetChild(0).TryGetRectTransform().sizeDelta.y;
        m_CustomGroup.GetComponent<LayoutElement>().minHeight = height;

        yield return new WaitForSeconds(.01f);

        height = m_CustomGroup.parent.GetComponent<VerticalLayoutGroup>().preferredHeight;

        var dialogTransform = CanvasGroup.transform.GetChild(1).TryGetRectTransform();
        dialogTransform.sizeDelta = new Vector2(dialogTransform.sizeDelta.x, height);
    }
}
