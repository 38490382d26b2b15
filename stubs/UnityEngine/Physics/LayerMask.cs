// Stand-in for Unity's LayerMask: a 32-bit mask of layers, converted to and from int, and the
// layer names of the project (Unity's builtin layers plus the project's own, at fixed indices).
namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        // Unity's builtin layers, then the layer names the project's scripts ask for by name.
        static readonly string[] s_names = MakeNames();
        static string[] MakeNames()
        {
            var n = new string[32];
            for (int i = 0; i < n.Length; i++) n[i] = "";
            n[0] = "Default";
            n[1] = "TransparentFX";
            n[2] = "Ignore Raycast";
            n[4] = "Water";
            n[5] = "UI";
            n[6] = "Triggers";
            n[7] = "LightsSelection";
            n[8] = "CombatFloor";
            return n;
        }

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_names[layer] : "";

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < 32; i++) if (s_names[i] == layerName) return i;
            return -1;
        }

        internal static bool Contains(int mask, int layer) => layer >= 0 && layer < 32 && (mask & (1 << layer)) != 0;
    }
}
