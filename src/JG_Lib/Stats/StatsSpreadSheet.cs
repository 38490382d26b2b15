/*
 * Asset that stores float stat rows per character and answers lookups by character type, stat type
 * and level. On the first lookup the nested arrays are turned into dictionaries, and those
 * dictionaries are reused for every later lookup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Stats
{
    [CreateAssetMenu(fileName = "StatsSpreadSheet", menuName = "JG_Lib/Stats/StatsSpreadSheet")]
    public class StatsSpreadSheet : ScriptableObject
    {
        [System.Serializable]
        public class SpreadSheetChara
        {
            public CharaType charaType;

            public CharaStatFloat[] floatStats = new CharaStatFloat[0];
        }

        [SerializeField]
        SpreadSheetChara[] characters = new SpreadSheetChara[0];

        Dictionary<CharaType, Dictionary<CharaStatType, CharaStatFloat>> floatStatsTable;

        void BuildTable()
        {
            // Once built, the table is kept as is, so edits to characters made after the first
            // lookup are not seen while it exists.
            if (floatStatsTable != null)
            {
                return;
            }

            floatStatsTable = new Dictionary<CharaType, Dictionary<CharaStatType, CharaStatFloat>>();

            foreach (var chara in characters)
            {
                Dictionary<CharaStatType, CharaStatFloat> charaTable = new Dictionary<CharaStatType, CharaStatFloat>();
                
                foreach (var stat in chara.floatStats)
                {
                    // A later entry with the same stat type, or a later character with the same
                    // type, overwrites the earlier one.
                    charaTable[stat.statType] = stat;
                }

                floatStatsTable[chara.charaType] = charaTable;
            }
        }

        public float GetFloatStat(CharaType charaType, CharaStatType statType, int level)
        {
            BuildTable();
            // An unknown character or stat type throws KeyNotFoundException, while GetVal clamps
            // an out-of-range level to the array.
            return floatStatsTable[charaType][statType].GetVal(level);
        }
    }
}
