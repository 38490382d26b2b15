/// <summary>
/// Groups string constants named for AI data entries such as target move position and rotation,
/// start pose, target object and last attacker; being const, each value is compiled into every use
/// site.
/// </summary>
public static class AIDataConsts
{
    public const string targetMovePos = "TargetMovePosition";
    public const string targetMoveRot = "TargetMoveRotation";
    public const string startPos = "StartPosition";
    public const string startRot = "StartRotation";
    public const string targetObj = "TargetObject";
    public const string hasTargetRot = "HasTargetRotation";
    public const string lastAttacker = "LastAttacker";
    public const string brainVariablesObjKey = "Brain Variables";
    public const string debuggerChannger = "AI_Data";
}
