using UnityEngine;

namespace JG_Lib.Stats
{
    [System.Serializable]
    public class CharaStatVal<T>
    {
        public CharaStatType statType;

        public string description = "";

        public T[] valPerLevel = new T[0];

        /// <summary>
        /// An empty array gives default(T). Otherwise level n (from 1) reads index n-1, clamped to the
        /// array: level 5 with 3 entries reads index 2, and level 1 or below reads index 0.
        /// </summary>
        public T GetVal(int level)
        {
            if (valPerLevel.Length == 0)
            {
                return default(T);
            }

            if (level < 1)
            {
                level = 1;
            }

            if (level > valPerLevel.Length)
            {
                level = valPerLevel.Length;
            }

            return valPerLevel[level - 1];
        }
    }

    [System.Serializable]
    public class CharaStatFloat : CharaStatVal<float>
    {

    }

    [System.Serializable]
    public class CharaStatInt : CharaStatVal<int>
    {

    }

    [System.Serializable]
    public class CharaStatBool : CharaStatVal<bool>
    {

    }

    [System.Serializable]
    public class CharaStatString : CharaStatVal<string>
    {

    }
}
