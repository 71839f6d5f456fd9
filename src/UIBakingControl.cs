/*
 * A tappable control that cycles a level from 1 through 3 and back to 1. It updates a background
 * sprite and a switch rotation for each level, then raises OnLevelChangedEvent.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIBakingControl : UIComponent
{
    public const int MIN_LEVEL = 1;
    public const int MAX_LEVEL = 3;
    public static float[] SCALE_FILL_AMOUNT = new float[] { 0.27f, 0.71f, 1f };
    public static float[] SWITCH_ROTATION = new float[] { 62, 0, -62 };

    public delegate void OnLevelChangedListener(int level);
    public event OnLevelChangedListener OnLevelChangedEvent;

    public int Level
    {
        get { return m_Level; }
        // Assigning the current value does nothing, so Reset at level 1 raises no event.
        set { if (m_Level != value) { OnLevelChanged(value); } }
    }

    private Image m_ImageScale;
    private Image m_ImageSwitch;
    private int m_Level = MIN_LEVEL;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);
        Content.GetComponent<CanvasGroup>().blocksRaycasts = true;

        var images = Content.GetComponentsInChildren<Image>(true);
        m_ImageScale = images.First(i => i.name == "Background");
        // LINQ First throws unless images named Background and Switch exist under Content.
        m_ImageSwitch = images.First(i => i.name == "Switch");
        m_ImageScale.fillAmount = SCALE_FILL_AMOUNT[0];
        m_ImageSwitch.transform.localRotation = Quaternion.Euler(0, 0, SWITCH_ROTATION[0]);
    }

    public void Reset()
    {
        Level = MIN_LEVEL;
    }

    public override void OnClick(int id)
    {
        base.OnClick(id);
        Switch();
    }

    public void OnLevelChanged(int level)
    {
        // Out-of-range values are clamped. The visuals are refreshed before the event fires.
        m_Level = Mathf.Clamp(level, MIN_LEVEL, MAX_LEVEL);
        NotifyDataSetChanged();

        if (OnLevelChangedEvent != null)
        {
            OnLevelChangedEvent.Invoke(m_Level);
        }
    }

    public void Switch()
    {
        // The level goes 1 → 2 → 3 → 1.
        Level = (Level < MAX_LEVEL) ? Level + 1 : MIN_LEVEL;
        SoundManager.GetInstance().Play(SoundTag.FX_UI_BUTTON_TAP, false, 1f);
    }

    public override void NotifyDataSetChanged()
    {
        base.NotifyDataSetChanged();
        m_ImageScale.sprite = SpriteLoader.GetInstance().TryGetSprite("Textures/Baking/Baking_control_" + Level);
        // The level indexes the rotation table, so level 1 gives 62 degrees, level 2 gives 0 and
        // level 3 gives -62.
        m_ImageSwitch.transform.localRotation = Quaternion.Euler(0, 0, SWITCH_ROTATION[Level - 1]);
    }
}
