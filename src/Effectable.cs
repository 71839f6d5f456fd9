/*
 * A base behaviour that gives an entity one cached Effect per complex tag. The EffectManager
 * creates each effect one unit above the object and parents it to the object's transform. Playing
 * creates the effect on first use, while stopping acts only on an effect that already exists.
 */
using System.Collections.Generic;

public abstract class Effectable : EntityBehaviour
{
	private Dictionary<string, Effect> m_Effects = new Dictionary<string, Effect>();

	public override void Init(Entity entity)
	{
		base.Init(entity);
	}

	private Effect GetOrAddEffect(EffectTag tag, string subTag = null)
	{
		// Uses the same key format as Effect.ComplexTag, so a null subTag and an empty one share
		// one entry.
		string absTag = Effect.GetComplexTag(tag, subTag);

		if (!m_Effects.ContainsKey(absTag))
		{
			m_Effects[absTag] = Singleton<EffectManager>.GetInstance().CreateEffect(tag, subTag, transform.position + new UnityEngine.Vector3(0f, 1f, 0f), this.transform);
		}

		return m_Effects[absTag];
	}

	public void PlayEffect(EffectTag tag, string subTag = null)
	{
		Effect effect = GetOrAddEffect(tag, subTag);
		effect.Play();
	}

	public void StopEffect(EffectTag tag, string subTag = null, bool immediately = false)
	{
		string tagValue = Effect.GetComplexTag(tag, subTag);

		// Stopping never creates an effect, so stopping one that was never played does nothing.
		if (m_Effects.ContainsKey(tagValue))
		{
			m_Effects[tagValue].Stop(immediately);
		}
	}
}
