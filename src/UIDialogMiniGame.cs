/*
 * Shows a mini-game dialog whose start, reward or failed type sets its content height. The canvas
 * Init caches the buttons, header and preview images, message text, countdown bar and reward view.
 * The typed Init stores the type, reward and countdown time and calls Invalidate, which subclasses
 * may override.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogMiniGame : UIDialog
{
	public const int BUTTON_POSITIVE = 1;
	public const int BUTTON_START = 2;

	public const int TYPE_START = 1;
	public const int TYPE_REWARD = 2;
	public const int TYPE_FAILED = 3;

	/// <summary>
	/// Heights by type: START 500, REWARD 400, FAILED 360; Invalidate indexes with Type - 1, so
	/// Type must be 1 to 3.
	/// </summary>
	public static int[] DIALOG_HEIGHTS = new int[] { 500, 400, 360 };

	public int Type
	{
		get;
		private set;
	}

	public int Reward
	{
		get;
		private set;
	}

	protected LocalizedText m_TextHeader;

	protected Image m_ImageHeaderIcon;

    protected Image m_ImagePreviewIcon;

    protected UITimer m_CountdownBar;

	protected UIReward m_Reward;

	protected LocalizedText m_TextMessage;

	public override void Init(CanvasTag canvas, bool active = true)
	{
		base.Init(canvas, active);

		m_Buttons = GetComponentsInChildren<Button>(true).ToList();
		// Drops the second button found, inactive ones included, so index 1 afterwards is the
		// third button, which is wired to BUTTON_POSITIVE.
		m_Buttons.Remove(m_Buttons[1]);
		m_Buttons.ForEach(b => b.onClick.RemoveAllListeners());
		m_Buttons[0].onClick.AddListener(() => OnButtonClick(BUTTON_BACKGROUND));
		m_Buttons[1].onClick.AddListener(() => OnButtonClick(BUTTON_POSITIVE));

		LocalizedText[] texts = GetComponentsInChildren<LocalizedText>(true);

		m_TextHeader = texts[0];

		Image[] images = GetComponentsInChildren<Image>(true);
		m_ImageHeaderIcon = images.FirstOrDefault(i => i.name.ToLower() == "icon");
        m_ImagePreviewIcon = images.FirstOrDefault(i => i.name.ToLower() == "preview");

        RectTransform[] transforms = GetComponentsInChildren<RectTransform>(true);
		m_TextMessage = transforms.FirstOrDefault(t => t.name.ToLower() == "message").GetComponent<LocalizedText>();

		m_CountdownBar = GetComponentInChildren<UITimer>(true);
		m_Reward = GetComponentInChildren<UIReward>(true);
	}

	public virtual void Init(int type, int reward, DialogManager.OnDialogClickListener listener, bool cancelable = true, int duration = 0)
	{
		Init(listener, cancelable, true, false);
		Type = type;
		Reward = reward;
		m_CountdownBar.Time = duration;
		Invalidate();
	}

	protected virtual void Invalidate()
	{
		UpdateHeight(DIALOG_HEIGHTS[Type - 1]);
	}

	private void UpdateHeight(int height)
	{
		// An x of 0 makes the width match the span of the anchors; only the height is set.
		Content.GetChild(1).TryGetRectTransform().sizeDelta = new Vector2(0f, height);
	}

	private void UpdateCountdown(float remaining)
	{
		m_CountdownBar.Time = (int)remaining;
	}
}
