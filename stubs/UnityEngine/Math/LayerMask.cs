// Part of the headless UnityEngine stand-in: LayerMask, a bit mask of layers.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.value = intVal;
            return mask;
        }
    }
}
