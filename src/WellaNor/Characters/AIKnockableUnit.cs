using JG_Lib.Utility;

namespace WellaNor.Characters
{
    /// <summary>
    /// The game's knockable unit: it is knocked back (and down, where it can fall) while this
    /// component is on; turning it off makes the unit stand its ground.
    /// </summary>
    public class AIKnockableUnit : KnockableUnit
    {
        protected override bool CanBeKnocked()
        {
            return isActiveAndEnabled;
        }
    }
}
