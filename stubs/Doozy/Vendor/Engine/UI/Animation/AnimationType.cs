/*
 * Animation types, Undefined first.
 */
namespace Doozy.Engine.UI.Animation
{
    public enum AnimationType
    {
        Undefined,
        Show,
        Hide,
        Loop,
        Punch,
        State
    }
}
