/*
 * Declares two achievement kinds, Simple and Progress, valued 0 and 1.
 */
namespace JG_Lib.Achievments
{
    public enum AchievementTypes
    {
        Simple,Progress
    }
}
