using System;
using System.Collections.Generic;
using UnityEngine;

// NOTE: A person of the market: gender, face variation and the colour slots of the avatar (each slot lists the
// colours to choose from; a spawned actor keeps the one chosen).
[Serializable]
public class ActorEntity : Entity
{
    [Serializable]
    public class ColorSlot
    {
        [SerializeField]
        private SColor[] m_Values = new SColor[0];

        public SColor[] Values
        {
            get { return m_Values; }
            set { m_Values = value; }
        }
    }

    [SerializeField]
    private bool m_IsMale;

    [SerializeField]
    private int m_Variation;

    [SerializeField]
    private List<ColorSlot> m_Colors = new List<ColorSlot>();

    public bool IsMale
    {
        get { return m_IsMale; }
        set { m_IsMale = value; }
    }

    public int Variation
    {
        get { return m_Variation; }
        set { m_Variation = value; }
    }

    public List<ColorSlot> Colors
    {
        get { return m_Colors ?? (m_Colors = new List<ColorSlot>()); }
        set { m_Colors = value; }
    }
}
