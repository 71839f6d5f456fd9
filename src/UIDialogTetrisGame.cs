/*
 * Configures the tetris mini-game dialog for the start, reward and failed types. Init wires the
 * optional close button to report -1. Invalidate then derives the header text, message key, icons,
 * which widgets are visible and the layout spacing from Type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogTetrisGame : UIDialogMiniGame
{
   [SerializeField]
    private Button m_CloseButton;

    public override void Init(int type, int reward, DialogManager.OnDialogClickListener listener, bool cancelable = true, int duration = 0)
    {
       base.Init( type, reward, listener, cancelable, duration);
       if( m_CloseButton != null)
       {
           m_CloseButton.onClick.RemoveAllListeners();
           // The close button reports -1, a different value from the dialog's other buttons; the
           // listeners are cleared first so that calling Init again does not stack callbacks.
           m_CloseButton.onClick.AddListener( () => {OnButtonClick(-1);});
       }
    }

    protected override void Invalidate()
    {
        base.Invalidate();

        // Text keys embed the type number, so each type needs matching
        // "dialog_tetris_game_N_title" and "_message" entries.
        m_TextHeader.text = LanguageManager.GetInstance().GetString(string.Format("dialog_tetris_game_{0}_title", Type ));
        m_TextMessage.Key = string.Format("dialog_tetris_game_{0}_message",Type);
        // The close button is shown only on the start screen.
        m_CloseButton.gameObject.SetActive( Type == TYPE_START);
       
        // Start and reward share one header icon; every other type, failed included, gets the sad
        // icon.
        m_ImageHeaderIcon.sprite = (Type == TYPE_START) ? Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/UI/ui_icon_dialog_wastepress") :
                                   (Type == TYPE_REWARD) ? Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/UI/ui_icon_dialog_wastepress") :
                                                 Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/UI/ui_icon_dialog_lukas_sad");

        m_CountdownBar.gameObject.SetActive(false);
        m_ImagePreviewIcon.gameObject.SetActive(false);

        m_Reward.gameObject.SetActive(Type == TYPE_REWARD);
        // The reward's grandparent is toggled as well, so its enclosing row is hidden too when
        // there is no reward.
        m_Reward.transform.parent.parent.gameObject.SetActive(Type == TYPE_REWARD);
        
        // Assumes a fixed hierarchy under Content: the third child of the second child holds the
        // vertical layout.
        VerticalLayoutGroup layoutGroup = Content.GetChild(1).GetChild(2).GetComponent<VerticalLayoutGroup>();
        // Failed dialogs get 50 bottom padding and the other types 100; only the start type gets
        // 10 spacing.
        layoutGroup.padding.bottom = (Type == TYPE_FAILED) ? 50 : 100;
        layoutGroup.spacing = (Type == TYPE_START) ? 10 : 0;

        if (Type == TYPE_REWARD)
        {
            m_Reward.SetReward(Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/UI/ui_icon_cardbox"), Reward);
        }
    }
}
