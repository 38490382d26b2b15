/// <summary>
/// Six group behaviour modes followed by ALL and None markers.
/// </summary>
public enum GroupBehaviorType
{
    Neutral,
    Homing,
    Attack,
    GoingBackFromAttack,
    Strolling,
    Support,
    ALL,
    None
}
