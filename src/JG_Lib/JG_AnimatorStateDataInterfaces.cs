/*
 * Declares an animator state data type enum and an interface that returns a weight.
 */
namespace JG_Lib
{
    public enum JG_AnimatorStateDataType 
    {
        Tag,Event,Other
    }

    public interface IYFisher
    {
        public int GetWeigth();
    }
}
