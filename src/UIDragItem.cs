/*
 * Shows a dragged item's sprite at a square size, with an optional particle effect. The effect is
 * created on first use and replayed after that.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDragItem : UIComponent
{
    const float DEFAULT_SIZE = 100f;
    const float DEFAULT_EFFECT_SCALE = 0.5f;

	Image m_Image;
	Effect m_Effect;
	
	
	public override void Init(CanvasTag canvas, bool active = true)
	{
		base.Init(canvas, active);
		
		//cache
		m_Image = GetComponentInChildren<Image>(true);
	}
	
	
	public void SetSprite(Sprite sprite, bool hasEffect = true, float size = DEFAULT_SIZE)
	{
		m_Image.sprite = sprite;
        // Width and height both take size, so the image is always square, 100 by 100 by default.
        m_Image.TryGetRectTransform().sizeDelta = new Vector2(size, size);
        if (hasEffect)
        {
            PlayEffect();
        }
	}

    void PlayEffect()
    {
        // The effect is created only once and reused on later calls.
        if (null == m_Effect)
        {
            m_Effect = Singleton<EffectManager>.GetInstance().CreateEffect(EffectTag.DRAG_ITEM, Vector3.zero, m_Image.transform.parent);
            m_Effect.TryGetRectTransform().anchoredPosition = Vector2.zero;
            m_Effect.transform.localScale = new Vector3(DEFAULT_EFFECT_SCALE,DEFAULT_EFFECT_SCALE,DEFAULT_EFFECT_SCALE);
            // It is moved to the last sibling so it draws above the item image, which shares the
            // same parent.
            m_Effect.transform.SetAsLastSibling();
        }

        m_Effect.Play();
    }
}
