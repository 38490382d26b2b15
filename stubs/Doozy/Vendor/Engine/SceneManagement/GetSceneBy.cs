/*
 * Two ways to pick a scene.
 */
namespace Doozy.Engine.SceneManagement
{
    public enum GetSceneBy
    {
        Name,
        BuildIndex
    }
}
