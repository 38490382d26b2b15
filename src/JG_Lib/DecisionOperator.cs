/*
 * Combines decisions with either Or, the zero default, or And.
 */
namespace JG_Lib
{
    public enum DecisionOperator
    {
        Or,And
    }
}
