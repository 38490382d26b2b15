/*
 * Three label targets.
 */
namespace Doozy.Engine.UI
{
    public enum TargetLabel
    {
        None,
        Text,
        TextMeshPro
    }
}
