/*
 * A submitted code passes three checks in order. First, the trimmed code must appear in the EAN
 * list, which is loaded from save again on every check. Next, neither the code nor the product's
 * code may still be in its cool-down. Only then are both cool-downs written and the present dialog
 * opened. Buttons go through OnClick, which raises the close or help event or submits the input
 * field's text.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// NOTE: Code hunter: the player enters a code found on a product; a code of the downloaded EAN list (saved as "eans")
// pays a small present, once a day: the code (and the product the panel was opened for, see Init(string)) is kept
// in the Options with the ticks of the day it is valid again, as UIScanController reads it.
public class UICodeHunterPanel : UIComponent, ISaveable<EANEntityList>
{
    public const int BUTTON_CLOSE = 0;
    public const int BUTTON_HELP = 1;
    public const int BUTTON_SUBMIT = 2;

    public event Action OnCloseButtonClick;
    public event Action OnHelpButtonClick;
    public event Action OnRewardDialogClicked;

    [SerializeField]
    private Button m_ButtonClose;
    [SerializeField]
    private Button m_ButtonHelp;
    [SerializeField]
    private Button m_ButtonSubmit;
    [SerializeField]
    private InputField m_InputCode;

    private EANEntityList m_EanList;
    private string m_Ean;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        m_ButtonClose.onClick.RemoveAllListeners();
        m_ButtonClose.onClick.AddListener(() => OnClick(BUTTON_CLOSE));
        m_ButtonHelp.onClick.RemoveAllListeners();
        m_ButtonHelp.onClick.AddListener(() => OnClick(BUTTON_HELP));
        m_ButtonSubmit.onClick.RemoveAllListeners();
        m_ButtonSubmit.onClick.AddListener(() => OnClick(BUTTON_SUBMIT));

        // Also empties the input, so a reopened panel starts blank.
        m_InputCode.text = string.Empty;
    }

    // NOTE: Opened for a product: its code shares the cool-down of every code entered here.
    public void Init(string ean)
    {
        // Kept until the next call; an empty or null value turns off the second cool-down check
        // and its write.
        m_Ean = ean;
        m_InputCode.text = string.Empty;
    }

    public override void OnClick(int id)
    {
        base.OnClick(id);

        switch (id)
        {
            case BUTTON_CLOSE:
                if (OnCloseButtonClick != null)
                {
                    OnCloseButtonClick();
                }
                break;
            case BUTTON_HELP:
                if (OnHelpButtonClick != null)
                {
                    OnHelpButtonClick();
                }
                break;
            case BUTTON_SUBMIT:
                Submit(m_InputCode.text);
                break;
        }
    }

    public void Submit(string code)
    {
        // Null becomes empty and surrounding spaces are removed, so " 123 " and "123" count as the
        // same code.
        code = (code ?? string.Empty).Trim();

        if (!IsValid(code))
        {
            ShowError("ui_code_hunter_invalid_code");
            return;
        }

        // Either code still in cool-down rejects the entry, so a product opened here can pay only
        // once a day, whichever code is typed.
        if (IsUsed(code) || (!m_Ean.NullOrEmpty() && IsUsed(m_Ean)))
        {
            ShowError("ui_code_hunter_already_used");
            return;
        }

        // The cool-down ends at the next local midnight: a code entered at 15:00 is free again at
        // 00:00 the following day.
        string availableTicks = DateTime.Now.Date.AddDays(1).Ticks.ToString();
        Options.GetInstance().SetString(code, availableTicks);
        if (!m_Ean.NullOrEmpty())
        {
            Options.GetInstance().SetString(m_Ean, availableTicks);
        }

        m_InputCode.text = string.Empty;

        Singleton<DialogManager>.GetInstance().CreatePresentDialog(PresentTag.SMALL, (dialog, id) =>
        {
            if (OnRewardDialogClicked != null)
            {
                OnRewardDialogClicked();
            }
        });
    }

    public bool IsValid(string code)
    {
        if (code.NullOrEmpty())
        {
            return false;
        }

        // OnLoad replaces m_EanList during this load, and Items is read right after, so the list
        // always reflects the saved file.
        SaveUtils.Load(this, this, "eans");
        return m_EanList.Items.Any(ean => ean.Code == code);
    }

    public bool IsUsed(string code)
    {
        if (!Options.GetInstance().HasOption(code))
        {
            return false;
        }

        DateTime availableDate = new DateTime(long.Parse(Options.GetInstance().GetString(code))).Date;
        // Used while the stored day lies after today; on that day itself the code counts as free
        // again.
        return availableDate > DateTime.Now.Date;
    }

    private void ShowError(string messageKey)
    {
        Singleton<DialogManager>.GetInstance().CreateDualDialog(
            LanguageManager.GetInstance().GetString("dialog_error_title"),
            LanguageManager.GetInstance().GetString(messageKey),
            UIDialogDual.MODE_POSTIVE,
            SoundTag.FX_UI_NOTIFICATION_ERROR,
            "Textures/UI/ui_icon_dialog_lukas_sad",
            null,
            true,
            true);
    }

    public EANEntityList GetEntity()
    {
        return m_EanList;
    }

    public void OnPreSave(EANEntityList entity)
    {
    }

    public void OnPostSave(EANEntityList entity)
    {
    }

    public void OnLoad(EANEntityList entity)
    {
        m_EanList = entity ?? new EANEntityList();
        // Restore runs on every load, including on the fresh empty list made when nothing was
        // saved.
        m_EanList.Restore();
    }
}
