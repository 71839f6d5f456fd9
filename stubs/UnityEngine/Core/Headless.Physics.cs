// Headless UnityEngine stand-in: not a Unity type. The physics step: overlapping colliders send
// OnTriggerEnter/Exit to the scripts of both objects (and of their rigidbodies' objects).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Headless
    {
        private static List<KeyValuePair<Collider, Collider>> s_TriggerPairs = new List<KeyValuePair<Collider, Collider>>();

        // NOTE: Forgets trigger contacts; for ResetSubsystems to call.
        internal static void ResetPhysics()
        {
            s_TriggerPairs.Clear();
        }

        /// <summary>
        /// Only OnTriggerEnter and OnTriggerExit come from this step, unlike Unity, which also
        /// sends OnTriggerStay on each physics step while a trigger pair keeps overlapping.
        /// </summary>
        static partial void StepPhysics()
        {
            var colliders = Live<Collider>().Where(c => c.IsLive()).ToArray();
            var boxes = colliders.Select(c => c.WorldBox()).ToArray();
            var bounds = boxes.Select(b => b.ToBounds()).ToArray();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            var current = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    // Layers are not checked here, unlike Unity, which skips a pair when the layer
                    // collision matrix ignores their two layers.
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && (bodies[i] != null || bodies[j] != null)
                        && (bodies[i] == null || bodies[i] != bodies[j]) && bounds[i].Intersects(bounds[j]) && boxes[i].Overlaps(boxes[j]))
                    {
                        current.Add(new KeyValuePair<Collider, Collider>(colliders[i], colliders[j]));
                    }
                }
            }
            var previous = s_TriggerPairs;
            s_TriggerPairs = current;
            foreach (var pair in previous.Where(p => !current.Any(c => Same(c, p))).ToArray())
            {
                SendTrigger(pair, "OnTriggerExit");
            }
            foreach (var pair in current.Where(c => !previous.Any(p => Same(p, c))).ToArray())
            {
                SendTrigger(pair, "OnTriggerEnter");
            }
        }

        private static bool Same(KeyValuePair<Collider, Collider> a, KeyValuePair<Collider, Collider> b)
        {
            return ReferenceEquals(a.Key, b.Key) && ReferenceEquals(a.Value, b.Value)
                || ReferenceEquals(a.Key, b.Value) && ReferenceEquals(a.Value, b.Key);
        }

        private static void SendTrigger(KeyValuePair<Collider, Collider> pair, string message)
        {
            SendTrigger(pair.Key, pair.Value, message);
            SendTrigger(pair.Value, pair.Key, message);
        }

        // NOTE: As Unity, also to disabled scripts; to the collider's object and its rigidbody's object.
        private static void SendTrigger(Collider self, Collider other, string message)
        {
            var owner = self.m_GameObject;
            if (owner == null || owner.m_Destroyed)
            {
                return;
            }
            var targets = new List<GameObject> { owner };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != owner)
            {
                targets.Add(body.gameObject);
            }
            foreach (var target in targets)
            {
                foreach (var behaviour in target.m_Components.OfType<MonoBehaviour>().ToArray())
                {
                    if (behaviour)
                    {
                        Messages.Call(behaviour, message, typeof(Collider), other);
                    }
                }
            }
        }
    }
}
