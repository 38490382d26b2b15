// Stand-in for the Post Processing Stack's profile asset (UnityEngine.Rendering.PostProcessing):
// an asset that scripts pass around by reference; its effects are rendering and are not modelled.
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessProfile : ScriptableObject { }
}
