using JG_Lib.Characters;

namespace WellaNor.Characters
{
    /// <summary>
    /// The game's unit's hurt state when the scene sets none: it does nothing, and the "Hurt" in
    /// its name is what tells the unit it is in its hurt state.
    /// </summary>
    public class AIHurtState : IdleOnlyState
    {
    }
}
