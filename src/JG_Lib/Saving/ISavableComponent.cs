/*
 * Save contract: implementers supply a key and a priority and capture and restore an object state;
 * both scene hooks do nothing by default.
 */
namespace JG_Lib.Saving
{
    public interface ISavableComponent
    {
        public string GetKey();

        public object CaptureComponentState();

        public int ComponentSavePriority { get; }

        public void RecoverComponentState(object data);

        public void OnBeforeSceneUnloaded(string sceneName) { }

        public void OnSceneLoaded(string loadedScene) { }

    }
}
