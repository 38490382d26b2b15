/*
 * Answers a character's float stats by passing its chara type and its level (1 to 99 in the
 * inspector) to the spreadsheet asset.
 */
using UnityEngine;

namespace JG_Lib.Stats
{
    public class CharaStats : MonoBehaviour
    {
        [SerializeField]
        CharaType chara;
        
        [SerializeField]
        StatsSpreadSheet spreadSheet;

        [Range(1, 99)]
        [SerializeField]
        int level = 1;

        public float GetFloatStat(CharaStatType statType)
        {
            return spreadSheet.GetFloatStat(chara, statType, level);
        }
    }
}
