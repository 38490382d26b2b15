using JG_Lib;
using JG_Lib.Saving;
using JG_Lib.Utility;
using TMPro;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The save system's part of the first scene: JG_SavingSystem with its assets, the level's
    /// savable tags (GameLevelIdentityInfo), the run-time objects collection, and the savable
    /// objects it saves on C and loads on V (its own collect and spread keys). The scene holds no
    /// R_ControlSavingSystem, as the keys do its work; SavableEntity is abstract with no subclass
    /// in src, so the scene holds none.
    /// </summary>
    public static partial class GameProgram
    {
        /// <summary>Where the prefab that the game spawns at run time sits under Resources.</summary>
        public const string BarrelPrefabPath = "Saving/Barrel";

        /// <summary>The level events that the save system listens to; the levels part raises them.</summary>
        public static JG_LevelLoadedEvent BeforeUnLoadedLevel { get; private set; }
        public static JG_LevelLoadedEvent AfterLoadedLevel { get; private set; }

        static partial void BuildSaving()
        {
            BeforeUnLoadedLevel = SavingAsset<JG_LevelLoadedEvent>("BeforeUnLoadedLevel");
            AfterLoadedLevel = SavingAsset<JG_LevelLoadedEvent>("AfterLoadedLevel");
            var beforeCollect = SavingAsset<JG_GameEventString>("E_OnBeforeCollectAndWrite");
            var beforeSpread = SavingAsset<JG_GameEventString>("E_OnBeforeReadAndSpread");

            var system = new GameObject("Saving System").AddComponent<JG_SavingSystem>();
            system.E_onBeforeCollectAndWriteFunc = beforeCollect;
            system.E_onBeforeSpreadAndReadFunc = beforeSpread;
            system.E_onRecoveredState = SavingAsset<JG_GameEventGenericData>("E_OnRecoveredState");
            system.E_onCapturedState = SavingAsset<JG_GameEventGenericData>("E_OnCapturedState");
            system.E_onDeleteSlot = SavingAsset<JG_GameEventString>("E_OnDeleteSlot");
            Engine.SetField(system, "beforeUnLoadedLevel", BeforeUnLoadedLevel);
            Engine.SetField(system, "afterLoadedLevel", AfterLoadedLevel);
            Engine.SetField(system, "saveFileObj", Resources.Load<SaveSystemPathFinderProfile>("SaveSystemPathFinderProfile"));

            new GameObject("Level Identity Info").AddComponent<GameLevelIdentityInfo>();
            AddSavable<S_RunTimeObjsCollection>(new GameObject("Run Time Objects"), "RunTimeObjs");

            var crate = ShownObject("Crate", null);
            crate.transform.position = new Vector3(2, 0, 1);
            AddSavable<S_Transform>(crate, "Crate.Transform");
            Engine.SetField(crate.GetComponent<S_Transform>(), "saveRot", true);
            Engine.SetField(crate.GetComponent<S_Transform>(), "saveScale", true);
            AddSavable<S_Name>(crate, "Crate.Name");
            Engine.SetField(AddSavable<S_ColorSpriteRenderer>(crate, "Crate.Color"), "sr", crate.AddComponent<SpriteRenderer>());

            var door = ShownObject("Door", null);
            var animator = door.AddComponent<Animator>();
            animator.AddState("Closed");
            animator.AddState("Open");
            AddSavable<S_Animator>(door, "Door.Animator");
            Engine.SetField(AddSavable<S_ObjActivity>(door, "Door.Activity"), "objToWatch", door);

            var lamps = new GameObject("Lamps");
            Engine.SetField(AddSavable<S_ObjActivityMultiO>(lamps, "Lamps.Activity"), "entities",
                new[] { ShownObject("Lamp A", lamps.transform), ShownObject("Lamp B", lamps.transform) });

            var coins = new GameObject("Coins");
            var coinLives = new S_ObjLife[2];
            for (int i = 0; i < coinLives.Length; i++)
                coinLives[i] = AddObjLife(ShownObject("Coin " + (i + 1), coins.transform), "Coin " + (i + 1), "", true, beforeCollect, beforeSpread);
            Engine.SetField(AddSavable<S_ObjActivityMulti>(coins, "Coins.Activity"), "entities", coinLives);

            var barrel = Engine.CreatePrefab("Barrel");
            barrel.AddComponent<TextMeshProUGUI>().text = "Barrel";
            AddObjLife(barrel, "", BarrelPrefabPath, false, beforeCollect, beforeSpread);
            AddSavable<S_Transform>(barrel, "Barrel.Transform");
            Engine.RegisterResource(BarrelPrefabPath, barrel);
        }

        static T SavingAsset<T>(string name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        /// <summary>An object with a text that shows its name, so `show` lists it while it is active.</summary>
        static GameObject ShownObject(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            go.AddComponent<TextMeshProUGUI>().text = name;
            return go;
        }

        /// <summary>A savable with the fixed key that the editor gives it.</summary>
        static T AddSavable<T>(GameObject go, string key) where T : SceneSavable
        {
            var savable = go.AddComponent<T>();
            Engine.SetField(savable, "key", new StringGuid { idType = StringGuid.IDType.Custom, uniqueIdentifier = key });
            return savable;
        }

        static S_ObjLife AddObjLife(GameObject go, string id, string prefabPath, bool isSceneInstance, JG_GameEventString beforeCollect, JG_GameEventString beforeSpread)
        {
            var life = go.AddComponent<S_ObjLife>();
            Engine.SetField(life, "id", new StringGuid { idType = isSceneInstance ? StringGuid.IDType.Custom : StringGuid.IDType.AutoGenerate, uniqueIdentifier = id });
            Engine.SetField(life, "prefabPath", prefabPath);
            Engine.SetField(life, "isSceneInstance", isSceneInstance);
            Engine.SetField(life, "onBeforeCollectAndWrite", beforeCollect);
            Engine.SetField(life, "onBeforeReadAndSpread", beforeSpread);
            return life;
        }
    }
}
