/*
 * Tracks which saved objects exist so a load can remove scene objects that were destroyed and
 * respawn prefabs spawned at runtime. S_ObjLife sits on each tracked root. In Start it pushes its
 * id to the child savables and registers with the static S_RunTimeObjsCollection instance, and in
 * OnDestroy it reports its death. The collection saves the ids of destroyed scene objects and the
 * id and prefab path of each live dynamic object. On recovery it destroys the listed scene
 * objects, instantiates the dynamic ones from Resources, and returns the savables under every live
 * object. When a dead object does not keep its data, its savables' keys are queued and removed
 * from the next save.
 */
using System.Collections.Generic;
using System.Linq;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace JG_Lib.Saving
{
    [DisallowMultipleComponent]
    public class S_ObjLife : MonoBehaviour, IRunTimeCollectionCalls
    {
        [Header("Customizable Properties")]
        [Tooltip("set this to true, so that data of this object does not get cleaned up when its dead for scene objects default is true, for prefabs default is false")]
        [SerializeField] bool keepsDataOnDeath = false;

        [Tooltip("Controlled Automatically: Does this instance live in the scene at edit time if yes, set as true?")]
        [SerializeField] bool isSceneInstance = false;

        [TextArea(3, 5)]
        [SerializeField] string hint = "This component will overrule (modify) the id of all other S_ components " +
            "\nthis component must exist on the root game object that we want to save, or root of prefab";

        [SerializeField] StringGuid id = new StringGuid();

        [Tooltip("If this object will be spawned dynamically, then we must attach the prefab The prefab if it exists MUST be in a Resources/ directory")]
        [SerializeField] string prefabPath = "";

        [SerializeField]JG_GameEventString onBeforeCollectAndWrite;
        [SerializeField]	JG_GameEventString onBeforeReadAndSpread;

        public bool IsSceneInstance => isSceneInstance;
        public string GetID => id.uniqueIdentifier;

        bool isUnloadingScene;
        bool isDestroyedBySaver;
        bool wasCreatedByRunTimeCollection;
        bool wasStarted;


        string safePrefabPath => S_RunTimeObjsCollection.GetSafePath(this.prefabPath);

        void Reset()
        {
            // This becomes true when the object's scene has no path.
            keepsDataOnDeath = string.IsNullOrEmpty(this.gameObject.scene.path);
        }

        void Awake()
        {
            onBeforeCollectAndWrite.Connect(OnBeforeCollectAndWrite);
            onBeforeReadAndSpread.Connect(OnBeforeReadAndSpread);
            // Objects that are not scene instances get an id made unique for this run: name or
            // prefab path, then hash code, then a random number. For example, "Grunt", 12345 and
            // 42 give "Grunt_12345_42".
            if (!isSceneInstance)
            {
                int randNum = Random.Range(-10000, 10000);
                bool isIDEmpty = string.IsNullOrEmpty(id.uniqueIdentifier);
                if (id.IsAutoGenerate())
                {
                    if (isIDEmpty)
                        id.uniqueIdentifier = this.name + "_" + this.GetHashCode() + "_" + randNum;
                    else
                        id.uniqueIdentifier = this.name + "_" + id.uniqueIdentifier + "_" + randNum;
                }
                else if (id.IsObjName())
                {
                    if (isIDEmpty)
                    {
                        string safePath = prefabPath.Replace("/", "_");
                        id.uniqueIdentifier = safePath + "_" + this.GetHashCode().ToString() + "_" + randNum;
                        Debug.LogWarning("We are using obj name, and its empty " + name + " make sure the prefab is full " , this.gameObject);
                    }

                    id.uniqueIdentifier = id.uniqueIdentifier + "_" + this.GetHashCode() + "_" + randNum;
                }
                id.idType = StringGuid.IDType.Custom;
            }
        }

        /// <summary>
        /// Start needs the collection instance to be assigned already, which its Awake does.
        /// Objects recreated by the collection already passed their id on in
        /// OnCreatedByRunTimeCollection.
        /// </summary>
        void Start()
        {
            if (!wasCreatedByRunTimeCollection)
                UpdateOtherGUIDS();

            S_RunTimeObjsCollection.instance.AddAsAlive(id, this.gameObject, prefabPath, IsSceneInstance, keepsDataOnDeath);
            wasStarted = true;
        }

        void OnDestroy()
        {
            // An object destroyed before Start was never registered, so it has nothing to report.
            if (!wasStarted)
                return;

            onBeforeCollectAndWrite.Disconnect(OnBeforeCollectAndWrite);
            onBeforeReadAndSpread.Disconnect(OnBeforeReadAndSpread);
            // Destruction caused by unloading the scene after a save is not a death and is not
            // recorded.
            if (isUnloadingScene)
                return;

            // The collection destroyed this object itself while loading, and its id is already in
            // the destroyed list.
            if (isDestroyedBySaver)
                return;

            S_RunTimeObjsCollection.instance.AddAsDestroyed(id);
        }

        public void OnDestroyedByRunTimeCollection()
        {
            isDestroyedBySaver = true;
        }

        /// <summary>
        /// Reuses the id saved with the object, so the child savables' keys match the saved data.
        /// </summary>
        public void OnCreatedByRunTimeCollection(string id)
        {
            this.id.uniqueIdentifier = id;
            this.id.idType = StringGuid.IDType.Custom;
            UpdateOtherGUIDS();
            wasCreatedByRunTimeCollection = true;
        }

		/// <summary>
		/// The scene name argument is ignored. Any save flags this object as going away with its
		/// scene.
		/// </summary>
		void OnBeforeCollectAndWrite(string scene)
		{
			isUnloadingScene = true;
		}

        void OnBeforeReadAndSpread(string scene)
        {

        }

        /// <summary>
        /// Every SceneSavable under this root receives this object's id.
        /// </summary>
        void UpdateOtherGUIDS()
        {
            var savables = GetComponentsInChildren<SceneSavable>();
            foreach (var savable in savables)
            {
                savable.AddGuid(this.id);
            }
        }
    }

    public class S_RunTimeObjsCollection : SceneSavable
    {
        [Header("Read Only")]
        [SerializeField] List<string> destroyedSceneObjs = new List<string>();

        [SerializeField] List<AliveObjData> aliveObjs = new List<AliveObjData>();

        [SerializeField] List<string> toBeCleanedFromSaveFile = new List<string>();

        /// <summary>
        /// Assigned in Awake, and the last one to wake wins. S_ObjLife.Start depends on it.
        /// </summary>
        public static S_RunTimeObjsCollection instance;

        GameObject dynamicLoadedObjsParent;

        public override int SavablePriority
        {
            get
            {
                return 1000;
            }
        }

        const string destroyedSceneObjsKey = "destroyedSceneObjs";
        const string dynamicAliveObjsKey = "dynamicAliveObjs";

        /// <summary>
        /// The active scene's name is appended, so each scene keeps its own record. For example, a
        /// key of "coll" in scene "Town" gives "coll_Town".
        /// </summary>
        public override string GetKey()
        {
            return key.uniqueIdentifier + "_" + SceneManager.GetActiveScene().name;
        }

        protected override void Awake()
        {
            base.Awake();
            instance = this;
            dynamicLoadedObjsParent = new GameObject("Dynamically Loaded Objects");
        }

        /// <summary>
        /// After the base capture, the keys of dead savables that do not keep their data are
        /// removed from the save. The queue is then emptied, so each key is removed once.
        /// </summary>
        public override void DirectCaptureState(ref Dictionary<string, object> toDataStore)
        {
            base.DirectCaptureState(ref toDataStore);
            foreach (var key in toBeCleanedFromSaveFile)
            {
                if (toDataStore.ContainsKey(key))
                {
                    Debug.Log("Cleaning Up " + key);
                    toDataStore.Remove(key);
                }
            }
            this.toBeCleanedFromSaveFile.Clear();
        }

        /// <summary>
        /// Stores two entries: the ids of destroyed scene objects, and the ids and prefab paths of
        /// live dynamic objects.
        /// </summary>
        public override object CaptureState()
        {
            Dictionary<string, object> saveData = GetNewDataStruct();

            saveData[destroyedSceneObjsKey] = destroyedSceneObjs;

            List<SerializableAliveObjData> dynamicObjs = GetSerializableAliveDynamicObjs();

            saveData[dynamicAliveObjsKey] = dynamicObjs;

            return saveData;
        }

        /// <summary>
        /// Knocks down components that are not supposed to exists and creates components which are added dynamically
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override List<GenericSavable> RecoverStateRecursive(object data)
        {

            // The order matters: doomed scene objects are destroyed and dropped from aliveObjs
            // before the dynamic objects are spawned and gathered.
            var dataStore = GetState(data);
            this.destroyedSceneObjs = FileSaver.JToObject<List<string>>(dataStore[destroyedSceneObjsKey]);

            DestroyAliveSceneObjs();

            List<SerializableAliveObjData> aliveDynamicObjs
                = FileSaver.JToObject<List<SerializableAliveObjData>>(dataStore[dynamicAliveObjsKey]);

            CreateDynamicAliveObjs(aliveDynamicObjs);

            List<GenericSavable> recUsedChildren = new List<GenericSavable>();

            // The result includes the new instances, so the caller can restore their savables.
            // Their later Start call updates their entry through AddAsAlive rather than adding a
            // second one, because AddAsAlive matches on the instance.
            foreach (var item in aliveObjs)
            {
                recUsedChildren.AddList(item.inst.GetComponentsInChildren<GenericSavable>().ToList());
            }

            return recUsedChildren;
        }

        public override void RecoverState(object data) { }
        /// <summary>
        /// Entries are matched by instance. Registering the same object again replaces its data
        /// instead of duplicating it, and a null instance is ignored.
        /// </summary>
        public void AddAsAlive(StringGuid id, GameObject inst, string prefabPath, 
            bool isSceneInstance, bool keepsDataOnDeath)
        {
            if (inst == null)
                return;
            var matchedObjdata = aliveObjs.FindIndex(a => a.inst == inst);
            if (matchedObjdata >= 0)
            {
                aliveObjs[matchedObjdata].id = id.uniqueIdentifier;
                aliveObjs[matchedObjdata].inst = inst;
                aliveObjs[matchedObjdata].prefabPath = prefabPath;
                aliveObjs[matchedObjdata].isSceneInstance = isSceneInstance;
                aliveObjs[matchedObjdata].keepsDataOnDeath = keepsDataOnDeath;
            }
            else
                aliveObjs.Add(new AliveObjData(id.uniqueIdentifier, inst, prefabPath, isSceneInstance, keepsDataOnDeath));
        }


        /// <summary>
        /// Looked up by id. An unknown id only logs a warning.
        /// </summary>
        public void AddAsDestroyed(StringGuid id)
        {
            Debug.Log("Adding as destroyed " + id);
            int indexOfObjToDestroy = aliveObjs.FindIndex(o => o.id == id.uniqueIdentifier);
            if (indexOfObjToDestroy == -1)
            {
                Debug.LogWarning("Trying to destory an unregistered game object ? " + id.uniqueIdentifier);
                return;
            }

            var isSceneinstance = aliveObjs[indexOfObjToDestroy].isSceneInstance;

            // Only scene objects are remembered as destroyed, and each id at most once. A dynamic
            // object is simply dropped, so the next save will not respawn it.
            if (isSceneinstance)
            {
                if (destroyedSceneObjs.Contains(id.uniqueIdentifier))
                {
                    Debug.LogWarning("Object is already contained " + id.uniqueIdentifier);
                    return;
                }

                destroyedSceneObjs.Add(id.uniqueIdentifier);
                TryCleanup(indexOfObjToDestroy);
                aliveObjs.RemoveAt(indexOfObjToDestroy);
            }
            else
            {
                TryCleanup(indexOfObjToDestroy);
                aliveObjs.RemoveAt(indexOfObjToDestroy);
            }
        }
        /// <summary>
        /// Queues the keys of every GenericSavable under the object for removal at the next
        /// capture, unless the object keeps its data.
        /// </summary>
        void TryCleanup(int objIndex)
        {
            if (!aliveObjs[objIndex].keepsDataOnDeath)
            {
                List<GenericSavable> savables =
    aliveObjs[objIndex].inst.GetComponentsInChildren<GenericSavable>().ToList();
                foreach (var item in savables)
                {
                    toBeCleanedFromSaveFile.Add(item.GetKey());
                }
            }
        }
        
        /// <summary>
        /// Entries whose prefab cannot be loaded from Resources are skipped with a warning. The
        /// others are spawned under the shared parent and given their saved id before being
        /// registered.
        /// </summary>
        void CreateDynamicAliveObjs(List<SerializableAliveObjData> aliveDynamicObjs)
        {
            foreach (var dynamicObj in aliveDynamicObjs)
            {
                // Turns the saved form back into a Resources path. See GetSafePath.
                string prefabPath = GetPrefabPathFromSafePath(dynamicObj.prefabPath);
                GameObject prefab = Resources.Load<GameObject>(prefabPath);
                if (!prefab)
                {
                    Debug.LogWarning("trying to recover a dynamically spawned object, but didnt find prefab : : " + prefabPath +
                        " : make sure it is in the resources directory");
                    continue;
                }

                GameObject inst = Instantiate(prefab);
                inst.transform.SetParent(dynamicLoadedObjsParent.transform);

                IRunTimeCollectionCalls runTimeCollectionImpl = inst.GetComponent<IRunTimeCollectionCalls>();
                if (runTimeCollectionImpl != null)
                    runTimeCollectionImpl.OnCreatedByRunTimeCollection(dynamicObj.id);

                aliveObjs.Add(
                    new AliveObjData(dynamicObj.id, inst, dynamicObj.prefabPath, 
                    dynamicObj.isSceneInstance, dynamicObj.keepsDataOnDeath)
                );
            }
        }

        /// <summary>
        /// The object is told first, so its OnDestroy does not report the death again.
        /// </summary>
        void DestroyAliveSceneObjs()
        {
            for (int i = 0; i < aliveObjs.Count; i++)
            {
                var objToDestroy = aliveObjs[i];
                if (destroyedSceneObjs.Contains(objToDestroy.id) && objToDestroy.inst)
                {
                    var rccallee = objToDestroy.inst.GetComponent<IRunTimeCollectionCalls>();
                    if (rccallee != null)
                    {
                        rccallee.OnDestroyedByRunTimeCollection();
                    }
                    
                    Destroy(objToDestroy.inst);
                }
            }
            // Destroy is deferred until end of frame, so the removed entries are found by their id
            // in the destroyed list as well as by Unity's fake-null check.
            aliveObjs.RemoveAll(a => a.inst == null || destroyedSceneObjs.Contains(a.id));
        }
        /// <summary>
        /// Scene instances, entries without a prefab path and repeated ids are left out. None of
        /// them can or need to be respawned from a prefab.
        /// </summary>
        List<SerializableAliveObjData> GetSerializableAliveDynamicObjs()
        {
            List<SerializableAliveObjData> result = new List<SerializableAliveObjData>();

            foreach (AliveObjData aliveObj in this.aliveObjs)
            {
                if (aliveObj.isSceneInstance || string.IsNullOrEmpty(aliveObj.prefabPath))
                    continue;

                int index = result.FindIndex(dynamicO => dynamicO.id == aliveObj.id);
                if (index >= 0)
                    continue;

                var dynamicObj = new SerializableAliveObjData(aliveObj.id, aliveObj.prefabPath, 
                    aliveObj.isSceneInstance,
                    aliveObj.keepsDataOnDeath);
                result.Add(dynamicObj);
            }

            return result;
        }

        /// <summary>
        /// The saved form of an alive entry. It has no GameObject reference, so only the data
        /// needed to respawn the object is written.
        /// </summary>
        [System.Serializable]
        public class SerializableAliveObjData
        {
            public string id;
            public string prefabPath;
            
            public bool isSceneInstance;

            public bool keepsDataOnDeath;

            public SerializableAliveObjData() { }

            public SerializableAliveObjData(string id, string prefabName,  bool isSceneInstance, bool keepsDataOnDeath)
            {
                this.id = id;
                this.prefabPath = prefabName;

                this.isSceneInstance = isSceneInstance;
                this.keepsDataOnDeath = keepsDataOnDeath;
            }
        }

        [System.Serializable]
        public class AliveObjData
        {
            public string prefabPath;
            public GameObject inst;
            public string id;
            public bool isSceneInstance;
            public bool keepsDataOnDeath;

            public AliveObjData() { }

            public AliveObjData(string id, GameObject inst, string prefabPath, bool isSceneInstance, bool keepsDataOnDeath)
            {
                this.prefabPath = prefabPath;

                this.inst = inst;
                this.id = id;
                this.isSceneInstance = isSceneInstance;
                this.keepsDataOnDeath = keepsDataOnDeath;
            }
        }

        /// <summary>
        /// The two helpers swap each slash with a token and back. For example, "Enemies/Grunt"
        /// becomes "EnemiesTT__TTGrunt" and then returns to "Enemies/Grunt".
        /// </summary>
        public static string GetSafePath(string path) => path.Replace("/", "TT__TT");
        public static string GetPrefabPathFromSafePath(string safePath) => safePath.Replace("TT__TT", "/");
    }
}
