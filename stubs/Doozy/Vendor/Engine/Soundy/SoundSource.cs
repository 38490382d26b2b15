/*
 * Three sound source kinds.
 */
namespace Doozy.Engine.Soundy
{
    public enum SoundSource
    {
        Soundy,
        AudioClip,
        MasterAudio
    }
}
