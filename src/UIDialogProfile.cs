/*
 * Lets the player edit the market name and player name and pick one of AVATAR_COUNT avatars,
 * saving them to the market and to PlayerManager when button id 1 is clicked. The canvas Init
 * binds the widgets and preloads the avatar sprites. The listener Init then fills the fields from
 * current data and sets the avatar id to 0 when none exists. The arrow buttons step through
 * avatars via SetCurrentAvatarIndex, which clamps the index and hides an arrow at either end.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogProfile : UIDialog
{
    public const int AVATAR_COUNT = 15;

    private InputField m_EditMarket;
    private InputField m_EditPlayer;
    private Image m_ImageAvatar;
    private Button m_ButtonLeft;
    private Button m_ButtonRight;

    private Sprite[] m_AvatarSprites;

    private string m_PlayerNameHint;
    private int m_CurrentAvatarIndex;

    public string MarketName
    {
        get { return m_EditMarket.text; } set { m_EditMarket.text = value; }
    }

    public string PlayerName
    {
        get { return m_EditPlayer.text; } set { m_EditPlayer.text = value; }
    }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);
        // The first active InputField in hierarchy order is taken as the market name field and the
        // second as the player name field, so the prefab must keep that order.
        InputField[] inputFields = GetComponentsInChildren<InputField>();
        m_EditMarket = inputFields[0];
        m_EditMarket.onValueChanged.RemoveAllListeners();
        m_EditMarket.onValueChanged.AddListener(OnMarketEditValueChanged);
        m_EditPlayer = inputFields[1];
        m_EditPlayer.onValueChanged.RemoveAllListeners();
        m_EditPlayer.onValueChanged.AddListener(OnPlayerEditValueChanged);
        Button[] buttons = GetComponentsInChildren<Button>(true);
        // First throws if no button named exactly "ButtonLeft" or "ButtonRight" exists, so those
        // names are required in the prefab.
        m_ButtonLeft = buttons.First(b => b.name.Equals("ButtonLeft"));
        m_ButtonLeft.onClick.RemoveAllListeners();
        m_ButtonLeft.onClick.AddListener(OnLeftClick);
        m_ButtonRight = buttons.First(b => b.name.Equals("ButtonRight"));
        m_ButtonRight.onClick.RemoveAllListeners();
        m_ButtonRight.onClick.AddListener(OnRightClick);
        Image[] images = GetComponentsInChildren<Image>(true);
        m_ImageAvatar = images.First(i => i.name.Equals("Avatar"));

        // Sprite paths are numbered from 1, so index 0 shows ui_avatar_1 and index 14 shows
        // ui_avatar_15.
        m_AvatarSprites = Enumerable.Range(0, AVATAR_COUNT).Select(i => SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_avatar_" + (i + 1))).ToArray();
    }

    public override void Init(DialogManager.OnDialogClickListener listener, bool cancelable = true, bool usePassiveMode = false, bool destroyOnDismiss = false, bool uiSensitive = true)
    {
        base.Init(listener, cancelable, usePassiveMode, destroyOnDismiss, uiSensitive);
        m_EditMarket.placeholder.GetComponent<Text>().text = LanguageManager.GetInstance().GetString("dialog_market_name_hint");
        m_EditMarket.text = Singleton<GameManager>.GetInstance().Market.Name;
        // The player field shows the current player name both as placeholder and as text.
        m_EditPlayer.placeholder.GetComponent<Text>().text = PlayerManager.GetInstance().GetPlayerName();
        m_EditPlayer.text = PlayerManager.GetInstance().GetPlayerName();
        if (!PlayerManager.GetInstance().HasPlayerAvatar())
        {
            PlayerManager.GetInstance().SetPlayerAvatarId(0);
        }
        SetCurrentAvatarIndex(PlayerManager.GetInstance().GetPlayerAvatarId());
    }

    public void OnLeftClick()
    {
        SetCurrentAvatarIndex(m_CurrentAvatarIndex - 1);
    }

    public void OnRightClick()
    {
        SetCurrentAvatarIndex(m_CurrentAvatarIndex + 1);
    }

    /// <summary>
    /// The base click handling runs for every id, but only id 1 saves. The market name is saved
    /// even when empty, an empty player name keeps the existing one, and the chosen avatar is
    /// stored before CreatePlayer is called.
    /// </summary>
    public override void OnButtonClick(int id)
    {
        base.OnButtonClick(id);
        if (id != 1)
        {
            return;
        }
        Singleton<GameManager>.GetInstance().Market.Name = MarketName;
        if (!PlayerName.NullOrEmpty())
        {
            PlayerManager.GetInstance().SetPlayerName(PlayerName);
        }
        PlayerManager.GetInstance().SetPlayerAvatarId(m_CurrentAvatarIndex);
        PlayerManager.GetInstance().CreatePlayer();
    }

    private void OnMarketEditValueChanged(string text)
    {
        m_EditMarket.text = text;
    }

    private void OnPlayerEditValueChanged(string text)
    {
        m_EditPlayer.text = text;
    }

    /// <summary>
    /// Any index, including a stored avatar id out of range, is clamped to 0 to 14. For example,
    /// pressing right at 14 asks for 15, which is clamped to 14, and the right arrow stays hidden.
    /// </summary>
    private void SetCurrentAvatarIndex(int index)
    {
        m_CurrentAvatarIndex = Mathf.Clamp(index, 0, AVATAR_COUNT - 1);
        m_ButtonLeft.gameObject.SetActive(m_CurrentAvatarIndex > 0);
        m_ButtonRight.gameObject.SetActive(m_CurrentAvatarIndex < AVATAR_COUNT - 1);
        m_ImageAvatar.sprite = m_AvatarSprites[m_CurrentAvatarIndex];
    }
}
