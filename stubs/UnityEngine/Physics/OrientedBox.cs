// Headless UnityEngine stand-in: a collider's box in world space (centre, three unit axes, half sizes) for raycasts and overlaps.
namespace UnityEngine
{
    internal struct OrientedBox
    {
        internal Vector3 m_Center;
        internal Vector3[] m_Axes;
        internal Vector3 m_Half;

        internal static OrientedBox FromLocal(Transform transform, Vector3 center, Vector3 size)
        {
            var rotation = transform.rotation;
            var scale = transform.lossyScale;
            var box = new OrientedBox();
            box.m_Center = transform.TransformPoint(center);
            box.m_Axes = new[] { rotation * Vector3.right, rotation * Vector3.up, rotation * Vector3.forward };
            box.m_Half = new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z)) * 0.5f;
            return box;
        }

        private float Half(int i)
        {
            return i == 0 ? m_Half.x : i == 1 ? m_Half.y : m_Half.z;
        }

        internal Bounds ToBounds()
        {
            var extents = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                var a = m_Axes[i] * Half(i);
                extents += new Vector3(Mathf.Abs(a.x), Mathf.Abs(a.y), Mathf.Abs(a.z));
            }
            return new Bounds(m_Center, extents * 2f);
        }

        // NOTE: Slab test along the box axes; a ray starting inside the box does not hit it (as Unity).
        internal bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            var offset = origin - m_Center;
            for (int i = 0; i < 3; i++)
            {
                float o = Vector3.Dot(offset, m_Axes[i]);
                float d = Vector3.Dot(direction, m_Axes[i]);
                float h = Half(i);
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < -h || o > h)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-h - o) / d;
                float t2 = (h - o) / d;
                var entryNormal = m_Axes[i] * (d > 0 ? -1f : 1f);
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > near)
                {
                    near = t1;
                    normal = entryNormal;
                }
                far = Mathf.Min(far, t2);
                if (near > far)
                {
                    return false;
                }
            }
            if (near < 0f || near > maxDistance)
            {
                return false;
            }
            distance = near;
            return true;
        }

        // NOTE: Separating axis test of two boxes (15 axes); touching faces do not count as overlapping.
        internal bool Overlaps(OrientedBox other)
        {
            var delta = other.m_Center - m_Center;
            for (int i = 0; i < 3; i++)
            {
                if (Separated(m_Axes[i], other, delta) || Separated(other.m_Axes[i], other, delta))
                {
                    return false;
                }
            }
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    var axis = Vector3.Cross(m_Axes[i], other.m_Axes[j]);
                    if (axis.sqrMagnitude > 1e-8f && Separated(axis.normalized, other, delta))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool Separated(Vector3 axis, OrientedBox other, Vector3 delta)
        {
            return Mathf.Abs(Vector3.Dot(delta, axis)) >= Radius(axis) + other.Radius(axis) - 1e-6f;
        }

        private float Radius(Vector3 axis)
        {
            return Mathf.Abs(Vector3.Dot(m_Axes[0], axis)) * m_Half.x + Mathf.Abs(Vector3.Dot(m_Axes[1], axis)) * m_Half.y + Mathf.Abs(Vector3.Dot(m_Axes[2], axis)) * m_Half.z;
        }
    }
}
