using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// NOTE: A bar showing a value 0..1 in its Image named "Fill" (in StepCount steps if set; coloured from
// progress_start over progress_center to progress_end with UseGradiant), with icons (Images named "Icon…", in
// hierarchy order) of which SetIconEnabled shows one; a click on its Button reports id 0.
public class UIProgressBar : UIComponent
{
    [SerializeField]
    private int m_StepCount;

    private Image m_Fill;
    private Image[] m_Icons;
    private float m_Value;

    public bool UseGradiant { get; set; }

    public int StepCount
    {
        get { return m_StepCount; }
        set { m_StepCount = value; }
    }

    private Image Fill
    {
        get { return m_Fill ?? (m_Fill = GetComponentsInChildren<Image>(true).FirstOrDefault(i => i.name.ToLower() == "fill")); }
    }

    private Image[] Icons
    {
        get { return m_Icons ?? (m_Icons = GetComponentsInChildren<Image>(true).Where(i => i.name.ToLower().StartsWith("icon")).ToArray()); }
    }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);
        Button button = GetComponentInChildren<Button>(true);
        if (button != null)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => OnClick(0));
        }
    }

    public void SetValue(float value)
    {
        m_Value = Mathf.Clamp01(value);
        float shown = m_StepCount > 0 ? Mathf.Round(m_Value * m_StepCount) / m_StepCount : m_Value;
        Fill.fillAmount = shown;
        if (UseGradiant)
        {
            ResourceManager resources = ResourceManager.GetInstance();
            Fill.color = shown < 0.5f
                ? Color.Lerp(resources.GetColor("progress_start"), resources.GetColor("progress_center"), shown * 2f)
                : Color.Lerp(resources.GetColor("progress_center"), resources.GetColor("progress_end"), (shown - 0.5f) * 2f);
        }
    }

    public float GetValue()
    {
        return m_Value;
    }

    public void SetPreferenceValue(int value, int max)
    {
        SetValue(max > 0 ? (float)value / max : 0f);
    }

    public void SetIcon(Sprite sprite, int index)
    {
        Icons[index].sprite = sprite;
    }

    public void SetIconEnabled(int index)
    {
        for (int i = 0; i < Icons.Length; i++)
        {
            Icons[i].gameObject.SetActive(i == index);
        }
    }
}
