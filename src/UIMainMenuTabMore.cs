/*
 * Runs the "more" settings tab: reset, like and language buttons, plus switches for music, sound,
 * push notifications, tracking and Adjust. Buttons are bound in Init; InitToggles then loads each
 * switch from its manager or stored option and attaches a handler. OnToggleChanged reads the
 * changed switch's state and pushes it back to the matching manager. A game reset goes through a
 * confirmation dialog whose answer reaches OnDialogClicked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class UIMainMenuTabMore : UIMainMenuTab
{
    /// <summary>
    /// These constants are positions in m_Toggles, whose order is the switches' order in the
    /// hierarchy. Reordering the switches changes which setting each one controls.
    /// </summary>
    public const int TOGGLE_MUSIC = 0;

    public const int TOGGLE_SOUND = 1;

    public const int TOGGLE_PUSH = 2;

    public const int TOGGLE_TRACKING = 3;

    public const int TOGGLE_ADJUST = 4;

    private Button m_ResetButton;

    private Button m_LikeButton;

    private Button m_LanguageButton;

    private List<UISwitch> m_Toggles;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        // Reset and like are taken by position, 3 and 4, among all child buttons including
        // inactive ones, so adding or moving a button rebinds them. The language button is matched
        // by name instead.
        m_ResetButton = GetComponentsInChildren<Button>(true)[3];
        m_ResetButton.onClick.RemoveAllListeners();
        m_ResetButton.onClick.AddListener(OnResetButtonClicked);
        m_LikeButton = GetComponentsInChildren<Button>(true)[4];
        m_LikeButton.onClick.RemoveAllListeners();
        m_LikeButton.onClick.AddListener(OnLikeButtonClicked);
        m_LanguageButton = GetComponentsInChildren<Button>(true).First(b => b.name.Equals("LanguageSelect"));
        m_LanguageButton.onClick.RemoveAllListeners();
        m_LanguageButton.onClick.AddListener(OnLanguageButtonClicked);
        // Without the includeInactive flag only active switches are collected, and indexes up to
        // TOGGLE_ADJUST (4) are used below.
        m_Toggles = Enumerable.ToList(GetComponentsInChildren<UISwitch>());
        base.Init(canvas, active);
        InitToggles();
    }

    public override void OnResume()
    {
        base.OnResume();
        TrackingManager.GetInstance().LogScreen(ScreenName.MORETAB);
    }

    public void InitToggles()
    {
        // All listeners are removed before the stored values are assigned, so any change event
        // raised while loading reaches no handler and does not write the value straight back.
        m_Toggles.ForEach(delegate(UISwitch t)
        {
            t.OnToggleChanged.RemoveAllListeners();
        });
        m_Toggles[TOGGLE_MUSIC].IsOn = SoundManager.GetInstance().MusicEnabled;
        m_Toggles[TOGGLE_SOUND].IsOn = SoundManager.GetInstance().SoundEnabled;
        m_Toggles[TOGGLE_TRACKING].IsOn = TrackingManager.GetInstance().CanSend;
        m_Toggles[TOGGLE_ADJUST].IsOn = AdJustManager.GetInstance().Enabled;
        // The Adjust switch's parent is hidden, but its value and listener are still set like the
        // others.
        m_Toggles[TOGGLE_ADJUST].transform.parent.SetVisible(false);
        // The push setting lives in Options under this key and defaults to on when nothing has
        // been stored.
        m_Toggles[TOGGLE_PUSH].IsOn = Options.GetInstance().GetBool("4j06C448jI", true);
        m_Toggles[TOGGLE_MUSIC].OnToggleChanged.AddListener(delegate
        {
            OnToggleChanged(TOGGLE_MUSIC);
        });
        m_Toggles[TOGGLE_SOUND].OnToggleChanged.AddListener(delegate
        {
            OnToggleChanged(TOGGLE_SOUND);
        });
        m_Toggles[TOGGLE_PUSH].OnToggleChanged.AddListener(delegate
        {
            OnToggleChanged(TOGGLE_PUSH);
        });
        m_Toggles[TOGGLE_TRACKING].OnToggleChanged.AddListener(delegate
        {
            OnToggleChanged(TOGGLE_TRACKING);
        });
        m_Toggles[TOGGLE_ADJUST].OnToggleChanged.AddListener(delegate
        {
            OnToggleChanged(TOGGLE_ADJUST);
        });
    }

    /// <summary>
    /// Each case copies the current IsOn of the named switch into its manager; ids not listed do
    /// nothing. Push has side effects: off clears all scheduled notifications, on rebuilds them
    /// through GameManager, and either way the new state is logged as "1" or "0".
    /// </summary>
    public void OnToggleChanged(int id)
    {
        switch (id)
        {
            case TOGGLE_SOUND:
                SoundManager.GetInstance().SoundEnabled = m_Toggles[TOGGLE_SOUND].IsOn;
                break;
            case TOGGLE_MUSIC:
                SoundManager.GetInstance().MusicEnabled = m_Toggles[TOGGLE_MUSIC].IsOn;
                break;
            case TOGGLE_PUSH:
                Options.GetInstance().SetBool("4j06C448jI", m_Toggles[TOGGLE_PUSH].IsOn);
                if (!m_Toggles[TOGGLE_PUSH].IsOn)
                {
                    NotificationManager.ClearAll();
                }
                else
                {
                    GameManager.GetInstance().SetupNotifications();
                }
                TrackingManager.GetInstance().LogEvent(TrackingCategory.MAINMENUE, TrackingAction.PUSHOPTION, TrackingLabel.SWITCH, CustomDimension.PUSCHENABLED, m_Toggles[TOGGLE_PUSH].IsOn ? "1" : "0");
                break;
            case TOGGLE_TRACKING:
                TrackingManager.GetInstance().CanSend = m_Toggles[TOGGLE_TRACKING].IsOn;
                break;
            case TOGGLE_ADJUST:
                AdJustManager.GetInstance().EnableAdjust(m_Toggles[TOGGLE_ADJUST].IsOn);
                break;
        }
    }

    public void OnResetButtonClicked()
    {
        // The reset is not done here. The dialog's callback, OnDialogClicked, receives the chosen
        // button id.
        DialogManager.GetInstance().CreateDualDialog(LanguageManager.GetInstance().GetString("dialog_reset_game_title"), LanguageManager.GetInstance().GetString("dialog_reset_game_message"), 2, SoundTag.FX_UI_NOTIFICATION_ERROR, "Textures/UI/ui_icon_dialog_question", OnDialogClicked);
    }

    public void OnLikeButtonClicked()
    {
    }

    public void OnLanguageButtonClicked()
    {
        DialogManager.GetInstance().CreateLanguageSelectDialog();
    }

    public void OnDialogClicked(UIDialog dialog, int id)
    {
        // Only id 1 resets. The main menu is deactivated before ResetGame(false) is called.
        if (id == 1)
        {
            TrackingManager.GetInstance().LogEvent(TrackingCategory.MAINMENUE, TrackingAction.RESETGAME);
            GameManager.GetInstance().Market.UI_ADAPTER.MainMenu.IsActive = false;
            GameManager.GetInstance().ResetGame(false);
        }
    }
}
