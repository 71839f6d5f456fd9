using UnityEngine;
using UnityEngine.UI;

// NOTE: One trophy of the trophies tab: its icon (achieved or not) and title; new while achieved but not yet seen.
public class UITrophyItem : UIComponent
{
    private Button m_Button;
    private Image m_Icon;
    private Text m_Title;

    public AchievableEntity Entity { get; private set; }

    public int Index { get; private set; }

    public bool IsNew { get; private set; }

    public Button Button
    {
        get { return m_Button ?? (m_Button = GetComponentInChildren<Button>(true)); }
    }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);
        m_Icon = Button.GetComponent<Image>();
        m_Title = GetComponentInChildren<Text>(true);
    }

    public void SetEntity(AchievableEntity entity, int index)
    {
        Entity = entity;
        Index = index;
        IsNew = !entity.IsPending && !entity.Noticed;
        m_Icon.sprite = entity.GetIcon(!entity.IsPending);
        m_Title.text = entity.GetTitle();
    }
}
