namespace JG_Lib.Utility
{
    /// <summary>
    /// The kinds of unit, several of which can be picked at once (a MultiSelectType bit mask, bit i
    /// for possiblities[i]): the unit kinds the callers switch on to identify one another.
    /// </summary>
    [System.Serializable]
    public class UnitType : MultiSelectType
    {
        public override string[] possiblities => new[] { "Player", "Ai", "projectile", "weepon", "other" };
    }
}
