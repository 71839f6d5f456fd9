// Part of the headless UnityEngine stand-in: AnimationCurve, Hermite interpolation between keys, clamped outside them.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] m_Curve;

        public AnimationCurve()
        {
            m_Curve = new Keyframe[0];
        }

        public float Evaluate(float time)
        {
            if (m_Curve == null || m_Curve.Length == 0)
            {
                return 0f;
            }
            // Outside the keys, the value is always held here, whereas Unity's curve follows its
            // preWrapMode and postWrapMode.
            if (time <= m_Curve[0].time)
            {
                return m_Curve[0].value;
            }
            int last = m_Curve.Length - 1;
            if (time >= m_Curve[last].time)
            {
                return m_Curve[last].value;
            }
            int i = 0;
            while (time >= m_Curve[i + 1].time)
            {
                i++;
            }
            Keyframe k0 = m_Curve[i];
            Keyframe k1 = m_Curve[i + 1];
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float dt = k1.time - k0.time;
            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float m0 = k0.outTangent * dt;
            float m1 = k1.inTangent * dt;
            return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0 + (t3 - t2) * m1 + (-2f * t3 + 3f * t2) * k1.value;
        }
    }
}
