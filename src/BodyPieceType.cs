/// <summary>
/// Body reference points; Head, declared last, has value 4.
/// </summary>
public enum BodyPieceType
{
    Middle,
    AboveHead,
    Foot,
    Custom,
    Head,
}
