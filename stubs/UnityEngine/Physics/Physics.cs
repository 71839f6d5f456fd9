// Headless UnityEngine stand-in: Physics queries, rays against the boxes of enabled colliders on active objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // NOTE: Every hit, nearest first; as Unity's default (queriesHitTriggers), trigger colliders are hit too.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var collider in Headless.Live<Collider>())
            {
                RaycastHit hit;
                if (collider.IsLive() && (layerMask & (1 << collider.gameObject.layer)) != 0
                    && collider.Hit(ray.origin, ray.direction, maxDistance, out hit))
                {
                    hits.Add(hit);
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
