/*
 * Holds one Unity layer index, which SetLayer keeps between 0 and 31. It converts implicitly
 * either to that index as an int or to a one-bit LayerMask.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    [System.Serializable]
    public class SingleUnityLayer
    {
        [SerializeField] private int layerIndex = new int();
        public void SetLayer(int newLayer)
        {
            layerIndex = Mathf.Clamp(newLayer, 0, 31);
        }
        public SingleUnityLayer()
        {

        }

        public SingleUnityLayer(int layerIndex)
        {
            SetLayer(layerIndex);
        }

        public int Layer
        {
            get
            {
                return layerIndex;
            }
        }

        public int Mask
        {
            get
            {
                // Example: layer 8 gives mask 256; SetLayer(40) stores 31 and SetLayer(-2) stores
                // 0. The int conversion yields the index, not this mask.
                return 1 << Layer;
            }
        }

        public static implicit operator int(SingleUnityLayer layer)
        {
            return layer.Layer;
        }

        public static implicit operator LayerMask(SingleUnityLayer layer)
        {
            return layer.Mask;
        }
    }
}
