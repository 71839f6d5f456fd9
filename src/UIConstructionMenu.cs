/*
 * Shows a floating menu of rotate, sell and apply buttons above a placed element. Awake collects
 * the child buttons in hierarchy order, styles them and routes each click to OnClick with its
 * BUTTON_* id. SetSellButtonEnabled rearranges the buttons depending on whether sell is offered,
 * and it also advances tutorial help steps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIConstructionMenu : UIComponent {
	public const int BUTTON_ROTATE = 0;
	public const int BUTTON_SELL = 1;
	public const int BUTTON_APPLY = 2;
	/// <summary>
	/// The enum values equal the int constants, so either form indexes the same button.
	/// </summary>
	public enum ButtonId { ROTATE = BUTTON_ROTATE, SELL = BUTTON_SELL, APPLY = BUTTON_APPLY }

	private List<Button> m_Buttons;

	/// <summary>
	/// Correct only while the hierarchy order of child Buttons matches the BUTTON_* constants.
	/// </summary>
	private Button this[int index] {
		get { return m_Buttons[index]; }
	}

	public override void Awake() {
		base.Awake();
		m_Buttons = GetComponentsInChildren<Button>().ToList();
		m_Buttons.ForEach(b => b.SetStateColors(ColorSetSecondary));
		m_Buttons.ForEach(b => b.onClick.RemoveAllListeners());
		this[BUTTON_ROTATE].onClick.AddListener(() => OnClick(BUTTON_ROTATE));
		this[BUTTON_SELL].onClick.AddListener(() => OnClick(BUTTON_SELL));
		this[BUTTON_APPLY].onClick.AddListener(() => OnClick(BUTTON_APPLY));
	}

	public void UpdatePosition(Element element) {
		// Lifts the menu above the element's top; for example, height 2 gives an offset of (0,
		// 2.75, 0).
		SetPosition(element, new Vector3(0f, 1f, 0f) * (element.Height + 0.75f));
	}

	public void SetSellButtonEnabled(bool enable, Element element) {
		// Moves and hides each button's parent object, not the Button itself.
		this[BUTTON_SELL].transform.parent.gameObject.SetActive(enable);
		if (enable) {
			// With sell shown, the buttons form an arc: rotate on the left, sell raised in the
			// middle, apply on the right. Without sell, rotate and apply sit closer together at
			// ±0.75 and are raised by 0.5.
			this[BUTTON_ROTATE].transform.parent.localPosition = new Vector3(-1.1f, 0f, 0f);
			this[BUTTON_SELL].transform.parent.localPosition = new Vector3(0f, 0.75f, 0f);
			this[BUTTON_APPLY].transform.parent.localPosition = new Vector3(1.1f, 0f, 0f);
		} else {
			this[BUTTON_ROTATE].transform.parent.localPosition = new Vector3(-0.75f, 0.5f, 0f);
			this[BUTTON_APPLY].transform.parent.localPosition = new Vector3(0.75f, 0.5f, 0f);
		}
		// If ELEMENTS_1 help is active, only that step is validated. Otherwise the camera centers
		// on the element, using its position with Y and Z switched plus (1, 0, 1), only when sell
		// is shown and ELEMENTS_4 validates.
		if (Help.GetInstance().IsActive(HelpTag.ELEMENTS_1)) {
			Help.GetInstance().Validate(this, HelpTag.ELEMENTS_1, null, 0.5f);
		} else if (enable && Help.GetInstance().Validate(this, HelpTag.ELEMENTS_4, null, 0.75f)) {
			UI.GetInstance().CameraController.CenterCamera((element.Position.SwitchYZ() + new Vector3(1f, 0f, 1f)), CameraController.ZoomFocus, true, null);
		}
	}
}
