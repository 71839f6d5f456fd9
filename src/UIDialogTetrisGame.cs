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
           m_CloseButton.onClick.AddListener( () => {OnButtonClick(-1);});
       }
    }

    protected override void Invalidate()
    {
        base.Invalidate();

        m_TextHeader.text = LanguageManager.GetInstance().GetString(string.Format("dialog_tetris_game_{0}_title", Type ));
        m_TextMessage.Key = string.Format("dialog_tetris_game_{0}_message",Type);
        m_CloseButton.gameObject.SetActive( Type == 1);
       
        m_ImageHeaderIcon.sprite = (Type == 1) ? Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/UI/ui_icon_dialog_wastepress") :
                                   (Type == 2) ? Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/UI/ui_icon_dialog_wastepress") :
                                                 Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/UI/ui_icon_dialog_lukas_sad");

        m_CountdownBar.gameObject.SetActive(false);
        m_ImagePreviewIcon.gameObject.SetActive(false);

        m_Reward.gameObject.SetActive(Type == 2);
        m_Reward.transform.parent.parent.gameObject.SetActive(Type == 2);
        
        VerticalLayoutGroup layoutGroup = Content.GetChild(1).GetChild(2).GetComponent<VerticalLayoutGroup>();
        layoutGroup.padding.bottom = (Type == 3) ? 50 : 100;
        layoutGroup.spacing = (Type == 1) ? 10 : 0;

        if (Type == 2)
        {
            m_Reward.SetReward(Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/UI/ui_icon_cardbox"), Reward);
        }
    }
}
