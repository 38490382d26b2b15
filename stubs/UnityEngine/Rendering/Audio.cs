// Stand-in for Unity's AudioSource component, which the scripts only hold in lists; no sound is played.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour { }
}
