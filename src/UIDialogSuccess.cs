/*
 * Shows a success dialog that closes itself after a set time. The CanvasTag Init override finds,
 * by child name, the image named "icon" and the transform named "effect". The listener overloads
 * set the icon sprite, optionally play a sound, and schedule Dismiss. Update spins the effect
 * while the dialog is active. Dismiss reports button 0 and then runs the stored callback.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogSuccess : UIDialog
{
	const float EFFECT_SPEED = 20f;

	Image m_ImgIcon;
	RectTransform m_Effect;
	Action m_Action;
	
	public override void Init(CanvasTag canvas, bool active = true)
	{
        base.Init(canvas, active);

		// caching
		Image[] images = GetComponentsInChildren<Image>(true);
		// First throws if no child, inactive ones included, has the name "icon" in any letter
		// case, so the prefab must contain one; the same holds for "effect" below.
		m_ImgIcon = images.First(t => t.name.ToLower() == "icon");				
		RectTransform[] rectTransformArray = GetComponentsInChildren<RectTransform>(true);
		m_Effect = rectTransformArray.First(t => t.name.ToLower() == "effect");	
	}

	public void Init(DialogManager.OnDialogClickListener listener, string spriteResId, Action action, float duration, bool playSound = true)
    {
		Init(listener, false, false, false, true);

		m_Action = action;

        m_ImgIcon.sprite = Singleton<SpriteLoader>.GetInstance().TryGetSprite(spriteResId);
        if (playSound)
            Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_QUEST_DONE, false);

        // The method is named as a string, so renaming Dismiss breaks this scheduled call without
        // a compile error.
        Invoke("Dismiss", duration);
    }

    public void Init(DialogManager.OnDialogClickListener listener, string spriteResId, EffectTag effectTag, Action action, float duration, bool playSound = true)
    {
        // Runs the basic overload first so the icon exists with its sprite; the effect is then
        // parented to the icon and reset to its local origin at unit scale.
        Init(listener, spriteResId, action, duration, playSound);
        Effect effect = Singleton<EffectManager>.GetInstance().CreateEffect( effectTag, Vector3.zero, m_ImgIcon.transform);
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one;
    }
	
	public void Update()
	{
		// rotation effect
		if(IsActive && null != m_Effect)
			m_Effect.transform.Rotate(Vector3.forward, Time.deltaTime * EFFECT_SPEED);
	}


	void Dismiss()
    {
        // The button result is reported before the callback runs.
        OnButtonClick(0);

        if (null != m_Action)
            m_Action();
    }
}
