using JG_Lib.Characters;

namespace WellaNor.Characters
{
    /// <summary>
    /// The game's unit's death state when the scene sets none: it does nothing, and is a type of
    /// its own, so that a sleeping unit is not taken for a dead one revived.
    /// </summary>
    public class AIDeathState : IdleOnlyState
    {
    }
}
