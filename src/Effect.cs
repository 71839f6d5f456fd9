/*
 * A particle effect prefab that is identified by an EffectTag plus an optional sub tag and
 * controls the ParticleSystems on its children. Properties that read playback state look only at
 * the first system found, while setters write to every system. An effect can remove itself after a
 * serialized duration, after its first system's duration, or after a two-step delay. FixTag
 * derives the tag from the GameObject's name.
 */
using UnityEngine;

using System.Linq;
using UnityEngine.UI.Extensions;
using UnityEngine.Rendering;

public class Effect : MonoBehaviour
{
	#region Properties

	[SerializeField]
    private EffectTag m_Tag;

	[SerializeField]
	private string m_SubTag;

	[SerializeField]
	private float m_Duration;

    public EffectTag Tag
    {
        get
        {
			return m_Tag;
        }
    }

	public string SubTag
	{
		get
		{
			return m_SubTag;
		}
	}

	public string ComplexTag
	{
		get 
		{
			return GetComplexTag(Tag, SubTag);
		}
	}

	public float Duration
    {
        get
        {
			return m_Duration;
        }
    }

	private ParticleSystem[] m_Particles;

	public ParticleSystem[] Particles
	{
		get 
		{
			// Cached on first use; including inactive children finds systems that are switched off
			// in the prefab.
			return m_Particles ?? (m_Particles = GetComponentsInChildren<ParticleSystem>(true));
		}
	}

	private UIParticleSystem[] m_UIParticles;

	public UIParticleSystem[] UIParticles
	{
		get 
		{
			return m_UIParticles ?? (m_UIParticles = GetComponentsInChildren<UIParticleSystem>(true));
		}
	}

	public bool PlayOnAwake
	{
		get
		{
			// Reads only the first system and throws if there is none; the setter below writes to
			// all of them.
			return Particles[0].playOnAwake;
		}
		set
		{
			Particles.ToList().ForEach(p => p.playOnAwake = value);
		}
	}

	public bool Loop
	{
		get
		{
			return Particles[0].loop;
		}
		set
		{
			Particles.ToList().ForEach(p => p.loop = value);
		}
	}

	public bool IsPlaying
	{
		get 
		{
			return Particles[0].isPlaying;
		}
	}

	public bool IsUI
	{
		get
		{
			return !UIParticles.NullOrEmpty();
		}
	}

	public static string GetComplexTag(EffectTag tag, string subTag)
	{
		// For a tag named FOO, subTag "big" gives "FOO_big", while a null or empty subTag gives
		// just "FOO". This string is the key Effectable caches effects under.
		return tag + (subTag.NullOrEmpty() ? string.Empty : "_" + subTag);
	}

	#endregion

	#region Methods

	public void Init()
	{
		// A duration of zero or less means the effect stays until something destroys it.
		if (m_Duration > 0)
		{
			Destroy(gameObject, m_Duration);
		}
	}

	public void Init(EffectTag tag, string subTag, float duration)
	{
		m_Tag = tag;
		m_SubTag = subTag;
		// A duration of zero or less keeps the serialized value.
		m_Duration = duration > 0 ? duration : m_Duration;

		Init();
	}

    public void Play()
    {
		// ParticleSystem.Play includes child systems by default, so starting the first system also
		// starts the ones nested under it.
		Particles[0].Play();
    }

    public void Pause()
    {
		Particles[0].Pause();
    }

    public void Stop(bool immediately = false)
    {
		if (Particles == null || Particles.Length <= 0 || Particles[0] == null)
		{
			return;
		}
		
		Particles[0].Stop();

        if (immediately) //kills the particle immediately
        {
			// Clear removes the particles that are still alive instead of letting them fade out.
			Particles[0].Clear();
		}
    }

    public void Destroy(bool immediately = false)
    {
        // Turning off looping first lets the stopped systems finish, so the delay below can end.
        Loop = false;

        Stop(immediately);

        Destroy(gameObject, Particles[0].duration);
    }

    public void DestroyDelayed(float delay)
    {
        m_PendingDestroyDelay = delay;
        // Invoke by name calls the private parameterless overload. With a delay of 2, the effect
        // stops at 2 s and the object is destroyed at 4 s, because the stored delay is applied
        // again.
        Invoke("DestroyDelayed", delay);
    }

    private void DestroyDelayed()
    {
        Loop = false;

        Stop(false);

        Destroy(gameObject, m_PendingDestroyDelay);
    }

	public void FixTag()
	{
		foreach (EffectTag tag in System.Enum.GetValues(typeof(EffectTag)) as EffectTag[])
		{
			// The first enum value, in Enum.GetValues order, whose lowercased name forms a prefix
			// of "effect_<tag>" wins. A tag "fo" listed before "foo" would therefore claim an
			// object named "Effect_Foo".
			if (name.ToLower().StartsWith("effect_" + tag.ToString().ToLower()))
			{
				m_Tag = tag;
				break;
			}
		}
	}

	public override string ToString ()
	{
		return "Effect[Tag: " + m_Tag + ", Duration: " + m_Duration + "]";
	}

	#endregion

	#region Attributes

	private float m_PendingDestroyDelay;

	#endregion
}
