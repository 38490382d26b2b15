/*
 * Default integer priorities for savable components and save-system events, kept as constants so
 * implementers share one scale.
 */
using UnityEngine;

namespace JG_Lib.Saving
{
    public static class SavablesPriority
    {
        #region default priority values
        public const int S_RunTimeObjsCollection = 1000;
        public const int S_ObjActivityMulti = 952;
        public const int S_ObjActivityMultiO = 951;
        public const int S_ObjActivity = 950;
        public const int SavableEntity = 900;
        public const int S_RespawnManager = 800;
        public const int S_PlayerSelector = 100;
        /// <summary>
        /// The only negative component default, so it sits below every other value listed here.
        /// </summary>
        public const int S_Player = -1;
        #endregion
    }

    public static class SaveSystemEventsPriority
    {
        #region default priority values
        /// <summary>
        /// Both event defaults in this class are -1000.
        /// </summary>
        public const int saveSystemLoadLevelsPriority = -1000;

        public const int dataLoadedInterRecoveryCompletedPriority = -1000; 

        #endregion
    }

}
