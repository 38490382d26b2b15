namespace JG_Lib.AI
{
    /// <summary>
    /// Marks a component whose public AIVarDefinition fields AIDataObjectMono.CollectVariables
    /// gathers from its children.
    /// </summary>
    public interface IAIDataObjectVarSource
    {
    }
}
