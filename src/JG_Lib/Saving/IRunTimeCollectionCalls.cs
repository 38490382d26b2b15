/*
 * Callbacks for objects that a runtime collection creates or destroys; creation passes a string
 * id.
 */
namespace JG_Lib.Saving
{
    public interface IRunTimeCollectionCalls
    {
        public void OnDestroyedByRunTimeCollection();

        public void OnCreatedByRunTimeCollection(string id);
    }
}
