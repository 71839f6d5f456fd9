/*
 * Shows a question dialog whose custom component holds a row of choice buttons, each reporting its
 * own id to the click listener. The long Init stores parallel arrays of ids, button icons and
 * optional tag texts, colours and tag icons, then requests the custom component prefab.
 * InitCustomComponent fills that prefab from the stored arrays, so they are assigned before
 * CreateCustomComponent is called. Entries at the same index in every array describe the same
 * choice.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogMultiChoice : UIDialogDual
{
    private int[] m_Ids;
    private string[] m_IconResIds;
    private string[] m_TagTexts;
    private Color[] m_TagTextColors;
    private string[] m_TagIconResIds;

    /// <summary>
    /// Number of choices, taken from the id array. Null or empty ids give 0, which hides every
    /// button in InitCustomComponent.
    /// </summary>
    public int Count
    {
        get { return !m_Ids.NullOrEmpty() ? m_Ids.Length : 0; }
    }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);
    }

    public virtual void Init(string title, string message, int[] ids, string[] iconResIds, DialogManager.OnDialogClickListener listener, bool cancelable = true, bool uiSensitive = true)
    {
        Init(title, message, ids, iconResIds, null, null, null, listener, cancelable, uiSensitive);
    }

    /// <summary>
    /// iconResIds must have at least as many entries as ids. tagTextColors and tagIconResIds may be
    /// null or shorter, and missing entries are skipped per index.
    /// </summary>
    public virtual void Init(string title, string message, int[] ids, string[] iconResIds, string[] tagTexts, Color[] tagTextColors, string[] tagIconResIds, DialogManager.OnDialogClickListener listener, bool cancelable = true, bool uiSensitive = true)
    {
        base.Init(title, message, MODE_NEGATIVE, listener, "Textures/UI/ui_icon_dialog_question", cancelable, uiSensitive);
        m_Ids = ids;
        m_IconResIds = iconResIds;
        m_TagTexts = tagTexts;
        m_TagTextColors = tagTextColors;
        m_TagIconResIds = tagIconResIds;
        CreateCustomComponent("Prefabs/UI/UIDialogComponentMultiChoice");
    }

    public override void InitCustomComponent(GameObject obj)
    {
        base.InitCustomComponent(obj);
        // Buttons, texts and icons named "image" (any case) are matched to choices only by their
        // order in the prefab hierarchy, inactive children included, so the child order decides
        // which text and icon belong to which button.
        List<Button> buttons = m_CustomGroup.GetComponentsInChildren<Button>(true).ToList();
        List<Text> texts = m_CustomGroup.GetComponentsInChildren<Text>(true).ToList();
        Image[] images = m_CustomGroup.GetComponentsInChildren<Image>(true);
        List<Image> imageIcons = images.Where(i => i.name.ToLower() == "image").ToList();
        int length = buttons.Count;
        // Child 0 of each button's parent serves as that button's tag element. All of them are
        // hidden when no tag texts were given.
        List<Transform> flags = buttons.Select(b => b.transform.parent.GetChild(0)).ToList();
        if(HasTag())
        {
            // The loop runs to Count, not to the tag array length, so m_TagTexts needs at least
            // Count entries, while colours and tag icons are guarded by their own length checks.
            for(int i = 0; i < Count; i++)
            {
                texts[i].text = m_TagTexts[i];
                if(!m_TagTextColors.NullOrEmpty() && m_TagTextColors.Length > i)
                {
                    texts[i].color = m_TagTextColors[i];
                }
                if(!m_TagIconResIds.NullOrEmpty() && m_TagIconResIds.Length > i)
                {
                    imageIcons[i].sprite = SpriteLoader.GetInstance().TryGetSprite(m_TagIconResIds[i]);
                }
            }
        }
        else
        {
            flags.ForEach(t => t.gameObject.SetActive(false));
        }

        // Every button in the prefab is reset, and buttons past Count are hidden. For example,
        // with 4 buttons and 3 ids, buttons 0 to 2 are shown and wired to ids 0 to 2, and button 3
        // is hidden with no listener.
        for(int i = 0; i < length; i++)
        {
            buttons[i].onClick.RemoveAllListeners();
            SetButtonVisibility(buttons[i], i < Count);
            if(i < Count)
            {
                buttons[i].SetStateColors(ColorSetSecondary);
                buttons[i].GetComponent<Image>().sprite = SpriteLoader.GetInstance().TryGetSprite(m_IconResIds[i]);
                // The id is copied into a local so each listener captures its own value; a lambda
                // capturing the for-loop variable i would see its final value.
                int id = m_Ids[i];
                buttons[i].onClick.AddListener(() => OnButtonClick(id));
            }
        }
    }

    private bool HasTag()
    {
        return !m_TagTexts.NullOrEmpty();
    }
}
