/*
 * Three target orientations.
 */
namespace Doozy.Engine.UI
{
    public enum TargetOrientation
    {
        Portrait, 
        Landscape,
        Any
    }
}
