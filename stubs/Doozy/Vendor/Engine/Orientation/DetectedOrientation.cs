namespace Doozy.Engine.Orientation
{
    /// <summary>
    /// Unknown is 0, so a default value reads Unknown.
    /// </summary>
    public enum DetectedOrientation //required for orientation detection
    {
        Unknown,
        Portrait,
        Landscape
    }
}
