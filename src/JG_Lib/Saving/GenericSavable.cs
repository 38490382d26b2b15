using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace JG_Lib.Saving
{
/// <summary>
/// Generic Class That Have Save Methods
/// can override CaptureState() to specifiy what you want to save
/// can overrde Recover State To use with save files
///
/// </summary>
public abstract class GenericSavable : MonoBehaviour
{
    /// <summary>
    /// Use The Prop DontSave
    /// </summary>
    [Tooltip("Set this to true, so that we do not save this savable")] [SerializeField] bool dontSave;
    /// <summary>
    /// Tags are matched case-insensitively, because the filter lowers both these tags and the
    /// requested ones before comparing them.
    /// </summary>
    [SerializeField]
    protected List<string> savableTags = new List<string>()
    {
        "Gameplay"
    };
    /// <summary>
    /// if true then do not save this object to disk
    /// </summary>
    ///
    public bool DontSave { get { if(savabilityController) return savabilityController.NewDontSaveVal; return dontSave; } set => dontSave = value; }

    public SavabilityController savabilityController;
    protected virtual void Reset() { }
    protected virtual void Awake() { }
    protected virtual void OnEnable() { }
    protected virtual void OnDisable() { }
    protected virtual void OnDestroy() { }
    /// <summary>
    /// Returns a new lowered copy on every call, so the serialized list keeps its original case.
    /// </summary>
    public virtual List<string> GetSavableTagsLowered() => savableTags.ConvertAll((c) => c.ToLower());

    #region Pub
    public virtual void OnBeforeCollectAndWrite(string sceneName){}
    public virtual void OnBeforeReadAndSpread(string loadedScene){}


    public virtual void DirectCaptureState(ref Dictionary<string, object> toDataStore){}
    public virtual void DirectRecoverState(Dictionary<string,object> data) {  }

    /// <summary>
    /// The returned savables are filtered by tag and then recovered in turn from the same file
    /// data, and this default adds no children.
    /// </summary>
    public virtual List<GenericSavable> RecoverStateRecursive(object data) => new List<GenericSavable>();
    public virtual  List<GenericSavable> CaptureStateRecursive() => new List<GenericSavable>();

    /// <summary>
    /// Should be Kept constant in all subclasses
    /// </summary>
    public abstract string GetKey();

    //use for serialize. Anything that can be converted to Json. 
    public abstract object CaptureState();
    //take data returned from capture state and return it to the normal state.
    public abstract void RecoverState(object data);
    #endregion Pub

    //used to Priorotize the saving of elements in the scene. bigger number ones(Save rooms) are saved before Room children(SavableEntity)
    public virtual int SavablePriority => 0;

    /// <summary>
    /// Each call returns a new empty dictionary, so captured state is never shared between calls.
    /// </summary>
    protected Dictionary<string, object> GetNewDataStruct() => new Dictionary<string, object>();

    /// <summary>
    /// Saved state comes back from the file as loosely typed data, so it is converted into a
    /// dictionary before keys are looked up.
    /// </summary>
    protected Dictionary<string, object> GetState(object o) => FileSaver.JToObject<Dictionary<string, object>>(o);

    [ContextMenu("DebugAllSavableTagsInScene")]
    public virtual void DebugAllSavableTagsInScene()
    {
        List<string> allTags = new List<string>();

        foreach (var item in FindObjectsOfType<GenericSavable>(true))
        {
            allTags.AddList(item.savableTags);
        }
        var value = allTags.GetString();
        Debug.LogWarning("All Tags In Scene Are " + value);
    }
    #region
    public static List<T> GetAllSavables<T>(bool includeDisabled = true) where T : GenericSavable
    {
        var result = FindObjectsOfType<T>(includeDisabled).ToList();
        // Sorts in descending priority, so for example S_ObjActivityMulti (952) comes before
        // S_ObjActivity (950), then SavableEntity (900), then default savables (0).
        result.Sort((x, y) => y.SavablePriority.CompareTo(x.SavablePriority));
        return result;
    }
    #endregion
}
}
