using UnityEngine.UI;

// NOTE: The cancel button shown in construction mode; a click reports ButtonId.CANCEL.
public class UICancel : UIComponent
{
    public enum ButtonId { CANCEL = 0 }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);
        Button button = GetComponentInChildren<Button>(true);
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => OnClick((int)ButtonId.CANCEL));
    }
}
