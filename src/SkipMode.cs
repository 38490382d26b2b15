/// <summary>
/// The dialogue skip mode kept by the SkipMode setting (S_SkipMode saves it as an int).
/// OnlyRead, the default, skips only lines already read; auto plays the lines on by itself.
/// </summary>
public enum SkipMode
{
    OnlyRead,
    auto
}
