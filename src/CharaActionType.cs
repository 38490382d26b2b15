/// <summary>
/// Kinds of character action; ALL and NONE sit last as markers, and since values follow declaration
/// order, inserting a member shifts every later value.
/// </summary>
public enum CharaActionType
{
    Attack,
    ChargedAttack,
    SpecialAttack,
    Dodge,
    Turtle,
    Move,
    ParryAndBlock,
    Hurting,
    CharacterBreak,
    CustomAnim,
    SpecialAttackReciever,
    Turn,
    Stumble,
    Fear,
    Shoot,
    Sheathing,
    DummayXCharaReplacing,
    GapCloser,
    IntonerMode,
    Jump,
    LaunchedToAir,
    AbilityUse,
    AshOfWar,
    MegaCounter,
    RollAway,
    SpecialAbility,
    ALL,
    NONE
}
