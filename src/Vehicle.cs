/*
 * Controls a clickable car sprite that either stays parked or moves in a straight line from an
 * origin to a destination. Init must run first: it finds the front and back sprites, picks colors
 * and a random speed, and sets which side faces the viewer. A caller advances a moving car by
 * calling Locomotion, which raises OnDestinationReachedEvent when the car is within half a unit of
 * its destination. Clicking a parked car plays its click animation and recolors it, while clicking
 * a moving car starts a short speed boost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Animator))]
public class Vehicle : InputEventBehaviour
{
    /// <summary>
    /// The number of color slots: sprites whose names end in _c1 or _c2 are tinted.
    /// </summary>
    private const float COLOR_COUNT = 2f;
    private const float SPEED_MINIMUM = .035f;
    private const float SPEED_MAXIMUM = .05f;
    /// <summary>
    /// Added to Speed on each Locomotion call during a boost; it more than doubles the slowest
    /// car's speed of 0.035.
    /// </summary>
    private const float SPEED_UP = .04f;
    /// <summary>
    /// A boost runs from progress 0 to 1 in these steps, which takes about 40 Locomotion calls. An
    /// exhaust puff is spawned when progress has moved more than 0.25 past the previous puff.
    /// </summary>
    private const float SPEED_UP_PROGRESS_INTERVAL = 0.025f;
    private const float SPEED_UP_EXHAUST_INTERVAL = .25f;
    private const float DESTINATION_TRIGGER_DISTANCE = 0.5f;

    private const string ANIM_TRIGGER_CLICK = "Click";

    private static readonly Color[] COLORS = {
        ColorExtensions.ToColor("#04a4ce"),
        ColorExtensions.ToColor("#f9cc4d"),
        ColorExtensions.ToColor("#cd576f"),
        ColorExtensions.ToColor("#7fcae4"),
        ColorExtensions.ToColor("#f2863c"),
        ColorExtensions.ToColor("#f95e5e"),
        ColorExtensions.ToColor("#89be42"),
        ColorExtensions.ToColor("#54355e"),
        ColorExtensions.ToColor("#25a599")
    };

    private bool m_IsBack;
    private Transform Front { get; set; }
    private Transform Back { get; set; }
    
    public VehicleTag Type { get; private set; }
    
    private Transform m_Origin, m_Destination;
    private Vector3 m_Direction;

    public bool IsBack
    {
        get { return m_IsBack;}
        set { m_IsBack = value; OnBackChanged(value);}
    }

    public float Speed { get; set; }
    public bool IsParking { get { return m_Destination == null; } }

    private BoxCollider m_Collider;
    public bool IsClickable
    {
        get { return m_Collider.enabled; }
        set { m_Collider.enabled = value; }
    }

    private float m_SpeedUpProgress = 1F;
    public bool IsSpeedUp { get { return m_SpeedUpProgress < 1; } }
    private float m_LatestExhaustProgress;

    public delegate void OnDestinationReachedListener(Vehicle vehicle);
    public event OnDestinationReachedListener OnDestinationReachedEvent;

    private Animator m_Animator;

    public void Init(VehicleTag type, Transform origin, Transform destination, bool isBack = false)
    {
        // Expects child 0 to hold the sprites, with the front view as its child 0 and the back
        // view as its child 1.
        var sprite = transform.GetChild(0);
        Front = sprite.GetChild(0);
        Back = sprite.GetChild(1);

        sprite.localRotation = Quaternion.Euler(new Vector3(35, 45, 0));

        Colorize();

        Speed = Random.Range(SPEED_MINIMUM, SPEED_MAXIMUM);

        Type = type;
        m_Origin = origin;
        m_Destination = destination;

        // Direction stays zero when either end is missing, so a parked car never moves.
        m_Direction = m_Origin != null && m_Destination != null ? (m_Destination.position - m_Origin.position).normalized : Vector3.zero;
        m_Collider = GetComponentInChildren<BoxCollider>();
        m_Animator = GetComponentInChildren<Animator>(true);
        m_Animator.enabled = true;

        if(IsParking)
        {
            // A parked car needs an origin, whose rotation and scale are reset here.
            m_Origin.localRotation = Quaternion.Euler(Vector3.zero);
            m_Origin.localScale = Vector3.one;
        }

        // A moving car shows its back when the destination lies to the right of the origin. For
        // example, origin x 2 and destination x 5 give a positive difference, so the back view is
        // shown.
        IsBack = IsParking ? isBack : destination.position.x - origin.position.x > 0;
    }

    public override void OnSingleClick(PointerEventData eventData)
    {
        base.OnSingleClick(eventData);

        if(IsParking)
        {
            m_Animator.SetTrigger(ANIM_TRIGGER_CLICK);
            Colorize();
            SoundManager.GetInstance().Play(SoundTag.FX_ENVIRONMENT_PARKING_CAR);
        }
        else
        {
            SpeedUp();
        }
    }

    public void OnBackChanged(bool isBack)
    {
        Front.gameObject.SetActive(!isBack);
        Back.gameObject.SetActive(isBack);
    }

    void OnDestinationReached()
    {
        if(OnDestinationReachedEvent != null)
        {
            OnDestinationReachedEvent(this);
        }
    }

    void OnSpeedUpEnds()
    {
    }

    public void Locomotion()
    {
        if(!IsParking)
        {
            if (IsSpeedUp)
            {
                transform.position = transform.position + m_Direction * ((Speed + GetSpeedUpFactor()));
                m_SpeedUpProgress += SPEED_UP_PROGRESS_INTERVAL;

                if (m_SpeedUpProgress - m_LatestExhaustProgress > SPEED_UP_EXHAUST_INTERVAL)
                {
                    m_LatestExhaustProgress = m_SpeedUpProgress;
                    EffectManager.GetInstance().CreateEffect(EffectTag.EXHAUST, transform.position + new Vector3(1f, 0f, 1f), null, 0f);
                }

                if (!IsSpeedUp)
                {
                    OnSpeedUpEnds();
                }
            }
            else
            {
                transform.position = transform.position + m_Direction * Speed;
            }

            // This is checked on every call, so the event fires again on each call while the car
            // stays within range.
            if (Vector3.Distance(transform.position, m_Destination.position) < DESTINATION_TRIGGER_DISTANCE)
            {
                OnDestinationReached();
            }
        }
    }

    public void SpeedUp()
    {
        // A click during a boost does not restart it.
        if(IsSpeedUp) return;

        m_SpeedUpProgress = 0F;
        // Starting at -1 makes the first boosted step spawn a puff, since 0.025 minus -1 exceeds
        // 0.25.
        m_LatestExhaustProgress = -1;

        if (UnityEngine.Random.value < 0.5f)
        {
            SoundManager.GetInstance().Play(SoundTag.FX_UPGRADE_PARKING);
        }
    }

    float GetSpeedUpFactor()
    {
        return SPEED_UP;
    }

    void Colorize()
    {
        var colors = new List<Color>();
        var sprites = GetComponentsInChildren<SpriteRenderer>(true);

        for (int i = 0; i < COLOR_COUNT; ++i)
        {
            Color c = Color.white;

            // Draws again while the color repeats an earlier pick, unless every palette color is
            // already used, so the two slots get different colors.
            do
            {
                c = COLORS.Random();
            }
            while (colors.Contains(c) && colors.Count < COLORS.Length);

            colors.Add(c);

            sprites
                .Where(s => s.name.ToLower().EndsWith("_c" + (i + 1)))
                .ToList()
                .ForEach(s =>
                    {
                        s.color = c;
                    }
                );
        }
    }
}
