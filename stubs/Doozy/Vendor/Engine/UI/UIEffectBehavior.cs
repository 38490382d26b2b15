/*
 * Play and stop effect behaviours.
 */
namespace Doozy.Engine.UI
{
    public enum UIEffectBehavior
    {
        Play,
        Stop
    }
}
